/*
 * Keeps an MBShardBar in step with an observable collection of items and a selected item, while
 * subclasses supply each item's amount and id, decide which items belong in the bar, and fill the
 * balance row. Items and SelectedItem can be set directly or through Binding objects that push
 * source values into them. Collection changes re-wire item PropertyChanged handlers and then
 * rebuild the balance, the graph items and the selection, except moves, which only reorder the
 * matching graph item. A private copy of the collection records which items carry handlers, so
 * those handlers can still be removed after a Reset.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using Dorladex.Data;

namespace Dorladex.Controls.Specialized
{
   internal abstract class ShardBar<T> : Control<MBShardBar> where T : class, INotifyPropertyChanged
   {
      private Binding itemsBinding;
      private ObservableCollection<T> items;
      /// <summary>
      /// Mirror of the items that carry this control's PropertyChanged handler; a Reset event lists
      /// no old items, so this list is what allows those handlers to be removed.
      /// </summary>
      private List<T> itemsCopy;
      
      private Binding selectedItemBinding;
      private T selectedItem;
      
      /// <summary>
      /// Supplies each graph item's colour; its Updated event triggers a full rebuild.
      /// </summary>
      private ColorPalette<T> palette;
      
      public ShardBar() : base(new MBShardBar())
      {
      }
      
      public ColorPalette<T> Palette
      {
         get { return this.palette; }
         set
         {
            if (value != this.palette)
            {
               if (this.palette != null)
               {
                  this.palette.Updated -= this.OnPaletteUpdated;
               }
               this.palette = value;
               // Graph items are rebuilt with the new palette before subscribing to its updates;
               // GetItemColor reads the palette for each in-bar item.
               this.UpdateGraphItems();
               if (this.palette != null)
               {
                  this.palette.Updated += this.OnPaletteUpdated;
               }
               this.OnPropertyChanged("Palette");
            }
         }
      }
      
      public T SelectedItem
      {
         get { return this.selectedItem; }
         set
         {
            if (value != this.selectedItem)
            {
               this.selectedItem = value;
               // A null selection leaves the graph's current selection as it is; see
               // UpdateSelectedGraphItem.
               this.UpdateSelectedGraphItem();
               this.OnPropertyChanged("SelectedItem");
            }
         }
      }

      public Binding SelectedItemBinding
      {
         get { return this.selectedItemBinding; }
         set 
         { 
            if (value != this.selectedItemBinding)
            {
               if (this.selectedItemBinding != null)
               {
                  // The old binding is disposed when replaced or cleared, so this control takes
                  // ownership of any binding assigned to it.
                  this.selectedItemBinding.Dispose();
               }
               this.selectedItemBinding = value;
               if (this.selectedItemBinding != null)
               {
                  this.selectedItemBinding.Target = this;
                  this.selectedItemBinding.TargetPath = "SelectedItem";
                  // Pushes the current source value into SelectedItem at once, through the setter
                  // above.
                  this.selectedItemBinding.UpdateTarget();
               }
               this.OnPropertyChanged("SelectedItemBinding");
            }
         }
      }
      
      public ObservableCollection<T> Items
      {
         get { return this.items; }
         set
         {
            if (value != this.items)
            {
               // Handlers come off the old collection and its items before the field changes,
               // since DetachEvents works on whatever this.items holds.
               this.DetachEvents();
               this.items = value;
               // The copy is taken before attaching, so it lists exactly the items that receive
               // handlers.
               this.itemsCopy = value != null ? new List<T>(value) : null;
               this.AttachEvents();
               // Unlike UpdateAllItems, this path does not send the selected item to the graph
               // again.
               this.UpdateBalance();
               this.UpdateGraphItems();
               this.OnPropertyChanged("Items");
            }
         }
      }

      public Binding ItemsBinding
      {
         get { return this.itemsBinding; }
         set 
         { 
            if (value != this.itemsBinding)
            {
               if (this.itemsBinding != null)
               {
                  this.itemsBinding.Dispose();
               }
               this.itemsBinding = value;
               if (this.itemsBinding != null)
               {
                  this.itemsBinding.Target = this;
                  this.itemsBinding.TargetPath = "Items";
                  // Pushes the source collection into Items through its setter, which re-wires
                  // events and rebuilds the bar.
                  this.itemsBinding.UpdateTarget();
               }
            }
         }
      }
      
      /// <summary>
      /// Subclass hooks: amount and id fill each graph item, GetIsItemInBar filters which items
      /// appear, and UpdateBalance fills the balance row.
      /// </summary>
      protected abstract decimal GetItemAmount(T item);

      protected abstract string GetItemId(T item);

      protected abstract bool GetIsItemInBar(T item);

      protected abstract void UpdateBalance();

      protected override void OnDisposed()
      {
         // Clearing the bindings through their setters disposes them; the items are then detached
         // and dropped without the Items setter, so no rebuild runs during disposal.
         this.ItemsBinding = null;
         this.SelectedItemBinding = null;
         this.DetachEvents();
         this.items = null;
         this.itemsCopy = null;
         if (this.palette != null)
         {
            this.palette.Updated -= this.OnPaletteUpdated;
            this.palette = null;
         }
         base.OnDisposed();
      }

      protected virtual MBColor GetItemColor(T item)
      {
         return this.palette.GetColor(item);
      }

      protected virtual int GetItemIndex(T item)
      {
         // Counts the in-bar items that come before the given item, giving its position among
         // graph items rather than in the collection. Example: for A in the bar, B not, C in the
         // bar, then D, the index of D is 2. If the item is not found, the count of all in-bar
         // items is returned.
         var itemIndex = 0;
         for (int index = 0, count = this.items.Count; index < count; index++)
         {
            if (this.items[index] == item) return itemIndex;

            if (this.GetIsItemInBar(this.items[index]))
            {
               itemIndex++;
            }
         }
         return itemIndex;
      }

      /// <summary>
      /// Empty hook called for any property change on a tracked item; subclasses override it and
      /// can call UpdateAllItems to refresh the bar.
      /// </summary>
      protected virtual void OnItemPropertyChanged(object sender, PropertyChangedEventArgs e)
      {
      }

      /// <summary>
      /// The selection is sent last, after SetGraphItems has replaced the graph's items.
      /// </summary>
      protected void UpdateAllItems()
      {
         this.UpdateBalance();
         this.UpdateGraphItems();
         this.UpdateSelectedGraphItem();
      }
      
      private void AttachEvents()
      {
         if (this.items != null)
         {
            this.items.CollectionChanged += this.OnItemsCollectionChanged;
            foreach (var item in this.items)
            {
               item.PropertyChanged += this.OnItemPropertyChanged;
            }
         }
      }
      
      private void DetachEvents()
      {
         if (this.items != null)
         {
            this.items.CollectionChanged -= this.OnItemsCollectionChanged;
            foreach (var item in this.items)
            {
               item.PropertyChanged -= this.OnItemPropertyChanged;
            }
         }
      }
      
      private void UpdateGraphItems()
      {
         var graphItems = new List<MBShardBarGraph.MBShardBarGraphItem>();
         if (this.items != null)
         {
            for (int index = 0, count = this.items.Count; index < count; index++)
            {
               var item = this.items[index];
               // Only items passing GetIsItemInBar become graph items, kept in collection order.
               if (this.GetIsItemInBar(item))
               {
                  graphItems.Add(new MBShardBarGraph.MBShardBarGraphItem()
                  {
                     Amount = this.GetItemAmount(item),
                     Color = this.GetItemColor(item),
                     Id = this.GetItemId(item)
                  });
               }
            }
         }
         // An empty list is sent when there are no items, so the graph is cleared rather than left
         // unchanged.
         this.View.SetGraphItems(graphItems);
      }

      private void UpdateSelectedGraphItem()
      {
         if (this.selectedItem != null)
         {
            this.View.SetSelectedGraphItem(this.GetItemId(this.selectedItem));
         }
      }

      private void OnItemsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
      {
         switch (e.Action)
         {
            case NotifyCollectionChangedAction.Move:
            {
               // Only the first moved item is handled; its new graph index is its place among
               // in-bar items, and the method returns without a full rebuild.
               var item = (T)e.NewItems[0];
               var index = this.GetItemIndex(item);
               var id = this.GetItemId(item);
               this.View.MoveGraphItem(id, index);
            }
               return;
            case NotifyCollectionChangedAction.Add:
               foreach (T item in e.NewItems)
               {
                  item.PropertyChanged += this.OnItemPropertyChanged;
                  // Appended at the end whatever the insert position; order in the copy does not
                  // matter, since it is used only to remove handlers.
                  this.itemsCopy.Add(item);
               }
               break;
            case NotifyCollectionChangedAction.Remove:
               foreach (T item in e.OldItems)
               {
                  item.PropertyChanged -= this.OnItemPropertyChanged;
                  this.itemsCopy.Remove(item);
               }
               break;
            case NotifyCollectionChangedAction.Replace:
               foreach (T item in e.OldItems)
               {
                  item.PropertyChanged -= this.OnItemPropertyChanged;
                  this.itemsCopy.Remove(item);
               }
               // Once the old items are detached and dropped from the copy, the new items are
               // handled exactly as an Add.
               goto case NotifyCollectionChangedAction.Add;
            case NotifyCollectionChangedAction.Reset:
               // The collection has already been reset, so handlers are removed from the items
               // recorded in the copy, the copy is rebuilt from the current contents, and the new
               // items are subscribed.
               foreach (T item in this.itemsCopy)
               {
                  item.PropertyChanged -= this.OnItemPropertyChanged;
               }
               
               this.itemsCopy = new List<T>(this.items);
               
               foreach (T item in this.itemsCopy)
               {
                  item.PropertyChanged += this.OnItemPropertyChanged;
               }               
               break;
         }
         // Every action except Move ends in a full rebuild of balance, graph items and selection.
         this.UpdateAllItems();
      }
      
      private void OnPaletteUpdated(object sender, EventArgs e)
      {
         // A palette change can recolour any item, so the whole bar is rebuilt.
         this.UpdateAllItems();
      }

   }

}

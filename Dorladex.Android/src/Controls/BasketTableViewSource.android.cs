using System;
using System.Collections;
using System.Collections.Specialized;
using System.Collections.Generic;
using System.Linq;

namespace Dorladex.Controls
{
	/// <summary>
	/// Source whose rows are the basket items followed by suggestions not yet in the basket; each
	/// change animates one at a time.
	/// </summary>
	internal abstract class BasketTableViewSource<T> : TableViewSource<T>
		where T : class
	{
		private IList _suggestedItems;
		private IList _combinedItems;

		private int _suggestedItemLimit;

		private Queue<BasketTableViewPendingCollectionChange> _pendingChanges;
		private bool _processingChange;

		private bool _isCompleted;

		public BasketTableViewSource(BasketTableView<T> table)
			: base(table)
		{
			this._pendingChanges = new Queue<BasketTableViewPendingCollectionChange>();
			this._suggestedItemLimit = int.MaxValue;
		}

		public new BasketTableView<T> Table
		{
			get
			{
				return (BasketTableView<T>)base.Table;
			}
		}

		public bool IsCompleted
		{
			get
			{
				return this._isCompleted;
			}
			set
			{
				if (this._isCompleted != value)
				{
					this._isCompleted = value;
					// Queued changes are dropped whenever the flag flips, so nothing stale is
					// replayed after completion.
					this._pendingChanges.Clear();
				}
			}
		}

		public IList SuggestedItems
		{
			get
			{
				return this._suggestedItems;
			}
			set
			{
				if (this._suggestedItems != value)
				{
					DisposeItems();

					this._suggestedItems = value;

					InitializeItems();
				}
			}
		}

		public int SuggestedItemLimit
		{
			get
			{
				return this._suggestedItemLimit;
			}
			set
			{
				if (this._suggestedItemLimit != value)
				{
					this._suggestedItemLimit = value;
					// Rebuilds with the new limit. For example, with a limit of 5 and 3 basket
					// items, at most 2 suggestions are shown.
					RepopulateItems();
				}
			}
		}

		public override int Count
		{
			get
			{
				if (this._combinedItems != null)
				{
					return this._combinedItems.Count;
				}

				return 0;
			}
		}

		protected override T GetItem(int section, int row)
		{
			// Sections are ignored; the whole combined list is a single section.
			return (T)this._combinedItems[row];
		}

		protected override int GetItemPosition(object item)
		{
			return this._combinedItems.IndexOf(item);
		}

		protected override int GetRowCount(int section)
		{
			if (this._combinedItems != null)
			{
				return this._combinedItems.Count;
			}

			return 0;
		}

		protected override TableViewCell CreateCell()
		{
			return new BasketTableViewCell();
		}

		protected override void UpdateCell(TableViewCell c, T item)
		{
			((BasketTableViewCell)c).IsInBasket = Items.Contains(item);

			base.UpdateCell(c, item);
		}

		protected override void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			if (this._isCompleted)
			{
				// Ignore events after user completes the operation.
				return;
			}

			// The snapshot is taken when the event arrives, so a change replayed later shows the
			// list as it was right after that event.
			IList combinedItemsSnapshot = GetCombinedItems();

			if (this._processingChange)
			{
				// Changes wait in the queue until OnProcessChangeCompleted, which replays them in
				// order.
				this._pendingChanges.Enqueue(new BasketTableViewPendingCollectionChange(sender, e, combinedItemsSnapshot));
			}
			else
			{
				OnCollectionChanged(sender, e, combinedItemsSnapshot);
			}
		}

		private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e, IList combinedItemsSnapshot)
		{
			if (sender == Items) // Base item collection.
			{
				this._processingChange = true;
				OnItemsCollectionChanged(e, combinedItemsSnapshot);
			}
			else if (sender == this._suggestedItems) // Suggested item collection.
			{
				this._processingChange = true;
				OnSuggestedItemsCollectionChanged(e, combinedItemsSnapshot);
			}
			else
			{
				// Only the basket items and the suggestions are watched; any other sender is an
				// error.
				throw new ArgumentOutOfRangeException("sender");
			}
		}

		protected override void DisposeItems()
		{
			DetachCollectionChangeEvent(Items);
			DetachCollectionChangeEvent(this._suggestedItems);

			this._pendingChanges.Clear();
			this._combinedItems = null;

			ClearSelectedItems();

			OnItemsDisposed();
		}

		protected override void InitializeItems()
		{
			// Both collections are needed; if either is null nothing is attached and the list
			// stays empty.
			if (Items != null && this._suggestedItems != null)
			{
				AttachCollectionChangeEvent(Items);
				AttachCollectionChangeEvent(this._suggestedItems);

				RepopulateCombinedItems();
			}

			Reload();

			OnItemsInitialized();

			OnItemsChanged();
		}

		protected override void OnCellViewTapped(MBTableViewCell cell)
		{
			if (cell != null)
			{
				TableViewCell item = null;
				if (this.Cells.TryGetValue(cell.Key, out item))
				{
					OnSelected(item);
				}
			}
		}

		private void RepopulateCombinedItems()
		{
			this._combinedItems = GetCombinedItems();
		}

		private void RepopulateCombinedItemsWithSnapshot(IList items)
		{
			this._combinedItems = items;
		}

		private IList GetCombinedItems()
		{
			// Combine the selected items and the suggested items together.
			ArrayList items = new ArrayList(Items);

			if (this._suggestedItems != null)
			{
				// A limit at or below the basket count leaves no room, so no suggestions are
				// shown; basket items are never cut.
				int maxSuggestionsCount = this._suggestedItemLimit - items.Count;
				if (maxSuggestionsCount > 0)
				{
					// Limit the items, otherwise this may cause the items to scroll which
					// can in turn get stuck in a loop if the pending item causes the suggestion
					// to be removed.
					for (int i = 0, l = this._suggestedItems.Count; i < l && maxSuggestionsCount > 0; i++)
					{
						T suggested = (T)this._suggestedItems[i];

						// Suggestions that already match a basket item are skipped and do not use
						// up the limit.
						if (FindItemFromSuggestion(suggested) == null)
						{
							items.Add(suggested);

							maxSuggestionsCount--;
						}
					}
				}
			}

			return items;
		}

		private void OnItemsCollectionChanged(NotifyCollectionChangedEventArgs e, IList combinedItemsSnapshot)
		{
			switch (e.Action)
			{
				case NotifyCollectionChangedAction.Add:
					{
						// Find suggestion.
						T suggested = FindSuggestionFromItem((T)e.NewItems[0]);

						// The suggestion moves up into the basket only if it is currently on
						// screen; otherwise a new row is added.
						if (suggested != null && ((IList)this._combinedItems).Contains(suggested))
						{
							// Move suggestion into basket.
							MoveItemToBasket(e.NewStartingIndex, suggested, combinedItemsSnapshot);
						}
						else
						{
							// Add new item into the basket.
							AddItemToBasket(e.NewStartingIndex, combinedItemsSnapshot);
						}
						break;
					}
				case NotifyCollectionChangedAction.Remove:
					{
						T suggested = FindSuggestionFromItem((T)e.OldItems[0]);
						// If the removed item's suggestion is no longer matched by any basket
						// item, the row slides down to the suggestions instead of disappearing.
						if (suggested != null && FindItemFromSuggestion(suggested) == null && combinedItemsSnapshot.Contains(suggested))
						{
							// Suggestion is to be displayed.
							MoveItemFromBasket(e.OldStartingIndex, suggested, combinedItemsSnapshot);
						}
						else
						{
							// Completely remove the item from basket.
							RemoveItemFromBasket(e.OldStartingIndex, combinedItemsSnapshot);
						}
					}
					break;
				default:
					// Replace, Move and Reset on the basket items throw.
					throw new NotSupportedException();
			}
		}

		private void OnSuggestedItemsCollectionChanged(NotifyCollectionChangedEventArgs e, IList combinedItemsSnapshot)
		{
			// Add or remove will never happen here.
			RepopulateCombinedItemsWithSnapshot(combinedItemsSnapshot);
			OnProcessChangeCompleted();
		}

		private void MoveItemToBasket(int positionTo, T suggested, IList combinedItemsSnapshot)
		{
			// Find item in the basket to move it up.
			int positionFrom = GetItemPosition(suggested);

			// This will represent the true position which the item exist on the screen.
			RepopulateCombinedItemsWithSnapshot(combinedItemsSnapshot);
			Table.View.MoveItem(new MBBasketTableViewMoveOperation(positionFrom, positionTo, true, new Action(OnProcessChangeCompleted)));
		}

		private void AddItemToBasket(int position, IList combinedItemsSnapshot)
		{
			// Shift the ghost entry.
			object prefixedItem = null;

			int combinedItemsCount = this._combinedItems.Count;
			if (combinedItemsCount > 0) // Accessing out of range entry may cause an error.
			{
				prefixedItem = this._combinedItems[combinedItemsCount - 1];
			}

			// Expand the basket.
			bool commitRefresh = prefixedItem != null && !combinedItemsSnapshot.Contains(prefixedItem);

			// This will represent the true position the item will eventually go into.
			RepopulateCombinedItemsWithSnapshot(combinedItemsSnapshot);
			Table.View.AddItem(new MBBasketTableViewAddItemOperation(position, commitRefresh, new Action(OnProcessChangeCompleted)));
		}

		private void MoveItemFromBasket(int positionFrom, T suggested, IList combinedItemsSnapshot)
		{
			// This will represent the true position which the item exist on the screen.
			RepopulateCombinedItemsWithSnapshot(combinedItemsSnapshot);

			// Find the suggestion position in the basket that will get moved down.
			int positionTo = GetItemPosition(suggested);

			Table.View.MoveItem(new MBBasketTableViewMoveOperation(positionFrom, positionTo, false, new Action(OnProcessChangeCompleted)));
		}

		private void RemoveItemFromBasket(int position, IList combinedItemsSnapshot)
		{
			int oldItemsCount = this._combinedItems.Count;

			RepopulateCombinedItemsWithSnapshot(combinedItemsSnapshot);

			// If the combined count has not changed we need to refresh it.
			// This is to load a suggestion or to clear the ghost entry row.
			bool commitRefresh = this._combinedItems.Count == oldItemsCount;
			Table.View.RemoveItem(new MBBasketTableViewRemoveItemOperation(position, commitRefresh, new Action(OnProcessChangeCompleted)));
		}

		private void OnProcessChangeCompleted()
		{
			// The flag is cleared before the next change is taken, so that change runs at once
			// instead of being queued again.
			this._processingChange = false;

			if (!IsDisposed)
			{
				// Process the remaining events out of the queue.
				if (this._pendingChanges.Count > 0)
				{
					BasketTableViewPendingCollectionChange change = this._pendingChanges.Dequeue();
					OnCollectionChanged(change.Sender, change.Arguments, change.CombinedItemsSnapshot);
				}
			}
		}

		protected abstract T FindItemFromSuggestion(T suggestion);
		protected abstract T FindSuggestionFromItem(T item);
	}
}

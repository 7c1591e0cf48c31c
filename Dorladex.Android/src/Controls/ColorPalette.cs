/*
 * Assigns each item of a collection a color from a fixed palette, based on the item's position
 * among the items. Callers set Items, directly or through ItemsBinding, then call GetColor for
 * each item. Subclasses decide item identity through GetItemId and which items are filtered;
 * filtered or unknown items get a separate color, transparent by default. A float step, derived
 * from how many items are unfiltered, is cached in paletteStep. It is recomputed when Items is
 * replaced, or when an observable collection reports a change while that is enabled, and Updated
 * then tells listeners that colors may have shifted.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Collections.Specialized;
using System.Linq;

using Dorladex.Data;

namespace Dorladex.Controls
{
	/// <summary>
	/// Supplies identity and filtering as delegates. getIdCallback is called without a null check,
	/// so it must be given; a null filteredCallback falls back to treating no item as filtered.
	/// </summary>
	sealed class DefaultColorPalette<T>: ColorPalette<T>
	{
		Func<T, bool> filteredCallback;
		Func<T, string> getIdCallback;

		public DefaultColorPalette(MBColor[] colors, Func<T, string> getIdCallback)
			: this(colors, getIdCallback, null)
		{
		}

		public DefaultColorPalette(MBColor[] colors, Func<T, string> getIdCallback, Func<T, bool> filteredCallback)
			:base(colors)
		{
			this.filteredCallback = filteredCallback;
			this.getIdCallback = getIdCallback;
		}

		protected override bool GetItemFiltered(T item)
		{
			if (filteredCallback != null)
				return filteredCallback(item);
			return base.GetItemFiltered(item);
		}

		protected override string GetItemId(T item)
		{
			return getIdCallback(item);
		}
	}

	abstract class ColorPalette<T>: IDisposable, INotifyPropertyChanged
	{
		IEnumerable<T> items;
		Binding itemsBinding;
		MBColor[] palette;
		/// <summary>
		/// Distance in palette indexes between consecutive items; set to 1 while Items is null.
		/// </summary>
		float paletteStep;
		bool isUpdateOnCollectionChangeEnabled;

		public event PropertyChangedEventHandler PropertyChanged;
		public event EventHandler Updated;

		protected abstract string GetItemId(T item);

		protected ColorPalette(MBColor[] palette)
		{
			this.isUpdateOnCollectionChangeEnabled = true;
			this.palette = palette;
		}

		public bool IsUpdateOnCollectionChangeEnabled
		{
			get
			{
				return isUpdateOnCollectionChangeEnabled;
			}
			// Turning this off only stops the recompute and the Updated event on collection
			// changes; turning it back on does not recompute by itself.
			set
			{
				if (isUpdateOnCollectionChangeEnabled == value)
					return;

				isUpdateOnCollectionChangeEnabled = value;
				OnPropertyChanged("IsUpdateOnCollectionChangeEnabled");
			}
		}

		public IEnumerable<T> Items
		{
			get
			{
				return items;
			}
			set
			{
				if (items == value)
					return;

				// Unsubscribes from the old collection before swapping, so a replaced collection
				// no longer triggers updates here.
				if (items != null)
				{
					var source = items as INotifyCollectionChanged;
					if (source != null)
					{
						source.CollectionChanged -= OnItemsCollectionChanged;
					}
				}

				items = value;
				// The step is recomputed before Updated fires, so listeners that call GetColor see
				// the new spacing.
				UpdatePaletteStep();

				if (items != null)
				{
					var source = items as INotifyCollectionChanged;
					if (source != null)
					{
						source.CollectionChanged += OnItemsCollectionChanged;
					}
				}

				OnUpdated();
				OnPropertyChanged("Items");
			}
		}

		public Dorladex.Data.Binding ItemsBinding
		{
			get
			{
				return itemsBinding;
			}
			set
			{
				if (itemsBinding == value)
					return;

				// The previous binding is disposed here, so an assigned binding is released when
				// it is replaced or cleared.
				if (itemsBinding != null)
					itemsBinding.Dispose();

				itemsBinding = value;

				if (itemsBinding != null)
				{
					// Points the binding at Items and pushes the current source value at once.
					itemsBinding.Target = this;
					itemsBinding.TargetPath = "Items";
					itemsBinding.UpdateTarget();
				}

				OnPropertyChanged("ItemsBinding");
			}
		}

		public MBColor[] Palette
		{
			get
			{
				return palette;
			}
			set
			{
				if (palette == value)
					return;

				palette = value;
				OnUpdated();
				OnPropertyChanged("Palette");
			}
		}

		/// <summary>
		/// Matches by id, not by reference, so the first entry with an equal id decides the color.
		/// Filtered items still advance the step and keep their slot. Example: 10 colors and 3
		/// unfiltered items give cnt 5 and step 2, so the third item gets palette[4]. An item
		/// missing from Items, or a null Items, gets the filtered color.
		/// </summary>
		public MBColor GetColor(T item)
		{
			if (items != null)
			{
				var step = 0f;
				string id = GetItemId(item);
				foreach (var i in items)
				{
					if (GetItemId(i) == id)
					{
						if (GetItemFiltered(i))
							return GetColorForFilteredItem(item);
						return palette[(int)(step % palette.Length)];
					}
					step += paletteStep;
				}
			}
			return GetColorForFilteredItem(item);
		}

		/// <summary>
		/// Detaches from the collection and disposes the binding; Items itself stays set.
		/// </summary>
		public void Dispose()
		{
			if (items != null)
			{
				var source = items as INotifyCollectionChanged;
				if (source != null)
				{
					source.CollectionChanged -= OnItemsCollectionChanged;
				}
			}
			ItemsBinding = null;
		}

		protected virtual bool GetItemFiltered(T item)
		{
			return false;
		}

		protected virtual MBColor GetColorForFilteredItem(T item)
		{
			return Colors.Transparent;
		}

		protected void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
		{
			var handler = PropertyChanged;
			if (handler != null)
				handler(this, new PropertyChangedEventArgs(propertyName));
		}

		/// <summary>
		/// Rounds the unfiltered count up to 5, 10, 15 or 20, so every count within one bucket
		/// gives the same step, and zero counts as 5. Example: 25 items with a 10-color palette
		/// give cnt 20 and step 0.5, so items 0 and 1 share palette[0], and item 24 (step 12) wraps
		/// to palette[2].
		/// </summary>
		void UpdatePaletteStep()
		{
			if (items != null)
			{
				float cnt = items.Count(i => !GetItemFiltered(i));
				if (cnt <= 5)
					cnt = 5;
				else if (cnt <= 10)
					cnt = 10;
				else if (cnt <= 15)
					cnt = 15;
				else
					cnt = 20;
				paletteStep = palette.Length / cnt;
			}
			else
				paletteStep = 1f;
		}

		void OnUpdated()
		{
			var handler = Updated;
			if (handler != null)
				handler(this, EventArgs.Empty);
		}

		void OnItemsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			if (isUpdateOnCollectionChangeEnabled)
			{
				UpdatePaletteStep();
				OnUpdated();
			}
		}
	}
}

/*
 * Table whose source receives either a FilteredObservableCollection built from Items with
 * FilterCallback, or Items itself when no callback or no items are set; Filter re-runs the filter
 * on demand.
 */
using System;
using Dorladex.Collections;

namespace Dorladex.Controls
{
	internal class FilteredTableView<T> : TableView<T>
		where T : class
	{
		private Func<T, bool> _filterCallback;
		private FilteredObservableCollection<T> _itemsFiltered;

		public FilteredTableView()
		{
		}

		public Func<T, bool> FilterCallback
		{
			get
			{
				return this._filterCallback;
			}
			set
			{
				if (this._filterCallback != value)
				{
					this._filterCallback = value;
					AssignItemsToSource();
					OnPropertyChanged("FilterCallback");
				}
			}
		}

		public void Filter()
		{
			if (this._itemsFiltered != null)
			{
				this._itemsFiltered.Repopulate();
			}
		}

		protected override void OnDisposed()
		{
			if (this._itemsFiltered != null)
			{
				this._itemsFiltered.Dispose();
				this._itemsFiltered = null;
			}

			base.OnDisposed();
		}

		/// <summary>
		/// Each reassignment disposes the previous filtered wrapper and builds a fresh one, so a
		/// changed callback or item list never reuses the old filter.
		/// </summary>
		protected override void AssignItemsToSource()
		{
			if (this._itemsFiltered != null)
			{
				this._itemsFiltered.Dispose();
				this._itemsFiltered = null;
			}

			if (this._filterCallback != null && Items != null)
			{
				this._itemsFiltered = new FilteredObservableCollection<T>(Items, this._filterCallback);
			}

			Source.Items = this._itemsFiltered ?? Items;
		}
	}
}

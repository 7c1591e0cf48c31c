/*
 * Presents a bound collection of bill view models on the scrolling day grid drawn by
 * MBBillShardCalendar, which it owns as View. The date properties pass straight through to that
 * view. Each date property has a Binding property that, once set, targets this control and pushes
 * its source value in at once. Item changes arrive through CollectionChanged and per-item
 * PropertyChanged handlers, and each relevant change rebuilds two date-keyed maps, one of colored
 * markers and one of income days, which go to the view in one SetShards call. Taps on the view
 * come back out as a SelectedDate property-change notification.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Collections.Specialized;
using System.Linq;
using Dorladex.Data;
using Dorladex.Models;
using Dorladex.ViewModels.Main;

namespace Dorladex.Controls.Specialized
{
	internal class BillShardCalendar : Control<MBBillShardCalendar>
	{
		private Binding maxDateBinding;
		private Binding minDateBinding;
		private Binding selectedDateBinding;
		private Binding selectedMonthBinding;
		private ObservableCollection<HomeScreenBillViewModel> items;
		private Binding itemsBinding;
		/// <summary>
		/// Supplies the marker color for each item; UpdateCalendar calls it for every item with
		/// IsOnCalendar set, so it must be assigned before such items arrive.
		/// </summary>
		private BillShardPalette palette;
		/// <summary>
		/// Every item whose PropertyChanged this control currently listens to. A Reset notification
		/// carries no OldItems, so this list is the only record of which items to unsubscribe from.
		/// </summary>
		private readonly List<HomeScreenBillViewModel> attachedItems = new List<HomeScreenBillViewModel>();

		public BillShardCalendar() : base(new MBBillShardCalendar())
		{
			InitializeTheme();
		}

		public ObservableCollection<HomeScreenBillViewModel> Items
		{
			get
			{
				return items;
			}
			set
			{
				if (items != value)
				{
					// The old collection is unhooked before the swap so its items stop triggering
					// rebuilds. A null value clears all markers, because UpdateCalendar then sends
					// empty maps.
					if (items != null)
					{
						DetachItemEvents(items);
						items.CollectionChanged -= OnItemsCollectionChanged;
					}
					items = value;
					if (items != null)
					{
						AttachItemEvents(items);
						items.CollectionChanged += OnItemsCollectionChanged;
					}
					UpdateCalendar();
					OnPropertyChanged();
				}
			}
		}

		public Binding ItemsBinding
		{
			get
			{
				return itemsBinding;
			}
			set
			{
				// Replacing a binding disposes the previous one first. The new one is pointed at
				// Items by name, and UpdateTarget copies its current source value in, which runs
				// the Items setter. Setting null only disposes. The other Binding properties below
				// follow the same steps.
				if (itemsBinding != value)
				{
					if (itemsBinding != null)
					{
						itemsBinding.Dispose();
					}
					itemsBinding = value;
					if (itemsBinding != null)
					{
						itemsBinding.Target = this;
						itemsBinding.TargetPath = nameof(Items);
						itemsBinding.UpdateTarget();
					}
					OnPropertyChanged();
				}
			}
		}

		public BillShardPalette Palette
		{
			get
			{
				return palette;
			}
			set
			{
				if (palette != value)
				{
					palette = value;
					OnPropertyChanged();
				}
			}
		}

		public DateTime MaxDate
		{
			get
			{
				return View.MaxDate;
			}
			set
			{
				// Stored only on the view; a change makes the view rebuild its day grid.
				if (View.MaxDate != value)
				{
					View.MaxDate = value;
					OnPropertyChanged();
				}
			}
		}

		public Binding MaxDateBinding
		{
			get
			{
				return maxDateBinding;
			}
			set
			{
				if (maxDateBinding != value)
				{
					if (maxDateBinding != null)
					{
						maxDateBinding.Dispose();
					}
					maxDateBinding = value;
					if (maxDateBinding != null)
					{
						maxDateBinding.Target = this;
						maxDateBinding.TargetPath = nameof(MaxDate);
						maxDateBinding.UpdateTarget();
					}
					OnPropertyChanged();
				}
			}
		}

		public DateTime MinDate
		{
			get
			{
				return View.MinDate;
			}
			set
			{
				if (View.MinDate != value)
				{
					View.MinDate = value;
					OnPropertyChanged();
				}
			}
		}

		public Binding MinDateBinding
		{
			get
			{
				return minDateBinding;
			}
			set
			{
				if (minDateBinding != value)
				{
					if (minDateBinding != null)
					{
						minDateBinding.Dispose();
					}
					minDateBinding = value;
					if (minDateBinding != null)
					{
						minDateBinding.Target = this;
						minDateBinding.TargetPath = nameof(MinDate);
						minDateBinding.UpdateTarget();
					}
					OnPropertyChanged();
				}
			}
		}

		public DateTime SelectedDate
		{
			get
			{
				return View.SelectedDate;
			}
			set
			{
				if (View.SelectedDate != value)
				{
					// The view's setter only re-marks the selected day and raises no
					// SelectedDateChanged, so a set made from here does not echo back through
					// OnSelectedDateChanged.
					View.SelectedDate = value;
					OnPropertyChanged();
				}
			}
		}

		public Binding SelectedDateBinding
        {
			get
			{
				return selectedDateBinding;
			}
			set
			{
				if (selectedDateBinding != value)
				{
					if (selectedDateBinding != null)
					{
						selectedDateBinding.Dispose();
					}
					selectedDateBinding = value;
					if (selectedDateBinding != null)
					{
						selectedDateBinding.Target = this;
						selectedDateBinding.TargetPath = nameof(SelectedDate);
						selectedDateBinding.UpdateTarget();
					}
					OnPropertyChanged();
				}
			}
		}

		public DateTime SelectedMonth
        {
			get
			{
				return View.SelectedMonth;
			}
			set
			{
				if (View.SelectedMonth != value)
				{
					// A new month makes the view rebuild its weeks and reset its scroll offset.
					View.SelectedMonth = value;
					OnPropertyChanged();
				}
			}
		}

		public Binding SelectedMonthBinding
		{
			get
			{
				return selectedMonthBinding;
			}
			set
			{
				if (selectedMonthBinding != value)
				{
					if (selectedMonthBinding != null)
					{
						selectedMonthBinding.Dispose();
					}
					selectedMonthBinding = value;
					if (selectedMonthBinding != null)
					{
						selectedMonthBinding.Target = this;
						selectedMonthBinding.TargetPath = nameof(SelectedMonth);
						selectedMonthBinding.UpdateTarget();
					}
					OnPropertyChanged();
				}
			}
		}

		protected override void OnDisposed()
		{
			// Assigning null runs each setter, which disposes the old binding.
			ItemsBinding = null;
			MaxDateBinding = null;
			MinDateBinding = null;
			SelectedDateBinding = null;
			SelectedMonthBinding = null;

			// Unsubscribes from the collection and every item so their events no longer reach this
			// disposed control.
			if (items != null)
			{
				DetachItemEvents(items);
				items.CollectionChanged -= OnItemsCollectionChanged;
				items = null;
			}
            // Pairs with the subscription made in InitializeTheme.
            View.SelectedDateChanged -= OnSelectedDateChanged;

			base.OnDisposed();
		}

		private void UpdateCalendar()
		{
			// Every date that has any item gets a key, even when none of its items is on the
			// calendar, which leaves an empty color list. Only items with IsOnCalendar add a
			// color, one per item, in collection order, so two bills on one date with one hidden
			// give that date a one-color list.
			var shards = new Dictionary<DateTime, List<MBColor>>();
			// Holds only true values. The view checks only whether a key is present, so a date
			// counts as a payday when at least one income item falls on it.
			var paydays = new Dictionary<DateTime, bool>();

			if (items != null)
			{
				foreach (var item in items)
				{
					var date = item.CalendarDate;
					if (!shards.ContainsKey(date))
					{
						shards[date] = new List<MBColor>();
					}
					if (item.IsOnCalendar)
					{
						shards[date].Add(palette.GetColor(item));
					}
					if (item.Type.IsIncome())
					{
						paydays[date] = true;
					}
				}
			}

			// Both maps are built fresh on each call and handed over whole.
			View.SetShards(shards, paydays);
		}

		/// <summary>
		/// Subscribes to each item and records it, so the subscription can still be undone after
		/// the collection has been cleared.
		/// </summary>
		private void AttachItemEvents(IEnumerable<HomeScreenBillViewModel> items)
		{
			foreach (var item in items)
			{
				item.PropertyChanged += OnItemPropertyChanged;
				attachedItems.Add(item);
			}
		}

		/// <summary>
		/// Removing a handler that was never added and removing an entry that is not in the list
		/// are both no-ops, so unknown items are tolerated.
		/// </summary>
		private void DetachItemEvents(IEnumerable<HomeScreenBillViewModel> items)
		{
			foreach (var item in items)
			{
				item.PropertyChanged -= OnItemPropertyChanged;
				attachedItems.Remove(item);
			}
		}

		/// <summary>
		/// Add, Remove, Replace and Reset change item handlers. Every action rebuilds the calendar.
		/// </summary>
		private void OnItemsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			switch (e.Action)
			{
				case NotifyCollectionChangedAction.Add:
					AttachItemEvents(e.NewItems.Cast<HomeScreenBillViewModel>());
					break;
				case NotifyCollectionChangedAction.Remove:
					DetachItemEvents(e.OldItems.Cast<HomeScreenBillViewModel>());
					break;
				case NotifyCollectionChangedAction.Replace:
					DetachItemEvents(e.OldItems.Cast<HomeScreenBillViewModel>());
					AttachItemEvents(e.NewItems.Cast<HomeScreenBillViewModel>());
					break;
				case NotifyCollectionChangedAction.Reset:
					// Detaches from a copy, because DetachItemEvents removes entries from
					// attachedItems and enumerating that list while it changes would throw. The
					// sender is the collection itself, which now holds its post-reset contents.
					DetachItemEvents(attachedItems.ToList());
					AttachItemEvents((IEnumerable<HomeScreenBillViewModel>)sender);
					break;
			}
			UpdateCalendar();
		}

		private void OnItemPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// Only changes to date or visibility move or add markers, so only those two properties
			// trigger a rebuild; other property changes are ignored here.
			switch (e.PropertyName)
			{
				case nameof(HomeScreenBillViewModel.CalendarDate):
				case nameof(HomeScreenBillViewModel.IsOnCalendar):
					UpdateCalendar();
					break;
			}
		}

		private void OnSelectedDateChanged(object sender, EventArgs e)
		{
			// Relays the view's tap-driven change as a property-change notification so that
			// observers of SelectedDate see the new value.
			OnPropertyChanged(nameof(SelectedDate));
		}

		private void InitializeTheme()
		{
			// Subscribed once for the control's lifetime and removed in OnDisposed.
			View.SelectedDateChanged += OnSelectedDateChanged;
		}
	}
}

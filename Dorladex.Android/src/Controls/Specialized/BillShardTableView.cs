/*
 * Backs a bill table view with bindable state: grouping, calendar visibility, the selected date,
 * whether a setup checklist is shown and which of its four steps are done, plus commands for the
 * checklist actions. Each bindable value has a plain property that raises a change notification
 * only when the value differs. A companion Binding property wires a source into it. The table
 * source is created with this control, and disposal detaches and disposes all eight bindings.
 */
using System;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using Dorladex.Data;
using Dorladex.ViewModels.Main;



namespace Dorladex.Controls.Specialized
{
	internal class BillShardTableView : DynamicTableView<HomeScreenBillViewModel>
	{
		/// <summary>
		/// Each bool or DateTime field below is paired with a Binding field that, once set, writes
		/// into it through the matching property.
		/// </summary>
		private bool isGrouped;
		private Binding isGroupedBinding;
		private bool isCalendarVisible;
		private Binding isCalendarVisibleBinding;
		private bool isChecklistVisible;
		private Binding isChecklistVisibleBinding;
		private bool isChecklistPickBillersCompleted;
		private Binding isChecklistPickBillersCompletedBinding;
		private bool isChecklistAddPaydayCompleted;
		private Binding isChecklistAddPaydayCompletedBinding;
		private bool isChecklistConfigureNotificationsCompleted;
		private Binding isChecklistConfigureNotificationsCompletedBinding;
		private bool isChecklistSyncBillerCompleted;
		private Binding isChecklistSyncBillerCompletedBinding;
		private DateTime selectedDate;
		private Binding selectedDateBinding;
		/// <summary>
		/// The command fields have no Binding partner; they are set directly and are not cleared on
		/// disposal.
		/// </summary>
		private ICommand checklistAddPaydayCommand;
		private ICommand checklistCloseCommand;
		private ICommand checklistConfigureNotificationsCommand;
		private ICommand checklistSyncBillerCommand;
		private ICommand checklistPickBillersCommand;
		/// <summary>
		/// Only a plain flag; unlike the others it has no Binding and triggers nothing beyond its
		/// change notification.
		/// </summary>
		private bool isHomeScreenV2 = false;

		/// <summary>
		/// The base receives a new native table view, which View below casts back to its concrete
		/// type.
		/// </summary>
		public BillShardTableView() : base(new MBBillShardTableView())
		{
		}

		#region Properties

		public MBBillShardTableView View
		{
			// The cast relies on the constructor having passed an MBBillShardTableView to the
			// base.
			get { return (MBBillShardTableView)base.View; }
		}

		/// <summary>
		/// Defaults to DateTime.MinValue until set or bound.
		/// </summary>
		public DateTime SelectedDate
		{
			get { return selectedDate; }
			set
			{
				// Comparing first keeps a binding that writes the same date from raising a
				// notification.
				if (selectedDate != value) {
					selectedDate = value;
					OnPropertyChanged ();
				}
			}
		}
		public Binding SelectedDateBinding
		{
			get { return selectedDateBinding; }
			set
			{
				// Assigning the same binding again is a no-op, so it is neither disposed nor
				// re-targeted.
				if (selectedDateBinding == value)
					return;

				// The previous binding is disposed before the new one is stored. UpdateTarget then
				// copies the source's current value into SelectedDate right away, so the property
				// holds the source value before any later change arrives.
				selectedDateBinding?.Dispose ();
				selectedDateBinding = value;

				if (selectedDateBinding != null) {
					selectedDateBinding.Target = this;
					selectedDateBinding.TargetPath = nameof (SelectedDate);
					selectedDateBinding.UpdateTarget ();
				}

				// This notification names SelectedDateBinding itself, separate from the
				// SelectedDate notification.
				OnPropertyChanged ();
			}
		}

		/// <summary>
		/// Unlike IsChecklistVisible, changing this only raises a notification; any layout change
		/// has to come from a listener.
		/// </summary>
		public bool IsCalendarVisible
		{
			get { return isCalendarVisible; }
			set
			{
				if (isCalendarVisible != value) {
					isCalendarVisible = value;
					OnPropertyChanged ();
				}
			}
		}
		public Binding IsCalendarVisibleBinding
		{
			get { return isCalendarVisibleBinding; }
			set
			{
				if (isCalendarVisibleBinding == value)
					return;

				isCalendarVisibleBinding?.Dispose ();
				isCalendarVisibleBinding = value;

				if (isCalendarVisibleBinding != null) {
					isCalendarVisibleBinding.Target = this;
					isCalendarVisibleBinding.TargetPath = nameof (IsCalendarVisible);
					isCalendarVisibleBinding.UpdateTarget ();
				}

				OnPropertyChanged ();
			}
		}

		public bool IsGrouped
		{
			get { return isGrouped; }
			set
			{
				// Grouping likewise only notifies here; the source is not refreshed by this
				// setter.
				if (isGrouped != value) {
					isGrouped = value;
					OnPropertyChanged ();
				}
			}
		}
		public Binding IsGroupedBinding
		{
			get { return isGroupedBinding; }
			set
			{
				if (isGroupedBinding == value)
					return;

				isGroupedBinding?.Dispose ();
				isGroupedBinding = value;

				if (isGroupedBinding != null) {
					isGroupedBinding.Target = this;
					isGroupedBinding.TargetPath = nameof (IsGrouped);
					isGroupedBinding.UpdateTarget ();
				}

				OnPropertyChanged ();
			}
		}

		public bool IsChecklistVisible
		{
			get { return isChecklistVisible; }
			set
			{
				if (isChecklistVisible != value) {
					isChecklistVisible = value;
					// Of all the properties here, only this one calls OnSourceChanged, and it does
					// so before raising the property notification.
					OnSourceChanged ();
					OnPropertyChanged ();
				}
			}
		}
		public Binding IsChecklistVisibleBinding
		{
			get { return isChecklistVisibleBinding; }
			set
			{
				if (isChecklistVisibleBinding == value)
					return;

				isChecklistVisibleBinding?.Dispose ();
				isChecklistVisibleBinding = value;

				if (isChecklistVisibleBinding != null) {
					isChecklistVisibleBinding.Target = this;
					isChecklistVisibleBinding.TargetPath = nameof (IsChecklistVisible);
					// The binding targets IsChecklistVisible, so UpdateTarget goes through that
					// setter and can call OnSourceChanged during assignment.
					isChecklistVisibleBinding.UpdateTarget ();
				}

				OnPropertyChanged ();
			}
		}
		public bool IsChecklistPickBillersCompleted
		{
			get { return isChecklistPickBillersCompleted; }
			set
			{
				// The four completion flags only store and notify; nothing here reacts to them
				// beyond the notification.
				if (isChecklistPickBillersCompleted != value) {
					isChecklistPickBillersCompleted = value;
					OnPropertyChanged ();
				}
			}
		}
		public Binding IsChecklistPickBillersCompletedBinding
		{
			get { return isChecklistPickBillersCompletedBinding; }
			set
			{
				if (isChecklistPickBillersCompletedBinding == value)
					return;

				isChecklistPickBillersCompletedBinding?.Dispose ();
				isChecklistPickBillersCompletedBinding = value;

				if (isChecklistPickBillersCompletedBinding != null) {
					isChecklistPickBillersCompletedBinding.Target = this;
					isChecklistPickBillersCompletedBinding.TargetPath = nameof (IsChecklistPickBillersCompleted);
					isChecklistPickBillersCompletedBinding.UpdateTarget ();
				}

				OnPropertyChanged ();
			}
		}
		public bool IsChecklistAddPaydayCompleted
		{
			get { return isChecklistAddPaydayCompleted; }
			set
			{
				if (isChecklistAddPaydayCompleted != value) {
					isChecklistAddPaydayCompleted = value;
					OnPropertyChanged ();
				}
			}
		}
		public Binding IsChecklistAddPaydayCompletedBinding
		{
			get { return isChecklistAddPaydayCompletedBinding; }
			set
			{
				if (isChecklistAddPaydayCompletedBinding == value)
					return;

				isChecklistAddPaydayCompletedBinding?.Dispose ();
				isChecklistAddPaydayCompletedBinding = value;

				if (isChecklistAddPaydayCompletedBinding != null) {
					isChecklistAddPaydayCompletedBinding.Target = this;
					isChecklistAddPaydayCompletedBinding.TargetPath = nameof (IsChecklistAddPaydayCompleted);
					isChecklistAddPaydayCompletedBinding.UpdateTarget ();
				}

				OnPropertyChanged ();
			}
		}
		public bool IsChecklistConfigureNotificationsCompleted
		{
			get { return isChecklistConfigureNotificationsCompleted; }
			set
			{
				if (isChecklistConfigureNotificationsCompleted != value) {
					isChecklistConfigureNotificationsCompleted = value;
					OnPropertyChanged ();
				}
			}
		}
		public Binding IsChecklistConfigureNotificationsCompletedBinding
		{
			get { return isChecklistConfigureNotificationsCompletedBinding; }
			set
			{
				if (isChecklistConfigureNotificationsCompletedBinding == value)
					return;

				isChecklistConfigureNotificationsCompletedBinding?.Dispose ();
				isChecklistConfigureNotificationsCompletedBinding = value;

				if (isChecklistConfigureNotificationsCompletedBinding != null) {
					isChecklistConfigureNotificationsCompletedBinding.Target = this;
					isChecklistConfigureNotificationsCompletedBinding.TargetPath = nameof (IsChecklistConfigureNotificationsCompleted);
					isChecklistConfigureNotificationsCompletedBinding.UpdateTarget ();
				}

				OnPropertyChanged ();
			}
		}
		public bool IsChecklistSyncBillerCompleted
		{
			get { return isChecklistSyncBillerCompleted; }
			set
			{
				if (isChecklistSyncBillerCompleted != value) {
					isChecklistSyncBillerCompleted = value;
					OnPropertyChanged ();
				}
			}
		}
		public Binding IsChecklistSyncBillerCompletedBinding
		{
			get { return isChecklistSyncBillerCompletedBinding; }
			set
			{
				if (isChecklistSyncBillerCompletedBinding == value)
					return;

				isChecklistSyncBillerCompletedBinding?.Dispose ();
				isChecklistSyncBillerCompletedBinding = value;

				if (isChecklistSyncBillerCompletedBinding != null) {
					isChecklistSyncBillerCompletedBinding.Target = this;
					isChecklistSyncBillerCompletedBinding.TargetPath = nameof (IsChecklistSyncBillerCompleted);
					isChecklistSyncBillerCompletedBinding.UpdateTarget ();
				}

				OnPropertyChanged ();
			}
		}

		public ICommand ChecklistAddPaydayCommand
		{
			get { return checklistAddPaydayCommand; }
			set
			{
				// Commands are compared by reference, so assigning the same instance again raises
				// no notification.
				if (checklistAddPaydayCommand != value) {
					checklistAddPaydayCommand = value;
					OnPropertyChanged ();
				}
			}
		}
		/// <summary>
		/// ChecklistCloseCommand is the only command without a matching completion flag.
		/// </summary>
		public ICommand ChecklistCloseCommand
		{
			get { return checklistCloseCommand; }
			set
			{
				if (checklistCloseCommand != value) {
					checklistCloseCommand = value;
					OnPropertyChanged ();
				}
			}
		}
		public ICommand ChecklistConfigureNotificationsCommand
		{
			get { return checklistConfigureNotificationsCommand; }
			set
			{
				if (checklistConfigureNotificationsCommand != value) {
					checklistConfigureNotificationsCommand = value;
					OnPropertyChanged ();
				}
			}
		}
		public ICommand ChecklistSyncBillerCommand
		{
			get { return checklistSyncBillerCommand; }
			set
			{
				if (checklistSyncBillerCommand != value) {
					checklistSyncBillerCommand = value;
					OnPropertyChanged ();
				}
			}
		}
		public ICommand ChecklistPickBillersCommand
		{
			get { return checklistPickBillersCommand; }
			set
			{
				if (checklistPickBillersCommand != value) {
					checklistPickBillersCommand = value;
					OnPropertyChanged ();
				}
			}
		}

		public bool IsHomeScreenV2
		{
			get { return isHomeScreenV2; }
			set
			{
				if (isHomeScreenV2 != value) {
					isHomeScreenV2 = value;
					OnPropertyChanged ();
				}
			}
		}

		#endregion

		protected override TableViewSource<HomeScreenBillViewModel> CreateSource ()
		{
			// The source is given this control, from which the flags, commands and date above are
			// reachable.
			return new BillShardTableViewSource (this);
		}

		public void OnVisibleItemsChanged ()
		{
			// Forwards to the native view; nothing in this class calls it, so the caller decides
			// when visible rows have changed.
			View.OnVisibleItemsChanged ();
		}

		protected override void OnDisposed ()
		{
			// Each null assignment runs through its setter, disposing the old binding and raising
			// a notification, before the base teardown runs. Commands and IsHomeScreenV2 are left
			// as they are.
			IsCalendarVisibleBinding = null;
			IsGroupedBinding = null;
			IsChecklistVisibleBinding = null;
			IsChecklistAddPaydayCompletedBinding = null;
			IsChecklistConfigureNotificationsCompletedBinding = null;
			IsChecklistPickBillersCompletedBinding = null;
			IsChecklistSyncBillerCompletedBinding = null;
			SelectedDateBinding = null;

			base.OnDisposed ();
		}
	}
}

/*
 * Wraps three native home-screen views in Control<T> objects that expose bindable properties. Each
 * value property reads and writes the wrapped view, and raises a change notification only when the
 * value differs. Each matching Binding property disposes the previous binding, points the new one
 * at this object and the property name, and pushes the current source value with UpdateTarget. The
 * Add methods register a child control and then give its native view to the wrapped view.
 * OnDisposed clears every binding by setting it to null.
 */
using System;

using Dorladex.Data;
using Dorladex.Models;

namespace Dorladex.Controls.Specialized
{
    /// <summary>
    /// Balances panel, which holds a type pivot, a bar and a list, with bindable IsReady and
    /// SelectedType.
    /// </summary>
    internal class HomeScreenBalancesPanel : Control<MBHomeScreenBalancesPanel>
    {
        private Binding isReadyBinding;

        private Binding selectedTypeBinding;

        public HomeScreenBalancesPanel()
            : base(new MBHomeScreenBalancesPanel())
        {
        }

        public bool IsReady
        {
            // No field backs this property; the wrapped view holds the value.
            get { return View.IsReady; }
            set
            {
                if (View.IsReady == value)
                    return;

                View.IsReady = value;
                OnPropertyChanged("IsReady");
            }
        }

        public Binding IsReadyBinding
        {
            get { return isReadyBinding; }
            set
            {
                if (isReadyBinding == value)
                    return;

                // The previous binding is disposed when it is replaced, so a binding passed in
                // here is owned by this control from then on.
                if (isReadyBinding != null)
                    isReadyBinding.Dispose();
                isReadyBinding = value;
                if (isReadyBinding != null)
                {
                    isReadyBinding.Target = this;
                    // The path is the property name as a string, so renaming IsReady without
                    // changing this string breaks the binding.
                    isReadyBinding.TargetPath = "IsReady";
                    // Applies the source's current value at once; it goes through the IsReady
                    // setter and its equality check.
                    isReadyBinding.UpdateTarget();
                }

                // Raised for null as well, including the null assignments made during disposal.
                OnPropertyChanged("IsReadyBinding");
            }
        }

        public BalanceShardRangeType SelectedType
        {
            get { return View.SelectedType; }
            set
            {
                if (View.SelectedType == value)
                    return;

                View.SelectedType = value;
                OnPropertyChanged("SelectedType");
            }
        }

        public Binding SelectedTypeBinding
        {
            get { return selectedTypeBinding; }
            set
            {
                if (selectedTypeBinding == value)
                    return;

                if (selectedTypeBinding != null)
                    selectedTypeBinding.Dispose();
                selectedTypeBinding = value;
                if (selectedTypeBinding != null)
                {
                    selectedTypeBinding.Target = this;
                    selectedTypeBinding.TargetPath = "SelectedType";
                    selectedTypeBinding.UpdateTarget();
                }

                OnPropertyChanged("SelectedTypeBinding");
            }
        }

        public void AddTypePivot(BalanceShardTypePivot pivot)
        {
            // The child is registered as a control before its native view is added to the wrapped
            // view.
            AddControl(pivot);
            View.AddTypePivot(pivot.View);
        }

        public void AddBar(BalanceShardBar bar)
        {
            AddControl(bar);
            View.AddBar(bar.View);
        }

        public void AddList(BalanceShardTableView table)
        {
            AddControl(table);
            View.AddList(table.View);
        }

        /// <summary>
        /// Setting each binding to null goes through its setter, which disposes the binding and
        /// raises its notification. The base disposal runs afterwards.
        /// </summary>
        protected override void OnDisposed()
        {
            IsReadyBinding = null;
            SelectedTypeBinding = null;
            base.OnDisposed();
        }
    }

    /// <summary>
    /// Bills panel, which holds a month pivot, bar, timeline, calendar and list. It has five
    /// bindable values that all follow the same view-backed pattern.
    /// </summary>
    internal class HomeScreenBillsPanel : Control<MBHomeScreenBillsPanel>
    {
        private Binding isCalendarVisibleBinding;

        private Binding isTimelineVisibleBinding;

        private Binding isReadyBinding;

        private Binding selectedDateBinding;

        private Binding isPanelVisibleBinding;

        public HomeScreenBillsPanel()
            : base(new MBHomeScreenBillsPanel())
        {
        }
        
        public bool IsPanelVisible
        {
            get { return View.IsPanelVisible; }
            set
            {
                if (View.IsPanelVisible == value)
                    return;

                // Written to the view before the notification, so handlers that read
                // IsPanelVisible see the new value.
                View.IsPanelVisible = value;
                OnPropertyChanged("IsPanelVisible");
            }
        }

        public Binding IsPanelVisibleBinding
        {
            get { return isPanelVisibleBinding; }
            set
            {
                if (isPanelVisibleBinding == value)
                    return;

                if (isPanelVisibleBinding != null)
                    isPanelVisibleBinding.Dispose();
                isPanelVisibleBinding = value;
                if (isPanelVisibleBinding != null)
                {
                    isPanelVisibleBinding.Target = this;
                    isPanelVisibleBinding.TargetPath = "IsPanelVisible";
                    isPanelVisibleBinding.UpdateTarget();
                }

                OnPropertyChanged("IsPanelVisibleBinding");
            }
        }

        public bool IsCalendarVisible
        {
            get { return View.IsCalendarVisible; }
            set
            {
                if (View.IsCalendarVisible == value)
                    return;

                View.IsCalendarVisible = value;
                OnPropertyChanged("IsCalendarVisible");
            }
        }

        public Binding IsCalendarVisibleBinding
        {
            get { return isCalendarVisibleBinding; }
            set
            {
                if (isCalendarVisibleBinding == value)
                    return;

                if (isCalendarVisibleBinding != null)
                    isCalendarVisibleBinding.Dispose();
                isCalendarVisibleBinding = value;
                if (isCalendarVisibleBinding != null)
                {
                    isCalendarVisibleBinding.Target = this;
                    isCalendarVisibleBinding.TargetPath = "IsCalendarVisible";
                    isCalendarVisibleBinding.UpdateTarget();
                }

                OnPropertyChanged("IsCalendarVisibleBinding");
            }
        }

        public bool IsTimelineVisible
        {
            get { return View.IsTimelineVisible; }
            set
            {
                if (View.IsTimelineVisible == value)
                    return;

                View.IsTimelineVisible = value;
                OnPropertyChanged("IsTimelineVisible");
            }
        }

        public Binding IsTimelineVisibleBinding
        {
            get { return isTimelineVisibleBinding; }
            set
            {
                if (isTimelineVisibleBinding == value)
                    return;

                if (isTimelineVisibleBinding != null)
                    isTimelineVisibleBinding.Dispose();
                isTimelineVisibleBinding = value;
                if (isTimelineVisibleBinding != null)
                {
                    isTimelineVisibleBinding.Target = this;
                    isTimelineVisibleBinding.TargetPath = "IsTimelineVisible";
                    isTimelineVisibleBinding.UpdateTarget();
                }

                OnPropertyChanged("IsTimelineVisibleBinding");
            }
        }

        public bool IsReady
        {
            get { return View.IsReady; }
            set
            {
                if (View.IsReady == value)
                    return;

                View.IsReady = value;
                OnPropertyChanged("IsReady");
            }
        }

        public Binding IsReadyBinding
        {
            get { return isReadyBinding; }
            set
            {
                if (isReadyBinding == value)
                    return;

                if (isReadyBinding != null)
                    isReadyBinding.Dispose();
                isReadyBinding = value;
                if (isReadyBinding != null)
                {
                    isReadyBinding.Target = this;
                    isReadyBinding.TargetPath = "IsReady";
                    isReadyBinding.UpdateTarget();
                }

                OnPropertyChanged("IsReadyBinding");
            }
        }

        public DateTime SelectedDate
        {
            get { return View.SelectedDate; }
            set
            {
                // DateTime equality compares ticks only. For example, the same day at 09:00 and at
                // 10:00 counts as a change, while two values with the same ticks but different
                // Kind do not.
                if (value == View.SelectedDate)
                    return;

                View.SelectedDate = value;
                OnPropertyChanged("SelectedDate");
            }
        }

        public Binding SelectedDateBinding
        {
            get { return selectedDateBinding; }
            set
            {
                // Reference comparison: assigning the binding that is already set does nothing and
                // does not dispose it.
                if (value == selectedDateBinding)
                    return;

                if (selectedDateBinding != null)
                    selectedDateBinding.Dispose();
                selectedDateBinding = value;
                if (selectedDateBinding != null)
                {
                    selectedDateBinding.Target = this;
                    selectedDateBinding.TargetPath = "SelectedDate";
                    selectedDateBinding.UpdateTarget();
                }

                OnPropertyChanged("SelectedDateBinding");                
            }
        }

        /// <summary>
        /// Each Add method registers the control first and then passes its view to the matching
        /// slot of the wrapped view.
        /// </summary>
        public void AddMonthPivot(BillShardMonthPivot pivot)
        {
            AddControl(pivot);
            View.AddMonthPivot(pivot.View);
        }

        public void AddBar(BillShardBar bar)
        {
            AddControl(bar);
            View.AddBar(bar.View);
        }

        public void AddTimeline(BillShardTimeline timeline)
        {
            AddControl(timeline);
            View.AddTimeline(timeline.View);
        }

        public void AddCalendar(BillShardCalendar calendar)
        {
            AddControl(calendar);
            View.AddCalendar(calendar.View);
        }

        public void AddList(BillShardTableView list)
        {
            AddControl(list);
            View.AddList(list.View);
        }

        /// <summary>
        /// All five bindings are released before the base disposal, so none of them still points at
        /// this control afterwards.
        /// </summary>
        protected override void OnDisposed()
        {
            IsCalendarVisibleBinding = null;
            IsTimelineVisibleBinding = null;
            IsReadyBinding = null;
            IsPanelVisibleBinding = null;
            SelectedDateBinding = null;
            base.OnDisposed();
        }
    }

    /// <summary>
    /// Content tabs with a bindable notification count and selected tab. Tab changes made in the
    /// view are reported back as SelectedTab notifications.
    /// </summary>
    internal class HomeScreenContentTabs : Control<MBHomeScreenContentTabs>
    {
        private Binding selectedTabBinding;

        private Binding notificationCountBinding;

        public HomeScreenContentTabs()
            : base(new MBHomeScreenContentTabs())
        {
            // Subscribes to the view's tab-change event so that changes made in the view reach
            // bindings.
            InitializeTheme();
        }

        public int NotificationCount
        {
            get { return View.NotificationCount; }
            set
            {
                if (View.NotificationCount == value)
                    return;

                View.NotificationCount = value;
                OnPropertyChanged("NotificationCount");
            }
        }

        public Binding NotificationCountBinding
        {
            get { return notificationCountBinding; }
            set
            {
                if (notificationCountBinding == value)
                    return;

                if (notificationCountBinding != null)
                    notificationCountBinding.Dispose();
                notificationCountBinding = value;
                if (notificationCountBinding != null)
                {
                    notificationCountBinding.Target = this;
                    notificationCountBinding.TargetPath = "NotificationCount";
                    notificationCountBinding.UpdateTarget();
                }

                OnPropertyChanged("NotificationCountBinding");
            }
        }

        public HomeScreenView SelectedTab
        {
            get { return View.SelectedTab; }
            set
            {
                // An unchanged tab returns early, so no notification is raised.
                if (View.SelectedTab == value)
                    return;

                View.SelectedTab = value;
                OnPropertyChanged("SelectedTab");
            }
        }

        public Binding SelectedTabBinding
        {
            get { return selectedTabBinding; }
            set
            {
                if (selectedTabBinding == value)
                    return;

                if (selectedTabBinding != null)
                    selectedTabBinding.Dispose();
                selectedTabBinding = value;
                if (selectedTabBinding != null)
                {
                    selectedTabBinding.Target = this;
                    selectedTabBinding.TargetPath = "SelectedTab";
                    selectedTabBinding.UpdateTarget();
                }

                OnPropertyChanged("SelectedTabBinding");
            }
        }

        protected override void OnDisposed()
        {
            NotificationCountBinding = null;
            SelectedTabBinding = null;
            // Unsubscribes before the base disposal so that the view's event no longer calls into
            // this disposed control.
            View.SelectedTabChanged -= OnSelectedTabChanged;
            base.OnDisposed();
        }

        /// <summary>
        /// No value is stored here because the SelectedTab getter reads the view; the notification
        /// alone lets bindings read the new tab.
        /// </summary>
        private void OnSelectedTabChanged(object sender, EventArgs e)
        {
            OnPropertyChanged("SelectedTab");
        }

        private void InitializeTheme()
        {
            View.SelectedTabChanged += OnSelectedTabChanged;
        }
    }
}

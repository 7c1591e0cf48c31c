/*
 * Wraps an MBHomeScreenContentPanel view and forwards three properties to it: SelectedTab, IsReady
 * and HasNotice. A change notification is raised only when the new value differs from the view's.
 * Each property has a companion Binding property that releases the old binding and points the new
 * one at this control under the matching property name. The Add methods register each child
 * control and place its view in the matching slot of this view, while the two Move methods pass
 * reorder operations straight to the view. Disposal clears all three bindings through their
 * setters before the base cleanup runs.
 */
namespace Dorladex.Controls.Specialized
{
    class HomeScreenContentPanel : Control<MBHomeScreenContentPanel>
    {
        public HomeScreenContentPanel()
            : base(new MBHomeScreenContentPanel())
        {
        }

        // Properties
        
        public Dorladex.Models.HomeScreenView SelectedTab
        {
            get
            {
                return View.SelectedTab;
            }

            set
            {
                // Writing only on change means setting the tab it already shows raises no
                // PropertyChanged event.
                if (View.SelectedTab != value)
                {
                    View.SelectedTab = value;
                    OnPropertyChanged("SelectedTab");
                }
            }
        }
        
        public Dorladex.Data.Binding SelectedTabBinding
        {
            get
            {
                return selectedTabBinding;
            }

            set
            {
                if (selectedTabBinding != value)
                {
                    // The old binding is disposed before it is replaced, so assigning null, as
                    // OnDisposed does, releases the current one, while assigning the same instance
                    // again does nothing.
                    if (selectedTabBinding != null)
                    {
                        selectedTabBinding.Dispose();
                    }

                    selectedTabBinding = value;

                    if (selectedTabBinding != null)
                    {
                        // Target and TargetPath are set before UpdateTarget is called, and
                        // TargetPath must match the property name "SelectedTab" exactly.
                        selectedTabBinding.Target = this;
                        selectedTabBinding.TargetPath = "SelectedTab";
                        selectedTabBinding.UpdateTarget();
                    }

                    OnPropertyChanged("SelectedTabBinding");
                }
            }
        }
        
        public bool IsReady
        {
            get
            {
                return View.IsReady;
            }

            set
            {
                if (value != View.IsReady)
                {
                    View.IsReady = value;
                    OnPropertyChanged("IsReady");
                }
            }
        }
        
        public Dorladex.Data.Binding IsReadyBinding
        {
            get
            {
                return isReadyBinding;
            }

            set
            {
                if (value != isReadyBinding)
                {
                    if (isReadyBinding != null)
                    {
                        isReadyBinding.Dispose();
                    }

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
        }
        
        public bool HasNotice
        {
            get
            {
                return View.HasNotice;
            }

            set
            {
                if (value != View.HasNotice)
                {
                    View.HasNotice = value;
                    OnPropertyChanged("HasNotice");
                }
            }
        }
        
        public Dorladex.Data.Binding HasNoticeBinding
        {
            get
            {
                return hasNoticeBinding;
            }

            set
            {
                if (value != hasNoticeBinding)
                {
                    if (hasNoticeBinding != null)
                    {
                        hasNoticeBinding.Dispose();
                    }

                    hasNoticeBinding = value;

                    if (hasNoticeBinding != null)
                    {
                        hasNoticeBinding.Target = this;
                        hasNoticeBinding.TargetPath = "HasNotice";
                        hasNoticeBinding.UpdateTarget();
                    }

                    OnPropertyChanged("HasNoticeBinding");
                }
            }
        }

        // Methods

        public void AddNotices(HomeScreenNoticePanel notice)
        {
            // Both steps are needed: AddControl registers the child with this control, and the
            // view call places the child's view in the notice slot of this panel's view.
            AddControl(notice);
            View.AddNoticePanel(notice.View);
        }
        
        public void AddTabs(HomeScreenContentTabs tabs)
        {
            AddControl(tabs);
            View.AddTabs(tabs.View);
        }
        
        public void AddBills(HomeScreenBillsPanel bills)
        {
            AddControl(bills);
            View.AddBillsPanel(bills.View);
        }
        
        public void AddNotifications(HomeScreenNotificationsPanel notifications)
        {
            AddControl(notifications);
            View.AddNotificationsPanel(notifications.View);
        }
        
        public void AddBalances(HomeScreenBalancesPanel balances)
        {
            AddControl(balances);
            View.AddBalancesPanel(balances.View);
        }
        
        public void AddMore(HomeScreenMorePanel more)
        {
            AddControl(more);
            View.AddMorePanel(more.View);
        }

        /// <summary>
        /// The operation goes straight to the view, and no child control is touched here.
        /// </summary>
        public void MoveBillShard(MBDynamicTableViewMoveOperation operation)
        {
            View.MoveBillShard(operation);
        }
        
        public void MoveBalanceShard(MBDynamicTableViewMoveOperation operation)
        {
            View.MoveBalanceShard(operation);
        }
        
        protected override void OnDisposed()
        {
            // Going through the setters disposes each current binding before base.OnDisposed runs.
            IsReadyBinding = null;
            HasNoticeBinding = null;
            SelectedTabBinding = null;
            base.OnDisposed();
        }

        // Fields

        Dorladex.Data.Binding isReadyBinding;
        /// <summary>
        /// Each binding field stays null until its Binding setter stores a value, and it is set
        /// back to null in OnDisposed.
        /// </summary>
        Dorladex.Data.Binding hasNoticeBinding;
        Dorladex.Data.Binding selectedTabBinding;
    }
}

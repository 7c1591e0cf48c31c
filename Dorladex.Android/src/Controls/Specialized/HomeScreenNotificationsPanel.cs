/*
 * Wraps an MBHomeScreenNotificationsPanel native view in a Control, passing its ready flag through
 * and letting a binding drive that flag. Child controls are registered with AddControl, and only
 * their native views are handed to the panel. On disposal, the binding is cleared through its
 * property setter so that it is disposed.
 */
using Dorladex.Data;
using Dorladex.ViewModels.Main;

namespace Dorladex.Controls.Specialized
{
    /// <summary>
    /// Represents a view that allows for home screen notifications and a welcome message to be animated in or out in a staggered fashion.
    /// </summary>
    internal class HomeScreenNotificationsPanel : Control<MBHomeScreenNotificationsPanel>
    {
        /// <summary>
        /// This binding feeds IsReady and is owned by this control. It is disposed when it is
        /// replaced or cleared.
        /// </summary>
        private Binding isReadyBinding;
        
        public HomeScreenNotificationsPanel()
            : base(new MBHomeScreenNotificationsPanel())
        {
        }

        #region Properties

        public bool IsReady
        {
            get { return View.IsReady; }
            // Only a real change is forwarded to the view, and only a real change raises the
            // IsReady notification.
            set
            {
                if (View.IsReady != value)
                {
                    View.IsReady = value;
                    OnPropertyChanged("IsReady");
                }
            }
        }

        public Binding IsReadyBinding
        {
            get { return isReadyBinding; }
            // The old binding is disposed first. The new one is then pointed at IsReady, and
            // UpdateTarget pushes the current source value at once, so the view matches the source
            // without waiting for a change.
            set
            {
                if (isReadyBinding != value)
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

        #endregion

        #region Public Methods

        public void AddList(TableView<HomeScreenNotificationViewModel> list)
        {
            // The wrapper becomes a child control, but the panel receives only the native view,
            // which it inserts at index 0.
            AddControl(list);
            View.AddList(list.View);
        }

        public void AddWelcomeMessage(ScrollView scrollView)
        {
            AddControl(scrollView);
            View.AddScrollView(scrollView.View);
        }

        #endregion

        #region Protected Methods

        protected override void OnDisposed()
        {
            // Assigning null goes through the setter, which disposes the current binding before
            // base disposal.
            IsReadyBinding = null;
            base.OnDisposed();
        }

        #endregion
    }
}

/*
 * Wraps the native checklist section header and connects it to commands and bindings. The native
 * view holds four completion flags. Setting one here forwards it and raises a property change, and
 * each flag has a binding property that attaches a binding to it by name. Construction subscribes
 * to the native view's five click events, and each click runs the matching command. The command is
 * read from its field at click time, so one assigned later is used on the next click. OnDisposed
 * clears the bindings and unsubscribes the five handlers before the base teardown.
 */
using System;

using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Util;
using Java.Lang;

namespace Dorladex.Controls.Specialized
{
    /// <summary>
    /// Represents the checklist section header of table view.
    /// </summary>
    internal class BillShardTableViewChecklistSectionHeader : BillShardTableViewSectionHeader
    {
        #region Private variables

        /// <summary>
        /// This header owns these bindings for the four completion flags. Each is disposed when
        /// replaced or when the header is disposed.
        /// </summary>
        private Data.Binding isPickBillersCompletedBinding;
        private Data.Binding isAddPaydayCompletedBinding;
        private Data.Binding isConfigureNotificationsCompletedBinding;
        private Data.Binding isSyncBillerCompletedBinding;
        /// <summary>
        /// Each command runs when its matching native button is clicked; a null command means the
        /// click does nothing.
        /// </summary>
        private ICommand addPaydayCommand;
        private ICommand closeCommand;
        private ICommand configureNotificationsCommand;
        private ICommand pickBillersCommand;
        private ICommand syncBillerCommand;

        #endregion // Private variables

        #region Constructors

        public BillShardTableViewChecklistSectionHeader()
            : base(new MBBillShardTableViewChecklistSectionHeader())
        {
            // Runs after the base constructor has received the native view, so View is available
            // for the event subscriptions.
            InitializeTheme();
        }

        #endregion // Constructors

        #region Properties

        public MBBillShardTableViewChecklistSectionHeader View
        {
            // The cast relies on the constructor having passed a new
            // MBBillShardTableViewChecklistSectionHeader to the base class.
            get { return (MBBillShardTableViewChecklistSectionHeader)base.View; }
        }

        /// <summary>
        /// Forwarded to the native header. Its setter swaps the button's image, enables or disables
        /// the button and refreshes the content. This wrapper adds only the change check and the
        /// notification.
        /// </summary>
        public bool IsPickBillersCompleted
        {
            get { return View.IsPickBillersCompleted; }
            set
            {
                if (View.IsPickBillersCompleted != value)
                {
                    View.IsPickBillersCompleted = value;
                    OnPropertyChanged("IsPickBillersCompleted");
                }
            }
        }

        /// <summary>
        /// Replacement runs in order: dispose the old binding, store the new one, target this
        /// header with path IsPickBillersCompleted, then call UpdateTarget. The path string must
        /// equal the property name.
        /// </summary>
        public Data.Binding IsPickBillersCompletedBinding
        {
            get { return isPickBillersCompletedBinding; }
            set
            {
                // Assigning the binding already held does nothing.
                if (isPickBillersCompletedBinding != value)
                {
                    if (isPickBillersCompletedBinding != null)
                        isPickBillersCompletedBinding.Dispose();

                    isPickBillersCompletedBinding = value;

                    if (isPickBillersCompletedBinding != null)
                    {
                        isPickBillersCompletedBinding.Target = this;
                        isPickBillersCompletedBinding.TargetPath = "IsPickBillersCompleted";
                        isPickBillersCompletedBinding.UpdateTarget();
                    }

                    OnPropertyChanged("IsPickBillersCompletedBinding");
                }
            }
        }

        /// <summary>
        /// Forwards the payday item's flag the same way as IsPickBillersCompleted.
        /// </summary>
        public bool IsAddPaydayCompleted
        {
            get { return View.IsAddPaydayCompleted; }
            set
            {
                if (View.IsAddPaydayCompleted != value)
                {
                    View.IsAddPaydayCompleted = value;
                    OnPropertyChanged("IsAddPaydayCompleted");
                }
            }
        }

        public Data.Binding IsAddPaydayCompletedBinding
        {
            get { return isAddPaydayCompletedBinding; }
            set
            {
                if (isAddPaydayCompletedBinding != value)
                {
                    if (isAddPaydayCompletedBinding != null)
                        isAddPaydayCompletedBinding.Dispose();

                    isAddPaydayCompletedBinding = value;

                    if (isAddPaydayCompletedBinding != null)
                    {
                        isAddPaydayCompletedBinding.Target = this;
                        isAddPaydayCompletedBinding.TargetPath = "IsAddPaydayCompleted";
                        isAddPaydayCompletedBinding.UpdateTarget();
                    }

                    OnPropertyChanged("IsAddPaydayCompletedBinding");
                }
            }
        }

        /// <summary>
        /// Forwards the notifications item's flag the same way; the native side restyles its
        /// button.
        /// </summary>
        public bool IsConfigureNotificationsCompleted
        {
            get { return View.IsConfigureNotificationsCompleted; }
            set
            {
                if (View.IsConfigureNotificationsCompleted != value)
                {
                    View.IsConfigureNotificationsCompleted = value;
                    OnPropertyChanged("IsConfigureNotificationsCompleted");
                }
            }
        }

        public Data.Binding IsConfigureNotificationsCompletedBinding
        {
            get { return isConfigureNotificationsCompletedBinding; }
            set
            {
                if (isConfigureNotificationsCompletedBinding != value)
                {
                    if (isConfigureNotificationsCompletedBinding != null)
                        isConfigureNotificationsCompletedBinding.Dispose();

                    isConfigureNotificationsCompletedBinding = value;

                    if (isConfigureNotificationsCompletedBinding != null)
                    {
                        isConfigureNotificationsCompletedBinding.Target = this;
                        isConfigureNotificationsCompletedBinding.TargetPath = "IsConfigureNotificationsCompleted";
                        isConfigureNotificationsCompletedBinding.UpdateTarget();
                    }

                    OnPropertyChanged("IsConfigureNotificationsCompletedBinding");
                }
            }
        }

        public bool IsSyncBillerCompleted
        {
            get { return View.IsSyncBillerCompleted; }
            set
            {
                if (View.IsSyncBillerCompleted != value)
                {
                    View.IsSyncBillerCompleted = value;
                    OnPropertyChanged("IsSyncBillerCompleted");
                }
            }
        }

        /// <summary>
        /// Follows the same dispose-then-attach order as the other flag bindings, using the
        /// IsSyncBillerCompleted path.
        /// </summary>
        public Data.Binding IsSyncBillerCompletedBinding
        {
            get { return isSyncBillerCompletedBinding; }
            set
            {
                if (isSyncBillerCompletedBinding != value)
                {
                    if (isSyncBillerCompletedBinding != null)
                        isSyncBillerCompletedBinding.Dispose();

                    isSyncBillerCompletedBinding = value;

                    if (isSyncBillerCompletedBinding != null)
                    {
                        isSyncBillerCompletedBinding.Target = this;
                        isSyncBillerCompletedBinding.TargetPath = "IsSyncBillerCompleted";
                        isSyncBillerCompletedBinding.UpdateTarget();
                    }

                    OnPropertyChanged("IsSyncBillerCompletedBinding");
                }
            }
        }

        /// <summary>
        /// Commands are plain fields with no binding. The change check only avoids a redundant
        /// notification.
        /// </summary>
        public ICommand AddPaydayCommand
        {
            get { return addPaydayCommand; }
            set
            {
                if (addPaydayCommand != value)
                {
                    addPaydayCommand = value;
                    OnPropertyChanged("AddPaydayCommand");
                }
            }
        }

        public ICommand CloseCommand
        {
            get { return closeCommand; }
            set
            {
                if (closeCommand != value)
                {
                    closeCommand = value;
                    OnPropertyChanged("CloseCommand");
                }
            }
        }

        public ICommand ConfigureNotificationsCommand
        {
            get { return configureNotificationsCommand; }
            set
            {
                if (configureNotificationsCommand != value)
                {
                    configureNotificationsCommand = value;
                    OnPropertyChanged("ConfigureNotificationsCommand");
                }
            }
        }

        public ICommand SyncBillerCommand
        {
            get { return syncBillerCommand; }
            set
            {
                if (syncBillerCommand != value)
                {
                    syncBillerCommand = value;
                    OnPropertyChanged("SyncBillerCommand");
                }
            }
        }

        public ICommand PickBillersCommand
        {
            get { return pickBillersCommand; }
            set
            {
                if (pickBillersCommand != value)
                {
                    pickBillersCommand = value;
                    OnPropertyChanged("PickBillersCommand");
                }
            }
        }

        #endregion // Properties

        /// <summary>
        /// Bindings are released first by assigning null, which disposes each one held.
        /// </summary>
        protected override void OnDisposed()
        {
            IsPickBillersCompletedBinding = null;
            IsAddPaydayCompletedBinding = null;
            IsConfigureNotificationsCompletedBinding = null;
            IsSyncBillerCompletedBinding = null;

            // These five removals mirror the additions in InitializeTheme, so the native view no
            // longer holds handlers that point back into this wrapper.
            View.AddPaydayClicked -= OnAddPaydayClicked;
            View.CloseClicked -= OnCloseClicked;
            View.ConfigureNotificationsClicked -= OnConfigureNotificationsClicked;
            View.PickBillersClicked -= OnPickBillersClicked;
            View.SyncBillerClicked -= OnSyncBillerClicked;

            base.OnDisposed();
        }

        /// <summary>
        /// Subscribes one handler per native click event. Each subscription has a matching removal
        /// in OnDisposed, so a new event must be added to both.
        /// </summary>
        private void InitializeTheme()
        {
            View.AddPaydayClicked += OnAddPaydayClicked;
            View.CloseClicked += OnCloseClicked;
            View.ConfigureNotificationsClicked += OnConfigureNotificationsClicked;
            View.PickBillersClicked += OnPickBillersClicked;
            View.SyncBillerClicked += OnSyncBillerClicked;
        }

        #region Events

        /// <summary>
        /// Reads the field at click time, so the command assigned most recently is the one
        /// executed.
        /// </summary>
        private void OnAddPaydayClicked(object sender, EventArgs e)
        {
            ExecuteCommand(addPaydayCommand);
        }

        private void OnCloseClicked(object sender, EventArgs e)
        {
            ExecuteCommand(closeCommand);
        }

        private void OnConfigureNotificationsClicked(object sender, EventArgs e)
        {
            ExecuteCommand(configureNotificationsCommand);
        }

        private void OnPickBillersClicked(object sender, EventArgs e)
        {
            ExecuteCommand(pickBillersCommand);
        }

        private void OnSyncBillerClicked(object sender, EventArgs e)
        {
            ExecuteCommand(syncBillerCommand);
        }

        #endregion // Events

        /// <summary>
        /// Runs the command with a null parameter and skips a null command. CanExecute is never
        /// consulted, so the command runs whenever the native button raises its click.
        /// </summary>
        private void ExecuteCommand(ICommand command)
        {
            if (command != null)
                command.Execute(null);
        }
    }
}

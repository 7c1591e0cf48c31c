/*
 * Wraps a native MBBalanceShardPanel view as a panel inside a table cell. The panel shows a
 * description, a syncing state and up to three command buttons: support, sync and update. Each
 * display property reads and writes straight through to View and raises a change notification only
 * when the value actually differs. Each matching Binding property owns its binding, disposes the
 * one it replaces and points the new one at its property. The Update…Binding helpers create a
 * binding the first time and retarget the same object afterwards. Taps on the view's buttons run
 * whatever ICommand is stored at that moment, and OnDisposed clears every binding and unhooks
 * those tap handlers.
 */
using System;

using Dorladex;
using Dorladex.Data;


namespace Dorladex.Controls.Specialized
{

    /// <summary>
    /// Subclasses pass their own MBBalanceShardPanel-derived view through the protected
    /// constructor, so the tap wiring done there also applies to them.
    /// </summary>
    internal class BalanceShardPanel
        : DynamicTableViewPanel
    {
        #region Fields

        /// <summary>
        /// The three command fields are read only by the tap handlers at tap time; any of them may
        /// be null, and then the matching tap does nothing.
        /// </summary>
        private ICommand
            commandSupport;

        private ICommand
            commandSync;

        private ICommand
            commandUpdate;

        #endregion

        #region Bindings

        /// <summary>
        /// Every binding field is owned by this panel: its property setter disposes the previous
        /// value, and OnDisposed releases all of them by setting their properties to null.
        /// </summary>
        private Binding
            descriptionBinding;

        private Binding
            isSyncCommandVisibleBinding;

        private Binding
            isSyncingBinding;

        private Binding
            isUpdateCommandVisibleBinding;

        private Binding
            isSupportCommandVisibleBinding;

        #endregion

        #region Constructors

        /// <summary>
        /// The native view is built from the cell's own View and handed to the protected
        /// constructor.
        /// </summary>
        public BalanceShardPanel(
            DynamicTableViewCell cell)
            : this(new MBBalanceShardPanel(cell.View))
        {
        }

        /// <summary>
        /// Subscribes to the view's tap events through InitializeTheme, and OnDisposed removes
        /// exactly these three handlers again.
        /// </summary>
        protected BalanceShardPanel(
            MBBalanceShardPanel panel)
            : base(panel)
        {
            InitializeTheme();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Hides the base View with the concrete type; the cast holds because both constructors
        /// give the base an MBBalanceShardPanel or a subclass of it.
        /// </summary>
        public new MBBalanceShardPanel View
        {
            get
            {
                return (MBBalanceShardPanel)base.View;
            }
        }

        /// <summary>
        /// No field backs this property: the text lives in View.Details, and the inequality check
        /// stops repeated assignments of the same text from raising PropertyChanged.
        /// </summary>
        public string Description
        {
            get
            {
                return View.Details;
            }
            set
            {
                if (View.Details != value)
                {
                    View.Details = value;

                    OnPropertyChanged("Description");
                }
            }
        }

        /// <summary>
        /// A new binding first disposes the old one, then is aimed at Description and updated at
        /// once, so the view shows the source value without waiting for a change. Setting null only
        /// disposes the old binding. Assigning the same instance again does nothing.
        /// </summary>
        public Binding DescriptionBinding
        {
            get
            {
                return descriptionBinding;
            }
            set
            {
                if (descriptionBinding != value)
                {
                    if (descriptionBinding != null) descriptionBinding.Dispose();

                    descriptionBinding = value;

                    if (descriptionBinding != null)
                    {
                        descriptionBinding.Target = this;
                        descriptionBinding.TargetPath = "Description";
                        descriptionBinding.UpdateTarget();
                    }

                    OnPropertyChanged("DescriptionBinding");
                }
            }
        }

        /// <summary>
        /// Pass-through to View.IsSyncCommandVisible, with the same change guard as Description.
        /// </summary>
        public bool IsSyncCommandVisible
        {
            get
            {
                return View.IsSyncCommandVisible;
            }
            set
            {
                if (View.IsSyncCommandVisible != value)
                {
                    View.IsSyncCommandVisible = value;

                    OnPropertyChanged("IsSyncCommandVisible");
                }
            }
        }

        /// <summary>
        /// Same ownership steps as DescriptionBinding: dispose the old binding, target
        /// IsSyncCommandVisible, refresh immediately.
        /// </summary>
        public Binding IsSyncCommandVisibleBinding
        {
            get
            {
                return isSyncCommandVisibleBinding;
            }
            set
            {
                if (isSyncCommandVisibleBinding != value)
                {
                    if (isSyncCommandVisibleBinding != null) isSyncCommandVisibleBinding.Dispose();

                    isSyncCommandVisibleBinding = value;

                    if (isSyncCommandVisibleBinding != null)
                    {
                        isSyncCommandVisibleBinding.Target = this;
                        isSyncCommandVisibleBinding.TargetPath = "IsSyncCommandVisible";
                        isSyncCommandVisibleBinding.UpdateTarget();
                    }

                    OnPropertyChanged("IsSyncCommandVisibleBinding");
                }
            }
        }

        /// <summary>
        /// The value is stored only on the view, and notification is raised only on a real change.
        /// </summary>
        public bool IsSyncing
        {
            get
            {
                return View.IsSyncing;
            }
            set
            {
                if (View.IsSyncing != value)
                {
                    View.IsSyncing = value;

                    OnPropertyChanged("IsSyncing");
                }
            }
        }

        /// <summary>
        /// Owned binding targeting IsSyncing; replacing it disposes the previous one.
        /// </summary>
        public Binding IsSyncingBinding
        {
            get
            {
                return isSyncingBinding;
            }
            set
            {
                if (isSyncingBinding != value)
                {
                    if (isSyncingBinding != null) isSyncingBinding.Dispose();

                    isSyncingBinding = value;

                    if (isSyncingBinding != null)
                    {
                        isSyncingBinding.Target = this;
                        isSyncingBinding.TargetPath = "IsSyncing";
                        isSyncingBinding.UpdateTarget();
                    }

                    OnPropertyChanged("IsSyncingBinding");
                }
            }
        }

        /// <summary>
        /// Pass-through to View.IsUpdateCommandVisible with a change guard.
        /// </summary>
        public bool IsUpdateCommandVisible
        {
            get
            {
                return View.IsUpdateCommandVisible;
            }
            set
            {
                if (View.IsUpdateCommandVisible != value)
                {
                    View.IsUpdateCommandVisible = value;

                    OnPropertyChanged("IsUpdateCommandVisible");
                }
            }
        }

        /// <summary>
        /// Owned binding targeting IsUpdateCommandVisible, applied as soon as it is assigned.
        /// </summary>
        public Binding IsUpdateCommandVisibleBinding
        {
            get
            {
                return isUpdateCommandVisibleBinding;
            }
            set
            {
                if (isUpdateCommandVisibleBinding != value)
                {
                    if (isUpdateCommandVisibleBinding != null)
                        isUpdateCommandVisibleBinding.Dispose();

                    isUpdateCommandVisibleBinding = value;

                    if (isUpdateCommandVisibleBinding != null)
                    {
                        isUpdateCommandVisibleBinding.Target = this;
                        isUpdateCommandVisibleBinding.TargetPath = "IsUpdateCommandVisible";
                        isUpdateCommandVisibleBinding.UpdateTarget();
                    }

                    OnPropertyChanged("IsUpdateCommandVisibleBinding");
                }
            }
        }

        /// <summary>
        /// Storing a command does not touch the view. OnSyncCommandTapped reads the field when a
        /// tap happens, so a swapped command takes effect on the next tap without resubscribing.
        /// </summary>
        public ICommand SyncCommand
        {
            get
            {
                return commandSync;
            }
            set
            {
                if (commandSync != value)
                {
                    commandSync = value;

                    OnPropertyChanged("SyncCommand");
                }
            }
        }

        public ICommand UpdateCommand
        {
            get
            {
                return commandUpdate;
            }
            set
            {
                if (commandUpdate != value)
                {
                    commandUpdate = value;

                    OnPropertyChanged("UpdateCommand");
                }
            }
        }

        public ICommand SupportCommand
        {
            get
            {
                return commandSupport;
            }
            set
            {
                if (commandSupport != value)
                {
                    commandSupport = value;

                    OnPropertyChanged("SupportCommand");
                }
            }
        }
        

        /// <summary>
        /// Same as the three-argument form with a null converter.
        /// </summary>
        public void UpdateIsSyncCommandVisibleBinding(
            object source,
            string sourcePath)
        {
            UpdateIsSyncCommandVisibleBinding(source, sourcePath, null);
        }

        /// <summary>
        /// The first call creates the binding through IsSyncCommandVisibleBinding, which sets its
        /// target, path and initial value. Later calls reuse that object: they overwrite converter,
        /// source and path, then call UpdateTarget so the new source's value shows. For example, a
        /// cell rebound from item A to item B keeps one Binding whose Source moves from A to B. A
        /// null converter clears any converter set earlier.
        /// </summary>
        public void UpdateIsSyncCommandVisibleBinding(
            object source,
            string sourcePath,
            IValueConverter converter)
        {
            if (isSyncCommandVisibleBinding == null)
            {
                IsSyncCommandVisibleBinding = new Binding()
                {
                    Converter = converter,
                    Source = source,
                    SourcePath = sourcePath,
                };
            }
            else
            {
                isSyncCommandVisibleBinding.Converter = converter;
                isSyncCommandVisibleBinding.Source = source;
                isSyncCommandVisibleBinding.SourcePath = sourcePath;
                isSyncCommandVisibleBinding.UpdateTarget();
            }
        }

        /// <summary>
        /// Same as the three-argument form with a null converter.
        /// </summary>
        public void UpdateIsSyncingBinding(
            object source,
            string sourcePath)
        {
            UpdateIsSyncingBinding(source, sourcePath, null);
        }

        /// <summary>
        /// Same create-or-retarget steps as UpdateIsSyncCommandVisibleBinding, for IsSyncing.
        /// </summary>
        public void UpdateIsSyncingBinding(
            object source,
            string sourcePath,
            IValueConverter converter)
        {
            if (isSyncingBinding == null)
            {
                IsSyncingBinding = new Binding()
                {
                    Converter = converter,
                    Source = source,
                    SourcePath = sourcePath,
                };
            }
            else
            {
                isSyncingBinding.Converter = converter;
                isSyncingBinding.Source = source;
                isSyncingBinding.SourcePath = sourcePath;
                isSyncingBinding.UpdateTarget();
            }
        }

        /// <summary>
        /// Pass-through to View.IsSupportCommandVisible with a change guard.
        /// </summary>
        public bool IsSupportCommandVisible
        {
            get
            {
                return View.IsSupportCommandVisible;
            }
            set
            {
                if (View.IsSupportCommandVisible != value)
                {
                    View.IsSupportCommandVisible = value;

                    OnPropertyChanged("IsSupportCommandVisible");
                }
            }
        }

        /// <summary>
        /// Owned binding targeting IsSupportCommandVisible; the old binding is disposed before the
        /// new one is applied.
        /// </summary>
        public Binding IsSupportCommandVisibleBinding
        {
            get
            {
                return isSupportCommandVisibleBinding;
            }
            set
            {
                if (isSupportCommandVisibleBinding != value)
                {
                    if (isSupportCommandVisibleBinding != null) isSupportCommandVisibleBinding.Dispose();

                    isSupportCommandVisibleBinding = value;

                    if (isSupportCommandVisibleBinding != null)
                    {
                        isSupportCommandVisibleBinding.Target = this;
                        isSupportCommandVisibleBinding.TargetPath = "IsSupportCommandVisible";
                        isSupportCommandVisibleBinding.UpdateTarget();
                    }

                    OnPropertyChanged("IsSupportCommandVisibleBinding");
                }
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Same as the three-argument form with a null converter.
        /// </summary>
        public void UpdateDescriptionBinding(
            object source,
            string sourcePath)
        {
            UpdateDescriptionBinding(source, sourcePath, null);
        }

        /// <summary>
        /// Creates DescriptionBinding on first use; afterwards it retargets the existing binding in
        /// place and refreshes it.
        /// </summary>
        public void UpdateDescriptionBinding(
            object source,
            string sourcePath,
            IValueConverter converter)
        {
            if (descriptionBinding == null)
            {
                DescriptionBinding = new Binding()
                {
                    Converter = converter,
                    Source = source,
                    SourcePath = sourcePath,
                };
            }
            else
            {
                descriptionBinding.Converter = converter;
                descriptionBinding.Source = source;
                descriptionBinding.SourcePath = sourcePath;
                descriptionBinding.UpdateTarget();
            }
        }

        /// <summary>
        /// Same as the three-argument form with a null converter.
        /// </summary>
        public void UpdateIsUpdateCommandVisibleBinding(
            object source,
            string sourcePath)
        {
            UpdateIsUpdateCommandVisibleBinding(source, sourcePath, null);
        }

        /// <summary>
        /// Creates the binding on first use, otherwise retargets and refreshes it; a null converter
        /// replaces any earlier one.
        /// </summary>
        public void UpdateIsUpdateCommandVisibleBinding(
            object source,
            string sourcePath,
            IValueConverter converter)
        {
            if (isUpdateCommandVisibleBinding == null)
            {
                IsUpdateCommandVisibleBinding = new Binding()
                {
                    Converter = converter,
                    Source = source,
                    SourcePath = sourcePath,
                };
            }
            else
            {
                isUpdateCommandVisibleBinding.Converter = converter;
                isUpdateCommandVisibleBinding.Source = source;
                isUpdateCommandVisibleBinding.SourcePath = sourcePath;
                isUpdateCommandVisibleBinding.UpdateTarget();
            }
        }

        /// <summary>
        /// Same as the three-argument form with a null converter.
        /// </summary>
        public void UpdateIsSupportCommandVisibleBinding(
            object source,
            string sourcePath)
        {
            UpdateIsSupportCommandVisibleBinding(source, sourcePath, null);
        }

        /// <summary>
        /// Create-or-retarget for IsSupportCommandVisible, the same as the other Update…Binding
        /// helpers.
        /// </summary>
        public void UpdateIsSupportCommandVisibleBinding(
            object source,
            string sourcePath,
            IValueConverter converter)
        {
            if (isSupportCommandVisibleBinding == null)
            {
                IsSupportCommandVisibleBinding = new Binding()
                {
                    Converter = converter,
                    Source = source,
                    SourcePath = sourcePath,
                };
            }
            else
            {
                isSupportCommandVisibleBinding.Converter = converter;
                isSupportCommandVisibleBinding.Source = source;
                isSupportCommandVisibleBinding.SourcePath = sourcePath;
                isSupportCommandVisibleBinding.UpdateTarget();
            }
        }

        /// <summary>
        /// Each binding is set to null through its property so that it gets disposed. Then the
        /// three handlers added in InitializeTheme are removed before base disposal, so the view's
        /// events no longer reference this panel.
        /// </summary>
        protected override void OnDisposed()
        {
            DescriptionBinding = null;
            IsSupportCommandVisibleBinding = null;
            IsSyncingBinding = null;
            IsSyncCommandVisibleBinding = null;
            IsUpdateCommandVisibleBinding = null;

            View.SupportCommandTapped -= OnSupportCommandTapped;
            View.SyncCommandTapped -= OnSyncCommandTapped;
            View.UpdateCommandTapped -= OnUpdateCommandTapped;

            base.OnDisposed();
        }

        /// <summary>
        /// The field is copied to a local so the null check and the call use the same command even
        /// if SupportCommand is reassigned in between; the command always receives a null
        /// parameter.
        /// </summary>
        private void OnSupportCommandTapped(
            object sender,
            EventArgs e)
        {
            var command = commandSupport;
            if (command != null) command.Execute(null);
        }

        /// <summary>
        /// Same local-copy pattern as OnSupportCommandTapped, for the sync command.
        /// </summary>
        private void OnSyncCommandTapped(
            object sender,
            EventArgs e)
        {
            var command = commandSync;
            if (command != null) command.Execute(null);
        }

        /// <summary>
        /// Same local-copy pattern, for the update command.
        /// </summary>
        private void OnUpdateCommandTapped(
            object sender,
            EventArgs e)
        {
            var command = commandUpdate;
            if (command != null) command.Execute(null);
        }

        /// <summary>
        /// Only subscribes the tap handlers; it must run once per panel, since a second call would
        /// add each handler twice.
        /// </summary>
        private void InitializeTheme()
        {
            View.SupportCommandTapped += OnSupportCommandTapped;
            View.SyncCommandTapped += OnSyncCommandTapped;
            View.UpdateCommandTapped += OnUpdateCommandTapped;
        }

        #endregion
    }
}

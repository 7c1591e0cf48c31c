/*
 * Wraps a themed popup view in a page overlay and turns the view's settings into properties that
 * raise PropertyChanged only when a value actually changes. Title, image, image visibility, close
 * visibility and header colour each also accept a Binding. The control owns that Binding, points
 * it at its own property of the same name and disposes it when it is replaced or the control is
 * disposed. The constructor subscribes to the view's Closed event, and disposal detaches every
 * binding before unsubscribing and handing off to the base class.
 */
using Dorladex.Data;

namespace Dorladex.Controls.Popups
{
    /// <summary>
    /// Control wrapper around MBThemedPopupOverlay: bindable title, image, image visibility, width
    /// and header options, close visibility and header colour, with the view's Closed event
    /// forwarded to CloseCommand.
    /// </summary>
    internal class ThemedPopupOverlay : PageOverlay
    {
        /// <summary>
        /// The view is created here and passed to the base, which is what makes the typed View cast
        /// below match.
        /// </summary>
        public ThemedPopupOverlay()
            : base(new MBThemedPopupOverlay())
        {
            // Runs after the base constructor, so View already returns the popup view when the
            // handler is attached.
            InitializeTheme();
        }

        /// <summary>
        /// Hides the base property with a typed version; it is a cast, not a copy, so changes made
        /// through it reach the same view instance.
        /// </summary>
        public new MBThemedPopupOverlay View { get { return (MBThemedPopupOverlay)base.View; } }

        /// <summary>
        /// Lives only on this control, unlike the other values, which are kept by the view.
        /// </summary>
        ICommand _closeCommand;
        public ICommand CloseCommand
        {
            get { return _closeCommand; }
            set
            {
                // Reference comparison: assigning the instance already held does nothing, but a
                // different command instance always replaces it and raises PropertyChanged.
                if (!ReferenceEquals(_closeCommand, value))
                {
                    _closeCommand = value;
                    OnPropertyChanged("CloseCommand");
                }
            }
        }

        /// <summary>
        /// Compares through MBImage.Equals so reassigning an equal image raises no PropertyChanged.
        /// </summary>
        public MBImage Image { get { return View.Image; } set { if (!MBImage.Equals(View.Image, value)) { View.Image = value; OnPropertyChanged("Image"); } } }
        
        /// <summary>
        /// Owned by this control: it is disposed when another binding, or null, is assigned and
        /// when the control is disposed.
        /// </summary>
        Binding imageBinding;
        public Binding ImageBinding
        {
            get
            {
                return imageBinding;
            }
            set
            {
                // The previous binding is disposed before the new one is attached; null only
                // detaches.
                if (!ReferenceEquals(imageBinding, value))
                {
                    if (imageBinding != null)
                        imageBinding.Dispose();

                    imageBinding = value;

                    if (imageBinding != null)
                    {
                        imageBinding.Target = this;
                        imageBinding.TargetPath = "Image";
                        // Pushes the current source value into the view straight away.
                        imageBinding.UpdateTarget();
                    }

                    OnPropertyChanged("ImageBinding");
                }
            }
        }

        /// <summary>
        /// No backing field; the value lives on the view, and setting the current value again
        /// leaves both the view and PropertyChanged untouched.
        /// </summary>
        public bool IsImageVisible { get { return View.IsImageVisible; } set { if (View.IsImageVisible != value) { View.IsImageVisible = value; OnPropertyChanged("IsImageVisible"); } } }
        
        /// <summary>
        /// Same replace, dispose and attach steps as ImageBinding, with TargetPath naming the
        /// IsImageVisible property of this control.
        /// </summary>
        Binding isImageVisibleBinding;
        public Binding IsImageVisibleBinding
        {
            get
            {
                return isImageVisibleBinding;
            }
            set
            {
                if (!ReferenceEquals(isImageVisibleBinding, value))
                {
                    if (isImageVisibleBinding != null)
                        isImageVisibleBinding.Dispose();

                    isImageVisibleBinding = value;

                    if (isImageVisibleBinding != null)
                    {
                        isImageVisibleBinding.Target = this;
                        isImageVisibleBinding.TargetPath = "IsImageVisible";
                        isImageVisibleBinding.UpdateTarget();
                    }

                    OnPropertyChanged("IsImageVisibleBinding");
                }
            }
        }

        /// <summary>
        /// IsWide and IsThinHeader have no Binding companion and can only be set directly.
        /// </summary>
        public bool IsWide { get { return View.IsWide; } set { if (View.IsWide != value) { View.IsWide = value; OnPropertyChanged("IsWide"); } } }
        public bool IsThinHeader { get { return View.IsThinHeader; } set { if (View.IsThinHeader != value) { View.IsThinHeader = value; OnPropertyChanged("IsThinHeader"); } } }
        /// <summary>
        /// String != compares text, so assigning a new string with the same characters, or null
        /// over null, changes nothing and raises no event.
        /// </summary>
        public string Title { get { return View.Title; } set { if (View.Title != value) { View.Title = value; OnPropertyChanged("Title"); } } }
        
        /// <summary>
        /// Targets Title; the binding gets this control, not the view, as its target, so values
        /// pass through the setter and its equality check.
        /// </summary>
        Binding titleBinding;
        public Binding TitleBinding
        {
            get
            {
                return titleBinding;
            }
            set
            {
                if (!ReferenceEquals(titleBinding, value))
                {
                    if (titleBinding != null)
                        titleBinding.Dispose();

                    titleBinding = value;

                    if (titleBinding != null)
                    {
                        titleBinding.Target = this;
                        titleBinding.TargetPath = "Title";
                        titleBinding.UpdateTarget();
                    }

                    OnPropertyChanged("TitleBinding");
                }
            }
        }

        /// <summary>
        /// Forwards to the view like the other flags; false over false is a no-op.
        /// </summary>
        public bool IsCloseVisible { get { return View.IsCloseVisible; } set { if (View.IsCloseVisible != value) { View.IsCloseVisible = value; OnPropertyChanged("IsCloseVisible"); } } }
        
        /// <summary>
        /// Detached with the others in OnDisposed; assigning a new binding disposes the old one
        /// first so two bindings never write IsCloseVisible at once.
        /// </summary>
        Binding isCloseVisibleBinding;
        public Binding IsCloseVisibleBinding
        {
            get
            {
                return isCloseVisibleBinding;
            }
            set
            {
                if (!ReferenceEquals(isCloseVisibleBinding, value))
                {
                    if (isCloseVisibleBinding != null)
                        isCloseVisibleBinding.Dispose();

                    isCloseVisibleBinding = value;

                    if (isCloseVisibleBinding != null)
                    {
                        isCloseVisibleBinding.Target = this;
                        isCloseVisibleBinding.TargetPath = "IsCloseVisible";
                        isCloseVisibleBinding.UpdateTarget();
                    }

                    OnPropertyChanged("IsCloseVisibleBinding");
                }
            }
        }
        
        /// <summary>
        /// Compared through MBColor.Equals so equal colours do not trigger PropertyChanged.
        /// </summary>
        public MBColor HeaderBackgroundColor { get { return View.HeaderBackgroundColor; } set { if (!MBColor.Equals(View.HeaderBackgroundColor, value)) { View.HeaderBackgroundColor = value; OnPropertyChanged("HeaderBackgroundColor"); } } }
        
        /// <summary>
        /// Same pattern again, with TargetPath set to HeaderBackgroundColor.
        /// </summary>
        Binding headerBackgroundColorBinding;
        public Binding HeaderBackgroundColorBinding
        {
            get
            {
                return headerBackgroundColorBinding;
            }
            set
            {
                if (!ReferenceEquals(headerBackgroundColorBinding, value))
                {
                    if (headerBackgroundColorBinding != null)
                        headerBackgroundColorBinding.Dispose();

                    headerBackgroundColorBinding = value;

                    if (headerBackgroundColorBinding != null)
                    {
                        headerBackgroundColorBinding.Target = this;
                        headerBackgroundColorBinding.TargetPath = "HeaderBackgroundColor";
                        headerBackgroundColorBinding.UpdateTarget();
                    }

                    OnPropertyChanged("HeaderBackgroundColorBinding");
                }
            }
        }

        protected override void OnDisposed()
        {
            // Nulling each binding runs its setter, disposing it before the view goes away.
            HeaderBackgroundColorBinding = null;
            ImageBinding = null;
            IsImageVisibleBinding = null;
            TitleBinding = null;
            IsCloseVisibleBinding = null;

            // Without this the view would keep a delegate to this disposed control and could still
            // run CloseCommand when it closes.
            View.Closed -= OnClosed;

            // Called last, so View is still read through base.View while the bindings and the
            // handler are being detached.
            base.OnDisposed();
        }

        /// <summary>
        /// Runs CloseCommand with a null parameter whenever the view reports Closed; nothing
        /// happens without a command.
        /// </summary>
        void OnClosed(object sender, System.EventArgs e)
        {
            // Reads the field once so the null check and Execute act on the same command instance.
            var command = _closeCommand;
            if (command != null)
                command.Execute(null);
        }

        /// <summary>
        /// Only hooks the Closed event; the visual settings are left at the values the view itself
        /// starts with.
        /// </summary>
        void InitializeTheme()
        {
            // Paired with the unsubscribe in OnDisposed.
            View.Closed += OnClosed;
        }
    }
}

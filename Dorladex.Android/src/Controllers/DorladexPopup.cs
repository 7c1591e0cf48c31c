namespace Dorladex.Controllers
{
    using Dorladex.Controls;
    using Dorladex.Controls.Popups;
    using Dorladex.Data;
    using Dorladex.Resources;
    using Dorladex.ViewModels;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;

    #region Classes

    /// <summary>Provides a standard popup to a Dorladex application.</summary>
    internal abstract class DorladexPopup : IDisposable, INotifyPropertyChanged
    {
        // VARIABLES

        private List<Animator> animators = new List<Animator>();
        /// <summary>
        /// disposed makes a second Dispose call a no-op, and initialized makes Initialize run its
        /// body only once per instance.
        /// </summary>
        private bool disposed = false,
            initialized = false,
            isBackEnabled = true;
        /// <summary>
        /// The popup owns this binding: it is disposed when replaced through IsBackEnabledBinding
        /// and again in Dispose.
        /// </summary>
        private Binding isBackEnabledBinding = null;
        private Dictionary<string, string> parameters = new Dictionary<string, string>();
        /// <summary>
        /// Stays null until a subclass calls AddControlView, normally from OnInitialized. Show uses
        /// it without a null check, so it must be set first.
        /// </summary>
        private PageOverlay overlay = null;
        private ViewModel viewModel = null;

        // CONSTRUCTORS

        /// <summary>Initializes a new instance of the <see cref="DorladexPopup"/> class without a view model.</summary>
        protected DorladexPopup() : this(null)
        {
        }

        /// <summary>Initializes a new instance of the <see cref="DorladexPopup"/> class by using the specified View Model parameter.</summary>
        /// <param name="viewModel">The view model that will handle all processing for this popup.</param>
        protected DorladexPopup(ViewModel viewModel)
        {
            this.viewModel = viewModel;
        }

        // EVENTS

        /// <summary>Occurs when a property value changes.</summary>
        public event PropertyChangedEventHandler PropertyChanged;

        // PROPERTIES

        /// <summary>Gets a value indicating whether this popup is "pinned" and will persist for the lifetime of the application.</summary>
        public virtual bool IsSticky => false;

        /// <summary>Gets or sets a value indicating whether the device back button is enabled or disabled.</summary>
        public bool IsBackEnabled
        {
            get
            {
                return this.isBackEnabled;
            }
            set
            {
                // Raises PropertyChanged only on an actual change, so assigning the same value
                // sends no notification.
                if (this.isBackEnabled != value)
                {
                    this.isBackEnabled = value;
                    this.OnPropertyChanged(nameof(IsBackEnabled));
                }
            }
        }

        /// <summary>Gets or sets the <see cref="Binding"/> object for the IsBackEnabled property.</summary>
        public Binding IsBackEnabledBinding
        {
            get
            {
                return this.isBackEnabledBinding;
            }
            set
            {
                if (this.isBackEnabledBinding != value)
                {
                    // The old binding is disposed before the new one is stored, so it no longer
                    // writes into this popup.
                    if (this.isBackEnabledBinding != null)
                    {
                        this.isBackEnabledBinding.Dispose();
                    }

                    this.isBackEnabledBinding = value;

                    if (this.isBackEnabledBinding != null)
                    {
                        // TargetPath must match the property name exactly, because the binding
                        // locates IsBackEnabled by this string.
                        this.isBackEnabledBinding.Target = this;
                        this.isBackEnabledBinding.TargetPath = "IsBackEnabled";
                        // Pushes the source's current value right away, so IsBackEnabled is
                        // correct before the source first changes.
                        this.isBackEnabledBinding.UpdateTarget();
                    }

                    this.OnPropertyChanged(nameof(IsBackEnabledBinding));
                }
            }
        }

        /// <summary>Gets the parameters associated with this popup.</summary>
        public Dictionary<string, string> Parameters => this.parameters;

        /// <summary>Gets the action sheet that is available from any screen or popup within this application.</summary>
        public ActionSheet ActionSheet => DorladexApplication.Current.Controller.ActionSheet;

        /// <summary>Gets the overlay that defines the layout of this popup.</summary>
        public PageOverlay Overlay => this.overlay;

        /// <summary>Gets the represented view model of this popup.</summary>
        public ViewModel ViewModel => this.viewModel;

        /// <summary>Gets a value indicating whether the keyboard is visible.</summary>
        public bool IsKeyboardVisible
        {
            get
            {
                return MBKeyboardListener.IsKeyboardVisible;
            }
        }

        // METHODS

        /// <summary>Initializes the view and viewmodel using the Parameters from the Popup.</summary>
        public void Initialize()
        {
            if (!this.initialized)
            {
                DorladexApplication.Current.Client.Logger.LogInfo(nameof(DorladexPopup), "{0}: {1}()", this.GetType(), nameof(Initialize));

                // Add the keyboard listeners.
                this.AddKeyboardListeners();

                // Set before the view model and OnInitialized run, so a nested Initialize call
                // from either of them does nothing.
                this.initialized = true;

                // Initialize the view model.
                if (this.viewModel != null)
                {
                    // The view model receives the Parameters dictionary, so callers must fill
                    // Parameters before calling Initialize.
                    this.viewModel.Initialize(this.parameters);
                }

                // Runs after the view model is initialized, so subclasses can read its state when
                // building the overlay.
                this.OnInitialized();
            }
        }

        /// <summary>Displays this popup.</summary>
        /// <param name="animated">If set to <c>true</c> the display is animated.</param>
        /// <param name="callback">Callback that will be invoked when done.</param>
        public void Show(bool animated, Action callback)
        {
            DorladexApplication.Current.Client.Logger.LogInfo(nameof(DorladexPopup), "{0}: {1}()", this.GetType(), nameof(Show));

            // The caller's callback runs before OnPopupAppeared.
            this.overlay.Show(animated, () =>
            {
                callback?.Invoke();
                this.OnPopupAppeared();
            });
        }

        /// <summary>Hides this popup.</summary>
        /// <param name="callback">Callback that will be invoked when done.</param>
        public void Hide(Action callback)
        {
            DorladexApplication.Current.Client.Logger.LogInfo(nameof(DorladexPopup), "{0}: {1}()", this.GetType(), nameof(Hide));

            // With no overlay, Hide does nothing and the callback is never invoked.
            if (this.overlay != null)
            {
                this.overlay.Hide(() =>
                {
                    callback?.Invoke();
                    this.OnPopupDisappeared();
                });
            }
        }

        /// <summary>Releases all resources used by this popup.</summary>
        public void Dispose()
        {
            if (!this.disposed)
            {
                DorladexApplication.Current.Client.Logger.LogInfo(nameof(DorladexPopup), "{0}: {1}()", this.GetType(), nameof(Dispose));

                // Set before OnDispose, so a Dispose call made from a subclass hook returns at
                // once.
                this.disposed = true;

                // Subclass cleanup runs first, while the binding, overlay and view model are still
                // available.
                this.OnDispose();

                if (this.isBackEnabledBinding != null)
                {
                    this.isBackEnabledBinding.Dispose();
                    this.isBackEnabledBinding = null;
                }

                if (this.overlay != null)
                {
                    this.overlay.Dispose();
                    this.overlay = null;
                }

                if (this.viewModel != null)
                {
                    this.viewModel.Dispose();
                    this.viewModel = null;
                }

                // Every animator registered through AddAnimator is disposed here, and the list is
                // emptied.
                if (this.animators != null)
                {
                    foreach (Animator animator in this.animators)
                    {
                        animator.Dispose();
                    }

                    this.animators.Clear();
                }

                // Remove the keyboard listeners.
                this.RemoveKeyboardListeners();
            }
        }

        /// <summary>Gets the <see cref="ViewModel"/> as the specified type.</summary>
        /// <typeparam name="T">The type of view model to cast to.</typeparam>
        /// <returns>The typed view model.</returns>
        public T GetViewModel<T>() where T : ViewModel
        {
            // Returns null when there is no view model, and throws InvalidCastException when the
            // view model is not a T.
            return (T)this.viewModel;
        }

        /// <summary>Adds the specified <see cref="PageOverlay"/>.</summary>
        /// <param name="popup"></param>
        protected void AddControlView(PageOverlay popup)
        {
            // Replaces any earlier overlay without disposing it. Only the overlay set last is
            // disposed in Dispose.
            this.overlay = popup;
        }

        /// <summary>Adds an animator that will be disposed when this object disposes.</summary>
        /// <param name="animator">The animator that will be added.</param>
        protected void AddAnimator(Animator animator)
        {
            this.animators.Add(animator);
        }

        /// <summary>Called when this popup is initialized.</summary>
        protected virtual void OnInitialized()
        {
        }

        /// <summary>Called when this popup is disposed.</summary>
        protected virtual void OnDispose()
        {
        }

        /// <summary>Called when this popup has appeared.</summary>
        protected virtual void OnPopupAppeared()
        {
        }

        /// <summary>Called when this popup has disappeared.</summary>
        protected virtual void OnPopupDisappeared()
        {
        }

        /// <summary>Called when a view-model property value has changed.</summary>
        /// <param name="propertyName">The property that changed.</param>
        protected void OnPropertyChanged(string propertyName)
        {
            // Copying the handler to a local keeps an unsubscribe between the check and the call
            // from leaving it null.
            PropertyChangedEventHandler handler = this.PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// MBKeyboardListener events are static and keep this instance reachable until
        /// RemoveKeyboardListeners runs. Removing handlers that were never added has no effect.
        /// </summary>
        private void AddKeyboardListeners()
        {
            MBKeyboardListener.AfterHide += this.OnKeyboardDidHide;
            MBKeyboardListener.BeforeShow += this.OnKeyboardWillShow;
        }

        private void RemoveKeyboardListeners()
        {
            MBKeyboardListener.AfterHide -= this.OnKeyboardDidHide;
            MBKeyboardListener.BeforeShow -= this.OnKeyboardWillShow;
        }

        /// <summary>
        /// Both keyboard events only raise a change notification; IsKeyboardVisible itself is read
        /// from MBKeyboardListener each time.
        /// </summary>
        private void OnKeyboardWillShow(object sender, EventArgs e)
        {
            this.OnPropertyChanged(nameof(IsKeyboardVisible));
        }

        private void OnKeyboardDidHide(object sender, EventArgs e)
        {
            this.OnPropertyChanged(nameof(IsKeyboardVisible));
        }
    }

    /// <summary>Provides a standard Dorladex view.</summary>
    /// <typeparam name="T">The model class that represents the ViewModel for the view.</typeparam>
    internal abstract class DorladexView<T> : DorladexView where T : ViewModel, new()
    {
        /// <summary>Initializes a new instance of the <see cref="DorladexView&lt;T&gt;"/> class using the default view-model implementation.</summary>
        public DorladexView() : base(new T())
        {
        }

        /// <summary>Initializes a new instance of the <see cref="DorladexView&lt;T&gt;"/> class using the specified view-model implementation.</summary>
        /// <param name="viewModel">The subclass view-model.</param>
        public DorladexView(T viewModel) : base(viewModel)
        {
        }

        /// <summary>Gets the view model as the specified type.</summary>
        protected T ViewModel => (T)base.ViewModel;
    }

    /// <summary>Provides a standard Dorladex view.</summary>
    internal abstract class DorladexView : IDisposable, INotifyPropertyChanged
    {
        // VARIABLES

        private bool disposed = false;
        private ViewModel viewModel;
        private Control view;

        // CONSTRUCTORS

        /// <summary>Initializes a new instance of the <see cref="DorladexView"/> class using the specified view-model implementation.</summary>
        /// <param name="model">The view-model for this view.</param>
        public DorladexView(ViewModel model)
        {
            // May be null. Initialize and Dispose both skip the view model when it is null.
            this.viewModel = model;
        }

        // EVENTS

        /// <summary>Occurs when a property value changes.</summary>
        public event PropertyChangedEventHandler PropertyChanged;

        // PROPERTIES

        /// <summary>Gets the view that defines the layout for this view.</summary>
        public Control View
        {
            get
            {
                return this.view;
            }
            protected set
            {
                // Notifies only when a different control is assigned.
                if (this.view != value)
                {
                    this.view = value;
                    this.OnPropertyChanged(nameof(View));
                }
            }
        }

        /// <summary>Gets a value indicating whether the keyboard is visible.</summary>
        public bool IsKeyboardVisible
        {
            get
            {
                return MBKeyboardListener.IsKeyboardVisible;
            }
        }

        /// <summary>Gets the view model used for this view.</summary>
        protected ViewModel ViewModel => this.viewModel;

        // METHODS

        /// <summary>Releases all resources used by this view.</summary>
        public void Dispose()
        {
            if (!this.disposed)
            {
                // Set before OnDisposed, so a nested Dispose call from the hook returns at once.
                this.disposed = true;

                this.OnDisposed();

                if (this.viewModel != null)
                {
                    // The view model is disposed but the field is kept, so ViewModel still returns
                    // the disposed instance afterwards.
                    this.viewModel.Dispose();
                }

                if (this.view != null)
                {
                    this.view.Dispose();
                    // The view is cleared after disposal, so View returns null from then on.
                    this.view = null;
                }

                // Remove the keyboard listeners.
                this.RemoveKeyboardListeners();
            }
        }

        /// <summary>Initializes this view and the ViewModel using the specified parameters.</summary>
        /// <param name="parameters">The parameters.</param>
        public void Initialize(IDictionary<string, string> parameters)
        {
            // Add the keyboard listeners.
            this.AddKeyboardListeners();

            // Initialize the view model.
            if (this.viewModel != null)
            {
                // Initialize has no run-once guard. Each call subscribes the keyboard handlers
                // again, while Dispose removes a single subscription.
                this.viewModel.Initialize(parameters);
            }

            // Called after the view model is initialized, so OnInitialized can read its state.
            this.OnInitialized();
        }

        /// <summary>Called when this view has initialized.</summary>
        protected virtual void OnInitialized()
        {
        }

        /// <summary>Called when this view has been disposed.</summary>
        protected virtual void OnDisposed()
        {
        }

        /// <summary>Called when a view-model property value has changed.</summary>
        /// <param name="propertyName">The property that changed.</param>
        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = this.PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        private void AddKeyboardListeners()
        {
            MBKeyboardListener.AfterHide += this.OnKeyboardDidHide;
            MBKeyboardListener.BeforeShow += this.OnKeyboardWillShow;
        }

        /// <summary>
        /// Safe to call without a matching Add; C# event removal of an absent handler does nothing.
        /// </summary>
        private void RemoveKeyboardListeners()
        {
            MBKeyboardListener.AfterHide -= this.OnKeyboardDidHide;
            MBKeyboardListener.BeforeShow -= this.OnKeyboardWillShow;
        }

        private void OnKeyboardWillShow(object sender, EventArgs e)
        {
            this.OnPropertyChanged(nameof(IsKeyboardVisible));
        }

        private void OnKeyboardDidHide(object sender, EventArgs e)
        {
            this.OnPropertyChanged(nameof(IsKeyboardVisible));
        }
    }

    /// <summary>Provides a popup window for displaying the WebView popup.</summary>
    internal class BrowserPopup : DorladexPopup
    {
        // CONSTRUCTORS

        /// <summary>Initializes a new instance of the <see cref="BrowserPopup"/> class.</summary>
        public BrowserPopup() : base(new BrowserViewModel())
        {
        }

        // METHODS

        /// <summary>Called when the view model has been loaded.</summary>
        protected override void OnInitialized()
        {
            // The cast matches the BrowserViewModel passed to the base constructor.
            BrowserViewModel viewModel = this.GetViewModel<BrowserViewModel>();

            // Build the control.
            BrowserOverlay control = new BrowserOverlay()
            {
                DoneCommand = viewModel.DoneCommand,
                UrlBinding = new Binding(viewModel, nameof(viewModel.Url)),
                TitleBinding = new Binding(viewModel, nameof(viewModel.Title)),
                IsNavigationVisible = viewModel.IsNavigationVisible
            };

            // Add the control to this popup.
            this.AddControlView(control);
        }
    }

    /// <summary>Provides a popup window for displaying connectivity popup.</summary>
    internal class ConnectivityPopup : DorladexPopup
    {
        // CONSTRUCTORS

        /// <summary>Initializes a new instance of the <see cref="ConnectivityPopup"/> class.</summary>
        public ConnectivityPopup() : base(new ConnectivityViewModel())
        {
        }

        // METHODS

        /// <summary>Called when the view model has been loaded.</summary>
        protected override void OnInitialized()
        {
            // The cast matches the ConnectivityViewModel passed to the base constructor.
            ConnectivityViewModel viewModel = this.GetViewModel<ConnectivityViewModel>();

            // Add our content items to the content.
            VerticalGrid content = new VerticalGrid()
            {
                Padding = new MBThickness(0f, 20f, 0f, 20f)
            };

            // Fixed rows are spacers. Together with the grid padding they frame the description,
            // help link and button.
            content.Add(MBGridSizing.Fixed, 20f);
            content.Add(MBGridSizing.Auto, new Label()
            {
                Font = Fonts.FontNormal,
                Text = Strings.ConnectivityDescription,
                TextAlignment = MBTextAlignment.Center
            });
            content.Add(MBGridSizing.Fixed, 20f);

            content.Add(MBGridSizing.Auto, MBGridAlignment.Center, new TextButton()
            {
                Command = viewModel.HelpCommand,
                Font = Fonts.FontNormalBold,
                Text = Strings.CommandConnectivityHelp,
            });
            content.Add(MBGridSizing.Fixed, 30f);

            // The same CloseCommand serves both this button and the overlay's close button, so
            // both dismiss the popup the same way.
            content.Add(MBGridSizing.Fixed, 40f, new Button(MBButtonStyle.Theme)
            {
                Command = viewModel.CloseCommand,
                TextFont = Fonts.FontMediumNarrowBold,
                Text = Strings.CommandGotIt
            });
            content.Add(MBGridSizing.Fixed, 20f);

            // Build the popup view.
            ThemedPopupOverlay popup = new ThemedPopupOverlay()
            {
                CloseCommand = viewModel.CloseCommand,
                IsCloseVisible = true,
                Title = Strings.ConnectivityTitle
            };
            // The grid sits inside the themed overlay, and that overlay becomes this popup's
            // overlay.
            popup.AddControlView(content);

            // Add the control to this popup.
            this.AddControlView(popup);
        }
    }

    #endregion
}

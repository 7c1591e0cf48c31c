namespace Dorladex.Controls
{
    using Android.App;
    using Android.Content;
    using Android.Graphics.Drawables;
    using Dorladex;

    using System;
    using System.Linq;

    /// <summary>Overlay showing the web browser.</summary>
    internal class MBBrowserOverlay : MBPageOverlay
    {
        /// <summary>Whether the browser is loading a web page.</summary>
        private bool isLoading;
        /// <summary>Whether the browser can navigate back.</summary>
        private bool isBackEnabled;
        /// <summary>Whether the browser can navigate forward.</summary>
        private bool isForwardEnabled;
        /// <summary>Whether the navigation area is visible.</summary>
        private bool isNavigationVisible;
        /// <summary>Title of the current site.</summary>
        private string title;

        /// <summary>View for showing the URL of the current site.</summary>
        private MBFormInputField navigation;
        /// <summary>Button for dismissing the browser.</summary>
        private MBNavigationBarButton buttonDone;
        /// <summary>Button for navigating back in the browser.</summary>
        private MBNavigationBarButton buttonBack;
        /// <summary>Button for navigating forward in the browser.</summary>
        private MBNavigationBarButton buttonForward;
        /// <summary>View showing loading progress for the current site.</summary>
        private MBNavigationBarProgress progress;
        /// <summary>Label for showing the title of the current site.</summary>
        private MBLabel titleLabel;

        /// <summary>Initializes a new instance of the MBBrowserOverlay class.</summary>
        public MBBrowserOverlay()
        {
            // Child views are created here rather than in the JNI constructor, so an instance
            // built from a native handle has no buttons, field or progress view and its events and
            // setters would dereference null.
            InitializeTheme();
        }

        /// <summary>Initializes a new instance of the MBBrowserOverlay class.</summary>
        /// <param name="ptr">Android runtime state.</param>
        /// <param name="ownership">Ownership state.</param>
        public MBBrowserOverlay(IntPtr ptr, Android.Runtime.JniHandleOwnership ownership)
            : base(ptr, ownership)
        {
        }

        /// <summary>Event that occurs when the back button is clicked.</summary>
        public event EventHandler BackClicked
        {
            // Handlers are attached straight to the button, so they must be added after
            // construction and before disposal clears the button field.
            add { buttonBack.Clicked += value; }
            remove { buttonBack.Clicked -= value; }
        }

        /// <summary>Event that occurs when the done button is clicked.</summary>
        public event EventHandler DoneClicked
        {
            add { buttonDone.Clicked += value; }
            remove { buttonDone.Clicked -= value; }
        }

        /// <summary>Event that occurs when the forward button is clicked.</summary>
        public event EventHandler ForwardClicked
        {
            add { buttonForward.Clicked += value; }
            remove { buttonForward.Clicked -= value; }
        }

        /// <summary>Gets or sets the URL being navigated.</summary>
        public string Url
        {
            get
            {
                // Returns null once the navigation field has been disposed, rather than throwing.
                return navigation?.Text;
            }
            set
            {
                if (navigation != null)
                {
                    navigation.Text = value;
                }
            }
        }

        /// <summary>Gets or sets a value indicating whether to show the loading progress.</summary>
        /// <value>True if a web page is loading, false otherwise.</value>
        public bool IsLoading
        {
            get
            {
                return isLoading;
            }
            set
            {
                // Progress is only started or stopped on a real change, so repeated sets of the
                // same value do not restart the animation.
                if (isLoading != value)
                {
                    isLoading = value;

                    if (isLoading)
                    {
                        progress.Start();
                    }
                    else
                    {
                        progress.Stop(false);
                    }
                }
            }
        }

        /// <summary>Gets or sets a value indicating whether the browser can navigate back.</summary>
        public bool IsBackEnabled
        {
            get
            {
                return isBackEnabled;
            }
            set
            {
                if (isBackEnabled != value)
                {
                    isBackEnabled = value;

                    // The button state mirrors the backing field; the field starts false to match
                    // the button created disabled.
                    buttonBack.IsEnabled = isBackEnabled;
                }
            }
        }

        /// <summary>Gets or sets a value indicating whether the browser can navigate forward.</summary>
        public bool IsForwardEnabled
        {
            get
            {
                return isForwardEnabled;
            }
            set
            {
                if (isForwardEnabled != value)
                {
                    isForwardEnabled = value;

                    buttonForward.IsEnabled = isForwardEnabled;
                }
            }
        }

        /// <summary>Gets or sets a value indicating whether the navigation area is visible.</summary>
        /// <value>True if the navigation area is visible, false otherwise.</value>
        public bool IsNavigationVisible
        {
            get
            {
                return isNavigationVisible;
            }
            set
            {
                if (isNavigationVisible != value)
                {
                    isNavigationVisible = value;

                    // The backing field is set before the children are updated so code reading
                    // IsNavigationVisible during the update sees the new state.
                    navigation.SetVisibility(isNavigationVisible);
                    buttonBack.SetVisibility(isNavigationVisible);
                    buttonForward.SetVisibility(isNavigationVisible);
                    titleLabel.SetVisibility(IsTitleVisible);

                    // A layout pass is requested because the navigation field and title share the
                    // same slot in the bar.
                    SetNeedsLayout();
                }
            }
        }

        /// <summary>Gets or sets the title of the current site.</summary>
        public string Title
        {
            get
            {
                return title;
            }
            set
            {
                if (title != value)
                {
                    title = value;

                    titleLabel.Text = title;
                    // Visibility is recomputed when the title changes and when
                    // IsNavigationVisible changes.
                    titleLabel.SetVisibility(IsTitleVisible);
                }
            }
        }

        /// <summary>Gets a value indicating whether the title is visible.</summary>
        /// <value>True if the title is visible, false otherwise.</value>
        public bool IsTitleVisible
        {
            get
            {
                // The title only shows when there is text and the address field is hidden; both
                // use the same vertical slot.
                return !String.IsNullOrEmpty(title) && !isNavigationVisible;
            }
        }

        /// <summary>Invoked when the view should perform its layout.</summary>
        /// <param name="changed">True if the size has changed since the previous layout, false otherwise.</param>
        protected override void OnLayout(bool changed)
        {
            var top = MBDevice.GetStatusBarHeight();
            var navigationBarHeight = MBNavigationBar.NavigationBarHeight;
            // Content starts below the status bar plus the bar itself; for a 24 status bar and 56
            // bar, content begins at 80.
            var navigationBarTop = top + navigationBarHeight;

            var relativeFrame = GetRelativeFrame();
            relativeFrame.Height -= navigationBarTop;
            relativeFrame.Y += navigationBarTop;

            for (int a = 0, c = ChildCount; a < c; a++)
            {
                Android.Views.View view = GetBaseChildAt(a);

                // Every child other than the bar controls fills the content area below the bar,
                // including the progress and title views, which are then framed again below.
                if (view != navigation && view != buttonBack && view != buttonDone && view != buttonForward)
                {
                    view.SetFrame(relativeFrame);
                }
            }

            var progressSize = progress.Measure(relativeFrame.Size);
            // Progress sits at the top of the bar, just under the status bar, across the full
            // width.
            progress.SetFrame(new MBRectangleF(0, top, relativeFrame.Width, progressSize.Height));

            var doneSize = buttonDone.Measure(relativeFrame.Size);
            buttonDone.SetFrame(new MBRectangleF(relativeFrame.Width - doneSize.Width, top, doneSize.Width, doneSize.Height));

            var backSize = buttonBack.Measure(relativeFrame.Size);
            buttonBack.SetFrame(new MBRectangleF(0, top, backSize.Width, backSize.Height));

            var forwardSize = buttonForward.Measure(relativeFrame.Size);
            // Forward sits immediately right of back, so its x depends on back being measured
            // first.
            buttonForward.SetFrame(new MBRectangleF(backSize.Width, top, forwardSize.Width, forwardSize.Height));

            var navigationHeight = navigationBarHeight * 0.65f;
            // Twice the width of back plus forward is reserved so the centered field clears both
            // the left buttons and the done button on the right; for 48 and 48 on 400 wide, about
            // 400 - 192 - 15 = 193.
            var navigationWidth = relativeFrame.Width - ((backSize.Width + forwardSize.Width) * 2) - MBMetrics.Scale(15);
            navigation.SetFrame(new MBRectangleF(relativeFrame.Width.Center(navigationWidth), top + navigationBarHeight.Center(navigationHeight), navigationWidth, navigationHeight));

            var titleSize = titleLabel.MeasureText(title, Fonts.FontTitle);
            // The title uses the field's height to find its top, so it sits on the same line as
            // the hidden address field.
            titleLabel.SetFrame(new MBRectangleF(relativeFrame.Width.Center(titleSize.Width), top + navigationBarHeight.Center(navigationHeight), titleSize.Width, titleSize.Height));
        }

        /// <summary>Invoked to draw.</summary>
        /// <param name="canvas">Canvas to draw with.</param>
        protected override void OnDraw(MBCanvas canvas)
        {
            var relativeFrame = GetRelativeFrame();

            // The filled area covers the status bar and the bar; without material design the
            // border and shadow heights are taken off so the border drawn below fits within the
            // bar.
            var navigationBarHeight = MBNavigationBar.NavigationBarHeight + MBDevice.GetStatusBarHeight();
            if (!Dorladex.DeviceInfo.IsMaterialDesign)
            {
                navigationBarHeight -= MBNavigationBar.NavigationBarBorderHeight;
                navigationBarHeight -= MBNavigationBar.NavigationBarShadowHeight;
            }

            // Draw background
            canvas.SetFillColor(Colors.Theme);
            canvas.FillRect(new MBRectangleF(relativeFrame.X, relativeFrame.Y, relativeFrame.Width, navigationBarHeight));

            // Draw border
            if (!Dorladex.DeviceInfo.IsMaterialDesign)
            {
                var borderTop = relativeFrame.Y + navigationBarHeight;
                canvas.SetFillColor(Colors.NavigationBarBorder);
                canvas.FillRect(new MBRectangleF(relativeFrame.X, borderTop, relativeFrame.Width, MBNavigationBar.NavigationBarBorderHeight));
            }

            // Base drawing comes after the bar background so anything the base draws lands on top
            // of it.
            base.OnDraw(canvas);
        }

        /// <summary>Invoked when the view is disposed.</summary>
        protected override void OnDisposed()
        {
            if (navigation != null)
            {
                navigation.RemoveFromSuperviewAndDispose();
                navigation = null;
            }

            if (buttonBack != null)
            {
                buttonBack.RemoveFromSuperviewAndDispose();
                buttonBack = null;
            }

            if (buttonForward != null)
            {
                buttonForward.RemoveFromSuperviewAndDispose();
                buttonForward = null;
            }

            if (buttonDone != null)
            {
                buttonDone.RemoveFromSuperviewAndDispose();
                buttonDone = null;
            }

            if (progress != null)
            {
                progress.RemoveFromSuperviewAndDispose();
                progress = null;
            }

            if (titleLabel != null)
            {
                titleLabel.RemoveFromSuperviewAndDispose();
                titleLabel = null;
            }

            // Child views are released before the base disposes, and each field is nulled so a
            // later property read sees null instead of a disposed view.
            base.OnDisposed();
        }

        /// <summary>Initializes the theme.</summary>
        private void InitializeTheme()
        {
            SetDrawingEnabled(true);

            navigation = new MBFormInputField
            {
                BackgroundColor = Colors.ThemeDark,
                Corners = MBCorners.All,
                CornerRadius = 5,
                BorderColor = Colors.Transparent,
                Font = Fonts.FontSmall,
                IsEnabled = false,
                Padding = new MBThickness(4, 8, 3, 8),
                TextColor = Colors.WhiteText
            };

            // The backing field is set to true to match the field that is now visible; leaving it
            // false would make the first set to false a no-op.
            isNavigationVisible = true;
            AddSubview(navigation);

            titleLabel = new MBLabel
            {
                BackgroundColor = Colors.Transparent,
                Text = title,
                TextColor = Colors.WhiteText,
                Font = Fonts.FontTitle,
            };
            AddSubview(titleLabel);

            buttonBack = new MBNavigationBarButton(MBNavigationBarButtonType.Back);
            // Back and forward start disabled until the owner reports history through
            // IsBackEnabled and IsForwardEnabled.
            buttonBack.IsEnabled = false;
            AddSubview(buttonBack);

            buttonForward = new MBNavigationBarButton(MBNavigationBarButtonType.Image);
            buttonForward.Image = new MBImage("Images/arrow_forward");
            buttonForward.IsEnabled = false;
            AddSubview(buttonForward);

            buttonDone = new MBNavigationBarButton(MBNavigationBarButtonType.Text)
            {
                Text = Dorladex.Resources.Strings.CommandDone
            };
            AddSubview(buttonDone);

            progress = new MBNavigationBarProgress();
            // Progress is added last so it is drawn above the other bar controls.
            AddSubview(progress);
        }
    }
}

/*
 * Hosts one page: a status strip, an optional navigation bar and the page's content views stacked
 * top to bottom, over either a flat colour or a cover-scaled background image. PositionViews is
 * the central layout pass. It runs from OnLayout, from AddNavigationBar and when IsStatusBarHidden
 * changes, and it ends with UpdateBackgroundImage so the image frame follows the bars. Keyboard
 * callbacks record the keyboard rectangle and then either animate content heights or request a
 * layout. While isKeyboardAnimating is set, OnLayout does nothing, so the animation is not
 * overwritten. MBPageStatus is the strip under the system status bar, painted as a colour, as
 * black, or as a tinted shared header image.
 */
namespace Dorladex.Controls
{
    #region Using Directives

    using System;
    using Dorladex.Data;

    #endregion

    #region MBPageContainer

    internal class MBPageContainer : MBView
    {
        #region Constants

        /// <summary>
        /// Z ordering values. This file uses only ZNavigationBar, ZContent and ZBackground;
        /// ZNotificationBar and ZContextualButton share 995.
        /// </summary>
        public const int ZMessageBox = 1020;
        public const int ZMessageBoxBackground = 1010;
        public const int ZActionSheet = 1005;
        public const int ZActionSheetOverlay = 1004;
        public const int ZOverlay = 1000;
        public const int ZOverlayBackground = 999;
        public const int ZNotificationToast = 998;
        public const int ZNotificationBar = 995;
        public const int ZContextualButton = 995;
        public const int ZNavigationBar = 990;
        public const int ZMessageBar = 980;
        public const int ZContainer = 970;
        public const int ZNavigationMenu = 960;

        public const int ZContent = 2;
        public const int ZBackground = 1;

        public const float KeyboardAnimationDelay = 500; // ms

        #endregion

        #region Variables

        private MBPage page;
        private MBPageStatus status;
        private MBNavigationBar bar;
        private bool isStatusBarTransparent;
        private bool isStatusBarHidden;
        private bool isKeyboardShown;
        /// <summary>
        /// Set for the length of a keyboard show or hide animation; OnLayout returns early while it
        /// is true.
        /// </summary>
        private bool isKeyboardAnimating;
        /// <summary>
        /// When true, the keyboard callbacks leave content sizes alone and only time the keyboard
        /// animation.
        /// </summary>
        private bool isResizeForKeyboardDisabled;
        private MBImageView backgroundImageView;
        private MBImage backgroundImage;
        private MBColor backgroundImageOverlayColor;
        private MBColor backgroundColor;
        /// <summary>
        /// Bounds from the last keyboard show event, of which only Height is used. It is cleared on
        /// hide and is not updated while resizing is disabled.
        /// </summary>
        private MBRectangleF rectKeyboard;
        /// <summary>
        /// Defaults to 500 ms in InitializeTheme; this class only stores it.
        /// </summary>
        private TimeSpan passiveMessageDelay;
        private MBColor statusBarColor;

        #endregion

        #region Constructors

        /// <summary>
        /// InitializeTheme sets the background and creates the status view, so status is non-null
        /// for containers built here.
        /// </summary>
        public MBPageContainer(MBPage page)
        {
            #region Initialization

            this.page = page;
            this.InitializeTheme();

            #endregion
        }

        /// <summary>
        /// This constructor skips InitializeTheme, so status stays null and PositionViews returns
        /// without laying anything out.
        /// </summary>
        public MBPageContainer(IntPtr ptr, Android.Runtime.JniHandleOwnership ownership) : base(ptr, ownership)
        {

        }

        #endregion

        #region MBPageContainer Members

        public bool IsResizeForKeyboardDisabled
        {
            get { return this.isResizeForKeyboardDisabled; }
            set
            {
                this.isResizeForKeyboardDisabled = value;
            }
        }

        public TimeSpan PassiveMessageDelay
        {
            get { return this.passiveMessageDelay; }
            set { this.passiveMessageDelay = value; }
        }

        /// <summary>
        /// The image view is created on the first differing assignment. It is inserted at index 0
        /// with ZBackground and disabled, and keeps existing after the image is cleared.
        /// </summary>
        public MBImage BackgroundImage
        {
            get { return this.backgroundImage; }
            set
            {
                if (!MBImage.Equals(value, this.backgroundImage))
                {
                    this.backgroundImage = value;

                    if (this.backgroundImageView == null)
                    {
                        this.backgroundImageView = new MBImageView();
                        // Applies an overlay colour that was set before any image existed; later
                        // changes go through the BackgroundImageOverlayColor setter.
                        this.backgroundImageView.ImageColor = this.backgroundImageOverlayColor;
                        this.backgroundImageView.Scaling = MBImageScaling.Cover;
                        this.backgroundImageView.ZPosition = ZBackground;
                        this.backgroundImageView.SetEnabled(false);

                        this.InsertSubview(this.backgroundImageView, 0);

                        // backgroundImage is already assigned at this point, so this takes the
                        // image branch and sizes the new view right away.
                        this.UpdateBackgroundImage();
                    }

                    this.backgroundImageView.Image = this.backgroundImage;
                }
            }
        }

        public MBColor BackgroundImageOverlayColor
        {
            get { return this.backgroundImageOverlayColor; }
            set
            {
                if (!MBColor.Equals(this.backgroundImageOverlayColor, value))
                {
                    this.backgroundImageOverlayColor = value;

                    if (this.backgroundImageView != null)
                        this.backgroundImageView.ImageColor = value;
                }
            }
        }

        public MBColor BackgroundColor
        {
            get { return this.backgroundColor; }
            set
            {
                if (this.backgroundColor != value)
                {
                    this.backgroundColor = value;

                    // Null means the theme default, by the same rule as InitializeTheme:
                    // AppBackground without a theme, Transparent with one.
                    if (value == null)
                        if (!DorladexApplication.Current.Controller.HasTheme())
                            this.backgroundColor = Colors.AppBackground;
                        else
                            this.backgroundColor =  Colors.Transparent;        


                    // This paints the colour even while an image is set; the next
                    // UpdateBackgroundImage switches the container back to transparent.
                    this.SetBackground(this.backgroundColor);
                }
            }
        }

        /// <summary>
        /// The image offset adds the status bar height only when the strip is opaque, so the image
        /// frame is recomputed here.
        /// </summary>
        public bool IsStatusBarTransparent
        {
            get { return this.isStatusBarTransparent; }
            set
            {
                if (this.isStatusBarTransparent != value)
                {
                    this.isStatusBarTransparent = value;
                    this.status.IsTransparent = value;

                    this.UpdateBackgroundImage();
                }
            }
        }

        /// <summary>
        /// When hidden, PositionViews neither moves nor resizes the status view, and the navigation
        /// bar starts at y = 0.
        /// </summary>
        public bool IsStatusBarHidden
        {
            get { return this.isStatusBarHidden; }
            set
            {
                if (this.isStatusBarHidden != value)
                {
                    this.isStatusBarHidden = value;
                    this.PositionViews();
                }
            }
        }

        /// <summary>
        /// A non-null colour also makes MBPageStatus.OnDraw skip its header image.
        /// </summary>
        public MBColor StatusBarColor
        {
            get { return this.statusBarColor; }
            set
            {
                if (this.statusBarColor != value)
                {
                    this.statusBarColor = value;
                    this.status.Color = value;

                    this.UpdateBackgroundImage();
                }
            }
        }

        /// <summary>
        /// PositionViews does nothing until both the bar and the status view exist, so layout of
        /// content starts with this call.
        /// </summary>
        public void AddNavigationBar(MBNavigationBar bar)
        {
            this.bar = bar;

            this.AddSubview(bar);
            this.bar.ZPosition = ZNavigationBar;

            this.PositionViews();
        }

        public void OnAppearing()
        {
            this.SetNeedsLayout();
        }

        public void OnAppeared()
        {
        }

        /// <summary>
        /// Only the shown flag is cleared; rectKeyboard is ignored by PositionViews while the flag
        /// is false.
        /// </summary>
        public void OnDisappeared()
        {
            this.isKeyboardShown = false;
        }

        public void OnDisappearing()
        {
            if (this.bar != null)
                this.bar.OnDisappearing();
        }

        /// <summary>
        /// Acts only on the first show event while no keyboard is recorded. Example: content 800
        /// high and keyboard 300 high means each content view animates to 500 high over e.Duration.
        /// </summary>
        public void OnKeyboardWillShow(MBKeyboardListenerEventArgs e)
        {
            if (!this.isKeyboardShown)
            {
                this.isKeyboardShown = true;

                // With resizing disabled the stored rectangle stays empty (it was cleared by the
                // last hide), so PositionViews subtracts nothing.
                if (!this.isResizeForKeyboardDisabled)
                    this.rectKeyboard = e.Bounds;

                if (e.IsAnimationRequired)
                {
                    if (this.isResizeForKeyboardDisabled)
                    {
                        this.isKeyboardAnimating = true;

                        // Nothing is resized, but layout is still suppressed for as long as the
                        // system animation lasts.
                        this.PostDelayed(() =>
                        {
                            this.isKeyboardAnimating = false;
                        }, (int) e.Duration.TotalMilliseconds);

                        return;
                    }

                    MBAnimationSet set = new MBAnimationSet();

                    for (int i = 0, count = this.ChildCount; i < count; i++)
                    {
						Android.Views.View view = GetBaseChildAt(i);

						// Children that are not MBView become null, and IsContentView counts them
						// as content, so plain Android views are resized too.
						if (this.IsContentView(view as MBView))
                        {
							MBRectangleF frame = view.GetRelativeFrame();
                            MBSizeF size = frame.Size;

                            // The reduction starts from the view's current frame, not from the
                            // container height.
                            size.Height -= this.rectKeyboard.Height;

                            var anim = MBAnimation.ResizeView(view, size, MBResizeAnimationOptions.None,
                               e.Duration);

                            set.Add(anim);
                        }
                    }

                    this.isKeyboardAnimating = true;

                    set.Execute(() =>
                    {
                        this.isKeyboardAnimating = false;
                    });
                }
                else
                    this.SetNeedsLayout();

            }
        }

        /// <summary>
        /// Reverses OnKeyboardWillShow. In the animated paths, isKeyboardShown stays true until the
        /// animation or timer finishes.
        /// </summary>
        public void OnKeyboardWillHide(MBKeyboardListenerEventArgs e)
        {
            if (this.isKeyboardShown)
            {
                if (e.IsAnimationRequired)
                {
                    if (this.isResizeForKeyboardDisabled)
                    {
                        this.isKeyboardAnimating = true;
                        this.rectKeyboard = MBRectangleF.Empty;

                        this.PostDelayed(() =>
                        {
                            this.isKeyboardAnimating = false;
                            this.isKeyboardShown = false;
                        }, (int) e.Duration.TotalMilliseconds);

                        return;
                    }

                    MBAnimationSet set = new MBAnimationSet();

                    for (int i = 0, count = this.ChildCount; i < count; i++)
                    {
						Android.Views.View view = GetBaseChildAt(i);

						if (this.IsContentView(view as MBView))
                        {
                            MBRectangleF frame = view.GetRelativeFrame();
                            MBSizeF size = frame.Size;

                            // Adding back the recorded height restores the size each content view
                            // had before the keyboard appeared.
                            size.Height += this.rectKeyboard.Height;

                            MBAnimation anim = MBAnimation.ResizeView(view, size, MBResizeAnimationOptions.None,
                                e.Duration);

                            set.Add(anim);
                        }
                    }

                    this.isKeyboardAnimating = true;
                    // Clearing here is safe because each ResizeView has already received its
                    // target size.
                    this.rectKeyboard = MBRectangleF.Empty;

                    set.Execute(() =>
                    {
                        this.isKeyboardAnimating = false;
                        this.isKeyboardShown = false;
                    });
                }
                else
                {
                    this.rectKeyboard = MBRectangleF.Empty;
                    this.isKeyboardShown = false;

                    this.SetNeedsLayout();
                }
            }
        }

        #endregion

        #region MBView Overrides

        /// <summary>
        /// Disposes the background image view and the status strip. The navigation bar is not
        /// disposed here, and the image is only dereferenced.
        /// </summary>
        protected override void OnDisposed()
        {
            if (this.backgroundImageView != null)
            {
                this.backgroundImageView.RemoveFromSuperviewAndDispose();
                this.backgroundImageView = null;
            }

            if (this.status != null)
            {
                this.status.RemoveFromSuperviewAndDispose();
                this.status = null;
            }

            this.backgroundImage = null;

            base.OnDisposed();
        }

        /// <summary>
        /// Skipping layout during a keyboard animation keeps PositionViews from setting the frames
        /// the animation is changing.
        /// </summary>
        protected override void OnLayout(bool changed)
        {
            if (this.isKeyboardAnimating)
                return;

            this.PositionViews();

            base.OnLayout(changed);
        }

        /// <summary>
        /// The container takes all the space it is offered.
        /// </summary>
        protected override MBSizeF OnMeasure(MBSizeF size)
        {
            return size;
        }

        #endregion

        #region Helpers

        /// <summary>
        /// Example: height 800, status 24, bar 56 and shadow 4 give y = 76 and a content frame 724
        /// high. With a 300-high keyboard shown, the content is 500 − 76 = 424 high.
        /// </summary>
        private void PositionViews()
        {
            if (this.bar == null || this.status == null)
                return;

            MBRectangleF rect = this.GetRelativeFrame();

            MBSizeF size = rect.Size;

            float x = 0;
            float y = 0;

            if (!this.isStatusBarHidden)
            {
                // MBPageStatus measures to full width and the device status bar height.
                MBSizeF statusSize = this.status.Measure(size);

                this.status.SetFrame(new MBRectangleF(x, 0, statusSize.Width,
                    statusSize.Height), false);

                y += statusSize.Height;
            }

            MBSizeF navigationBarSize = this.bar.Measure(rect.Size);

            if (!this.bar.IsHidden)
            {
                this.bar.SetFrame(new MBRectangleF(x, y, navigationBarSize.Width,
                    navigationBarSize.Height), false);

                y += navigationBarSize.Height;
                // Stepping back by the shadow height makes the content start inside the bar's
                // shadow strip.
                y -= MBNavigationBar.NavigationBarShadowHeight;
            }


            if (this.isKeyboardShown)
                size.Height -= this.rectKeyboard.Height;

            for (int i = 0, count = this.ChildCount; i < count; i++)
            {
                Android.Views.View view = this.GetBaseChildAt(i);

                if (this.IsContentView(view as MBView))
                {
                    // Content Z order is reset to ZContent on every pass.
                    view.SetZPosition(ZContent);
                    view.SetFrame(new MBRectangleF(x, y, size.Width, size.Height - y), false);
                }
            }

            this.UpdateBackgroundImage();
        }

        /// <summary>
        /// With no image, the container shows backgroundColor. With an image, the container turns
        /// transparent and the image view sits below the opaque bars. The offset uses the fixed
        /// NavigationBarHeight and the device status height, and IsStatusBarHidden does not change
        /// it. Example: status 24 and bar 56, both opaque, give an image at y = 80 with height H −
        /// 80.
        /// </summary>
        private void UpdateBackgroundImage()
        {
            if (this.backgroundImage == null)
            {
                this.SetBackground(this.backgroundColor);
            }
            else
            {
                this.SetBackground(Colors.Transparent);

                float offsetY = 0;

                if (this.bar != null && !this.bar.IsHidden && !this.bar.IsTransparent)
                    offsetY += MBNavigationBar.NavigationBarHeight;

                if (!this.isStatusBarTransparent)
                    offsetY += MBDevice.GetStatusBarHeight();

                MBRectangleF rect = this.GetRelativeFrame();

                this.backgroundImageView.SetFrame(new MBRectangleF(0, offsetY, rect.Width, rect.Height -
                    offsetY), false);
            }
        }

        /// <summary>
        /// A null argument (a child that is not MBView) counts as content.
        /// </summary>
        private bool IsContentView(MBView view)
        {
            if (view == null)
                return true;

            return view != this.bar && view != this.status && view != this.backgroundImageView;
        }

        private void InitializeTheme()
        {
            if (!DorladexApplication.Current.Controller.HasTheme())
                this.backgroundColor = Colors.AppBackground;
            else
                this.backgroundColor =  Colors.Transparent;      

            this.SetBackground(this.backgroundColor);

            this.passiveMessageDelay = TimeSpan.FromMilliseconds(500);

            this.status = new MBPageStatus();
            // The status strip shares the navigation bar's Z value.
            this.status.ZPosition = ZNavigationBar;
            this.AddSubview(this.status);
        }

        #endregion
    }

    #endregion

    #region MBPageStatus

    /// <summary>
    /// Strip under the system status bar. It always measures to the device status bar height.
    /// </summary>
    internal class MBPageStatus : MBView
    {
        #region Variables

        private bool isTransparent;
        private MBColor color;

        /// <summary>
        /// One image shared by every instance, with DisposeDisabled set.
        /// </summary>
        private static readonly MBImage BackgroundImage = new MBImage("Images/background_header") { DisposeDisabled = true };

        #endregion

        #region Constructors

        /// <summary>
        /// Starts black and enables drawing, which OnDraw relies on.
        /// </summary>
        public MBPageStatus()
        {
            #region Initialization

            this.SetBackground(Colors.Black);
            this.SetDrawingEnabled(true);

            #endregion
        }

        public MBPageStatus(IntPtr ptr, Android.Runtime.JniHandleOwnership ownership) : base(ptr, ownership)
        {

        }

        #endregion

        #region MBPageStatus Members

        /// <summary>
        /// Turning transparency off sets black even when Color was set earlier.
        /// </summary>
        public bool IsTransparent
        {
            get { return this.isTransparent; }
            set
            {
                if (this.isTransparent != value)
                {
                    this.isTransparent = value;

                    if (this.isTransparent)
                        this.SetBackground(Colors.Transparent);
                    else
                        this.SetBackground(Colors.Black);

                    this.SetNeedsDisplay();
                }
            }
        }

        public MBColor Color
        {
            get { return this.color; }
            set
            {
                if (this.color != value)
                {
                    this.color = value;

                	SetBackground(color);

                    this.SetNeedsDisplay();
                }
            }
        }

        #endregion

        #region MBView Overrides

        protected override MBSizeF OnMeasure(MBSizeF size)
        {
            return new MBSizeF(size.Width, MBDevice.GetStatusBarHeight());
        }

        /// <summary>
        /// Draws only when the strip is opaque and has no Color. The image bounds are as tall as
        /// the status bar plus the navigation bar, and a NavigationBarBackground fill passed
        /// through Transparent(0.65f) is laid over the strip's own frame.
        /// </summary>
        protected override void OnDraw(MBCanvas canvas)
        {
            if (this.isTransparent || color != null)
                return;

            MBRectangleF rect = this.GetRelativeFrame();
            MBRectangleF drawRect = rect;
            drawRect.Height = MBDevice.GetStatusBarHeight() + MBNavigationBar.NavigationBarHeight;

            MBImage backgroundImage = MBPageStatus.BackgroundImage;
            backgroundImage.SetBounds(drawRect);
            backgroundImage.Draw(canvas);

            canvas.SetFillColor(Colors.NavigationBarBackground.Transparent(0.65f));
            canvas.FillRect(rect);
        }

        #endregion
    }

    #endregion
}

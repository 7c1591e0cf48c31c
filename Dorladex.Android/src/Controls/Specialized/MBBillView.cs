/*
 * Shows a bill container, with optional learn-more and pay-button views below it, in a vertically
 * scrollable view that also supports a pull-down gesture. An MBGestureDetector calls back into the
 * listener methods. Scroll distances either move all three views as a scroll, or, when the view is
 * at the top and being dragged past it, go to OnTouchScrollBill, which shifts the container by up
 * to PullBoundary and completes the pull past PullThreshold. Setting IsReady, or clearing
 * IsOperationPending before the operation completes, animates the bill in; setting
 * IsOperationPending animates it out. isAnimating suppresses layout during animations, and a
 * completed pull stops layout from placing views until isPullCompleted is reset.
 */
using System;
using Android.Views;

namespace Dorladex.Controls.Specialized
{
    /// <summary>
    /// Provides a container that is used to represent and display a Bill.
    /// </summary>
    internal class MBBillView : MBView, IMBGestureDetectorListener
    {
        private bool isReady;
        private bool isOperationPending;
        private bool isOperationCompleted;
        private bool canPull;
        /// <summary>
        /// When this is set, pulling still moves the bill but never completes the pull.
        /// </summary>
        private bool isButtonTest;
        /// <summary>
        /// This flag is not passed to the container. It is read during layout to put learn-more
        /// under the pay button, and in OnTouchScrollBill to keep learn-more's opacity fixed while
        /// pulling.
        /// </summary>
        private bool isButtonTestV2;
        private MBBillViewContainer container;
        private MBBillViewLearnMore learnMore;
        private MBButton payButton;
        private MBGestureDetector detector;
        private bool isPullCompleted;
        private bool isPulling;
        /// <summary>
        /// panningY is the pull accumulated during the current touch, unclamped. panningYNormalized
        /// is that value clamped to 0..PullBoundary, and it is the distance the container has
        /// actually been shifted.
        /// </summary>
        private int panningY;
        private int panningYNormalized;
        /// <summary>
        /// This is set by the first scroll of a touch and cleared on up or cancel. It decides
        /// whether this view intercepts touches from its children.
        /// </summary>
        private bool isTouchOwner;
        private bool isAnimating;
        private MBSound animateInSound;
        private MBSound animateOutSound;
        /// <summary>
        /// Current scroll position, kept between 0 and the scroll range minus the view height.
        /// </summary>
        private float scrollOffset;

        private static readonly float MarginWidth = DeviceInfo.IsTablet ? (30).Scale() : (12).Scale();
        /// <summary>
        /// The pay button's bottom margin differs from the side margin only on devices where
        /// IsIPhoneX is true.
        /// </summary>
        private static readonly float ButtonMargin = DeviceInfo.IsIPhoneX ? (24).Scale() : MarginWidth;
        private static readonly float PullBoundary = (50).Scale();
        /// <summary>
        /// The container stops moving at PullBoundary, but the unclamped pull must still pass
        /// PullThreshold (three times as far) to complete.
        /// </summary>
        private static readonly float PullThreshold = (150).Scale();
        private static readonly float SpacingLearnMore = (20).Scale();
        private static readonly float SpacingPayButton = (20).Scale();

        public event EventHandler PullCompleted;

        public MBBillView()
        {
            InitializeTheme();
        }

        public MBBillView(IntPtr ptr, Android.Runtime.JniHandleOwnership ownership)
            : base(ptr, ownership)
        {
        }

        #region Properties

        public bool IsStampImageVisible
        {
            get { return container.IsImageStampVisible; }
            set
            {
                if (container.IsImageStampVisible != value)
                {
                    container.IsImageStampVisible = value;
                    this.SetNeedsLayout();
                }
            }
        }

        public MBImage StampImage
        {
            get { return container.ImageStamp; }
            set
            {
                if (!MBImage.Equals(container.ImageStamp, value))
                {
                    container.ImageStamp = value;
                    this.SetNeedsLayout();
                }
            }
        }

        public bool IsButtonTest
        {
            get { return isButtonTest; }
            set
            {
                if (isButtonTest != value)
                {
                    isButtonTest = value;
                    container.IsButtonTest = value;
                }
            }
        }

        public bool IsButtonTestV2
        {
            get { return isButtonTestV2; }
            set { isButtonTestV2 = value; }
        }

        public bool IsFooterVisible
        {
            get { return container.IsFooterVisible; }
            set { container.IsFooterVisible = value; }
        }

        /// <summary>
        /// Only the false-to-true change has an effect. It resets the pull and animates the bill
        /// in, and going false does nothing here.
        /// </summary>
        public bool IsReady
        {
            get { return isReady; }
            set
            {
                if (isReady != value)
                {
                    isReady = value;

                    if (isReady)
                    {
                        // set pulled as false and animate in
                        isPullCompleted = false;
                        OnAnimateBillIn();
                    }
                }
            }
        }

        public bool IsOperationCompleted
        {
            get { return isOperationCompleted; }
            set { isOperationCompleted = value; }
        }

        /// <summary>
        /// Clearing pending brings the bill back only while IsOperationCompleted is false. To keep
        /// the bill hidden, set IsOperationCompleted before clearing IsOperationPending.
        /// </summary>
        public bool IsOperationPending
        {
            get { return isOperationPending; }
            set
            {
                if (isOperationPending != value)
                {
                    isOperationPending = value;

                    if (isOperationPending)
                    {
                        // hide bill regardless of operation completed
                        OnAnimateBillOut();
                    }
                    else
                    {
                        // if not complete, show bill
                        if (!isOperationCompleted)
                        {
                            // set pulled as false and animate in
                            isPullCompleted = false;
                            OnAnimateBillIn();
                        }
                    }
                }
            }
        }

        public string BillDisplayName
        {
            get { return container.BillDisplayName; }
            set
            {
                if (container.BillDisplayName != value)
                {
                    container.BillDisplayName = value;
                    this.SetNeedsLayout();
                }
            }
        }

        public string BillInstructions
        {
            get { return container.BillInstructions; }
            set
            {
                if (container.BillInstructions != value)
                {
                    container.BillInstructions = value;
                    this.SetNeedsLayout();
                }
            }
        }

        public bool IsBillInstructionArrowVisible
        {
            get { return container.IsBillInstructionArrowVisible; }
            set
            {
                if (container.IsBillInstructionArrowVisible != value)
                {
                    container.IsBillInstructionArrowVisible = value;
                    this.SetNeedsLayout();
                }
            }
        }

        public string BillerDisplayName
        {
            get { return container.BillerDisplayName; }
            set
            {
                if (container.BillerDisplayName != value)
                {
                    container.BillerDisplayName = value;
                    this.SetNeedsLayout();
                }
            }
        }

        public MBImage BillerLogo
        {
            get { return container.BillerLogo; }
            set
            {
                if (!MBImage.Equals(container.BillerLogo, value))
                {
                    container.BillerLogo = value;
                    this.SetNeedsLayout();
                }
            }
        }

        /// <summary>
        /// Besides being passed to the container, this flag gates pull completion in
        /// OnTouchScrollBill. A change requests both a redraw and a relayout.
        /// </summary>
        public bool CanPull
        {
            get { return canPull; }
            set 
            {
                if (canPull != value)
                {
                    canPull = value;
                    container.CanPull = value;
                    SetNeedsDisplay();
                    this.SetNeedsLayout();
                }
            }
        }

        public string TotalAmount
        {
            get { return container.TotalAmount; }
            set
            {
                if (container.TotalAmount != value)
                {
                    container.TotalAmount = value;
                    this.SetNeedsLayout();
                }
            }
        }

        public MBColor TotalAmountColor
        {
            get { return container.TotalAmountColor; }
            set { container.TotalAmountColor = value; }
        }

        public string TotalAmountText
        {
            get { return container.TotalAmountText; }
            set { container.TotalAmountText = value; }
        }

        #endregion

        #region Public Methods

        public void AddPicker(MBBillViewPicker picker)
        {
            container.AddPicker(picker);
            this.SetNeedsLayout();
        }

        public void AddItem(MBBillViewItem item)
        {
            container.AddItem(item);
            this.SetNeedsLayout();
        }

        public void AddCallout(MBBillViewCallout callout)
        {
            container.AddCallout(callout);
            this.SetNeedsLayout();
        }

        public void AddCustomView(MBView view)
        {
            container.AddCustomView(view);
            this.SetNeedsLayout();
        }

        /// <summary>
        /// The view is added hidden and at opacity 0. Layout and the scroll range only take it into
        /// account once something makes it visible.
        /// </summary>
        public void AddLearnMore(MBBillViewLearnMore learnMore)
        {
            this.learnMore = learnMore;
            this.learnMore.Opacity = 0;
            this.learnMore.SetVisibility(false);
            AddSubview(this.learnMore);
            this.SetNeedsLayout();
        }

        public void AddPayButton(MBButton button)
        {
            payButton = button;
            payButton.Opacity = 0;
            payButton.SetVisibility(false);
            AddSubview(payButton);
            this.SetNeedsLayout();
        }

        /// <summary>
        /// A cancel releases interception. Unless the pull already completed, the container springs
        /// back.
        /// </summary>
        bool IMBGestureDetectorListener.OnTouchCancel(float x, float y)
        {
            isTouchOwner = false;

            if (!isPullCompleted)
            {
                OnPullGestureCanceled();
            }

            return true;
        }

        bool IMBGestureDetectorListener.OnTouchDown(float x, float y)
        {
            // Each new touch starts a fresh pull measurement. Returning true claims the gesture
            // for the detector.
            panningY = 0;
            panningYNormalized = 0;
            return true;
        }

        bool IMBGestureDetectorListener.OnTouchFling(float velocityX, float velocityY)
        {
            return true;
        }

        bool IMBGestureDetectorListener.OnTouchTap(float x, float y)
        {
            return true;
        }

        /// <summary>
        /// Once a pull completes, scrolling is ignored for the rest of the bill's life on screen.
        /// </summary>
        bool IMBGestureDetectorListener.OnTouchScroll(float x, float y, float distanceX, float distanceY)
        {
            if (isPullCompleted)
            {
                return true;
            }

            isTouchOwner = true;

            var scrollAmount = (float)Math.Round(distanceY);

            // A negative amount that would take scrollOffset below zero counts as a pull only when
            // the view is already at the top. Otherwise it is clamped so scrolling stops exactly
            // at 0. For example, with scrollOffset 30 and amount -50, the amount becomes -30.
            if (scrollOffset + scrollAmount < 0)
            {
                if (scrollOffset == 0)
                {
                    OnTouchScrollBill(scrollAmount);
                    return true;
                }
                else
                {
                    scrollAmount += Math.Abs(scrollOffset + scrollAmount);
                }
            }
            else
            {
                // Once a pull is under way (panningY > 0), movement in the opposite direction
                // first undoes the pull instead of scrolling.
                if (panningY > 0)
                {
                    OnTouchScrollBill(scrollAmount);
                    return true;
                }
                else
                {
                    // The maximum offset is the content height minus the visible height. For
                    // example, with range 1200, height 1000, offset 150 and amount 80, the amount
                    // is cut to 50. Content that fits the view does not scroll at all.
                    var maxScroll = ComputeVerticalScrollRange();
                    maxScroll -= Height;

                    if (maxScroll > 0)
                    {
                        if (scrollOffset + scrollAmount > maxScroll)
                        {
                            scrollAmount = maxScroll - scrollOffset;
                        }
                    }
                    else
                    {
                        scrollAmount = 0;
                    }
                }
            }

            isPulling = false;
            scrollOffset += scrollAmount;

            AwakenScrollBars();

            // Views move opposite to the scroll by whole pixels: scrolling by 50 shifts each of
            // them up by 50.
            var offset = (int)-scrollAmount;
            container.OffsetTopAndBottom(offset);

            if (learnMore != null)
            {
                learnMore.OffsetTopAndBottom(offset);
            }

            if (payButton != null)
            {
                payButton.OffsetTopAndBottom(offset);
            }

            return true;
        }

        protected override void OnAttachedToWindow()
        {
            scrollOffset = 0;
        }

        private void OnTouchScrollBill(float distance)
        {
            isPulling = true;

            var previousPan = panningYNormalized;
            panningY -= (int)distance;
            // Only the change in the clamped value is applied, so the container never goes past
            // PullBoundary. For example, with a boundary of 50, panningY going 0, 30, 80 shifts
            // the container by 30 and then by 20.
            panningYNormalized = (int)Math.Max(0, Math.Min(panningY, PullBoundary));
            var panningYNormalizedDiff = panningYNormalized - previousPan;

            container.OffsetTopAndBottom(panningYNormalizedDiff);

            if (learnMore != null && isButtonTestV2 == false)
            {
                // Learn-more fades one and a half times faster than the pull moves. With a
                // boundary of 50 and a pan of 20, opacity is 1 - 30/50 = 0.4.
                learnMore.Opacity = 1f - (panningYNormalized * 1.5f / PullBoundary);
            }

            // Completion uses the unclamped panningY, so the finger must keep dragging well past
            // the point where the container stops.
            if (canPull == true && isButtonTest == false && panningY > PullThreshold)
            {
                OnPullGestureCompleted();
            }
        }

        bool IMBGestureDetectorListener.OnTouchUp(float x, float y)
        {
            isTouchOwner = false;

            // A touch that only scrolled, without pulling, needs no spring-back.
            if (isPulling && !isPullCompleted)
            {
                OnPullGestureCanceled();
            }
            
            return true;
        }

        protected override bool OnTouchEvent(MBTouchEvent e)
        {
            // The detector is null when InitializeTheme has not run, for example after the JNI
            // handle constructor. In that case touches are left unhandled.
            return detector != null && detector.OnTouchEvent(e);
        }

        protected override bool OnInterceptTouchEvent(MBTouchEvent e)
        {
            // Children receive events until a scroll starts. From then on, this view takes the
            // rest of the gesture, so drags that begin on the pay button still scroll.
            return isTouchOwner;
        }

        protected override void OnDisposed()
        {
            if (container != null)
            {
                container.RemoveFromSuperviewAndDispose();
                container = null;
            }

            if (detector != null)
            {
                detector.Dispose();
                detector = null;
            }

            base.OnDisposed();
        }

        #endregion

        #region Protected Methods

        protected override MBSizeF OnMeasure(MBSizeF size)
        {
            return size;
        }

        protected override void OnLayout(bool changed)
        {
            if (!isAnimating)
            {
                PositionViews();
            }
        }

        /// <summary>
        /// The range is the container's height, plus learn-more and its spacing on both sides, plus
        /// the pay button and one spacing, or two spacings when learn-more is not showing. For
        /// example, 800 + (60 + 40) + (100 + 20) = 1020.
        /// </summary>
        protected override int ComputeVerticalScrollRange()
        {
            if (container == null)
            {
                return 0;
            }

            var area = GetRelativeFrame();
            var bounds = area.Size;
            bounds.Width -= MarginWidth * 2;

            var containerSize = container.Measure(bounds);
            var learnMoreSize = MBSizeF.Empty;
            var buttonSize = MBSizeF.Empty;

            if (learnMore != null && learnMore.GetVisibility())
            {
                learnMoreSize = learnMore.Measure(bounds);
                learnMoreSize.Height += SpacingLearnMore * 2;
            }

            if (payButton != null && payButton.GetVisibility())
            {
                buttonSize = payButton.Measure(bounds);
                buttonSize.Height += SpacingPayButton;

                if (learnMore == null || !learnMore.GetVisibility())
                {
                    buttonSize.Height += SpacingPayButton;
                }
            }

            return (int)containerSize.Height + (int)learnMoreSize.Height + (int)buttonSize.Height;
        }

        protected override int ComputeVerticalScrollExtent()
        {
            // The extent is capped by the range, so content shorter than the view reports its own
            // height.
            return Math.Min(Height, ComputeVerticalScrollRange());
        }

        protected override int ComputeVerticalScrollOffset()
        {
            return (int)scrollOffset;
        }

        #endregion

        #region Private Methods

        private void PositionViews()
        {
            // After a pull completes, the container is left wherever the tear animation put it.
            if (!isPullCompleted)
            {
                PositionContainer();
            }
        }

        private void PositionContainer()
        {
            var area = GetRelativeFrame();
            var bounds = area.Size;
            bounds.Width -= MarginWidth * 2;

            var containerSize = container.Measure(bounds);
            // The container's width comes from measuring, but its height is always the full
            // available height.
            container.SetFrame(new MBRectangleF(MarginWidth, 0, containerSize.Width, bounds.Height));
            
            if (!isButtonTestV2 && learnMore != null && learnMore.GetVisibility())
            {
                var learnMoreSize = learnMore.Measure(bounds);
                learnMore.SetFrame(new MBRectangleF(MarginWidth, containerSize.Height + SpacingLearnMore, learnMoreSize.Width, learnMoreSize.Height));
            }

            if (payButton != null && payButton.GetVisibility())
            {
                var payButtonSize = payButton.Measure(bounds);
                var learnMoreSize = MBSizeF.Empty;

                if (isButtonTestV2 && learnMore != null && learnMore.GetVisibility())
                {
                    learnMoreSize = learnMore.Measure(bounds);
                    learnMoreSize.Height += SpacingLearnMore;
                }

                var buttonMarginTop = containerSize.Height + SpacingPayButton;

                if (!isButtonTestV2 && learnMore != null && learnMore.GetVisibility())
                {
                    // Outside the V2 layout, learn-more sits above the button with spacing on both sides.
                    buttonMarginTop += learnMore.Measure(bounds).Height + SpacingLearnMore * 2 - SpacingPayButton;
                }
                
                // When the stacked content leaves room, the button (and, in V2, learn-more under
                // it) is pinned to the bottom. For example, with a height of 1000, a container of
                // 600, a button of 100 and ButtonMargin 12, the top goes from 620 to 888.
                if (buttonMarginTop + payButtonSize.Height + learnMoreSize.Height < bounds.Height - MarginWidth)
                {
                    buttonMarginTop = bounds.Height - ButtonMargin - payButtonSize.Height - learnMoreSize.Height;
                }

                payButton.SetFrame(new MBRectangleF(MarginWidth, buttonMarginTop, bounds.Width, payButtonSize.Height));

                if (learnMoreSize.Height > 0)
                {
                    // learnMoreSize already includes one SpacingLearnMore, which is taken back off
                    // here to get learn-more's own height.
                    learnMore.SetFrame(new MBRectangleF(MarginWidth, buttonMarginTop + payButtonSize.Height + SpacingLearnMore, learnMoreSize.Width, learnMoreSize.Height - SpacingLearnMore));
                }
            }
        }

        private void OnAnimateBillIn()
        {
            // isAnimating is set before PositionViews is called directly, because OnLayout skips
            // positioning during the animation.
            isAnimating = true;
            
            animateInSound.Play(TimeSpan.FromMilliseconds(400));
            PositionViews();

            container.SetVisibility(true);
            container.Opacity = 0;
            // The container starts invisible and 250 units up. The MoveView with offset (0, 250)
            // pairs with this start position, decelerating over 300 ms while the container fades
            // in over 100 ms.
            container.TranslationY = -250;
            container.OnAnimateBillIn();

            var containerFadeInTime = TimeSpan.FromMilliseconds(100);
            var learnMoreAndButtonFadeInTime = TimeSpan.FromMilliseconds(300);

            var animationSet = new MBAnimationSet();
            animationSet.Add(MBAnimation.FadeInView(container, containerFadeInTime));

            if (learnMore != null)
            {
                learnMore.Opacity = 0;
                animationSet.Add(MBAnimation.FadeInView(learnMore, learnMoreAndButtonFadeInTime));
            }

            if (payButton != null)
            {
                payButton.Opacity = 0;
                animationSet.Add(MBAnimation.FadeInView(payButton, learnMoreAndButtonFadeInTime));
            }

            var containerMoveAnimation = MBAnimation.MoveView(container, new MBPointF(0, 250), learnMoreAndButtonFadeInTime);
            containerMoveAnimation.Interpolator = new MBDecelerateInterpolator();
            animationSet.Add(containerMoveAnimation);

            animationSet.Execute(() =>
            {
                // The callback can arrive after disposal, so it only touches state while the view
                // is still alive.
                if (IsDisposed == false)
                {
                    isAnimating = false;
                    AwakenScrollBars();
                    container.OnAnimateBillInCompleted();
                }
            });
        }

        private void OnAnimateBillOut()
        {
            // A bill that has already been torn off by a pull is not animated out.
            if (!isPullCompleted)
            {
                isAnimating = true;

                var animationFadeOut = TimeSpan.FromMilliseconds(300);

                // offset additional animations until main
                var animationDelay = TimeSpan.FromMilliseconds(150);
                var animationMove = TimeSpan.FromMilliseconds(400);

                var containerFadeAnimation = MBAnimation.FadeOutView(container, animationFadeOut);
                var containerMoveAnimation = MBAnimation.MoveView(container, new MBPointF(0, -250), animationMove);
                containerMoveAnimation.Interpolator = new MBDecelerateInterpolator();

                var animationSet = new MBAnimationSet(containerFadeAnimation, containerMoveAnimation);

                // When learn-more or the pay button is present, they fade out during the first 150
                // ms and the container's animations are delayed by the same 150 ms.
                if (learnMore != null)
                {
                    containerFadeAnimation.Delay = animationDelay;
                    containerMoveAnimation.Delay = animationDelay;
                    animationSet.Add(MBAnimation.FadeOutView(learnMore, animationDelay));
                }

                if (payButton != null)
                {
                    containerFadeAnimation.Delay = animationDelay;
                    containerMoveAnimation.Delay = animationDelay;
                    animationSet.Add(MBAnimation.FadeOutView(payButton, animationDelay));
                }

                container.OnAnimateBillOut();
                // As with bill-in, the callback checks IsDisposed first.
                animationSet.Execute(() =>
                    {
                        if (IsDisposed == false)
                        {
                            isAnimating = false;
                            container.OnAnimateBillOutCompleted();
                        }
                    });
            }
        }

        private void OnPullGestureCompleted()
        {
            // This flag is set first, so further scroll events return early and layout no longer
            // moves the container.
            isPullCompleted = true;
            animateOutSound.Play();

            container.OnPullGestureCompleted();
            // PullCompleted is raised 500 ms later, and only if the view has not been disposed.
            // Copying the handler to a local keeps the null check and the call consistent.
            this.PostDelayed(() =>
                {
                    if (IsDisposed == false)
                    {
                        var handler = PullCompleted;
                        if (handler != null)
                        {
                            handler(this, EventArgs.Empty);
                        }
                    }
                }, 500);
        }

        private void OnPullGestureCanceled()
        {
            // Nothing springs back unless the container was actually displaced.
            if (panningYNormalized != 0)
            {
                isAnimating = true;

                var rect = container.GetFrame();
                var animateTime = TimeSpan.FromMilliseconds(250);

                var containerMoveAnimation = MBAnimation.Custom(container, (progress) =>
                    {
                        // The lambda reads panningYNormalized on each frame and brings Y linearly
                        // to 0. For example, with a displacement of 40, Y is 20 at progress 0.5.
                        rect.Y = panningYNormalized * (1 - progress);
                        container.SetFrame(rect);
                    }, animateTime);

                var animationSet = new MBAnimationSet();
                animationSet.Add(containerMoveAnimation);

                if (learnMore != null)
                {
                    animationSet.Add(MBAnimation.FadeInView(learnMore, animateTime));
                }

                if (payButton != null)
                {
                    animationSet.Add(MBAnimation.FadeInView(payButton, animateTime));
                }

                animationSet.Execute(() => isAnimating = false);
            }
        }

        private void InitializeTheme()
        {
            InitializeScrollbars();

            container = new MBBillViewContainer();
            // The container stays hidden until the first animate-in shows it.
            container.SetVisibility(false);
            AddSubview(container);

            detector = new MBGestureDetector(this);
            animateInSound = Sounds.BillDropStarted;
            animateOutSound = Sounds.BillTearCompleted;
        }

        #endregion
    }
}

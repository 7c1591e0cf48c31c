/*
 * Lays out a bill as one vertical stack: a white underflow strip above the top edge, pickers and
 * callouts, a torn-paper seam or spacer, the header, visible items, an optional custom view and
 * the footer. Measuring and layout share PositionViews, which walks the children adding to a
 * running y and sets frames only when asked. In button-test mode the pickers and callouts move
 * below the items and the tear goes to the top; otherwise they sit above the header. Picker flags
 * are recomputed whenever pull, button-test or picker and callout visibility change. After
 * OnPullGestureCompleted, layout stops moving children and the two halves animate off screen until
 * OnAnimateBillIn resets them.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Dorladex.Controls.Specialized
{
    class MBBillViewContainer : MBView
    {
        // ------------------------------------------------------------------------------------------
        // Private data members
        // ------------------------------------------------------------------------------------------
        static readonly float SpacingTear = MBMetrics.Scale(-3);
        /// <summary>
        /// Gap used where no tear pair is drawn: the plain spacer height, the gap before the first
        /// callout in button-test mode and, times 1.5, the top offset and the gap after the
        /// callouts in that mode.
        /// </summary>
        static readonly float SpacingTearNoPickers = MBMetrics.Scale(10);
        /// <summary>
        /// Height of the underflow strip placed above the container at y = -PullBoundary; it is
        /// also added to both distances in the pull animation.
        /// </summary>
        static readonly float PullBoundary = MBMetrics.Scale(50);

        /// <summary>
        /// Pushed to every visible picker, and in the non-button-test layout it decides whether a
        /// spacer or tear pair closes the interactive section at all.
        /// </summary>
        bool canPull;

        /// <summary>
        /// White backdrop laid out above the top edge, so the area uncovered while the bill is
        /// pulled down has a background.
        /// </summary>
        MBGenericView underflow;
        MBBillViewHeader header;
        MBBillViewFooter footer;
        MBImageView imageTearTop;
        MBImageView imageTearBottom;
        MBView spacer;
        MBView customView;

        List<MBBillViewPicker> pickers;
        List<MBBillViewItem> items;
        List<MBBillViewCallout> callouts;

        bool isButtonTest;
        /// <summary>
        /// Set by OnPullGestureCompleted and cleared by OnAnimateBillIn; while set, PositionViews
        /// returns early so layout passes do not reposition views that are being animated away.
        /// </summary>
        bool isPullGestureCompleted;

        // ------------------------------------------------------------------------------------------
        // Construction and Finalization
        // ------------------------------------------------------------------------------------------
        public MBBillViewContainer()
        {
            // Theme
            InitializeTheme();
        }

#region For Xamarin.Android only
        /// <summary>
        /// This constructor does not call InitializeTheme, so the lists and child views are not
        /// created on this path.
        /// </summary>
        public MBBillViewContainer(IntPtr ptr, Android.Runtime.JniHandleOwnership ownership) : base(ptr, ownership)
        {
        }
#endregion

        // ------------------------------------------------------------------------------------------
        // Public methods and properties
        // ------------------------------------------------------------------------------------------
        public bool IsImageStampVisible
        {
            get
            {
                return footer.IsImageStampVisible;
            }
            set
            {
                footer.IsImageStampVisible = value;
            }
        }

        public MBImage ImageStamp
        {
            get
            {
                return footer.ImageStamp;
            }
            set
            {
                footer.ImageStamp = value;
            }
        }

        /// <summary>
        /// A change is passed to the footer and to the pickers' IsButtonTest flags through
        /// UpdatePickerProperties.
        /// </summary>
        public bool IsButtonTest
        {
            get
            {
                return isButtonTest;
            }
            set
            {
                if (isButtonTest != value)
                {
                    isButtonTest = value;
                    footer.IsButtonTest = value;
                    UpdatePickerProperties();
                }
            }
        }

        public bool IsFooterVisible
        {
            get
            {
                return footer.IsFooterVisible;
            }
            set
            {
                footer.IsFooterVisible = value;
            }
        }

        /// <summary>
        /// Changing pull decides between spacer, tear pair or nothing below the pickers, so both a
        /// redraw and a relayout are requested.
        /// </summary>
        public bool CanPull
        {
            get
            {
                return canPull;
            }
            set
            {
                if (canPull != value)
                {
                    canPull = value;
                    UpdatePickerProperties();
                    SetNeedsDisplay();
                    this.SetNeedsLayout();
                }
            }
        }

        /// <summary>
        /// Relayout is requested only when the text actually changes, because a longer name can
        /// change the header height.
        /// </summary>
        public string BillDisplayName
        {
            get
            {
                return header.BillDisplayName;
            }
            set
            {
                if (header.BillDisplayName != value)
                {
                    header.BillDisplayName = value;
                    this.SetNeedsLayout();
                }
            }
        }

        public string BillInstructions
        {
            get
            {
                return footer.BillInstructions;
            }
            set
            {
                if (footer.BillInstructions != value)
                {
                    footer.BillInstructions = value;
                    this.SetNeedsLayout();
                }
            }
        }

        public bool IsBillInstructionArrowVisible
        {
            get
            {
                return footer.IsBillInstructionArrowVisible;
            }
            set
            {
                if (footer.IsBillInstructionArrowVisible != value)
                {
                    footer.IsBillInstructionArrowVisible = value;
                    this.SetNeedsLayout();
                }
            }
        }

        public string BillerDisplayName
        {
            get
            {
                return header.BillerDisplayName;
            }
            set
            {
                if (header.BillerDisplayName != value)
                {
                    header.BillerDisplayName = value;
                    this.SetNeedsLayout();
                }
            }
        }

        public MBImage BillerLogo
        {
            get
            {
                return header.BillerLogo;
            }
            set
            {
                if (!MBImage.Equals(header.BillerLogo, value))
                {
                    header.BillerLogo = value;
                    this.SetNeedsLayout();
                }
            }
        }

        public string TotalAmount
        {
            get
            {
                return footer.TotalAmount;
            }
            set
            {
                if (footer.TotalAmount != value)
                {
                    footer.TotalAmount = value;
                    this.SetNeedsLayout();
                }
            }
        }

        public MBColor TotalAmountColor
        {
            get
            {
                return footer.TotalAmountColor;
            }
            set
            {
                footer.TotalAmountColor = value;
            }
        }

        public string TotalAmountText
        {
            get
            {
                return footer.TotalAmountText;
            }
            set
            {
                footer.TotalAmountText = value;
            }
        }

        /// <summary>
        /// The picker is listed and subscribed with no duplicate check, so adding the same picker
        /// twice lays it out twice and subscribes twice. The refresh reassigns first and last flags
        /// now that the visible set has grown.
        /// </summary>
        public void AddPicker(MBBillViewPicker picker)
        {
            AddSubview(picker);
            pickers.Add(picker);
            picker.VisibilityChanged += OnPickerVisibilityChanged;

            UpdatePickerProperties();
            this.SetNeedsLayout();
        }

        /// <summary>
        /// Items have no effect on picker flags, so only a relayout is needed.
        /// </summary>
        public void AddItem(MBBillViewItem item)
        {
            AddSubview(item);
            items.Add(item);

            this.SetNeedsLayout();
        }

        /// <summary>
        /// A visible callout sets HasCallout on every visible picker, hence the flag refresh.
        /// </summary>
        public void AddCallout(MBBillViewCallout callout)
        {
            AddSubview(callout);
            callouts.Add(callout);
            callout.VisibilityChanged += OnCalloutVisibilityChanged;

            UpdatePickerProperties();
            this.SetNeedsLayout();
        }

        /// <summary>
        /// Only the most recently added view is measured and framed; an earlier one stays a subview
        /// but is no longer positioned.
        /// </summary>
        public void AddCustomView(MBView view)
        {
            customView = view;

            AddSubview(customView);
            this.SetNeedsLayout();
        }

        /// <summary>
        /// Clears the pull flag before laying out, since PositionViews returns early while it is
        /// set. Every child gets its opacity and translation reset, undoing the fades and moves of
        /// the pull animation, and frames are set at once instead of waiting for a layout pass.
        /// </summary>
        public void OnAnimateBillIn()
        {
            ClipsToBounds = true;
            isPullGestureCompleted = false;

            // Pop back into a default state
            for (int i = 0, count = ChildCount; i < count; i++)
            {
                var child = GetChildAt(i);
                child.Opacity = 1;
                child.TranslationY = 0;
            }

            var bounds = GetRelativeFrame();

            // Update layout sizes and positions
            PositionViews(bounds.Size, true);
        }

        /// <summary>
        /// Clipping is only wanted while the bill animates; turning it off lets children outside
        /// the bounds, such as the underflow at negative y, draw again.
        /// </summary>
        public void OnAnimateBillInCompleted()
        {
            ClipsToBounds = false;
        }

        public void OnAnimateBillOut()
        {
            ClipsToBounds = true;
        }

        public void OnAnimateBillOutCompleted()
        {
            ClipsToBounds = false;
        }

        /// <summary>
        /// Splits the children into a top group that slides up and a bottom group that slides down,
        /// each view fading over 500 ms. The custom view is in neither group. The flag is set first
        /// so a layout pass during the animation leaves the views in place.
        /// </summary>
        public void OnPullGestureCompleted()
        {
            isPullGestureCompleted = true;

            // Underflow is first because views1[0] is the anchor passed to MoveViews. The top list
            // always holds at least underflow, spacer and top tear, so views1[1] exists: the first
            // picker, or the spacer when there are none.
            var topViews = new List<MBView> { underflow }; // Move further up than the subviews as well
            topViews.AddRange(pickers);
            topViews.Add(spacer);
            topViews.AddRange(callouts);
            topViews.Add(imageTearTop);
            var views1 = topViews.ToArray();

            // views2[0] is the bottom tear, used as the move anchor and as the start of the
            // downward distance.
            var bottomViews = new List<MBView> { imageTearBottom, header };
            bottomViews.AddRange(items);
            bottomViews.Add(footer);
            var views2 = bottomViews.ToArray();

            var durationFade = TimeSpan.FromMilliseconds(500);
            var completion = new MBAnimationSet();

            // Distance from the top of the first element after underflow to the bottom of the top
            // tear, plus PullBoundary and 25 more. Example: views1[1].Top 0, tear bottom 200 and
            // PullBoundary 50 give y1 = 275.
            float y1 = views1[views1.Length - 1].Bottom - views1[1].Top;
            y1 += PullBoundary; // Extend by boundary
            y1 += 25; // Extend off screen a bit

            var moveUp = MBAnimation.MoveViews(views1[0], views1, new MBPointF(0, -y1), TimeSpan.FromMilliseconds(750));
            moveUp.Interpolator = new MBDecelerateInterpolator(1.25f);
            completion.Add(moveUp);
            foreach (var view in views1)
                completion.Add(MBAnimation.FadeOutView(view, durationFade));

            // Distance from the bottom tear's top to the screen bottom, less PullBoundary. The
            // move lasts 1.35 ms per physical pixel, so 1000 physical pixels take 1350 ms, while
            // each fade lasts 500 ms.
            float y2 = MBDevice.GetScreenHeight() - views2[0].Top;
            y2 -= PullBoundary; // Extend up to boundary since go past it a bit in beginning
            var durationY2 = TimeSpan.FromMilliseconds(MBMetrics.GetPhysicalPixels(y2) * 1.35f);

            var moveDown = MBAnimation.MoveViews(views2[0], views2, new MBPointF(0, y2), durationY2);
            moveDown.Interpolator = new MBDecelerateInterpolator(1.5f);
            completion.Add(moveDown);
            foreach (var view in views2)
                completion.Add(MBAnimation.FadeOutView(view, durationFade));

            completion.Execute(null, null);
        }

        // ------------------------------------------------------------------------------------------
        // Protected methods and properties
        // ------------------------------------------------------------------------------------------
        protected override void OnDisposed()
        {
            // Children created in InitializeTheme are removed and disposed. Pickers, callouts,
            // items and the custom view are only unhooked or dropped here.
            if (underflow != null) { underflow.RemoveFromSuperviewAndDispose(); underflow = null; }
            if (header != null) { header.RemoveFromSuperviewAndDispose(); header = null; }
            if (footer != null) { footer.RemoveFromSuperviewAndDispose(); footer = null; }
            if (imageTearBottom != null) { imageTearBottom.RemoveFromSuperviewAndDispose(); imageTearBottom = null; }
            if (imageTearTop != null) { imageTearTop.RemoveFromSuperviewAndDispose(); imageTearTop = null; }
            if (spacer != null) { spacer.RemoveFromSuperviewAndDispose(); spacer = null; }
            // Unsubscribing stops pickers and callouts from holding a reference to this container
            // through their events.
            if (pickers != null)
            {
                foreach (var picker in pickers)
                    picker.VisibilityChanged -= OnPickerVisibilityChanged;
                pickers = null;
            }
            if (callouts != null)
            {
                foreach (var callout in callouts)
                    callout.VisibilityChanged -= OnCalloutVisibilityChanged;
                callouts = null;
            }

            items = null;
            customView = null;

            base.OnDisposed();
        }

        /// <summary>
        /// Uses the same stacking code without setting frames and returns the given width with the
        /// total stacked height; after the pull gesture it returns the given size unchanged.
        /// </summary>
        protected override MBSizeF OnMeasure(MBSizeF size)
        {
            var height = PositionViews(size, false);
            return height;
        }

        /// <summary>
        /// Ignores changed and always restacks across the current frame size.
        /// </summary>
        protected override void OnLayout(bool changed)
        {
            var frame = GetRelativeFrame();
            PositionViews(frame.Size, true);
        }

        // ------------------------------------------------------------------------------------------
        // Private and helper methods
        // ------------------------------------------------------------------------------------------
        MBSizeF PositionViews(MBSizeF size, bool position)
        {
            // The given size is returned as is, so neither measuring nor layout moves children
            // while the pull animation runs.
            if (isPullGestureCompleted)
                return size;

            // x stays 0 throughout; every child starts at the left edge and y grows as each one is
            // placed.
            var x = 0f;
            var y = 0f;

            var pullBoundary = PullBoundary;

            // Button-test mode starts the stack 1.5 spacing units down and stretches the underflow
            // to match. With spacing S, underflow runs from -PullBoundary with height PullBoundary
            // + 1.5S, so it ends at 1.5S, where the top tear starts.
            if (isButtonTest)
            {
                y += SpacingTearNoPickers * 1.5f;
                pullBoundary += y;

                PositionCenterTear(size, position, ref x, ref y);
            }
            else
                PositionInteractiveViews(size, position, ref x, ref y);

            // Underneath rest of views that use it for background color of pull action
            if (position)
                underflow.SetFrame(new MBRectangleF(x, -PullBoundary, size.Width, pullBoundary));

            // Header
            var sizeHeader = header.Measure(size);
            // The header is measured on both passes, since its height moves everything below it.
            if (position)
                header.SetFrame(new MBRectangleF(x, y, sizeHeader.Width, sizeHeader.Height));
            y += sizeHeader.Height;

            // Items
            foreach (var item in items)
            {
                // Hidden items take no space; later views close up the gap.
                if (item.GetVisibility())
                {
                    var sizeItem = item.Measure(size);
                    if (position)
                        item.SetFrame(new MBRectangleF(x, y, sizeItem.Width, sizeItem.Height));
                    y += sizeItem.Height;
                }
            }

            // Custom view
            if (customView != null && customView.GetVisibility())
            {
                // The custom view is stacked after the items and before the footer in both modes.
                var sizeCustom = customView.Measure(size);
                if (position)
                    customView.SetFrame(new MBRectangleF(x, y, sizeCustom.Width, sizeCustom.Height));
                y += sizeCustom.Height;
            }

            // Wait until items are positioned before doing interactive views below its assumed position
            if (isButtonTest)
                PositionInteractiveViews(size, position, ref x, ref y);

            // Footer
            var sizeFooter = footer.Measure(size);
            // The footer is always last, so the returned height ends at its bottom.
            if (position)
                footer.SetFrame(new MBRectangleF(x, y, sizeFooter.Width, sizeFooter.Height));
            y += sizeFooter.Height;

            // Return calculated height
            return new MBSizeF(size.Width, y);
        }

        /// <summary>
        /// Button-test mode places callouts first, then a spacer from where callouts began to 1.5
        /// spacing units below them (only if a picker is visible), then the pickers. Otherwise
        /// pickers come first, then callouts, then the closing seam chosen from pull and
        /// visibility.
        /// </summary>
        void PositionInteractiveViews(MBSizeF size, bool position, ref float x, ref float y)
        {
            var visiblePickers = pickers.Count(c => c.GetVisibility());
            var visibleCallouts = callouts.Count(c => c.GetVisibility());

            if (isButtonTest)
            {
                var defaultY = y;
                PositionCallouts(size, position, ref x, ref y);

                if (visiblePickers > 0)
                {
                    if (position)
                        spacer.SetFrame(new MBRectangleF(x, defaultY, size.Width, (y - defaultY) + SpacingTearNoPickers * 1.5f));
                    y += SpacingTearNoPickers * 1.5f;
                }
            }

            foreach (var picker in pickers)
            {
                if (picker.GetVisibility())
                {
                    var sizePicker = picker.Measure(size);
                    if (position)
                        picker.SetFrame(new MBRectangleF(x, y, sizePicker.Width, sizePicker.Height));
                    y += sizePicker.Height;
                }
            }

            if (!isButtonTest)
            {
                PositionCallouts(size, position, ref x, ref y);

                if (canPull)
                {
                    // With pull on, a visible callout or no visible picker gives a plain spacer
                    // and hides both tears; two pickers with no callout get the tear pair instead.
                    if ((visiblePickers == 0) || (visibleCallouts > 0))
                    {
                        if (position)
                        {
                            spacer.SetFrame(new MBRectangleF(x, y, size.Width, SpacingTearNoPickers));
                            imageTearTop.SetFrame(MBRectangleF.Empty);
                            imageTearBottom.SetFrame(MBRectangleF.Empty);
                        }
                        y += SpacingTearNoPickers;
                    }
                    else
                    {
                        if (position)
                            spacer.SetFrame(MBRectangleF.Empty);
                        PositionCenterTear(size, position, ref x, ref y);
                    }
                }
                else
                {
                    // With pull off, nothing follows the callouts, and the spacer and tears are
                    // collapsed to empty frames so earlier frames do not linger.
                    if (position)
                    {
                        spacer.SetFrame(MBRectangleF.Empty);
                        imageTearTop.SetFrame(MBRectangleF.Empty);
                        imageTearBottom.SetFrame(MBRectangleF.Empty);
                    }
                }
            }
        }

        /// <summary>
        /// Stacks the top tear, then SpacingTear, then the bottom tear, each strip full width and
        /// as tall as its image. With images 12 high, y advances by 24 plus SpacingTear.
        /// </summary>
        void PositionCenterTear(MBSizeF size, bool position, ref float x, ref float y)
        {
            if (position)
                imageTearTop.SetFrame(new MBRectangleF(x, y, size.Width, imageTearTop.Image.IntrinsicHeight));
            y += imageTearTop.Image.IntrinsicHeight;

            y += SpacingTear;

            if (position)
                imageTearBottom.SetFrame(new MBRectangleF(x, y, size.Width, imageTearBottom.Image.IntrinsicHeight));
            y += imageTearBottom.Image.IntrinsicHeight;
        }

        /// <summary>
        /// In button-test mode one spacing gap goes before the first visible callout only; with no
        /// visible callout, nothing is added.
        /// </summary>
        void PositionCallouts(MBSizeF size, bool position, ref float x, ref float y)
        {
            var firstTime = true;

            foreach (var callout in callouts)
            {
                if (callout.GetVisibility())
                {
                    var sizeCallout = callout.Measure(size);

                    if (firstTime && isButtonTest)
                    {
                        y += SpacingTearNoPickers;
                        firstTime = false;
                    }

                    if (position)
                        callout.SetFrame(new MBRectangleF(x, y, sizeCallout.Width, sizeCallout.Height));
                    y += sizeCallout.Height;
                }
            }
        }

        /// <summary>
        /// Only visible pickers are updated; hidden ones keep their old flags. First and last count
        /// visible pickers only: with A visible, B hidden and C visible, A is first and C last, and
        /// a single visible picker is both.
        /// </summary>
        void UpdatePickerProperties()
        {
            var hasCallout = callouts.Any(callout => callout.GetVisibility());

            var visiblePickers = pickers.Where(p => p.GetVisibility());

            var countVisible = visiblePickers.Count();

            var index = 0;
            foreach (var picker in visiblePickers)
            {
                picker.CanPull = canPull;
                picker.HasCallout = hasCallout;
                picker.IsButtonTest = isButtonTest;

                picker.IsFirst = index == 0;
                picker.IsLast = (index + 1) == countVisible;

                index++;
            }
        }

        /// <summary>
        /// The handlers refresh flags only; they do not request a layout.
        /// </summary>
        void OnPickerVisibilityChanged(object sender, EventArgs e)
        {
            UpdatePickerProperties();
        }

        void OnCalloutVisibilityChanged(object sender, EventArgs e)
        {
            UpdatePickerProperties();
        }

        /// <summary>
        /// Creates the lists and fixed children that every property and Add method dereferences, so
        /// it must run before any of them.
        /// </summary>
        void InitializeTheme()
        {
            callouts = new List<MBBillViewCallout>();
            items = new List<MBBillViewItem>();
            pickers = new List<MBBillViewPicker>();

            underflow = new MBGenericView();
            underflow.SetBackground(Colors.White);
            AddSubview(underflow);

            header = new MBBillViewHeader();
            AddSubview(header);

            spacer = new MBGenericView();
            spacer.SetBackground(Colors.White);
            AddSubview(spacer);

            // Both tear strips are stretched to full width during layout, while their height comes
            // from the image's intrinsic height.
            imageTearTop = new MBImageView(new MBImage("Images/tear_top", MBImageType.Pattern, MBImageTileMode.Repeat, MBImageTileMode.Clamp));
            AddSubview(imageTearTop);

            imageTearBottom = new MBImageView(new MBImage("Images/tear_bottom", MBImageType.Pattern, MBImageTileMode.Repeat, MBImageTileMode.Clamp));
            AddSubview(imageTearBottom);

            footer = new MBBillViewFooter();
            AddSubview(footer);
        }
    }
}

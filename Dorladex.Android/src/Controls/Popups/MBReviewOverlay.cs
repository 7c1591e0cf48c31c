/*
 * Shows a review prompt card that can switch to a satisfied, unsatisfied or support panel, each an
 * MBView handed in through its Add method. Setting one of the three visibility flags starts a
 * chained animation: the outgoing panel fades out, the shared height field eases toward the
 * incoming panel's height while the white rounded card is redrawn, then the new panel fades in.
 * OnLayout gives every panel the same width, positions each one vertically, and then picks the
 * card height from the flags. OnDraw places the close button and draws the card from that height.
 * The support panel replaces the unsatisfied panel rather than the prompt.
 */
namespace Dorladex.Controls.Popups
{
    internal class MBReviewOverlay : MBPopupOverlay
    {
        /// <summary>
        /// Only this constructor sets the starting card height; the JNI handle constructor leaves
        /// height at zero until OnLayout assigns it.
        /// </summary>
        public MBReviewOverlay()
        {
            InitializeTheme();
        }

        public MBReviewOverlay(System.IntPtr ptr, Android.Runtime.JniHandleOwnership ownership)
            : base(ptr, ownership)
        {
        }

        bool isSatisfiedVisible;
        /// <summary>
        /// Any change of value, true or false, starts OnAnimateSatisfiedIn, which needs viewPrompt
        /// and viewSatisfied to have been added; setting the current value again does nothing.
        /// </summary>
        public bool IsSatisfiedVisible
        {
            get
            {
                return isSatisfiedVisible;
            }
            set
            {
                if (isSatisfiedVisible != value)
                {
                    isSatisfiedVisible = value;
                    OnAnimateSatisfiedIn();
                }
            }
        }

        bool isUnsatisfiedVisible;
        /// <summary>
        /// Same pattern as IsSatisfiedVisible, animating from the prompt to viewUnsatisfied.
        /// </summary>
        public bool IsUnsatisfiedVisible
        {
            get
            {
                return isUnsatisfiedVisible;
            }
            set
            {
                if (isUnsatisfiedVisible != value)
                {
                    isUnsatisfiedVisible = value;
                    OnAnimateUnsatisfiedIn();
                }
            }
        }

        bool isSupportVisible;
        /// <summary>
        /// Animates from viewUnsatisfied, not the prompt, so it expects the unsatisfied panel to be
        /// showing; that panel's flag stays set, which is why OnLayout checks the support flag
        /// first.
        /// </summary>
        public bool IsSupportVisible
        {
            get
            {
                return isSupportVisible;
            }
            set
            {
                if (isSupportVisible != value)
                {
                    isSupportVisible = value;
                    OnAnimateSupportIn();
                }
            }
        }

        /// <summary>
        /// Each visible panel other than Close gets a hit area stretched by CornerRadius above and
        /// below, matching the card that DrawContainer paints around the content height. The first
        /// such area that does not contain the tap cancels the popup and ends the loop. The tap is
        /// always reported as handled.
        /// </summary>
        public override bool OnTouchTap(float x, float y)
        {
            for (int i = 0, count = ChildCount; i < count; i++)
            {
                var child = GetChildAt(i);
                if ((!ReferenceEquals(child, Close)) && child.GetVisibility())
                {
                    var rect = new MBRectangleF(Margin, child.Top - CornerRadius, child.Width, child.Height + (CornerRadius * 2));
                    if (IsTouchOutsideContent(x, y, rect))
                    {
                        OnCanceled();
                        break;
                    }
                }
            }

            return true;
        }

        public void AddPrompt(MBView view)
        {
            this.viewPrompt = view;
            AddSubview(this.viewPrompt);
        }

        public void AddSatisfied(MBView view)
        {
            this.viewSatisfied = view;
            AddSubview(this.viewSatisfied);
        }

        public void AddUnsatisfied(MBView view)
        {
            this.viewUnsatisfied = view;
            AddSubview(this.viewUnsatisfied);
        }

        public void AddSupport(MBView view)
        {
            this.viewSupport = view;
            AddSubview(this.viewSupport);
        }

        /// <summary>
        /// Takes all of the offered space; OnLayout then positions the panels inside it.
        /// </summary>
        protected override MBSizeF OnMeasure(MBSizeF size)
        {
            return size;
        }

        /// <summary>
        /// Panels are inset by Margin on both sides and each gets at least the scaled 275 height,
        /// the same default InitializeTheme gives the card. The card height is then chosen with
        /// support first, satisfied next, unsatisfied next and the prompt last, so the unsatisfied
        /// flag, which stays true, never wins over support.
        /// </summary>
        protected override void OnLayout(bool changed)
        {
            var rect = this.GetRelativeFrame();
            var size = rect.Size;
            size.Width -= Margin * 2;

            for (int i = 0, count = ChildCount; i < count; i++)
            {
                var child = GetChildAt(i);
                if (!ReferenceEquals(child, Close))
                {
                    var mSize = child.Measure(size);
                    mSize.Height = System.Math.Max(mSize.Height, MBMetrics.Scale(275));
                    child.SetFrame(new MBRectangleF(Margin, size.Height.Center(mSize.Height), size.Width, mSize.Height), false);
                }
            }

            // The card height follows the currently shown panel after each layout.
            this.height = isSupportVisible ? this.viewSupport.Height
                : isSatisfiedVisible ? this.viewSatisfied.Height
                : isUnsatisfiedVisible ? this.viewUnsatisfied.Height
                : this.viewPrompt.Height;

            // Requests OnDraw so the close button and card follow the new height.
            SetNeedsDisplay();
        }

        protected override void OnDraw(MBCanvas canvas)
        {
            var rect = this.GetRelativeFrame();
            PositionClose(rect, this.height);
            DrawContainer(rect, canvas);
        }

        protected override void DrawContainer(MBRectangleF rect, MBCanvas canvas)
        {
            // The card is height plus one CornerRadius above and below, placed with the Center
            // offset: with height 275 and CornerRadius 10 it is 295 tall, reaching 10 past the
            // content at each end.
            var rContainer = new MBRectangleF(Margin, rect.Height.Center(height + CornerRadius * 2), rect.Width - Margin * 2, height + CornerRadius * 2);

            var mPath = canvas.CreateRoundedPath(rContainer, CornerRadius, MBCorners.All, false);
            canvas.SetFillColor(Colors.White);
            canvas.AddPath(mPath);
            canvas.FillPath();
        }

        /// <summary>
        /// Making the panel visible at opacity 0 before the chain starts lets FadeInView begin from
        /// transparent while the prompt fades out over 200 ms.
        /// </summary>
        void OnAnimateSatisfiedIn()
        {
            var duration = System.TimeSpan.FromMilliseconds(200);
            this.viewSatisfied.Opacity = 0;
            this.viewSatisfied.SetVisibility(true);

            var script = new MBAnimationChain();
            script.StartWith(() => MBAnimation.FadeOutView(viewPrompt, duration));
            script.Then(() =>
            {
                var animationChange = MBAnimation.Custom(this, (progress) =>
                {
                    // Each tick moves height by progress times the remaining gap, so from 275
                    // toward 400 a tick at 0.5 gives 337.5; the next step then sets the exact
                    // target before fading in.
                    height += (this.viewSatisfied.Height - height) * progress;
                    SetNeedsDisplay();
                    PositionClose(GetRelativeFrame(), height);
                }, System.TimeSpan.FromMilliseconds(350));
                animationChange.Interpolator = new MBDecelerateInterpolator();

                return animationChange;
            });
             
            script.Then(() =>
            {
                height = this.viewSatisfied.Height;
                return MBAnimation.FadeInView(viewSatisfied, duration);
            });
            // The callback hides the prompt so OnTouchTap no longer builds a hit area from it.
            script.Execute(() => this.viewPrompt.SetVisibility(false), null);
        }

        /// <summary>
        /// Same chain as OnAnimateSatisfiedIn, ending on viewUnsatisfied.
        /// </summary>
        void OnAnimateUnsatisfiedIn()
        {
            var duration = System.TimeSpan.FromMilliseconds(200);
            this.viewUnsatisfied.Opacity = 0;
            this.viewUnsatisfied.SetVisibility(true);

            var script = new MBAnimationChain();
            script.StartWith(() => MBAnimation.FadeOutView(viewPrompt, duration));
            script.Then(() =>
            {
                var animationChange = MBAnimation.Custom(this, (progress) =>
                {
                    height += (this.viewUnsatisfied.Height - height) * progress;
                    SetNeedsDisplay();
                    PositionClose(GetRelativeFrame(), height);
                }, System.TimeSpan.FromMilliseconds(350));
                animationChange.Interpolator = new MBDecelerateInterpolator();

                return animationChange;
            });
             
            script.Then(() =>
            {
                height = this.viewUnsatisfied.Height;
                return MBAnimation.FadeInView(viewUnsatisfied, duration);
            });
            script.Execute(() => this.viewPrompt.SetVisibility(false), null);
        }

        /// <summary>
        /// Unlike the other two, ticks here do not call PositionClose; the close button still
        /// follows through the OnDraw that SetNeedsDisplay requests.
        /// </summary>
        void OnAnimateSupportIn()
        {
            var duration = System.TimeSpan.FromMilliseconds(200);
            this.viewSupport.Opacity = 0;
            this.viewSupport.SetVisibility(true);

            var script = new MBAnimationChain();
            script.StartWith(() => MBAnimation.FadeOutView(viewUnsatisfied, duration));
            script.Then(() =>
            {
                var animationChange = MBAnimation.Custom(this, (progress) =>
                {
                    height += (this.viewSupport.Height - height) * progress;
                    SetNeedsDisplay();
                }, System.TimeSpan.FromMilliseconds(350));
                animationChange.Interpolator = new MBDecelerateInterpolator();

                return animationChange;
            });
             
            script.Then(() =>
            {
                height = this.viewSupport.Height;
                return MBAnimation.FadeInView(viewSupport, duration);
            });

            // Hides the unsatisfied panel, leaving viewSupport as the panel that OnTouchTap tests.
            script.Execute(() => this.viewUnsatisfied.SetVisibility(false), null);
        }

        void InitializeTheme()
        {
            // Starting card height; the first layout replaces it.
            this.height = MBMetrics.Scale(275);
        }

        /// <summary>
        /// Each is null until its Add method runs. OnLayout reads viewPrompt when no flag is set,
        /// and each animation reads both the panel it fades out and the one it fades in.
        /// </summary>
        MBView viewPrompt, viewSatisfied, viewUnsatisfied, viewSupport;

        /// <summary>
        /// Content height of the card, shared by layout, drawing and the animations; the drawn card
        /// adds twice CornerRadius to it.
        /// </summary>
        float height;
    }
}

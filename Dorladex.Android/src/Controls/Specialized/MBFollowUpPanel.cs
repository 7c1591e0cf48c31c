/*
 * Native panel that stacks pending, completed, optional follow-up and optional footer views, and
 * animates between them. Two in/out animation pairs drive it: animVisibility fades the whole
 * panel, and animFollowUp cross-fades from the pending or previous follow-up view to a new one, or
 * back to the pending view. contentFollowUpNext holds an incoming view while its fade runs. When
 * the animation's callback fires, after the old view is disposed, it becomes contentFollowUp.
 * Measuring follows the follow-up view when there is one, so the panel's height changes with it.
 */
using Android.Runtime;
using System;

namespace Dorladex.Controls.Specialized
{
    internal class MBFollowUpPanel : MBView
    {
        MBFollowUpContent contentPending;
        MBFollowUpContent contentCompleted;

        /// <summary>
        /// contentFollowUp is the settled follow-up view. contentFollowUpNext is non-null only
        /// between AddFollowUpContent and the end of its fade-in.
        /// </summary>
        MBFollowUpContent contentFollowUp;
        MBFollowUpContent contentFollowUpNext;

        MBAnimationInOut animFollowUp;
        MBAnimationInOut animVisibility;

        MBSound soundCompleted;

        MBFollowUpOverlayFooter footer;

        public MBFollowUpPanel()
            : base()
        {
            InitializeTheme();
        }

        public MBFollowUpPanel(IntPtr ptr, JniHandleOwnership ownership)
            : base(ptr, ownership)
        { }

        /// <summary>
        /// Opacities are reset so that a panel reopened after completion starts on the pending view
        /// rather than the completed one. The callback is passed on to the visibility animation.
        /// </summary>
        public void Show(Action callback)
        {
            contentCompleted.Opacity = 0;
            contentPending.Opacity = 1;

            animVisibility.AnimateIn(callback);
        }

        public void Hide(Action callback)
        {
            animVisibility.AnimateOut(() =>
            {
                // The panel is hidden only after the fade-out, so it stays visible while fading;
                // its superviews are laid out again, so a popup sized to its content shrinks back.
                SetVisibility(false);
                this.SetNeedsLayoutOnSuperviews();

                if (callback != null)
                    callback();
            });
        }

        public void AddPendingContent(MBFollowUpContent content)
        {
            contentPending = content;
            AddSubview(contentPending);

            this.SetNeedsLayout();
            SetNeedsDisplay();
        }

        public void AddCompletedContent(MBFollowUpContent content)
        {
            contentCompleted = content;
            contentCompleted.SetVisibility(false);
            AddSubview(contentCompleted);

            this.SetNeedsLayout();
            SetNeedsDisplay();
        }

        /// <summary>
        /// contentFollowUpNext is assigned before AnimateIn because AnimateFollowUpIn measures it,
        /// frames it and fades it in.
        /// </summary>
        public void AddFollowUpContent(MBFollowUpContent content)
        {
            contentFollowUpNext = content;
            AddSubview(contentFollowUpNext);

            animFollowUp.AnimateIn(() =>
            {
                // The previous view, which AnimateFollowUpIn faded out, is disposed only now, so
                // it stays in place for the whole cross-fade.
                if (contentFollowUp != null)
                {
                    contentFollowUp.RemoveFromSuperviewAndDispose();
                }

                contentFollowUp = contentFollowUpNext;
                contentFollowUpNext = null;

                this.SetNeedsLayout();
                SetNeedsDisplay();
            });
        }

        /// <summary>
        /// Nothing happens when there is no settled follow-up. Otherwise AnimateFollowUpOut fades
        /// it out and fades the pending view and footer back in, and the follow-up view is disposed
        /// once that fade finishes.
        /// </summary>
        public void RemoveFollowUpContent()
        {
            if (contentFollowUp != null)
            {
                animFollowUp.AnimateOut(() =>
                {
                    contentFollowUp.RemoveFromSuperviewAndDispose();
                    contentFollowUp = null;
                });
            }
        }

        /// <summary>
        /// In a single 250 ms set, the showing view is faded out: the follow-up if there is one,
        /// otherwise the pending view. At the same time the completed view, made visible at opacity
        /// 0 just before, fades in.
        /// </summary>
        public void ShowCompletedContent()
        {
            soundCompleted.Play();

            TimeSpan duration = TimeSpan.FromMilliseconds(250);

            contentCompleted.Opacity = 0;
            contentCompleted.SetVisibility(true);

            var anim = new MBAnimationSet();

            if (contentFollowUp != null)
                anim.Add(MBAnimation.FadeOutView(contentFollowUp, duration));
            else
                anim.Add(MBAnimation.FadeOutView(contentPending, duration));

            anim.Add(MBAnimation.FadeInView(contentCompleted, duration));

            // Only the follow-up view is removed when the fade ends; the pending view stays in the
            // hierarchy at opacity 0.
            anim.Execute(() =>
            {
                if (contentFollowUp != null)
                {
                    contentFollowUp.RemoveFromSuperviewAndDispose();
                    contentFollowUp = null;
                }
            });
        }

        public void AddFooter(MBFollowUpOverlayFooter footer)
        {
            this.footer = footer;

            AddSubview(this.footer);

            this.SetNeedsLayout();
            SetNeedsDisplay();
        }

        protected override void OnDisposed()
        {
            if (animFollowUp != null)
            {
                animFollowUp.Dispose();
                animFollowUp = null;
            }

            if (animVisibility != null)
            {
                animVisibility.Dispose();
                animVisibility = null;
            }

            base.OnDisposed();
        }

        /// <summary>
        /// The height comes from the follow-up view, or from the incoming one during its fade-in.
        /// Otherwise the result is the full offered width by MBMetrics.Scale(250).
        /// </summary>
        protected override MBSizeF OnMeasure(MBSizeF size)
        {
            if (contentFollowUp != null)
                return contentFollowUp.Measure(size);

            if (contentFollowUpNext != null)
                return contentFollowUpNext.Measure(size);

            return new MBSizeF(size.Width, MBMetrics.Scale(250));
        }

        protected override void OnLayout(bool changed)
        {
            // Layout is skipped until both AddPendingContent and AddCompletedContent have run.
            if (contentPending == null || contentCompleted == null)
                return;

            MBRectangleF myFrame = GetRelativeFrame();
            MBSizeF mySize = myFrame.Size;

            MBSizeF contentFooter = MBSizeF.Empty;

            if (footer != null)
            {
                contentFooter = footer.Measure(mySize);
            }

            MBSizeF contentPendingSize = contentPending.Measure(mySize);

            // The Center offset for the pending view is computed with 1.5 footer heights added to
            // its own height, which is the band the footer takes at the bottom. The completed and
            // follow-up views are centered on their own height alone.
            contentPending.SetFrame(new MBRectangleF(0, (mySize.Height).Center(contentPendingSize.Height + (contentFooter.Height * 1.5f)), mySize.Width, contentPendingSize.Height));

            MBSizeF contentCompletedSize = contentCompleted.Measure(mySize);

            contentCompleted.SetFrame(new MBRectangleF(0, (mySize.Height).Center(contentCompletedSize.Height), mySize.Width, contentCompletedSize.Height));

            if (contentFollowUp != null)
            {
                MBSizeF contentFollowUpSize = contentFollowUp.Measure(mySize);

                contentFollowUp.SetFrame(new MBRectangleF(0, (mySize.Height).Center(contentFollowUpSize.Height), mySize.Width, contentFollowUpSize.Height));
            }

            if (footer != null)
            {
                // The footer top sits 1.5 footer heights above the bottom, leaving half a footer
                // height under it. A 40-high footer starts 60 above the bottom, with 20 below.
                float y = mySize.Height - (contentFooter.Height * 1.5f);
                footer.SetFrame(new MBRectangleF(0, y, mySize.Width, contentFooter.Height));
            }
        }

        /// <summary>
        /// This builds one 250 ms set. It fades out the previous follow-up, or the pending view and
        /// footer for a first follow-up. It asks superviews for layout on each progress step so the
        /// panel's new measured height shows. It fades in the new view after a 125 ms delay, so
        /// that fade overlaps the second half of the fade-out.
        /// </summary>
        IMBExecutable AnimateFollowUpIn()
        {
            TimeSpan duration = TimeSpan.FromMilliseconds(250);

            var anim = new MBAnimationSet();

            if (contentFollowUp != null)
                anim.Add(MBAnimation.FadeOutView(contentFollowUp, duration));
            else
            {
                anim.Add(MBAnimation.FadeOutView(contentPending, duration));

                if (footer != null)
                    anim.Add(MBAnimation.FadeOutView(footer, duration));
            }

            MBRectangleF myFrame = GetRelativeFrame();
            MBSizeF mySize = myFrame.Size;
            MBSizeF contentSize = contentFollowUpNext.Measure(mySize);

            anim.Add(MBAnimation.Custom(this, progress =>
            {
                this.SetNeedsLayoutOnSuperviews();
                SetNeedsDisplay();
            }, duration));

            contentFollowUpNext.Opacity = 0;
            // The new view is framed here, centered at its measured size, so it is already in
            // place before any layout pass runs.
            contentFollowUpNext.SetFrame(new MBRectangleF(0, mySize.Height.Center(contentSize.Height), mySize.Width, contentSize.Height));

            var fadeIn = MBAnimation.FadeInView(contentFollowUpNext, duration);
            fadeIn.Delay = TimeSpan.FromMilliseconds(125);
            anim.Add(fadeIn);

            return anim;
        }

        /// <summary>
        /// This reverses the first-follow-up case. It is started only by RemoveFollowUpContent, and
        /// only while contentFollowUp is set.
        /// </summary>
        IMBExecutable AnimateFollowUpOut()
        {
            TimeSpan duration = TimeSpan.FromMilliseconds(250);

            var anim = new MBAnimationSet();

            anim.Add(MBAnimation.FadeOutView(contentFollowUp, duration));
            anim.Add(MBAnimation.FadeInView(contentPending, duration));

            if (footer != null)
                anim.Add(MBAnimation.FadeInView(footer, duration));

            return anim;
        }

        IMBExecutable AnimateVisibilityIn()
        {
            // Opacity is set to 0 before the panel becomes visible, so the panel does not show at
            // full opacity before the fade starts.
            Opacity = 0;
            SetVisibility(true);

            return MBAnimation.FadeInView(this, TimeSpan.FromMilliseconds(250));
        }

        IMBExecutable AnimateVisibilityOut()
        {
            return MBAnimation.FadeOutView(this, TimeSpan.FromMilliseconds(250));
        }

        void InitializeTheme()
        {
            this.SetBackground(Colors.White);
            // The panel starts hidden, and the visibility in-animation is what first shows it.
            SetVisibility(false);

            animFollowUp = new MBAnimationInOut(AnimateFollowUpIn, AnimateFollowUpOut);
            animVisibility = new MBAnimationInOut(AnimateVisibilityIn, AnimateVisibilityOut);

            // The sound is fetched once here and played by every call to ShowCompletedContent.
            soundCompleted = Sounds.BillPayCompleted;
        }
    }
}

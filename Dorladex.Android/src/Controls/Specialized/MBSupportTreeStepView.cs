/*
 * Step view in a support tree that holds three child views (the normal content, a completed view
 * and a progress view) and shows one of them depending on IsCompleted and IsFinal. A step that is
 * not completed shows the content. A completed non-final step shows the completed view, and a
 * completed final step shows the progress view. Changing IsCompleted switches views immediately
 * when the step has no parent. Otherwise the whole step fades out, switches views, relayouts its
 * superviews and fades back in.
 */
using Android.Runtime;
using System;

namespace Dorladex.Controls.Specialized
{
    internal class MBSupportTreeStepView : MBView
    {
        private static readonly float SpacingCompleted = MBMetrics.Scale(5);

        bool isCompleted;
        /// <summary>
        /// The setter only stores isFinal; the value is read when completion changes and when the
        /// step is measured.
        /// </summary>
        bool isFinal;

        MBView content;
        MBView contentCompleted;
        MBView contentProgress;

        public MBSupportTreeStepView()
            : base()
        {
        }

        public MBSupportTreeStepView(System.IntPtr ptr, JniHandleOwnership ownership)
            : base(ptr, ownership)
        {
        }

        public bool IsCompleted
        {
            get
            {
                return isCompleted;
            }

            set
            {
                // isCompleted is not written here. AnimateStepCompletion stores it, after a 300 ms
                // fade when the step has a parent, and until then the getter returns the old
                // value.
                if (isCompleted != value)
                    AnimateStepCompletion(value);
            }
        }

        public bool IsFinal
        {
            get
            {
                return isFinal;
            }

            set
            {
                isFinal = value;
            }
        }

        public void AddContent(MBView content)
        {
            this.content = content;

            AddSubview(this.content);
            this.SetNeedsLayout();
        }

        public void AddCompletedContent(MBView contentCompleted)
        {
            this.contentCompleted = contentCompleted;
            this.contentCompleted.SetVisibility(false);

            AddSubview(this.contentCompleted);
            this.SetNeedsLayout();
        }

        public void AddProgressContent(MBView contentProgress)
        {
            this.contentProgress = contentProgress;
            this.contentProgress.SetVisibility(false);

            AddSubview(this.contentProgress);
            this.SetNeedsLayout();
        }

        /// <summary>
        /// A completed non-final step is as tall as its completed view plus SpacingCompleted. Every
        /// other case, a completed final step included, is as tall as the content view. The width
        /// is always the offered width, and until all three views are added the offered size is
        /// returned unchanged.
        /// </summary>
        protected override MBSizeF OnMeasure(MBSizeF size)
        {
            if (content != null && contentCompleted != null && contentProgress != null)
            {
                if (isCompleted && !isFinal)
                {
                    var completedSize = contentCompleted.Measure(size);
                    completedSize.Height += SpacingCompleted;
                    completedSize.Width = size.Width;

                    return completedSize;
                }

                var contentSize = content.Measure(size);
                contentSize.Width = size.Width;

                return contentSize;
            }

            return size;
        }

        protected override void OnLayout(bool changed)
        {
            if (content == null || contentCompleted == null || contentProgress == null)
                return;

            MBRectangleF frame = GetRelativeFrame();
            MBSizeF size = frame.Size;

            MBSizeF contentSize = content.Measure(size);
            MBSizeF contentCompletedSize = contentCompleted.Measure(size);
            MBSizeF contentProgressSize = contentProgress.Measure(size);

            // All three views are framed at the top at full width, so whichever one is visible
            // fills the same place.
            contentCompleted.SetFrame(new MBRectangleF(0, 0, size.Width, contentCompletedSize.Height));
            contentProgress.SetFrame(new MBRectangleF(0, 0, size.Width, contentProgressSize.Height));

            content.SetFrame(new MBRectangleF(0, 0, size.Width, contentSize.Height));
        }

        void AnimateStepCompletion(bool completed)
        {
            // With no parent, the switch is applied at once with no fade.
            if (Parent == null)
            {
                isCompleted = completed;
                this.SetNeedsLayoutOnSuperviews();
                content.SetVisibility(!completed);
                contentCompleted.SetVisibility(completed && !isFinal);
                contentProgress.SetVisibility(completed && isFinal);
            }
            else
            {
                TimeSpan duration = TimeSpan.FromMilliseconds(300);

                MBAnimation.FadeOutView(this, duration).Execute(() =>
                {
                    // The step can be disposed during the 300 ms fade-out; in that case the
                    // callback stops before touching any child views.
                    if (IsDisposed)
                        return;

                    isCompleted = completed;

                    content.SetVisibility(!completed);
                    contentCompleted.SetVisibility(completed && !isFinal);
                    contentProgress.SetVisibility(completed && isFinal);

                    this.SetNeedsLayoutOnSuperviews();

                    MBAnimation.FadeInView(this, duration).Execute();
                });
            }
        }
    }
}

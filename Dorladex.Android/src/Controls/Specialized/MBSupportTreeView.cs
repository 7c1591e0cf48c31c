/*
 * Grid that stacks support tree steps in auto-sized cells, fading new steps in and removed steps
 * out. AddStep animates only when the grid is attached to a window, waiting 600 ms before a 300 ms
 * fade-in; otherwise the step simply appears and the callback is not called. RemoveStep removes
 * the step's cell only after its fade-out ends, then calls the callback if one was given.
 */
using Android.Runtime;
using System;
using System.Linq;

namespace Dorladex.Controls.Specialized
{
    internal class MBSupportTreeView : MBFormGrid
    {
        public MBSupportTreeView()
            : base()
        {
        }

        public MBSupportTreeView(IntPtr ptr, JniHandleOwnership ownership)
            : base(ptr, ownership)
        {
        }

        public void AddStep(MBSupportTreeStepView step, Action callback)
        {
            Add(new MBGridCell(MBGridSizing.Auto, step));

            if (IsAttachedToWindow)
            {
                step.Opacity = 0;

                var anim = MBAnimation.FadeInView(step, TimeSpan.FromMilliseconds(300));
                anim.Delay = TimeSpan.FromMilliseconds(600);

                anim.Execute(callback);
            }
        }

        public void RemoveStep(MBSupportTreeStepView step, Action callback)
        {
            TimeSpan duration = TimeSpan.FromMilliseconds(300);

            MBAnimation.FadeOutView(step, duration).Execute(() =>
            {
                MBGridCell cell = Cells.FirstOrDefault(c => c.View == step);
                Remove(cell);

                if (callback != null)
                    callback();
            });
        }
    }
}

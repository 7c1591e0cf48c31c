// Stands in for Mono.Android: Android.Views.Animations (interpolators, AnimationUtils).
using System;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Util;

namespace Android.Views.Animations
{
    public interface IInterpolator : Android.Animation.ITimeInterpolator
    {
    }

    public abstract class BaseInterpolator : Java.Lang.Object, IInterpolator
    {
        protected BaseInterpolator()
        {
        }

        protected BaseInterpolator(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        public abstract float GetInterpolation(float input);
    }

    public class DecelerateInterpolator : BaseInterpolator
    {
        private readonly float factor = 1;

        public DecelerateInterpolator()
        {
        }

        public DecelerateInterpolator(float factor)
        {
            this.factor = factor;
        }

        /// <summary>
        /// The attribute set is ignored, so the factor stays 1, whereas Android reads the factor
        /// from the attributes.
        /// </summary>
        public DecelerateInterpolator(Context context, IAttributeSet attrs)
        {
        }

        protected DecelerateInterpolator(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        public override float GetInterpolation(float input)
        {
            return factor == 1 ? 1 - (1 - input) * (1 - input) : (float)(1 - Math.Pow(1 - input, 2 * factor));
        }
    }

    public class LinearInterpolator : BaseInterpolator
    {
        public override float GetInterpolation(float input)
        {
            return input;
        }
    }

    public class AccelerateDecelerateInterpolator : BaseInterpolator
    {
        public override float GetInterpolation(float input)
        {
            return (float)(Math.Cos((input + 1) * Math.PI) / 2 + 0.5);
        }
    }

    public class AnimationUtils : Java.Lang.Object
    {
        public static long CurrentAnimationTimeMillis()
        {
            return SystemClock.UptimeMillis();
        }
    }
}

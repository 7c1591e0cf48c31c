// Stands in for Mono.Android: Android.Animation. Animators run on the main looper, one frame every 16 ms: each
// frame sets the animated value (an ObjectAnimator writes its target's property) and tells update listeners;
// the end, cancel and start reach listeners and the Animation* events.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Android.Runtime;
using Android.Views;

namespace Android.Animation
{
    public interface ITimeInterpolator : IJavaObject
    {
        float GetInterpolation(float input);
    }

    public interface ITypeEvaluator : IJavaObject
    {
        Java.Lang.Object Evaluate(float fraction, Java.Lang.Object startValue, Java.Lang.Object endValue);
    }

    public class ArgbEvaluator : Java.Lang.Object, ITypeEvaluator
    {
        /// <summary>
        /// Each channel, alpha included, is mixed directly from its stored value. Android's
        /// ArgbEvaluator instead converts red, green and blue to linear light before mixing and
        /// converts the result back.
        /// </summary>
        public Java.Lang.Object Evaluate(float fraction, Java.Lang.Object startValue, Java.Lang.Object endValue)
        {
            var start = (int)startValue;
            var end = (int)endValue;
            int Channel(int shift) => (int)(((start >> shift) & 0xff) + fraction * (((end >> shift) & 0xff) - ((start >> shift) & 0xff)));
            return (Channel(24) << 24) | (Channel(16) << 16) | (Channel(8) << 8) | Channel(0);
        }
    }

    public abstract class Animator : Java.Lang.Object
    {
        private readonly List<IAnimatorListener> listeners = new List<IAnimatorListener>();

        protected Animator()
        {
        }

        protected Animator(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        public interface IAnimatorListener : IJavaObject
        {
            void OnAnimationCancel(Animator animation);
            void OnAnimationEnd(Animator animation);
            void OnAnimationRepeat(Animator animation);
            void OnAnimationStart(Animator animation);
        }

        public event EventHandler AnimationStart;
        public event EventHandler AnimationEnd;
        public event EventHandler AnimationCancel;
        public event EventHandler AnimationRepeat;

        public abstract long Duration { get; }
        public abstract bool IsRunning { get; }
        public virtual bool IsStarted { get { return IsRunning; } }
        public virtual long StartDelay { get; set; }

        public abstract Animator SetDuration(long duration);
        public abstract void SetInterpolator(ITimeInterpolator value);

        public void AddListener(IAnimatorListener listener) { listeners.Add(listener); }
        public void RemoveListener(IAnimatorListener listener) { listeners.Remove(listener); }
        public void RemoveAllListeners() { listeners.Clear(); }

        public virtual void Start() { }
        public virtual void Cancel() { }
        public virtual void End() { }

        internal void NotifyStart()
        {
            foreach (var l in listeners.ToList()) l.OnAnimationStart(this);
            AnimationStart?.Invoke(this, EventArgs.Empty);
        }

        internal void NotifyEnd()
        {
            foreach (var l in listeners.ToList()) l.OnAnimationEnd(this);
            AnimationEnd?.Invoke(this, EventArgs.Empty);
        }

        internal void NotifyCancel()
        {
            foreach (var l in listeners.ToList()) l.OnAnimationCancel(this);
            AnimationCancel?.Invoke(this, EventArgs.Empty);
        }

        internal void NotifyRepeat()
        {
            foreach (var l in listeners.ToList()) l.OnAnimationRepeat(this);
            AnimationRepeat?.Invoke(this, EventArgs.Empty);
        }
    }

    public enum ValueAnimatorRepeatMode
    {
        Restart = 1,
        Reverse = 2,
    }

    /// <summary>Animates values between keyframes over its duration (300 ms unless set), frame by frame on the main looper.</summary>
    public class ValueAnimator : Animator
    {
        public const int Infinite = -1;

        private readonly List<IAnimatorUpdateListener> updateListeners = new List<IAnimatorUpdateListener>();
        private Java.Lang.Runnable frame;
        private long duration = 300;
        private long startTime;
        private bool running;
        private bool started;
        private int repeated;
        private ITimeInterpolator interpolator = new Android.Views.Animations.AccelerateDecelerateInterpolator();

        public ValueAnimator()
        {
        }

        protected ValueAnimator(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        public interface IAnimatorUpdateListener : IJavaObject
        {
            void OnAnimationUpdate(ValueAnimator animation);
        }

        public event EventHandler<AnimatorUpdateEventArgs> Update;

        public class AnimatorUpdateEventArgs : EventArgs
        {
            public AnimatorUpdateEventArgs(ValueAnimator animation)
            {
                Animation = animation;
            }

            public ValueAnimator Animation { get; }
        }

        internal float[] FloatValues { get; set; }
        internal int[] IntValues { get; set; }
        internal Java.Lang.Object[] ObjectValues { get; set; }
        internal ITypeEvaluator Evaluator { get; set; }

        public float AnimatedFraction { get; private set; }
        public Java.Lang.Object AnimatedValue { get; private set; }
        public int RepeatCount { get; set; }
        public ValueAnimatorRepeatMode RepeatMode { get; set; } = ValueAnimatorRepeatMode.Restart;
        public override long Duration { get { return duration; } }
        public override bool IsRunning { get { return running; } }
        public override bool IsStarted { get { return started; } }

        public long CurrentPlayTime
        {
            get { return started ? Android.Views.Animations.AnimationUtils.CurrentAnimationTimeMillis() - startTime : 0; }
        }

        public static ValueAnimator OfFloat(params float[] values)
        {
            return new ValueAnimator { FloatValues = values };
        }

        public static ValueAnimator OfInt(params int[] values)
        {
            return new ValueAnimator { IntValues = values };
        }

        public static ValueAnimator OfObject(ITypeEvaluator evaluator, params Java.Lang.Object[] values)
        {
            return new ValueAnimator { Evaluator = evaluator, ObjectValues = values };
        }

        public void SetFloatValues(params float[] values) { FloatValues = values; IntValues = null; ObjectValues = null; }
        public void SetIntValues(params int[] values) { IntValues = values; FloatValues = null; ObjectValues = null; }
        public void SetObjectValues(params Java.Lang.Object[] values) { ObjectValues = values; FloatValues = null; IntValues = null; }
        public void SetEvaluator(ITypeEvaluator value) { Evaluator = value; }

        public override Animator SetDuration(long duration)
        {
            if (duration < 0)
            {
                throw new Java.Lang.IllegalArgumentException("Animators cannot have negative duration: " + duration);
            }

            this.duration = duration;
            return this;
        }

        public override void SetInterpolator(ITimeInterpolator value)
        {
            interpolator = value ?? new Android.Views.Animations.LinearInterpolator();
        }

        public void AddUpdateListener(IAnimatorUpdateListener listener) { updateListeners.Add(listener); }
        public void RemoveUpdateListener(IAnimatorUpdateListener listener) { updateListeners.Remove(listener); }
        public void RemoveAllUpdateListeners() { updateListeners.Clear(); }

        internal virtual void InitValues()
        {
        }

        public override void Start()
        {
            if (started)
            {
                Cancel();
            }

            InitValues();
            started = true;
            repeated = 0;
            startTime = Android.Views.Animations.AnimationUtils.CurrentAnimationTimeMillis() + StartDelay;
            NotifyStart();
            frame = new Java.Lang.Runnable(DoFrame);

            if (StartDelay == 0)
            {
                running = true;
                SetFraction(0);
            }

            View.UiHandler.PostDelayed(frame, StartDelay > 0 ? StartDelay : Android.Views.Choreographer.FrameMillis);
        }

        private void DoFrame()
        {
            if (!started)
            {
                return;
            }

            running = true;
            var elapsed = Android.Views.Animations.AnimationUtils.CurrentAnimationTimeMillis() - startTime;
            var fraction = duration == 0 ? 1f : Math.Min(1f, elapsed / (float)duration);

            if (fraction >= 1f && (RepeatCount == Infinite || repeated < RepeatCount))
            {
                repeated++;
                startTime += duration;
                NotifyRepeat();
                fraction = 0;
            }

            SetFraction(fraction);

            if (fraction >= 1f)
            {
                Finish();
                NotifyEnd();
                return;
            }

            View.UiHandler.PostDelayed(frame, Android.Views.Choreographer.FrameMillis);
        }

        private void SetFraction(float linear)
        {
            var reversed = RepeatMode == ValueAnimatorRepeatMode.Reverse && repeated % 2 == 1;
            var input = reversed ? 1 - linear : linear;
            var fraction = interpolator.GetInterpolation(input);
            AnimatedFraction = fraction;
            AnimateValue(fraction);

            foreach (var listener in updateListeners.ToList())
            {
                listener.OnAnimationUpdate(this);
            }

            Update?.Invoke(this, new AnimatorUpdateEventArgs(this));
        }

        internal virtual void AnimateValue(float fraction)
        {
            AnimatedValue = ValueAt(fraction);
        }

        internal Java.Lang.Object ValueAt(float fraction)
        {
            if (FloatValues != null && FloatValues.Length > 0)
            {
                return Interpolate(FloatValues.Select(v => (double)v).ToArray(), fraction, v => new Java.Lang.Float((float)v));
            }

            if (IntValues != null && IntValues.Length > 0)
            {
                return Interpolate(IntValues.Select(v => (double)v).ToArray(), fraction, v => new Java.Lang.Integer((int)v));
            }

            if (ObjectValues != null && ObjectValues.Length > 0)
            {
                if (ObjectValues.Length == 1)
                {
                    return ObjectValues[0];
                }

                var scaled = fraction * (ObjectValues.Length - 1);
                var index = Math.Min((int)scaled, ObjectValues.Length - 2);
                return Evaluator != null ? Evaluator.Evaluate(scaled - index, ObjectValues[index], ObjectValues[index + 1]) : ObjectValues[fraction < 1 ? index : index + 1];
            }

            return null;
        }

        private static Java.Lang.Object Interpolate(double[] values, float fraction, Func<double, Java.Lang.Object> box)
        {
            if (values.Length == 1)
            {
                return box(values[0] * fraction);
            }

            var scaled = fraction * (values.Length - 1);
            var index = Math.Max(0, Math.Min((int)scaled, values.Length - 2));
            var local = scaled - index;
            return box(values[index] + (values[index + 1] - values[index]) * local);
        }

        private void Finish()
        {
            started = false;
            running = false;

            if (frame != null)
            {
                View.UiHandler.RemoveCallbacks(frame);
                frame = null;
            }
        }

        public override void Cancel()
        {
            if (started)
            {
                Finish();
                NotifyCancel();
                NotifyEnd();
            }
        }

        /// <summary>
        /// An animator that was never started is left as it is here. Android's ValueAnimator
        /// instead starts it, sets its final value and notifies both start and end.
        /// </summary>
        public override void End()
        {
            if (started)
            {
                Finish();
                SetFraction(1);
                NotifyEnd();
            }
        }
    }

    /// <summary>Animates a property of a target (translationX writes TranslationX, ...) found by reflection.</summary>
    public sealed class ObjectAnimator : ValueAnimator
    {
        private object target;
        private string propertyName;

        private ObjectAnimator()
        {
        }

        public string PropertyName { get { return propertyName; } }

        public Java.Lang.Object Target { get { return target as Java.Lang.Object; } }

        public static ObjectAnimator OfFloat(Java.Lang.Object target, string propertyName, params float[] values)
        {
            return new ObjectAnimator { target = target, propertyName = propertyName, FloatValues = values };
        }

        public static ObjectAnimator OfInt(Java.Lang.Object target, string propertyName, params int[] values)
        {
            return new ObjectAnimator { target = target, propertyName = propertyName, IntValues = values };
        }

        public static ObjectAnimator OfObject(Java.Lang.Object target, string propertyName, ITypeEvaluator evaluator, params Java.Lang.Object[] values)
        {
            return new ObjectAnimator { target = target, propertyName = propertyName, Evaluator = evaluator, ObjectValues = values };
        }

        /// <summary>
        /// The property is looked up among the target's public .NET properties by capitalizing the
        /// first letter, for example translationX becomes TranslationX. Android instead calls the
        /// Java setter of that name on the target.
        /// </summary>
        private PropertyInfo Property
        {
            get
            {
                var name = char.ToUpperInvariant(propertyName[0]) + propertyName.Substring(1);
                return target?.GetType().GetProperty(name, BindingFlags.Instance | BindingFlags.Public);
            }
        }

        /// <summary>With one value, the animation starts from the property's current value.</summary>
        internal override void InitValues()
        {
            var property = Property;

            if (property == null || !property.CanRead)
            {
                return;
            }

            var current = property.GetValue(target);

            if (FloatValues != null && FloatValues.Length == 1)
            {
                FloatValues = new[] { Convert.ToSingle(current), FloatValues[0] };
            }
            else if (IntValues != null && IntValues.Length == 1)
            {
                IntValues = new[] { Convert.ToInt32(current), IntValues[0] };
            }
            else if (ObjectValues != null && ObjectValues.Length == 1)
            {
                ObjectValues = new[] { Java.Lang.Object.FromManaged(current), ObjectValues[0] };
            }
        }

        internal override void AnimateValue(float fraction)
        {
            base.AnimateValue(fraction);
            var property = Property;

            if (property != null && property.CanWrite && AnimatedValue != null)
            {
                var value = AnimatedValue.ToManaged();
                property.SetValue(target, property.PropertyType == typeof(Android.Graphics.Color) ? new Android.Graphics.Color(Convert.ToInt32(value)) : Convert.ChangeType(value, property.PropertyType));
            }
            else if (target is View view)
            {
                view.Invalidate();
            }
        }
    }

    /// <summary>Plays animators together (or one after another).</summary>
    public sealed class AnimatorSet : Animator
    {
        private readonly List<Animator> together = new List<Animator>();
        private readonly List<Animator> sequence = new List<Animator>();
        private long duration = -1;
        private ITimeInterpolator interpolator;
        private int remaining;
        private bool running;

        public override long Duration { get { return duration; } }
        public override bool IsRunning { get { return running; } }

        public IList<Animator> ChildAnimations
        {
            get { return together.Concat(sequence).ToList(); }
        }

        public void PlayTogether(params Animator[] items)
        {
            together.AddRange(items);
        }

        public void PlaySequentially(params Animator[] items)
        {
            sequence.AddRange(items);
        }

        /// <summary>
        /// A negative duration is stored here without a check. Android's AnimatorSet throws
        /// IllegalArgumentException for it.
        /// </summary>
        public override Animator SetDuration(long duration)
        {
            this.duration = duration;
            return this;
        }

        public override void SetInterpolator(ITimeInterpolator value)
        {
            interpolator = value;
        }

        /// <summary>
        /// The set's StartDelay is never read here, so its children start at once. Android instead
        /// waits out the set's delay before its first children begin.
        /// </summary>
        public override void Start()
        {
            var all = ChildAnimations;
            running = true;
            remaining = all.Count;
            NotifyStart();

            foreach (var animator in all)
            {
                if (duration >= 0)
                {
                    animator.SetDuration(duration);
                }

                if (interpolator != null)
                {
                    animator.SetInterpolator(interpolator);
                }

                animator.AnimationEnd -= OnChildEnd;
                animator.AnimationEnd += OnChildEnd;
            }

            if (remaining == 0)
            {
                running = false;
                NotifyEnd();
                return;
            }

            foreach (var animator in together)
            {
                animator.Start();
            }

            if (sequence.Count > 0)
            {
                sequence[0].Start();
            }
        }

        private void OnChildEnd(object sender, EventArgs e)
        {
            var index = sequence.IndexOf((Animator)sender);

            if (index >= 0 && index + 1 < sequence.Count && running)
            {
                sequence[index + 1].Start();
            }

            if (--remaining == 0 && running)
            {
                running = false;
                NotifyEnd();
            }
        }

        public override void Cancel()
        {
            if (running)
            {
                running = false;

                foreach (var animator in ChildAnimations)
                {
                    animator.AnimationEnd -= OnChildEnd;
                    animator.Cancel();
                }

                NotifyCancel();
                NotifyEnd();
            }
        }

        public override void End()
        {
            if (running)
            {
                running = false;

                foreach (var animator in ChildAnimations)
                {
                    animator.AnimationEnd -= OnChildEnd;
                    animator.End();
                }

                NotifyEnd();
            }
        }
    }
}

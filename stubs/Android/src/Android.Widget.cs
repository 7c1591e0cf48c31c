// Stands in for Mono.Android: Android.Widget (FrameLayout, ScrollView and HorizontalScrollView that scroll their
// child by drag and fling, TextView and EditText holding text with filters, IME actions and text-change events,
// Scroller/OverScroller physics, EdgeEffect, spinners and adapters, AbsoluteLayout).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Text;
using Android.Text.Method;
using Android.Util;
using Android.Views;
using Android.Views.InputMethods;

namespace Android.Widget
{
    /// <summary>Stacks its children in its padded area, each at the top-left.</summary>
    public class FrameLayout : ViewGroup
    {
        public FrameLayout(Context context)
            : base(context)
        {
        }

        public FrameLayout(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
        }

        protected FrameLayout(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
            int maxWidth = 0, maxHeight = 0;

            foreach (var child in Children.ToList())
            {
                if (child.Visibility != ViewStates.Gone)
                {
                    // MeasureChild ignores the children's margins here, unlike Android's
                    // FrameLayout, which measures each child together with its margins.
                    MeasureChild(child, widthMeasureSpec, heightMeasureSpec);
                    maxWidth = Math.Max(maxWidth, child.MeasuredWidth);
                    maxHeight = Math.Max(maxHeight, child.MeasuredHeight);
                }
            }

            maxWidth = Math.Max(maxWidth + PaddingLeft + PaddingRight, SuggestedMinimumWidth);
            maxHeight = Math.Max(maxHeight + PaddingTop + PaddingBottom, SuggestedMinimumHeight);
            SetMeasuredDimension(ResolveSize(maxWidth, widthMeasureSpec), ResolveSize(maxHeight, heightMeasureSpec));
        }

        protected override void OnLayout(bool changed, int left, int top, int right, int bottom)
        {
            foreach (var child in Children.ToList())
            {
                if (child.Visibility != ViewStates.Gone)
                {
                    // Every child goes at the padded top-left corner, whereas Android's
                    // FrameLayout places each child by its layout_gravity and margins.
                    child.Layout(PaddingLeft, PaddingTop, PaddingLeft + child.MeasuredWidth, PaddingTop + child.MeasuredHeight);
                }
            }
        }
    }

    [Obsolete("deprecated")]
    public class AbsoluteLayout : ViewGroup
    {
        public AbsoluteLayout(Context context)
            : base(context)
        {
        }

        protected AbsoluteLayout(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
            MeasureChildren(widthMeasureSpec, heightMeasureSpec);
            // The children's sizes are ignored and only the suggested minimum is taken; Android's
            // AbsoluteLayout sizes itself to hold its children.
            SetMeasuredDimension(ResolveSize(SuggestedMinimumWidth, widthMeasureSpec), ResolveSize(SuggestedMinimumHeight, heightMeasureSpec));
        }

        protected override void OnLayout(bool changed, int l, int t, int r, int b)
        {
            foreach (var child in Children.ToList())
            {
                if (child.Visibility != ViewStates.Gone)
                {
                    // Every child lands at the padded corner, whereas Android's AbsoluteLayout
                    // puts each child at the x and y of its LayoutParams.
                    child.Layout(PaddingLeft, PaddingTop, PaddingLeft + child.MeasuredWidth, PaddingTop + child.MeasuredHeight);
                }
            }
        }
    }

    public class EdgeEffect : Java.Lang.Object
    {
        public EdgeEffect(Context context)
        {
        }

        public Color Color { get; private set; }

        public bool IsFinished { get; private set; } = true;

        public void SetColor(Color color) { Color = color; }
        /// <summary>
        /// SetSize is ignored and Draw paints nothing; it only returns true while pulled or
        /// absorbing. OnRelease ends the effect at once, whereas Android's EdgeEffect glows and
        /// fades out over several frames.
        /// </summary>
        public void SetSize(int width, int height) { }
        public void OnPull(float deltaDistance) { IsFinished = false; }
        public void OnRelease() { IsFinished = true; }
        public void OnAbsorb(int velocity) { IsFinished = false; }
        public void Finish() { IsFinished = true; }
        public bool Draw(Canvas canvas) { return !IsFinished; }
    }

    /// <summary>The motion of a scroll or fling over time, in both axes (Android's spline fling, viscous scroll).</summary>
    internal sealed class ScrollMotion
    {
        private const float DecelerationRate = 2.3582017f;
        private const float Inflexion = 0.35f;
        private const float Friction = 0.015f;

        private readonly float physicalCoefficient;
        private long startTime;
        private bool fling;

        public ScrollMotion(Context context)
        {
            var ppi = (context ?? Android.App.Application.Context).Resources.DisplayMetrics.Density * 160f;
            physicalCoefficient = 9.80665f * 39.37f * ppi * 0.84f;
        }

        public bool IsFinished { get; private set; } = true;
        public int StartX { get; private set; }
        public int StartY { get; private set; }
        public int CurrX { get; private set; }
        public int CurrY { get; private set; }
        public int FinalX { get; private set; }
        public int FinalY { get; private set; }
        public int Duration { get; private set; }

        public void StartScroll(int startX, int startY, int dx, int dy, int duration)
        {
            fling = false;
            IsFinished = false;
            Duration = duration;
            startTime = Android.Views.Animations.AnimationUtils.CurrentAnimationTimeMillis();
            StartX = CurrX = startX;
            StartY = CurrY = startY;
            FinalX = startX + dx;
            FinalY = startY + dy;
        }

        public void Fling(int startX, int startY, int velocityX, int velocityY, int minX, int maxX, int minY, int maxY)
        {
            fling = true;
            IsFinished = false;
            var velocity = (float)Math.Sqrt((double)velocityX * velocityX + (double)velocityY * velocityY);
            var l = Math.Log(Inflexion * Math.Max(velocity, 1) / (Friction * physicalCoefficient));
            Duration = velocity == 0 ? 0 : (int)(1000.0 * Math.Exp(l / (DecelerationRate - 1.0)));
            var distance = velocity == 0 ? 0 : Friction * physicalCoefficient * Math.Exp(DecelerationRate / (DecelerationRate - 1.0) * l);
            var cos = velocity == 0 ? 0 : velocityX / velocity;
            var sin = velocity == 0 ? 0 : velocityY / velocity;
            startTime = Android.Views.Animations.AnimationUtils.CurrentAnimationTimeMillis();
            StartX = CurrX = startX;
            StartY = CurrY = startY;
            FinalX = Math.Max(minX, Math.Min(maxX, startX + (int)Math.Round(distance * cos)));
            FinalY = Math.Max(minY, Math.Min(maxY, startY + (int)Math.Round(distance * sin)));
        }

        public bool ComputeScrollOffset()
        {
            if (IsFinished)
            {
                return false;
            }

            var elapsed = Android.Views.Animations.AnimationUtils.CurrentAnimationTimeMillis() - startTime;

            if (elapsed >= Duration)
            {
                CurrX = FinalX;
                CurrY = FinalY;
                IsFinished = true;
                return true;
            }

            var t = elapsed / (float)Duration;
            // A fling follows the curve 1 − (1 − t)^2.358 rather than Android's precomputed spline
            // table, so its positions partway through differ from Android's even where the end
            // point agrees.
            var fraction = fling ? 1 - Math.Pow(1 - t, DecelerationRate) : ViscousFluid(t);
            CurrX = StartX + (int)Math.Round((FinalX - StartX) * fraction);
            CurrY = StartY + (int)Math.Round((FinalY - StartY) * fraction);
            return true;
        }

        public void ForceFinished(bool finished)
        {
            IsFinished = finished;
        }

        public void AbortAnimation()
        {
            CurrX = FinalX;
            CurrY = FinalY;
            IsFinished = true;
        }

        /// <summary>Android's viscous-fluid curve for StartScroll, normalised to end at 1.</summary>
        private static double ViscousFluid(float input)
        {
            return Fluid(input) / Fluid(1);
        }

        private static double Fluid(float x)
        {
            double v = x * 8;

            if (v < 1)
            {
                return v - (1 - Math.Exp(-v));
            }

            const double start = 0.36787944117;
            return start + (1 - Math.Exp(1 - v)) * (1 - start);
        }
    }

    public class Scroller : Java.Lang.Object
    {
        private readonly ScrollMotion motion;

        public Scroller(Context context)
        {
            motion = new ScrollMotion(context);
        }

        public bool IsFinished { get { return motion.IsFinished; } }
        public int CurrX { get { return motion.CurrX; } }
        public int CurrY { get { return motion.CurrY; } }
        public int FinalX { get { return motion.FinalX; } }
        public int FinalY { get { return motion.FinalY; } }
        public int Duration { get { return motion.Duration; } }

        public void StartScroll(int startX, int startY, int dx, int dy) { motion.StartScroll(startX, startY, dx, dy, 250); }
        public void StartScroll(int startX, int startY, int dx, int dy, int duration) { motion.StartScroll(startX, startY, dx, dy, duration); }
        public void Fling(int startX, int startY, int velocityX, int velocityY, int minX, int maxX, int minY, int maxY) { motion.Fling(startX, startY, velocityX, velocityY, minX, maxX, minY, maxY); }
        public bool ComputeScrollOffset() { return motion.ComputeScrollOffset(); }
        public void ForceFinished(bool finished) { motion.ForceFinished(finished); }
        public void AbortAnimation() { motion.AbortAnimation(); }
    }

    public class OverScroller : Java.Lang.Object
    {
        private readonly ScrollMotion motion;

        public OverScroller(Context context)
        {
            motion = new ScrollMotion(context);
        }

        protected OverScroller(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
            motion = new ScrollMotion(null);
        }

        public bool IsFinished { get { return motion.IsFinished; } }
        public int CurrX { get { return motion.CurrX; } }
        public int CurrY { get { return motion.CurrY; } }
        public int FinalX { get { return motion.FinalX; } }
        public int FinalY { get { return motion.FinalY; } }

        public void StartScroll(int startX, int startY, int dx, int dy) { motion.StartScroll(startX, startY, dx, dy, 250); }
        public void StartScroll(int startX, int startY, int dx, int dy, int duration) { motion.StartScroll(startX, startY, dx, dy, duration); }
        public void Fling(int startX, int startY, int velocityX, int velocityY, int minX, int maxX, int minY, int maxY) { motion.Fling(startX, startY, velocityX, velocityY, minX, maxX, minY, maxY); }
        public bool ComputeScrollOffset() { return motion.ComputeScrollOffset(); }
        public void ForceFinished(bool finished) { motion.ForceFinished(finished); }
        public void AbortAnimation() { motion.AbortAnimation(); }

        public bool SpringBack(int startX, int startY, int minX, int maxX, int minY, int maxY)
        {
            var x = Math.Max(minX, Math.Min(maxX, startX));
            var y = Math.Max(minY, Math.Min(maxY, startY));

            if (x == startX && y == startY)
            {
                return false;
            }

            motion.StartScroll(startX, startY, x - startX, y - startY, 250);
            return true;
        }
    }

    /// <summary>Scrolls one child vertically: dragging past the touch slop scrolls it (and takes the gesture from the child), a release flings.</summary>
    public class ScrollView : FrameLayout
    {
        private EdgeEffect mEdgeGlowTop;
        private EdgeEffect mEdgeGlowBottom;
        private readonly OverScroller scroller;
        private VelocityTracker velocityTracker;
        private float lastMotionY;
        private bool beingDragged;

        public ScrollView(Context context)
            : base(context)
        {
            scroller = new OverScroller(context);
            FocusableInTouchMode = true;
            DescendantFocusability = DescendantFocusability.AfterDescendants;
            SetWillNotDraw(false);
            VerticalScrollBarEnabled = true;
            // Neither edge effect is ever pulled or drawn, so no overscroll glow appears at either
            // end, unlike Android's ScrollView.
            mEdgeGlowTop = new EdgeEffect(context);
            mEdgeGlowBottom = new EdgeEffect(context);
        }

        public ScrollView(Context context, IAttributeSet attrs)
            : this(context)
        {
        }

        protected ScrollView(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        public bool FillViewport { get; set; }

        public bool SmoothScrollingEnabled { get; set; } = true;

        private int ScrollRange
        {
            get { return ChildCount == 0 ? 0 : Math.Max(0, GetChildAt(0).Height - (Height - PaddingBottom - PaddingTop)); }
        }

        public override void AddView(View child, int index, LayoutParams @params)
        {
            if (ChildCount > 0)
            {
                throw new Java.Lang.IllegalStateException("ScrollView can host only one direct child");
            }

            base.AddView(child, index, @params);
        }

        protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
            base.OnMeasure(widthMeasureSpec, heightMeasureSpec);

            if (ChildCount > 0)
            {
                var child = GetChildAt(0);
                var lp = child.LayoutParameters ?? GenerateDefaultLayoutParams();
                var childWidth = GetChildMeasureSpec(widthMeasureSpec, PaddingLeft + PaddingRight, lp.Width);
                child.Measure(childWidth, MeasureSpec.MakeMeasureSpec(0, MeasureSpecMode.Unspecified));

                var available = MeasuredHeight - PaddingTop - PaddingBottom;

                if (FillViewport && MeasureSpec.GetMode(heightMeasureSpec) != MeasureSpecMode.Unspecified && child.MeasuredHeight < available)
                {
                    child.Measure(childWidth, MeasureSpec.MakeMeasureSpec(available, MeasureSpecMode.Exactly));
                }
            }
        }

        protected override void OnLayout(bool changed, int left, int top, int right, int bottom)
        {
            base.OnLayout(changed, left, top, right, bottom);
            ScrollTo(ScrollX, ScrollY);
        }

        public override void ScrollTo(int x, int y)
        {
            if (ChildCount > 0)
            {
                base.ScrollTo(Math.Max(0, Math.Min(x, Math.Max(0, GetChildAt(0).Width - (Width - PaddingLeft - PaddingRight)))), Math.Max(0, Math.Min(y, ScrollRange)));
            }
        }

        public void SmoothScrollTo(int x, int y)
        {
            SmoothScrollBy(x - ScrollX, y - ScrollY);
        }

        public void SmoothScrollBy(int dx, int dy)
        {
            if (ChildCount == 0)
            {
                return;
            }

            var target = Math.Max(0, Math.Min(ScrollY + dy, ScrollRange));
            scroller.StartScroll(ScrollX, ScrollY, 0, target - ScrollY);
            Invalidate();
            PostOnAnimation(new Java.Lang.Runnable(Invalidate));
        }

        public void Fling(int velocityY)
        {
            if (ChildCount > 0)
            {
                scroller.Fling(ScrollX, ScrollY, 0, velocityY, 0, 0, 0, ScrollRange);
                Invalidate();
            }
        }

        public override void ComputeScroll()
        {
            if (scroller.ComputeScrollOffset())
            {
                ScrollTo(scroller.CurrX, scroller.CurrY);

                if (!scroller.IsFinished)
                {
                    PostOnAnimation(new Java.Lang.Runnable(Invalidate));
                }
            }
        }

        protected override int ComputeVerticalScrollRange()
        {
            var contentHeight = Height - PaddingBottom - PaddingTop;
            return ChildCount == 0 ? contentHeight : GetChildAt(0).Bottom;
        }

        protected override int ComputeVerticalScrollOffset()
        {
            return Math.Max(0, base.ComputeVerticalScrollOffset());
        }

        /// <summary>Scrolls so the newly focused descendant is fully in view.</summary>
        public override void RequestChildFocus(View child, View focused)
        {
            if (focused != null && focused != this)
            {
                var top = 0;
                var view = focused;

                while (view != null && view != this)
                {
                    top += view.Top;
                    view = view.Parent as View;
                }

                var bottom = top + focused.Height;
                var visibleTop = ScrollY;
                var visibleBottom = ScrollY + Height - PaddingTop - PaddingBottom;
                var delta = top < visibleTop ? top - visibleTop : bottom > visibleBottom ? Math.Min(bottom - visibleBottom, top - visibleTop) : 0;

                if (delta != 0)
                {
                    ScrollBy(0, delta);
                }
            }

            base.RequestChildFocus(child, focused);
        }

        public override bool OnInterceptTouchEvent(MotionEvent ev)
        {
            switch (ev.Action)
            {
                case MotionEventActions.Down:
                    lastMotionY = ev.GetY();
                    beingDragged = !scroller.IsFinished;
                    TrackVelocity(ev);
                    break;
                case MotionEventActions.Move:
                    if (Math.Abs(ev.GetY() - lastMotionY) > ViewConfiguration.Get(Context).ScaledTouchSlop)
                    {
                        beingDragged = true;
                        lastMotionY = ev.GetY();
                        Parent?.RequestDisallowInterceptTouchEvent(true);
                    }

                    TrackVelocity(ev);
                    break;
                case MotionEventActions.Up:
                case MotionEventActions.Cancel:
                    beingDragged = false;
                    break;
            }

            return beingDragged;
        }

        public override bool OnTouchEvent(MotionEvent ev)
        {
            TrackVelocity(ev);

            switch (ev.Action)
            {
                case MotionEventActions.Down:
                    if (ChildCount == 0)
                    {
                        return false;
                    }

                    scroller.AbortAnimation();
                    lastMotionY = ev.GetY();
                    break;
                case MotionEventActions.Move:
                    var delta = (int)(lastMotionY - ev.GetY());

                    if (!beingDragged && Math.Abs(delta) > ViewConfiguration.Get(Context).ScaledTouchSlop)
                    {
                        beingDragged = true;
                        Parent?.RequestDisallowInterceptTouchEvent(true);
                    }

                    if (beingDragged)
                    {
                        lastMotionY = ev.GetY();
                        ScrollBy(0, delta);
                    }

                    break;
                case MotionEventActions.Up:
                    if (beingDragged)
                    {
                        velocityTracker.ComputeCurrentVelocity(1000, ViewConfiguration.Get(Context).ScaledMaximumFlingVelocity);
                        var velocity = (int)velocityTracker.YVelocity;

                        if (Math.Abs(velocity) > ViewConfiguration.Get(Context).ScaledMinimumFlingVelocity)
                        {
                            Fling(-velocity);
                        }
                    }

                    beingDragged = false;
                    velocityTracker?.Clear();
                    break;
                case MotionEventActions.Cancel:
                    beingDragged = false;
                    velocityTracker?.Clear();
                    break;
            }

            return true;
        }

        private void TrackVelocity(MotionEvent ev)
        {
            (velocityTracker ?? (velocityTracker = VelocityTracker.Obtain())).AddMovement(ev);
        }
    }

    /// <summary>Scrolls one child horizontally, as ScrollView does vertically.</summary>
    public class HorizontalScrollView : FrameLayout
    {
        private readonly OverScroller scroller;
        private float lastMotionX;
        private bool beingDragged;

        public HorizontalScrollView(Context context)
            : base(context)
        {
            scroller = new OverScroller(context);
            FocusableInTouchMode = true;
            DescendantFocusability = DescendantFocusability.AfterDescendants;
            SetWillNotDraw(false);
            HorizontalScrollBarEnabled = true;
        }

        public HorizontalScrollView(Context context, IAttributeSet attrs)
            : this(context)
        {
        }

        protected HorizontalScrollView(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        public bool FillViewport { get; set; }

        private int ScrollRange
        {
            get { return ChildCount == 0 ? 0 : Math.Max(0, GetChildAt(0).Width - (Width - PaddingLeft - PaddingRight)); }
        }

        public override void AddView(View child, int index, LayoutParams @params)
        {
            if (ChildCount > 0)
            {
                throw new Java.Lang.IllegalStateException("HorizontalScrollView can host only one direct child");
            }

            base.AddView(child, index, @params);
        }

        protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
            base.OnMeasure(widthMeasureSpec, heightMeasureSpec);

            // FillViewport is stored but never used here, so the child is not stretched to the
            // view's width, as Android's HorizontalScrollView does when it is set.
            if (ChildCount > 0)
            {
                var child = GetChildAt(0);
                var lp = child.LayoutParameters ?? GenerateDefaultLayoutParams();
                child.Measure(MeasureSpec.MakeMeasureSpec(0, MeasureSpecMode.Unspecified), GetChildMeasureSpec(heightMeasureSpec, PaddingTop + PaddingBottom, lp.Height));
            }
        }

        protected override void OnLayout(bool changed, int left, int top, int right, int bottom)
        {
            base.OnLayout(changed, left, top, right, bottom);
            ScrollTo(ScrollX, ScrollY);
        }

        public override void ScrollTo(int x, int y)
        {
            if (ChildCount > 0)
            {
                base.ScrollTo(Math.Max(0, Math.Min(x, ScrollRange)), Math.Max(0, Math.Min(y, Math.Max(0, GetChildAt(0).Height - (Height - PaddingTop - PaddingBottom)))));
            }
        }

        public void SmoothScrollTo(int x, int y)
        {
            scroller.StartScroll(ScrollX, ScrollY, Math.Max(0, Math.Min(x, ScrollRange)) - ScrollX, 0);
            Invalidate();
        }

        public void Fling(int velocityX)
        {
            if (ChildCount > 0)
            {
                scroller.Fling(ScrollX, ScrollY, velocityX, 0, 0, ScrollRange, 0, 0);
                Invalidate();
            }
        }

        public override void ComputeScroll()
        {
            if (scroller.ComputeScrollOffset())
            {
                ScrollTo(scroller.CurrX, scroller.CurrY);

                if (!scroller.IsFinished)
                {
                    PostOnAnimation(new Java.Lang.Runnable(Invalidate));
                }
            }
        }

        protected override int ComputeHorizontalScrollRange()
        {
            return ChildCount == 0 ? Width - PaddingLeft - PaddingRight : GetChildAt(0).Right;
        }

        public override bool OnInterceptTouchEvent(MotionEvent ev)
        {
            switch (ev.Action)
            {
                case MotionEventActions.Down:
                    lastMotionX = ev.GetX();
                    beingDragged = !scroller.IsFinished;
                    break;
                case MotionEventActions.Move:
                    if (Math.Abs(ev.GetX() - lastMotionX) > ViewConfiguration.Get(Context).ScaledTouchSlop)
                    {
                        beingDragged = true;
                        lastMotionX = ev.GetX();
                        Parent?.RequestDisallowInterceptTouchEvent(true);
                    }

                    break;
                case MotionEventActions.Up:
                case MotionEventActions.Cancel:
                    beingDragged = false;
                    break;
            }

            return beingDragged;
        }

        public override bool OnTouchEvent(MotionEvent ev)
        {
            switch (ev.Action)
            {
                case MotionEventActions.Down:
                    if (ChildCount == 0)
                    {
                        return false;
                    }

                    scroller.AbortAnimation();
                    lastMotionX = ev.GetX();
                    break;
                case MotionEventActions.Move:
                    var delta = (int)(lastMotionX - ev.GetX());

                    if (!beingDragged && Math.Abs(delta) > ViewConfiguration.Get(Context).ScaledTouchSlop)
                    {
                        beingDragged = true;
                        Parent?.RequestDisallowInterceptTouchEvent(true);
                    }

                    if (beingDragged)
                    {
                        lastMotionX = ev.GetX();
                        ScrollBy(delta, 0);
                    }

                    break;
                // No velocity is tracked, so lifting the finger never flings, unlike Android's
                // HorizontalScrollView, which flings on a fast release; calling Fling directly
                // still animates.
                case MotionEventActions.Up:
                case MotionEventActions.Cancel:
                    beingDragged = false;
                    break;
            }

            return true;
        }
    }

    public interface IAdapter : IJavaObject
    {
        int Count { get; }
        Java.Lang.Object GetItem(int position);
        long GetItemId(int position);
        View GetView(int position, View convertView, ViewGroup parent);
        void RegisterDataSetObserver(Android.Database.DataSetObserver observer);
        void UnregisterDataSetObserver(Android.Database.DataSetObserver observer);
    }

    public interface IListAdapter : IAdapter
    {
    }

    public interface ISpinnerAdapter : IAdapter
    {
        View GetDropDownView(int position, View convertView, ViewGroup parent);
    }

    public abstract class BaseAdapter : Java.Lang.Object, IListAdapter, ISpinnerAdapter
    {
        private readonly List<Android.Database.DataSetObserver> observers = new List<Android.Database.DataSetObserver>();

        protected BaseAdapter()
        {
        }

        protected BaseAdapter(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        public abstract int Count { get; }
        public abstract Java.Lang.Object GetItem(int position);
        public abstract long GetItemId(int position);
        public abstract View GetView(int position, View convertView, ViewGroup parent);

        public virtual View GetDropDownView(int position, View convertView, ViewGroup parent)
        {
            return GetView(position, convertView, parent);
        }

        public void RegisterDataSetObserver(Android.Database.DataSetObserver observer) { observers.Add(observer); }
        public void UnregisterDataSetObserver(Android.Database.DataSetObserver observer) { observers.Remove(observer); }

        public void NotifyDataSetChanged()
        {
            foreach (var observer in observers.ToList())
            {
                observer.OnChanged();
            }
        }
    }

    /// <summary>An adapter over a list of items; subclasses make the views (GetView).</summary>
    public class ArrayAdapter : BaseAdapter
    {
        private readonly List<object> items = new List<object>();
        private readonly Context context;

        public ArrayAdapter(Context context, int textViewResourceId)
        {
            // textViewResourceId is ignored: GetView always makes a plain TextView holding the
            // item's ToString(), whereas Android's ArrayAdapter inflates that layout for each
            // item.
            this.context = context;
        }

        protected ArrayAdapter(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        public Context Context { get { return context; } }

        public override int Count { get { return items.Count; } }

        public override Java.Lang.Object GetItem(int position) { return Java.Lang.Object.FromManaged(items[position]); }
        public override long GetItemId(int position) { return position; }

        public void Add(Java.Lang.Object @object) { items.Add(@object); NotifyDataSetChanged(); }

        public void AddAll(ICollection collection)
        {
            foreach (var item in collection)
            {
                items.Add(item);
            }

            NotifyDataSetChanged();
        }

        public void Clear()
        {
            items.Clear();
            NotifyDataSetChanged();
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var view = convertView as TextView ?? new TextView(context);
            view.Text = items[position]?.ToString();
            return view;
        }
    }

    public abstract class AdapterView : ViewGroup
    {
        public const int InvalidPosition = -1;

        protected AdapterView(Context context)
            : base(context)
        {
        }

        protected AdapterView(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        public int SelectedItemPosition { get; protected set; } = InvalidPosition;

        public abstract IAdapter RawAdapter { get; }

        public Java.Lang.Object SelectedItem
        {
            get { return SelectedItemPosition >= 0 && RawAdapter != null && SelectedItemPosition < RawAdapter.Count ? RawAdapter.GetItem(SelectedItemPosition) : null; }
        }

        public event EventHandler<ItemSelectedEventArgs> ItemSelected;

        public class ItemSelectedEventArgs : EventArgs
        {
            public ItemSelectedEventArgs(AdapterView parent, View view, int position, long id)
            {
                Parent = parent;
                View = view;
                Position = position;
                Id = id;
            }

            public AdapterView Parent { get; }
            public View View { get; }
            public int Position { get; }
            public long Id { get; }
        }

        protected void OnItemSelected(View view, int position)
        {
            // The id passed is the position rather than the adapter's GetItemId, which is what
            // Android's AdapterView reports; with ArrayAdapter the two are equal.
            ItemSelected?.Invoke(this, new ItemSelectedEventArgs(this, view, position, position));
        }
    }

    /// <summary>Shows the selected item of its adapter (its view from GetView) as its only child.</summary>
    public abstract class AbsSpinner : AdapterView
    {
        private ISpinnerAdapter adapter;
        private readonly Observer observer;

        protected AbsSpinner(Context context)
            : base(context)
        {
            observer = new Observer(this);
        }

        protected AbsSpinner(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
            observer = new Observer(this);
        }

        public override IAdapter RawAdapter { get { return adapter; } }

        public ISpinnerAdapter Adapter
        {
            get
            {
                return adapter;
            }
            set
            {
                adapter?.UnregisterDataSetObserver(observer);
                adapter = value;
                adapter?.RegisterDataSetObserver(observer);
                // Setting an adapter selects item 0 without raising ItemSelected, whereas
                // Android's Spinner reports that first selection through onItemSelected after the
                // next layout.
                SelectedItemPosition = adapter != null && adapter.Count > 0 ? 0 : InvalidPosition;
                Refresh();
            }
        }

        public void SetSelection(int position)
        {
            if (adapter != null && position >= 0 && position < adapter.Count && position != SelectedItemPosition)
            {
                SelectedItemPosition = position;
                Refresh();
                // ItemSelected fires synchronously inside SetSelection; on Android the listener is
                // called later, once the selection is laid out.
                OnItemSelected(GetChildAt(0), position);
            }
        }

        private void Refresh()
        {
            var old = GetChildAt(0);
            RemoveAllViewsInLayout();

            if (adapter != null && adapter.Count > 0)
            {
                if (SelectedItemPosition < 0 || SelectedItemPosition >= adapter.Count)
                {
                    SelectedItemPosition = 0;
                }

                var view = adapter.GetView(SelectedItemPosition, old, this);

                if (view.Parent is ViewGroup parent)
                {
                    parent.RemoveView(view);
                }

                AddViewInLayout(view, 0, GenerateDefaultLayoutParams());
            }
            else
            {
                SelectedItemPosition = InvalidPosition;
            }

            RequestLayout();
            InvalidateInternal();
        }

        protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
            var child = GetChildAt(0);
            var width = 0;
            var height = 0;

            if (child != null)
            {
                MeasureChild(child, widthMeasureSpec, heightMeasureSpec);
                width = child.MeasuredWidth;
                height = child.MeasuredHeight;
            }

            SetMeasuredDimension(ResolveSize(width + PaddingLeft + PaddingRight, widthMeasureSpec), ResolveSize(height + PaddingTop + PaddingBottom, heightMeasureSpec));
        }

        protected override void OnLayout(bool changed, int l, int t, int r, int b)
        {
            var child = GetChildAt(0);
            child?.Layout(PaddingLeft, PaddingTop, PaddingLeft + child.MeasuredWidth, PaddingTop + child.MeasuredHeight);
        }

        private sealed class Observer : Android.Database.DataSetObserver
        {
            private readonly AbsSpinner owner;

            public Observer(AbsSpinner owner)
            {
                this.owner = owner;
            }

            public override void OnChanged()
            {
                owner.Refresh();
            }
        }
    }

    public class Spinner : AbsSpinner
    {
        /// <summary>
        /// Tapping never opens a drop-down and GetDropDownView is never called, unlike Android's
        /// Spinner, which shows a popup of the items; the selection changes only through
        /// SetSelection.
        /// </summary>
        public Spinner(Context context)
            : base(context)
        {
        }

        protected Spinner(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }
    }

    /// <summary>
    /// Text on the screen. Setting or typing text runs the input filters, then OnTextChanged and the
    /// TextChanged events; drawing records the text shown (dots for a password).
    /// </summary>
    public class TextView : View
    {
        private string text = string.Empty;
        private IInputFilter[] filters = new IInputFilter[0];
        private readonly TextPaint paint = new TextPaint();
        private bool singleLine;
        private int maxLines = int.MaxValue;
        private int selectionStart;
        private int selectionEnd;

        public TextView(Context context)
            : base(context)
        {
            paint.TextSize = 14 * (context?.Resources?.DisplayMetrics?.ScaledDensity ?? 1);
        }

        public TextView(Context context, IAttributeSet attrs)
            : this(context)
        {
        }

        protected TextView(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        public event EventHandler<TextChangedEventArgs> BeforeTextChanged;

        public event EventHandler<TextChangedEventArgs> TextChanged;

        public event EventHandler<AfterTextChangedEventArgs> AfterTextChanged;

        public event EventHandler<EditorActionEventArgs> EditorAction;

        public class EditorActionEventArgs : EventArgs
        {
            public EditorActionEventArgs(bool handled, ImeAction actionId, KeyEvent e)
            {
                Handled = handled;
                ActionId = actionId;
                Event = e;
            }

            public bool Handled { get; set; }
            public ImeAction ActionId { get; }
            public KeyEvent Event { get; }
        }

        public string Text
        {
            get { return text; }
            set { SetText(value ?? string.Empty, 0, text.Length, true); }
        }

        public Java.Lang.ICharSequence TextFormatted
        {
            get { return new Java.Lang.String(text); }
            set { Text = value?.ToString(); }
        }

        public string Hint { get; set; }

        public TextPaint Paint { get { return paint; } }

        public PaintFlags PaintFlags
        {
            get { return paint.Flags; }
            set { paint.Flags = value; InvalidateInternal(); }
        }

        public float TextSize
        {
            get { return paint.TextSize; }
            set { paint.TextSize = value; RequestLayout(); }
        }

        public Typeface Typeface
        {
            get { return paint.Typeface; }
            set { paint.SetTypeface(value); RequestLayout(); }
        }

        public GravityFlags Gravity { get; set; } = GravityFlags.Top | GravityFlags.Left;
        public ImeAction ImeOptions { get; set; }
        public InputTypes InputType { get; set; } = InputTypes.ClassText;
        public int CompoundDrawablePadding { get; set; }
        public TextUtils.TruncateAt Ellipsize { get; set; }
        public ITransformationMethod TransformationMethod { get; set; }
        public bool IsCursorVisible { get; private set; } = true;
        public int SelectionStart { get { return selectionStart; } }
        public int SelectionEnd { get { return selectionEnd; } }
        public Color CurrentTextColor { get; private set; } = Color.Black;

        public int LineHeight
        {
            get { return (int)Math.Round(paint.FontSpacing); }
        }

        /// <summary>Lines the text takes at the view's width (a fixed width per character).</summary>
        public int LineCount
        {
            get
            {
                if (singleLine)
                {
                    return 1;
                }

                var width = Width - PaddingLeft - PaddingRight;
                // Lines are counted at a fixed width per character, breaking words anywhere,
                // whereas Android's layout measures each glyph and wraps at word boundaries; the
                // count here is only an estimate.
                var perLine = Math.Max(1, (int)(width / (Android.Graphics.Paint.CharWidth * paint.TextSize)));
                var lines = text.Split('\n').Sum(line => Math.Max(1, (line.Length + perLine - 1) / perLine));
                return Math.Min(lines, maxLines);
            }
        }

        public int Length() { return text.Length; }

        public void SetTextSize(ComplexUnitType unit, float size)
        {
            TextSize = TypedValue.ApplyDimension(unit, size, Resources?.DisplayMetrics ?? Android.App.ActivityThread.CreateDisplayMetrics());
        }

        public void SetTypeface(Typeface tf) { Typeface = tf; }
        public void SetTypeface(Typeface tf, TypefaceStyle style) { Typeface = Typeface.Create(tf, style); }
        public void SetTextColor(Color color) { CurrentTextColor = color; InvalidateInternal(); }
        public void SetHintTextColor(Color color) { }
        public void SetCursorVisible(bool visible) { IsCursorVisible = visible; }
        public void SetSingleLine(bool singleLine) { this.singleLine = singleLine; maxLines = singleLine ? 1 : int.MaxValue; RequestLayout(); }
        public void SetSingleLine() { SetSingleLine(true); }
        public void SetMaxLines(int maxLines) { this.maxLines = maxLines; RequestLayout(); }
        /// <summary>
        /// SetLines sets only the maximum number of lines here; Android's setLines also fixes the
        /// minimum, so a short text still takes that height.
        /// </summary>
        public void SetLines(int lines) { maxLines = lines; RequestLayout(); }
        public void SetFilters(IInputFilter[] filters) { this.filters = filters ?? throw new Java.Lang.IllegalArgumentException(); }
        public IInputFilter[] GetFilters() { return filters; }

        internal bool IsSingleLine { get { return singleLine; } }

        /// <summary>Replaces [start, end) of the text with source, through the filters; the cursor goes after it when typed.</summary>
        internal void SetText(string source, int start, int end, bool whole)
        {
            var dest = new SpannedString(text);
            Java.Lang.ICharSequence replacement = new Java.Lang.String(source);

            foreach (var filter in filters)
            {
                var filtered = filter.FilterFormatted(replacement, 0, replacement.Length(), dest, start, end);

                if (filtered != null)
                {
                    replacement = filtered;
                }
            }

            var inserted = replacement.ToString();
            var before = end - start;
            var updated = text.Substring(0, start) + inserted + text.Substring(end);
            var args = new TextChangedEventArgs(new Java.Lang.String(text), start, before, inserted.Length);
            BeforeTextChanged?.Invoke(this, args);
            text = updated;
            selectionStart = selectionEnd = whole ? 0 : start + inserted.Length;

            OnTextChanged(new Java.Lang.String(text), start, before, inserted.Length);
            TextChanged?.Invoke(this, new TextChangedEventArgs(new Java.Lang.String(text), start, before, inserted.Length));
            AfterTextChanged?.Invoke(this, new AfterTextChangedEventArgs(new SpannedString(text)));
            RequestLayout();
            InvalidateInternal();
        }

        internal void SetSelectionRange(int start, int end)
        {
            if (start < 0 || end > text.Length || start > end)
            {
                throw new Java.Lang.IndexOutOfBoundsException("setSpan (" + start + " ... " + end + ") ends beyond length " + text.Length);
            }

            selectionStart = start;
            selectionEnd = end;
        }

        protected virtual void OnTextChanged(Java.Lang.ICharSequence text, int start, int lengthBefore, int lengthAfter)
        {
        }

        /// <summary>The IME's action key: Next moves focus to the next field, the others close the keyboard.</summary>
        public virtual void OnEditorAction(ImeAction actionCode)
        {
            if (EditorAction != null)
            {
                var args = new EditorActionEventArgs(true, actionCode, null);
                EditorAction(this, args);

                if (args.Handled)
                {
                    return;
                }
            }

            if (actionCode == ImeAction.Next)
            {
                var next = FindNextEditor();

                if (next != null && next.RequestFocus())
                {
                    return;
                }
            }

            // Go, Search and Send, as well as Next with no field to move to, also hide the
            // keyboard here; Android's TextView hides it by default only for Done.
            if (actionCode == ImeAction.Done || actionCode == ImeAction.Next || actionCode == ImeAction.Go || actionCode == ImeAction.Search || actionCode == ImeAction.Send)
            {
                var imm = InputMethodManager.FromContext(Context ?? Android.App.Application.Context);

                if (imm.IsActive(this))
                {
                    imm.HideSoftInputFromWindow(WindowToken, HideSoftInputFlags.None);
                }
            }
        }

        private View FindNextEditor()
        {
            var all = new List<View>();

            void Walk(View view)
            {
                if (view.Visibility != ViewStates.Visible)
                {
                    return;
                }

                all.Add(view);

                if (view is ViewGroup group)
                {
                    for (var i = 0; i < group.ChildCount; i++)
                    {
                        Walk(group.GetChildAt(i));
                    }
                }
            }

            // The next field is the next visible, enabled EditText in child order from the root,
            // whereas Android chooses it with a focus search based on position on the screen.
            Walk(RootView);
            var index = all.IndexOf(this);
            return all.Skip(index + 1).FirstOrDefault(v => v is EditText && v.FocusableInTouchMode && v.Enabled);
        }

        public override bool OnCheckIsTextEditor()
        {
            return this is EditText;
        }

        public override IInputConnection OnCreateInputConnection(EditorInfo outAttrs)
        {
            if (!OnCheckIsTextEditor())
            {
                return null;
            }

            outAttrs.InputType = InputType;
            outAttrs.ImeOptions = (ImeFlags)ImeOptions;

            if (!singleLine)
            {
                outAttrs.ImeOptions |= ImeFlags.NoEnterAction;
            }

            return new EditableInputConnection(this);
        }

        public override bool OnTouchEvent(MotionEvent e)
        {
            if (!OnCheckIsTextEditor() || !Enabled)
            {
                return base.OnTouchEvent(e);
            }

            if (e.Action == MotionEventActions.Up && e.GetX() >= 0 && e.GetY() >= 0 && e.GetX() < Width && e.GetY() < Height)
            {
                // A tap focuses the field and shows the keyboard but leaves the cursor where it
                // was, whereas Android's EditText moves the cursor to the tapped place.
                if (RequestFocus())
                {
                    InputMethodManager.FromContext(Context ?? Android.App.Application.Context).ShowSoftInput(this, ShowFlags.Implicit);
                }

                PerformClick();
            }

            return true;
        }

        protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
            var shown = Displayed;
            var charWidth = Android.Graphics.Paint.CharWidth * paint.TextSize;
            var longest = shown.Split('\n').Max(line => line.Length);
            var desiredWidth = (int)Math.Ceiling(longest * charWidth) + PaddingLeft + PaddingRight;
            var width = ResolveSize(Math.Max(desiredWidth, SuggestedMinimumWidth), widthMeasureSpec);
            var perLine = Math.Max(1, (int)((width - PaddingLeft - PaddingRight) / charWidth));
            var lines = singleLine ? 1 : Math.Min(maxLines, shown.Split('\n').Sum(line => Math.Max(1, (line.Length + perLine - 1) / perLine)));
            var height = ResolveSize(Math.Max(lines * LineHeight + PaddingTop + PaddingBottom, SuggestedMinimumHeight), heightMeasureSpec);
            SetMeasuredDimension(width, height);
        }

        private string Displayed
        {
            get { return TransformationMethod?.GetTransformation(new Java.Lang.String(text), this)?.ToString() ?? text; }
        }

        protected override void OnDraw(Canvas canvas)
        {
            var shown = Displayed;

            // An empty text draws nothing, so the Hint and its colour are never shown, unlike
            // Android, which draws the hint while the text is empty.
            if (shown.Length > 0)
            {
                // All the text is drawn as one run at the padded top-left corner, ignoring
                // Gravity, wrapping, Ellipsize and the colour from SetTextColor, all of which
                // Android's TextView applies when drawing.
                canvas.DrawText(shown, PaddingLeft, PaddingTop - paint.GetFontMetrics().Ascent, paint);
            }
        }

        /// <summary>What the keyboard types into: text is committed at the cursor, action keys go to OnEditorAction.</summary>
        private sealed class EditableInputConnection : Java.Lang.Object, IInputConnection
        {
            private readonly TextView view;

            public EditableInputConnection(TextView view)
            {
                this.view = view;
            }

            public bool CommitText(Java.Lang.ICharSequence text, int newCursorPosition)
            {
                // newCursorPosition is ignored: the typed text replaces the selection and the
                // cursor always ends just after it, whereas Android places the cursor according to
                // newCursorPosition.
                view.SetText(text.ToString(), view.selectionStart, view.selectionEnd, false);
                return true;
            }

            public bool PerformEditorAction(ImeAction editorAction)
            {
                view.OnEditorAction(editorAction);
                return true;
            }
        }
    }

    public class EditText : TextView
    {
        public EditText(Context context)
            : base(context)
        {
            FocusableInTouchMode = true;
        }

        public EditText(Context context, IAttributeSet attrs)
            : this(context)
        {
        }

        protected EditText(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        public void SetSelection(int index)
        {
            SetSelectionRange(index, index);
        }

        public void SetSelection(int start, int stop)
        {
            SetSelectionRange(start, stop);
        }

        public void SelectAll()
        {
            SetSelectionRange(0, Length());
        }
    }
}

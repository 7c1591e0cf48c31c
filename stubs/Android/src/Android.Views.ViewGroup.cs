// Stands in for Mono.Android: Android.Views.ViewGroup. It keeps its children in drawing order, adds and removes
// them (with hierarchy callbacks and window attach/detach), draws them through DispatchDraw, and dispatches touch
// as Android does: OnInterceptTouchEvent first, then the topmost child under the finger, then itself.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Util;

namespace Android.Views
{
    /// <summary>
    /// Keeps one touch target, picked on each down event, and sends the rest of that gesture to it
    /// through ToChild, which maps the event into that child's coordinates. An intercept cancels
    /// that target, and the remaining events go to the group itself. Focus is tracked as one
    /// focused child per level and reported up through Parent. Loops over children walk a copy of
    /// the child list.
    /// </summary>
    public enum DescendantFocusability
    {
        BeforeDescendants = 131072,
        AfterDescendants = 262144,
        BlockDescendants = 393216,
    }

    public abstract class ViewGroup : View, IViewParent
    {
        private readonly List<View> children = new List<View>();
        private IOnHierarchyChangeListener hierarchyListener;
        private View focusedChild;
        private View touchTarget;
        private bool disallowIntercept;
        private bool interceptedGesture;

        protected ViewGroup(Context context)
            : base(context)
        {
            SetWillNotDraw(true);
        }

        /// <summary>
        /// The attribute set is ignored here, whereas Android reads ViewGroup attributes such as
        /// clipChildren and descendantFocusability from it.
        /// </summary>
        protected ViewGroup(Context context, IAttributeSet attrs)
            : this(context)
        {
        }

        protected ViewGroup(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        public interface IOnHierarchyChangeListener : IJavaObject
        {
            void OnChildViewAdded(View parent, View child);
            void OnChildViewRemoved(View parent, View child);
        }

        public class LayoutParams : Java.Lang.Object
        {
            public const int FillParent = -1;
            public const int MatchParent = -1;
            public const int WrapContent = -2;

            public LayoutParams(int width, int height)
            {
                Width = width;
                Height = height;
            }

            public LayoutParams(LayoutParams source)
                : this(source.Width, source.Height)
            {
            }

            public int Width { get; set; }
            public int Height { get; set; }
        }

        public class MarginLayoutParams : LayoutParams
        {
            public MarginLayoutParams(int width, int height)
                : base(width, height)
            {
            }

            public MarginLayoutParams(LayoutParams source)
                : base(source)
            {
            }

            public int LeftMargin { get; set; }
            public int TopMargin { get; set; }
            public int RightMargin { get; set; }
            public int BottomMargin { get; set; }

            public void SetMargins(int left, int top, int right, int bottom)
            {
                LeftMargin = left;
                TopMargin = top;
                RightMargin = right;
                BottomMargin = bottom;
            }
        }

        IViewParent IViewParent.Parent
        {
            get { return Parent; }
        }

        public DescendantFocusability DescendantFocusability { get; set; } = DescendantFocusability.BeforeDescendants;

        public bool ClipChildren { get; private set; } = true;

        public int ChildCount
        {
            get { return children.Count; }
        }

        internal IList<View> Children
        {
            get { return children; }
        }

        public virtual View GetChildAt(int index)
        {
            return index < 0 || index >= children.Count ? null : children[index];
        }

        public virtual int IndexOfChild(View child)
        {
            return children.IndexOf(child);
        }

        public View FocusedChild
        {
            get { return focusedChild; }
        }

        public virtual void SetOnHierarchyChangeListener(IOnHierarchyChangeListener listener)
        {
            hierarchyListener = listener;
        }

        public virtual void SetClipChildren(bool clipChildren)
        {
            ClipChildren = clipChildren;
            InvalidateInternal();
        }

        protected virtual LayoutParams GenerateDefaultLayoutParams()
        {
            return new LayoutParams(LayoutParams.WrapContent, LayoutParams.WrapContent);
        }

        // ---- adding and removing --------------------------------------------------------------------------

        public virtual void AddView(View child)
        {
            AddView(child, -1);
        }

        public virtual void AddView(View child, int index)
        {
            AddView(child, index, child.LayoutParameters ?? GenerateDefaultLayoutParams());
        }

        public virtual void AddView(View child, int width, int height)
        {
            // Android builds these params with GenerateDefaultLayoutParams and then sets their
            // width and height, so a subclass gets its own params type; this stub always makes a
            // plain LayoutParams.
            AddView(child, -1, new LayoutParams(width, height));
        }

        public virtual void AddView(View child, LayoutParams @params)
        {
            AddView(child, -1, @params);
        }

        public virtual void AddView(View child, int index, LayoutParams @params)
        {
            RequestLayout();
            InvalidateInternal();
            AddViewInner(child, index, @params);
        }

        protected virtual bool AddViewInLayout(View child, int index, LayoutParams @params)
        {
            AddViewInner(child, index, @params);
            return true;
        }

        private void AddViewInner(View child, int index, LayoutParams @params)
        {
            if (child == null)
            {
                throw new Java.Lang.IllegalArgumentException("Cannot add a null child view to a ViewGroup");
            }

            if (child.Parent != null)
            {
                throw new Java.Lang.IllegalStateException("The specified child already has a parent. You must call removeView() on the child's parent first.");
            }

            // Android first checks the params with checkLayoutParams and replaces rejected ones
            // through generateLayoutParams; this stub stores them as given.
            child.LayoutParameters = @params;
            // An index past the child count is appended here, whereas Android throws
            // IndexOutOfBoundsException; like Android, any negative index appends.
            children.Insert(index < 0 || index > children.Count ? children.Count : index, child);
            child.Parent = this;

            if (AttachedWindow != null)
            {
                child.DispatchAttachedToWindow(AttachedWindow);
            }

            if (child.HasFocus)
            {
                RequestChildFocus(child, child.FindFocus());
            }

            hierarchyListener?.OnChildViewAdded(this, child);
        }

        public virtual void RemoveView(View view)
        {
            if (RemoveViewInternal(view))
            {
                RequestLayout();
                InvalidateInternal();
            }
        }

        public virtual void RemoveViewAt(int index)
        {
            RemoveView(GetChildAt(index));
        }

        public virtual void RemoveViewInLayout(View view)
        {
            RemoveViewInternal(view);
        }

        public virtual void RemoveAllViews()
        {
            RemoveAllViewsInLayout();
            RequestLayout();
            InvalidateInternal();
        }

        public virtual void RemoveAllViewsInLayout()
        {
            foreach (var child in children.ToList())
            {
                RemoveViewInternal(child);
            }
        }

        private bool RemoveViewInternal(View view)
        {
            if (view == null || !children.Contains(view))
            {
                return false;
            }

            if (view == focusedChild)
            {
                var focused = view.FindFocus();
                focused?.ClearFocusInternal(false);
                ClearChildFocus(view);
            }

            if (view == touchTarget)
            {
                touchTarget = null;
            }

            if (view.AttachedWindow != null)
            {
                view.DispatchDetachedFromWindow();
            }

            children.Remove(view);
            view.Parent = null;
            hierarchyListener?.OnChildViewRemoved(this, view);
            return true;
        }

        /// <summary>Takes the child out of the list without detaching it from the window (it is put back by AttachViewToParent).</summary>
        protected virtual void DetachViewFromParent(int index)
        {
            var child = children[index];
            children.RemoveAt(index);
            child.Parent = null;
        }

        protected virtual void AttachViewToParent(View child, int index, LayoutParams @params)
        {
            child.LayoutParameters = @params;
            children.Insert(index < 0 || index > children.Count ? children.Count : index, child);
            child.Parent = this;
        }

        public virtual void BringChildToFront(View child)
        {
            var index = children.IndexOf(child);

            if (index >= 0 && index < children.Count - 1)
            {
                children.RemoveAt(index);
                children.Add(child);
                RequestLayout();
                InvalidateInternal();
            }
        }

        // ---- measure and layout ---------------------------------------------------------------------------

        public sealed override void Layout(int l, int t, int r, int b)
        {
            base.Layout(l, t, r, b);
        }

        protected abstract override void OnLayout(bool changed, int l, int t, int r, int b);

        public static int GetChildMeasureSpec(int spec, int padding, int childDimension)
        {
            var specMode = MeasureSpec.GetMode(spec);
            var size = Math.Max(0, MeasureSpec.GetSize(spec) - padding);

            if (childDimension >= 0)
            {
                return MeasureSpec.MakeMeasureSpec(childDimension, MeasureSpecMode.Exactly);
            }

            if (childDimension == LayoutParams.MatchParent)
            {
                return specMode == MeasureSpecMode.Unspecified
                    ? MeasureSpec.MakeMeasureSpec(0, MeasureSpecMode.Unspecified)
                    : MeasureSpec.MakeMeasureSpec(size, specMode);
            }

            return specMode == MeasureSpecMode.Unspecified
                ? MeasureSpec.MakeMeasureSpec(0, MeasureSpecMode.Unspecified)
                : MeasureSpec.MakeMeasureSpec(size, MeasureSpecMode.AtMost);
        }

        protected virtual void MeasureChild(View child, int parentWidthMeasureSpec, int parentHeightMeasureSpec)
        {
            var lp = child.LayoutParameters ?? GenerateDefaultLayoutParams();
            child.Measure(
                GetChildMeasureSpec(parentWidthMeasureSpec, PaddingLeft + PaddingRight, lp.Width),
                GetChildMeasureSpec(parentHeightMeasureSpec, PaddingTop + PaddingBottom, lp.Height));
        }

        protected void MeasureChildren(int widthMeasureSpec, int heightMeasureSpec)
        {
            foreach (var child in children.ToList())
            {
                if (child.Visibility != ViewStates.Gone)
                {
                    MeasureChild(child, widthMeasureSpec, heightMeasureSpec);
                }
            }
        }

        // ---- drawing --------------------------------------------------------------------------------------

        protected override void DispatchDraw(Canvas canvas)
        {
            foreach (var child in children.ToList())
            {
                if (child.Visibility == ViewStates.Visible)
                {
                    DrawChild(canvas, child, Android.OS.SystemClock.UptimeMillis());
                }
            }
        }

        /// <summary>
        /// ClipChildren is never applied here, so children are drawn without being clipped to their
        /// bounds, whereas Android clips each child when clipChildren is true.
        /// </summary>
        protected virtual bool DrawChild(Canvas canvas, View child, long drawingTime)
        {
            // Cleared first, as on Android, so a view that ComputeScroll invalidates (a fling on its way) is drawn again.
            child.dirty = false;
            child.ComputeScroll();
            canvas.Save();
            canvas.Translate(child.Left - ScrollX, child.Top - ScrollY);
            canvas.Concat(child.Matrix);

            try
            {
                if (child.SkipDraw)
                {
                    var previous = canvas.CurrentView;
                    canvas.CurrentView = child;
                    ((List<string>)child.DrawnTextList).Clear();

                    try
                    {
                        child.DispatchDrawFromParent(canvas);
                    }
                    finally
                    {
                        canvas.CurrentView = previous;
                    }
                }
                else
                {
                    child.Draw(canvas);
                }
            }
            finally
            {
                canvas.Restore();
            }

            return false;
        }

        // ---- window ---------------------------------------------------------------------------------------

        internal override void DispatchAttachedToWindow(PhoneWindow window)
        {
            base.DispatchAttachedToWindow(window);

            foreach (var child in children.ToList())
            {
                child.DispatchAttachedToWindow(window);
            }
        }

        internal override void DispatchDetachedFromWindow()
        {
            foreach (var child in children.ToList())
            {
                child.DispatchDetachedFromWindow();
            }

            base.DispatchDetachedFromWindow();
        }

        /// <summary>
        /// Every child gets the same insets, and the value returned by the base call is dropped;
        /// Android passes on what each call returns and stops once the insets are consumed.
        /// </summary>
        internal override void DispatchApplyWindowInsets(WindowInsets insets)
        {
            base.DispatchApplyWindowInsets(insets);

            foreach (var child in children.ToList())
            {
                child.DispatchApplyWindowInsets(insets);
            }
        }

        // ---- focus ----------------------------------------------------------------------------------------

        public override bool HasFocus
        {
            get { return IsFocused || focusedChild != null; }
        }

        public override View FindFocus()
        {
            return IsFocused ? this : focusedChild?.FindFocus();
        }

        public virtual void RequestChildFocus(View child, View focused)
        {
            if (DescendantFocusability == DescendantFocusability.BlockDescendants)
            {
                return;
            }

            if (IsFocused)
            {
                ClearFocusInternal(false);
            }

            focusedChild = child;
            Parent?.RequestChildFocus(this, focused);
        }

        public virtual void ClearChildFocus(View child)
        {
            focusedChild = null;
            Parent?.ClearChildFocus(this);
        }

        public override void ClearFocus()
        {
            if (focusedChild == null)
            {
                base.ClearFocus();
            }
            else
            {
                var focused = FindFocus();
                focused?.ClearFocus();
            }
        }

        public override bool RequestFocus(FocusSearchDirection direction, Rect previouslyFocusedRect)
        {
            switch (DescendantFocusability)
            {
                case DescendantFocusability.BlockDescendants:
                    return base.RequestFocus(direction, previouslyFocusedRect);
                case DescendantFocusability.AfterDescendants:
                    return RequestFocusInDescendants(direction, previouslyFocusedRect) || base.RequestFocus(direction, previouslyFocusedRect);
                default:
                    return base.RequestFocus(direction, previouslyFocusedRect) || RequestFocusInDescendants(direction, previouslyFocusedRect);
            }
        }

        /// <summary>
        /// Children are always tried first to last; Android walks them last to first for backward,
        /// up and left directions.
        /// </summary>
        protected virtual bool RequestFocusInDescendants(FocusSearchDirection direction, Rect previouslyFocusedRect)
        {
            foreach (var child in children.ToList())
            {
                if (child.Visibility == ViewStates.Visible && child.RequestFocus(direction, previouslyFocusedRect))
                {
                    return true;
                }
            }

            return false;
        }

        // ---- touch ----------------------------------------------------------------------------------------

        public virtual void RequestDisallowInterceptTouchEvent(bool disallowIntercept)
        {
            this.disallowIntercept = disallowIntercept;
            (Parent as IViewParent)?.RequestDisallowInterceptTouchEvent(disallowIntercept);
        }

        public virtual bool OnInterceptTouchEvent(MotionEvent ev)
        {
            return false;
        }

        /// <summary>The event in the child's coordinates (scroll, position and transform undone).</summary>
        internal MotionEvent ToChild(MotionEvent ev, View child)
        {
            var point = new[] { ev.GetX() + ScrollX - child.Left, ev.GetY() + ScrollY - child.Top };
            var matrix = child.Matrix;

            if (!matrix.IsIdentity)
            {
                var inverse = new Matrix();

                if (matrix.Invert(inverse))
                {
                    inverse.MapPoints(point);
                }
            }

            var result = MotionEvent.Obtain(ev);
            result.SetLocation(point[0], point[1]);
            return result;
        }

        /// <summary>
        /// A single touch target is kept per gesture, whereas Android keeps one target per set of
        /// pointers, so a later finger that lands on another child still goes to the first target
        /// here.
        /// </summary>
        public override bool DispatchTouchEvent(MotionEvent ev)
        {
            var action = ev.Action;

            if (action == MotionEventActions.Down)
            {
                touchTarget = null;
                interceptedGesture = false;
                disallowIntercept = false;
            }

            if (interceptedGesture)
            {
                return base.DispatchTouchEvent(ev);
            }

            var intercepted = !disallowIntercept && (action == MotionEventActions.Down || touchTarget != null) && OnInterceptTouchEvent(ev);

            if (intercepted)
            {
                interceptedGesture = true;

                if (touchTarget != null)
                {
                    var cancel = ToChild(ev, touchTarget);
                    cancel.Action = MotionEventActions.Cancel;
                    touchTarget.DispatchTouchEvent(cancel);
                    touchTarget = null;
                    return true;
                }

                return base.DispatchTouchEvent(ev);
            }

            bool handled;

            if (action == MotionEventActions.Down)
            {
                foreach (var child in Enumerable.Reverse(children.ToList()))
                {
                    if (child.Visibility != ViewStates.Visible)
                    {
                        continue;
                    }

                    var local = ToChild(ev, child);

                    if (local.GetX() >= 0 && local.GetY() >= 0 && local.GetX() < child.Width && local.GetY() < child.Height && child.DispatchTouchEvent(local))
                    {
                        touchTarget = child;
                        break;
                    }
                }

                handled = touchTarget != null || base.DispatchTouchEvent(ev);

                if (touchTarget == null && !handled)
                {
                    interceptedGesture = false;
                }
                else if (touchTarget == null)
                {
                    interceptedGesture = true;
                }
            }
            else if (touchTarget != null)
            {
                handled = touchTarget.DispatchTouchEvent(ToChild(ev, touchTarget));
            }
            else
            {
                handled = base.DispatchTouchEvent(ev);
            }

            if (action == MotionEventActions.Up || action == MotionEventActions.Cancel)
            {
                touchTarget = null;
                disallowIntercept = false;
            }

            return handled;
        }
    }
}

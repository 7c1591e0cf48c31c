// Stands in for Mono.Android: Android.Views.View. A view keeps its frame, padding, scroll, visibility, alpha,
// transforms, tag, focus and layout parameters; Measure, Layout, Draw and touch dispatch run through the virtual
// methods subclasses override (OnMeasure, OnLayout, OnDraw, DispatchDraw, OnTouchEvent, ...), as on Android.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views.InputMethods;

namespace Android.Views
{
    public enum ViewStates
    {
        Visible = 0,
        Invisible = 4,
        Gone = 8,
    }

    public enum MeasureSpecMode
    {
        Unspecified = 0,
        Exactly = 1073741824,
        AtMost = -2147483648,
    }

    public enum OverScrollMode
    {
        Always = 0,
        IfContentScrolls = 1,
        Never = 2,
    }

    public enum LayerType
    {
        None = 0,
        Software = 1,
        Hardware = 2,
    }

    public enum ImportantForAutofill
    {
        Auto = 0,
        Yes = 1,
        No = 2,
        YesExcludeDescendants = 4,
        NoExcludeDescendants = 8,
    }

    public enum FocusSearchDirection
    {
        Backward = 1,
        Forward = 2,
        Left = 17,
        Up = 33,
        Right = 66,
        Down = 130,
    }

    public interface IViewParent : IJavaObject
    {
        IViewParent Parent { get; }
        bool IsLayoutRequested { get; }
        void RequestLayout();
        void RequestDisallowInterceptTouchEvent(bool disallowIntercept);
        void RequestChildFocus(View child, View focused);
        void ClearChildFocus(View child);
    }

    public class View : Java.Lang.Object
    {
        /// <summary>
        /// Android has no such list: it records the text drawn through RecordText, and each Draw
        /// clears it.
        /// </summary>
        private readonly List<string> drawnText = new List<string>();
        private Context context;
        private int measuredWidth;
        private int measuredHeight;
        private int oldWidthSpec = int.MinValue;
        private int oldHeightSpec = int.MinValue;
        private bool forceLayout = true;
        private bool layoutRequired;
        private bool willNotDraw;
        internal bool dirty = true;
        private ViewStates visibility = ViewStates.Visible;
        private bool enabled = true;
        private bool focusable;
        private bool focusableInTouchMode;
        private bool focused;
        private Drawable background;
        private ViewTreeObserver floatingObserver;
        private string[] autofillHints;

        public View(Context context)
        {
            this.context = context;
        }

        /// <summary>
        /// The attribute set is ignored here, so no padding, background, id or other XML attribute
        /// is read from it, whereas Android's constructor applies them.
        /// </summary>
        public View(Context context, IAttributeSet attrs)
            : this(context)
        {
        }

        protected View(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        public Context Context
        {
            get { return context; }
        }

        public Android.Content.Res.Resources Resources
        {
            get { return context?.Resources; }
        }

        public int Id { get; set; } = -1;

        public Java.Lang.Object Tag { get; set; }

        public IViewParent Parent { get; internal set; }

        /// <summary>The window this view is attached to (null when detached).</summary>
        internal PhoneWindow AttachedWindow { get; private set; }

        public View RootView
        {
            get
            {
                var view = this;

                while (view.Parent is View parent)
                {
                    view = parent;
                }

                return view;
            }
        }

        public IBinder WindowToken
        {
            get { return AttachedWindow?.Token; }
        }

        public bool IsAttachedToWindow
        {
            get { return AttachedWindow != null; }
        }

        public ViewTreeObserver ViewTreeObserver
        {
            get { return AttachedWindow?.TreeObserver ?? floatingObserver ?? (floatingObserver = new ViewTreeObserver()); }
        }

        // ---- frame --------------------------------------------------------------------------------------

        public int Left { get; set; }
        /// <summary>
        /// The frame setters only store the value, whereas Android's setLeft, setTop, setRight and
        /// setBottom also invalidate the view and report a size change.
        /// </summary>
        public int Top { get; set; }
        public int Right { get; set; }
        public int Bottom { get; set; }
        public int Width { get { return Right - Left; } }
        public int Height { get { return Bottom - Top; } }

        public int MeasuredWidth { get { return measuredWidth; } }
        public int MeasuredHeight { get { return measuredHeight; } }

        public int PaddingLeft { get; private set; }
        public int PaddingTop { get; private set; }
        public int PaddingRight { get; private set; }
        public int PaddingBottom { get; private set; }

        public int MinimumWidth { get; set; }
        public int MinimumHeight { get; set; }

        public ViewGroup.LayoutParams LayoutParameters { get; set; }

        public void SetPadding(int left, int top, int right, int bottom)
        {
            if (PaddingLeft != left || PaddingTop != top || PaddingRight != right || PaddingBottom != bottom)
            {
                PaddingLeft = left;
                PaddingTop = top;
                PaddingRight = right;
                PaddingBottom = bottom;
                RequestLayout();
            }
        }

        /// <summary>
        /// Translation, elevation, scale and rotation are only stored and request no redraw,
        /// whereas on Android their setters invalidate the view.
        /// </summary>
        public float TranslationX { get; set; }
        public float TranslationY { get; set; }
        public float TranslationZ { get; set; }
        public float Elevation { get; set; }
        public float ScaleX { get; set; } = 1;
        public float ScaleY { get; set; } = 1;
        public float Rotation { get; set; }
        /// <summary>
        /// The pivot here is always the centre of the current size, whereas Android also lets a
        /// pivot be set explicitly.
        /// </summary>
        public float PivotX { get { return Width / 2f; } }
        public float PivotY { get { return Height / 2f; } }

        public float X
        {
            get { return Left + TranslationX; }
            set { TranslationX = value - Left; }
        }

        public float Y
        {
            get { return Top + TranslationY; }
            set { TranslationY = value - Top; }
        }

        private float alpha = 1;

        public float Alpha
        {
            get { return alpha; }
            set { alpha = value; InvalidateInternal(); }
        }

        /// <summary>The view's transform: scale and rotation about the pivot, then translation.</summary>
        public Matrix Matrix
        {
            get
            {
                var matrix = new Matrix();
                matrix.PostScale(ScaleX, ScaleY, PivotX, PivotY);

                if (Rotation != 0)
                {
                    matrix.PostRotate(Rotation, PivotX, PivotY);
                }

                matrix.PostTranslate(TranslationX, TranslationY);
                return matrix;
            }
        }

        public virtual ViewStates Visibility
        {
            get
            {
                return visibility;
            }
            set
            {
                if (visibility != value)
                {
                    var wasGone = visibility == ViewStates.Gone;
                    visibility = value;

                    if (value != ViewStates.Visible && focused)
                    {
                        ClearFocus();
                    }

                    if (wasGone || value == ViewStates.Gone)
                    {
                        RequestLayout();
                    }

                    InvalidateParent();
                }
            }
        }

        public bool IsShown
        {
            get
            {
                View view = this;

                while (view != null)
                {
                    if (view.visibility != ViewStates.Visible)
                    {
                        return false;
                    }

                    if (view.Parent == null)
                    {
                        return view.AttachedWindow != null;
                    }

                    view = view.Parent as View;
                }

                return true;
            }
        }

        public virtual bool Enabled
        {
            get { return enabled; }
            set { enabled = value; InvalidateInternal(); }
        }

        public bool Clickable { get; set; }
        public bool LongClickable { get; set; }
        public string ContentDescription { get; set; }
        public ImportantForAutofill ImportantForAutofill { get; set; }
        public bool VerticalScrollBarEnabled { get; set; }
        public bool HorizontalScrollBarEnabled { get; set; }
        public bool ScrollbarFadingEnabled { get; set; } = true;
        public OverScrollMode OverScrollMode { get; set; } = OverScrollMode.IfContentScrolls;
        public LayerType LayerType { get; private set; }
        /// <summary>
        /// Always false in this stub, whereas on Android it is true for a view attached to a
        /// hardware-accelerated window.
        /// </summary>
        public bool IsHardwareAccelerated { get { return false; } }
        public bool WillNotDraw { get { return willNotDraw; } }
        internal bool IsScrollContainer { get; private set; }

        public virtual bool Focusable
        {
            get { return focusable; }
            set { focusable = value; if (!value) focusableInTouchMode = false; }
        }

        public bool FocusableInTouchMode
        {
            get { return focusableInTouchMode; }
            set { focusableInTouchMode = value; if (value) focusable = true; }
        }

        public bool IsFocused { get { return focused; } }

        public virtual bool HasFocus { get { return focused; } }

        public string[] GetAutofillHints() { return autofillHints; }
        public void SetAutofillHints(params string[] hints) { autofillHints = hints; }

        public void SetWillNotDraw(bool willNotDraw) { this.willNotDraw = willNotDraw; }
        /// <summary>
        /// The paint is ignored and only the type is kept, whereas Android uses the paint when it
        /// composites the layer.
        /// </summary>
        public void SetLayerType(LayerType layerType, Paint paint) { LayerType = layerType; }
        public void SetScrollContainer(bool isScrollContainer) { IsScrollContainer = isScrollContainer; }

        /// <summary>
        /// Empty here, so no scroll bar attribute is read from the array, unlike Android.
        /// </summary>
        protected void InitializeScrollbars(Android.Content.Res.TypedArray a)
        {
        }

        /// <summary>Shows the scroll bars again: as on Android, a view that has them is drawn again (so a fling's ComputeScroll runs on to its end).</summary>
        protected virtual bool AwakenScrollBars()
        {
            var awakened = VerticalScrollBarEnabled || HorizontalScrollBarEnabled;

            if (awakened)
            {
                InvalidateInternal();
            }

            return awakened;
        }

        // ---- background -----------------------------------------------------------------------------------

        public Drawable Background
        {
            get { return background; }
            set { SetBackgroundDrawable(value); }
        }

        /// <summary>
        /// The drawable's own padding is not applied to the view's padding here, whereas Android
        /// applies it when it sets a background.
        /// </summary>
        public void SetBackgroundDrawable(Drawable d)
        {
            background = d;
            RequestLayout();
            InvalidateInternal();
        }

        public void SetBackgroundColor(Color color)
        {
            if (background is ColorDrawable colorDrawable)
            {
                colorDrawable.Color = color;
                InvalidateInternal();
            }
            else
            {
                SetBackgroundDrawable(new ColorDrawable(color));
            }
        }

        public void SetBackgroundResource(int resid)
        {
            SetBackgroundDrawable(resid == 0 ? null : Resources.GetDrawable(resid));
        }

        // ---- scrolling ------------------------------------------------------------------------------------

        public int ScrollX { get; set; }
        /// <summary>
        /// Setting ScrollX or ScrollY directly bypasses ScrollTo, so OnScrollChanged does not run
        /// and nothing is redrawn, whereas Android's setScrollX goes through scrollTo.
        /// </summary>
        public int ScrollY { get; set; }

        public virtual void ScrollTo(int x, int y)
        {
            if (ScrollX != x || ScrollY != y)
            {
                var oldX = ScrollX;
                var oldY = ScrollY;
                ScrollX = x;
                ScrollY = y;
                OnScrollChanged(x, y, oldX, oldY);
                InvalidateInternal();
            }
        }

        public virtual void ScrollBy(int x, int y)
        {
            ScrollTo(ScrollX + x, ScrollY + y);
        }

        protected virtual void OnScrollChanged(int l, int t, int oldl, int oldt)
        {
        }

        public virtual void ComputeScroll()
        {
        }

        protected virtual int ComputeVerticalScrollRange() { return Height; }
        protected virtual int ComputeVerticalScrollExtent() { return Height; }
        protected virtual int ComputeVerticalScrollOffset() { return ScrollY; }
        protected virtual int ComputeHorizontalScrollRange() { return Width; }
        protected virtual int ComputeHorizontalScrollExtent() { return Width; }
        protected virtual int ComputeHorizontalScrollOffset() { return ScrollX; }

        public bool CanScrollVertically(int direction)
        {
            var offset = ComputeVerticalScrollOffset();
            var range = ComputeVerticalScrollRange() - ComputeVerticalScrollExtent();
            return range != 0 && (direction < 0 ? offset > 0 : offset < range - 1);
        }

        public virtual void OffsetTopAndBottom(int offset)
        {
            if (offset != 0)
            {
                Top += offset;
                Bottom += offset;
                InvalidateParent();
            }
        }

        public virtual void OffsetLeftAndRight(int offset)
        {
            if (offset != 0)
            {
                Left += offset;
                Right += offset;
                InvalidateParent();
            }
        }

        // ---- measure and layout ---------------------------------------------------------------------------

        public static class MeasureSpec
        {
            private const int ModeMask = unchecked((int)0xC0000000);

            public static int MakeMeasureSpec(int size, MeasureSpecMode mode)
            {
                return (size & ~ModeMask) | ((int)mode & ModeMask);
            }

            public static int GetSize(int measureSpec)
            {
                return measureSpec & ~ModeMask;
            }

            public static MeasureSpecMode GetMode(int measureSpec)
            {
                return (MeasureSpecMode)(measureSpec & ModeMask);
            }

            public static string ToString(int measureSpec)
            {
                return "MeasureSpec: " + GetMode(measureSpec) + " " + GetSize(measureSpec);
            }
        }

        public static int ResolveSize(int size, int measureSpec)
        {
            var specSize = MeasureSpec.GetSize(measureSpec);

            switch (MeasureSpec.GetMode(measureSpec))
            {
                case MeasureSpecMode.AtMost: return Math.Min(size, specSize);
                case MeasureSpecMode.Exactly: return specSize;
                default: return size;
            }
        }

        public static int GetDefaultSize(int size, int measureSpec)
        {
            return MeasureSpec.GetMode(measureSpec) == MeasureSpecMode.Unspecified ? size : MeasureSpec.GetSize(measureSpec);
        }

        protected int SuggestedMinimumWidth
        {
            get { return Math.Max(MinimumWidth, background?.IntrinsicWidth ?? 0); }
        }

        protected int SuggestedMinimumHeight
        {
            get { return Math.Max(MinimumHeight, background?.IntrinsicHeight ?? 0); }
        }

        /// <summary>Measures the view (through OnMeasure) when a layout was requested or the specs changed.</summary>
        public void Measure(int widthMeasureSpec, int heightMeasureSpec)
        {
            if (forceLayout || widthMeasureSpec != oldWidthSpec || heightMeasureSpec != oldHeightSpec)
            {
                // Nothing checks that OnMeasure called SetMeasuredDimension, whereas Android
                // throws IllegalStateException when it did not.
                OnMeasure(widthMeasureSpec, heightMeasureSpec);
                layoutRequired = true;
            }

            oldWidthSpec = widthMeasureSpec;
            oldHeightSpec = heightMeasureSpec;
        }

        protected virtual void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
            SetMeasuredDimension(GetDefaultSize(SuggestedMinimumWidth, widthMeasureSpec), GetDefaultSize(SuggestedMinimumHeight, heightMeasureSpec));
        }

        protected void SetMeasuredDimension(int measuredWidth, int measuredHeight)
        {
            this.measuredWidth = measuredWidth;
            this.measuredHeight = measuredHeight;
        }

        /// <summary>Places the view; OnSizeChanged runs when its size changes, OnLayout when it moved or was measured.</summary>
        public virtual void Layout(int l, int t, int r, int b)
        {
            var changed = SetFrame(l, t, r, b);

            if (changed || layoutRequired)
            {
                OnLayout(changed, l, t, r, b);
                layoutRequired = false;
            }

            forceLayout = false;
        }

        internal bool SetFrame(int left, int top, int right, int bottom)
        {
            if (Left == left && Right == right && Top == top && Bottom == bottom)
            {
                return false;
            }

            var oldWidth = Width;
            var oldHeight = Height;
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;

            if (oldWidth != Width || oldHeight != Height)
            {
                OnSizeChanged(Width, Height, oldWidth, oldHeight);
            }

            InvalidateParent();
            return true;
        }

        protected virtual void OnLayout(bool changed, int left, int top, int right, int bottom)
        {
        }

        protected virtual void OnSizeChanged(int w, int h, int oldw, int oldh)
        {
        }

        public bool IsLayoutRequested
        {
            get { return forceLayout; }
        }

        /// <summary>
        /// Marks this view and its ancestors for layout; the window lays them out on its next traversal. The traversal
        /// draws the whole tree, so the view is not marked for drawing here (that would swallow its next Invalidate).
        /// </summary>
        public virtual void RequestLayout()
        {
            var alreadyRequested = forceLayout;
            forceLayout = true;

            if (Parent != null && !Parent.IsLayoutRequested)
            {
                Parent.RequestLayout();
            }
            else if (!alreadyRequested && Parent == null)
            {
                AttachedWindow?.ScheduleTraversal();
            }
        }

        public virtual void ForceLayout()
        {
            forceLayout = true;
        }

        // ---- drawing --------------------------------------------------------------------------------------

        /// <summary>The text drawn into this view during its last Draw, in order.</summary>
        internal IReadOnlyList<string> DrawnText
        {
            get { return drawnText; }
        }

        internal IList<string> DrawnTextList
        {
            get { return drawnText; }
        }

        internal void DispatchDrawFromParent(Canvas canvas)
        {
            // Cleared first, so a view invalidated while it draws is drawn again.
            dirty = false;
            DispatchDraw(canvas);
        }

        internal void RecordText(string text)
        {
            drawnText.Add(text);
        }

        public virtual void Invalidate()
        {
            InvalidateInternal();
        }

        /// <summary>Marks the view for drawing and tells its ancestors (Android does this without calling the overridable Invalidate).</summary>
        internal void InvalidateInternal()
        {
            if (!dirty)
            {
                dirty = true;
                InvalidateParent();
            }
        }

        public void PostInvalidate()
        {
            Post(new Java.Lang.Runnable(Invalidate));
        }

        private void InvalidateParent()
        {
            if (Parent is View parent)
            {
                parent.InvalidateInternal();
            }
            else
            {
                AttachedWindow?.ScheduleTraversal();
            }
        }

        /// <summary>Whether the parent draws only the children (Android skips OnDraw for a view that will not draw and has no background).</summary>
        internal bool SkipDraw
        {
            get { return willNotDraw && background == null; }
        }

        /// <summary>
        /// Only the background, OnDraw and the children are drawn here, whereas Android's draw also
        /// draws fading edges, the foreground and the scroll bars.
        /// </summary>
        public virtual void Draw(Canvas canvas)
        {
            var previous = canvas.CurrentView;
            canvas.CurrentView = this;
            drawnText.Clear();
            dirty = false;

            try
            {
                background?.Draw(canvas);

                if (!SkipDraw)
                {
                    OnDraw(canvas);
                }

                DispatchDraw(canvas);
            }
            finally
            {
                canvas.CurrentView = previous;
            }
        }

        protected virtual void OnDraw(Canvas canvas)
        {
        }

        protected virtual void DispatchDraw(Canvas canvas)
        {
        }

        // ---- window ---------------------------------------------------------------------------------------

        internal virtual void DispatchAttachedToWindow(PhoneWindow window)
        {
            AttachedWindow = window;

            if (floatingObserver != null)
            {
                window.TreeObserver.Merge(floatingObserver);
                floatingObserver = null;
            }

            OnAttachedToWindow();
        }

        internal virtual void DispatchDetachedFromWindow()
        {
            if (focused)
            {
                focused = false;
            }

            OnDetachedFromWindow();
            AttachedWindow = null;
        }

        protected virtual void OnAttachedToWindow()
        {
        }

        protected virtual void OnDetachedFromWindow()
        {
        }

        /// <summary>
        /// Always false here and takes no padding, whereas on Android a view set to fit system
        /// windows takes the insets as padding and returns true.
        /// </summary>
        protected virtual bool FitSystemWindows(Rect insets)
        {
            return false;
        }

        public virtual WindowInsets OnApplyWindowInsets(WindowInsets insets)
        {
            FitSystemWindows(new Rect(insets.SystemWindowInsetLeft, insets.SystemWindowInsetTop, insets.SystemWindowInsetRight, insets.SystemWindowInsetBottom));
            return insets;
        }

        internal virtual void DispatchApplyWindowInsets(WindowInsets insets)
        {
            OnApplyWindowInsets(insets);
        }

        public void GetWindowVisibleDisplayFrame(Rect outRect)
        {
            var window = AttachedWindow;

            if (window == null)
            {
                var metrics = Resources?.DisplayMetrics;
                outRect.Set(0, 0, metrics?.WidthPixels ?? 0, metrics?.HeightPixels ?? 0);
                return;
            }

            window.GetVisibleDisplayFrame(outRect);
        }

        public void GetLocationInWindow(int[] location)
        {
            float x = 0, y = 0;
            View view = this;

            while (view != null)
            {
                // Only translation is added and scale and rotation are left out, whereas Android
                // maps the point through each view's full matrix.
                x += view.Left + view.TranslationX;
                y += view.Top + view.TranslationY;
                var parent = view.Parent as View;

                if (parent != null)
                {
                    x -= parent.ScrollX;
                    y -= parent.ScrollY;
                }

                view = parent;
            }

            location[0] = (int)x;
            location[1] = (int)y;
        }

        public void GetLocationOnScreen(int[] location)
        {
            // The window is taken to sit at the screen origin, so the result equals the location
            // in the window, whereas Android adds the window's position on the screen.
            GetLocationInWindow(location);
        }

        // ---- posting --------------------------------------------------------------------------------------

        private static Handler uiHandler;

        /// <summary>The main thread's handler (of this boot's main looper), which runs the work views post.</summary>
        internal static Handler UiHandler
        {
            get
            {
                var main = Looper.MainLooper;
                return uiHandler?.Looper == main ? uiHandler : (uiHandler = new Handler(main));
            }
        }

        public bool Post(Action action) { return UiHandler.Post(action); }
        public bool Post(Java.Lang.IRunnable action) { return UiHandler.Post(action); }
        public bool PostDelayed(Action action, long delayMillis) { return UiHandler.PostDelayed(action, delayMillis); }
        public bool PostDelayed(Java.Lang.IRunnable action, long delayMillis) { return UiHandler.PostDelayed(action, delayMillis); }

        public bool RemoveCallbacks(Java.Lang.IRunnable action)
        {
            UiHandler.RemoveCallbacks(action);
            return true;
        }

        public void PostOnAnimation(Java.Lang.IRunnable action)
        {
            // This is a plain post delayed by one frame length, whereas Android runs the action
            // with the next frame's animation callbacks through the Choreographer.
            UiHandler.PostDelayed(action, Choreographer.FrameMillis);
        }

        // ---- focus ----------------------------------------------------------------------------------------

        /// <summary>Takes focus if the view can (focusable in touch mode, visible, enabled); ancestors are told through RequestChildFocus.</summary>
        public bool RequestFocus()
        {
            return RequestFocus(FocusSearchDirection.Down, null);
        }

        public virtual bool RequestFocus(FocusSearchDirection direction, Rect previouslyFocusedRect)
        {
            // Only FocusableInTouchMode is checked, as if the device were always in touch mode,
            // whereas outside touch mode Android lets a view that is just Focusable take focus.
            if (!focusableInTouchMode || visibility != ViewStates.Visible || !enabled)
            {
                return false;
            }

            for (var parent = Parent as View; parent != null; parent = parent.Parent as View)
            {
                if (parent is ViewGroup group && group.DescendantFocusability == DescendantFocusability.BlockDescendants)
                {
                    return false;
                }
            }

            if (!focused)
            {
                var root = RootView;
                var previous = root.FindFocus();

                if (previous != null && previous != this)
                {
                    previous.ClearFocusInternal(true);
                }

                focused = true;
                Parent?.RequestChildFocus(this, this);
                OnFocusChanged(true, direction, previouslyFocusedRect);
                InvalidateInternal();
            }

            return true;
        }

        public virtual void ClearFocus()
        {
            ClearFocusInternal(true);
        }

        internal void ClearFocusInternal(bool propagate)
        {
            if (focused)
            {
                focused = false;

                if (propagate)
                {
                    Parent?.ClearChildFocus(this);
                }

                OnFocusChanged(false, 0, null);
                InvalidateInternal();
            }
        }

        public virtual View FindFocus()
        {
            return focused ? this : null;
        }

        protected virtual void OnFocusChanged(bool gainFocus, FocusSearchDirection direction, Rect previouslyFocusedRect)
        {
            if (!gainFocus && AttachedWindow != null)
            {
                var imm = InputMethodManager.FromContext(Context ?? Android.App.Application.Context);

                if (imm.IsActive(this))
                {
                    imm.HideSoftInputFromWindow(WindowToken, HideSoftInputFlags.None);
                }
            }
        }

        public virtual bool OnCheckIsTextEditor()
        {
            return false;
        }

        public virtual IInputConnection OnCreateInputConnection(EditorInfo outAttrs)
        {
            return null;
        }

        // ---- touch ----------------------------------------------------------------------------------------

        public event EventHandler Click;

        public event EventHandler<TouchEventArgs> Touch;

        public class TouchEventArgs : EventArgs
        {
            public TouchEventArgs(bool handled, MotionEvent e)
            {
                Handled = handled;
                Event = e;
            }

            public bool Handled { get; set; }
            public MotionEvent Event { get; }
        }

        public bool PerformClick()
        {
            var handler = Click;

            if (handler == null)
            {
                return false;
            }

            handler(this, EventArgs.Empty);
            return true;
        }

        public virtual bool DispatchTouchEvent(MotionEvent e)
        {
            if (enabled && Touch != null)
            {
                var args = new TouchEventArgs(true, e);
                Touch(this, args);

                if (args.Handled)
                {
                    return true;
                }
            }

            return OnTouchEvent(e);
        }

        /// <summary>A clickable view takes the gesture and clicks on an up inside it; a disabled one takes it silently.</summary>
        public virtual bool OnTouchEvent(MotionEvent e)
        {
            var clickable = Clickable || LongClickable || Click != null;

            if (!enabled)
            {
                return clickable;
            }

            if (!clickable)
            {
                return false;
            }

            // Any up inside the bounds clicks, with no pressed state, tap timeout or long press,
            // whereas Android clicks only after a press that did not become a long press.
            if (e.Action == MotionEventActions.Up && e.GetX() >= 0 && e.GetY() >= 0 && e.GetX() < Width && e.GetY() < Height)
            {
                if (focusableInTouchMode && !focused)
                {
                    RequestFocus();
                }

                PerformClick();
            }

            return true;
        }

        public override string ToString()
        {
            return GetType().FullName + "{" + GetHashCode().ToString("x") + (visibility == ViewStates.Visible ? " V" : visibility == ViewStates.Gone ? " G" : " I") + (focused ? "F" : ".") + " " + Left + "," + Top + "-" + Right + "," + Bottom + "}";
        }
    }
}

// Stands in for Mono.Android: Android.Views (MotionEvent, the activity's window with its decor view and view root,
// window manager and display, insets, ViewTreeObserver, gesture detectors, VelocityTracker, ViewConfiguration,
// ContextThemeWrapper, gravity and window enums).
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views.InputMethods;
using Android.Widget;

namespace Android.Views
{
    /// <summary>
    /// Imitates Android.Views for one window and one pointer. PhoneWindow holds a decor frame whose
    /// content frame sits below a fixed-height status bar. It runs measure, layout, global-layout
    /// callbacks and drawing on the main looper, and passes touches to the decor. Motion events
    /// carry a single pointer, and the velocity tracker and gesture detectors work from that.
    /// </summary>
    [Flags]
    public enum GravityFlags
    {
        NoGravity = 0,
        CenterHorizontal = 1,
        Left = 3,
        Right = 5,
        FillHorizontal = 7,
        CenterVertical = 16,
        Top = 48,
        Bottom = 80,
        FillVertical = 112,
        Center = 17,
        Fill = 119,
        Start = 8388611,
        End = 8388613,
    }

    /// <summary>
    /// Empty in this stub, unlike Android's Gravity, which offers static helpers such as apply and
    /// getAbsoluteGravity.
    /// </summary>
    public static class Gravity
    {
    }

    [Flags]
    public enum SoftInput
    {
        StateUnspecified = 0,
        StateHidden = 2,
        StateAlwaysHidden = 3,
        StateVisible = 4,
        AdjustUnspecified = 0,
        AdjustResize = 16,
        AdjustPan = 32,
        AdjustNothing = 48,
        MaskAdjust = 240,
    }

    [Flags]
    public enum WindowManagerFlags
    {
        NotFocusable = 8,
        NotTouchable = 16,
        KeepScreenOn = 128,
        Fullscreen = 1024,
        Secure = 8192,
        TranslucentStatus = 67108864,
        DrawsSystemBarBackgrounds = int.MinValue,
    }

    public enum WindowFeatures
    {
        OptionsPanel = 0,
        NoTitle = 1,
        Progress = 2,
        ActionBar = 8,
    }

    [Flags]
    public enum MetaKeyStates
    {
        None = 0,
    }

    public enum MotionEventActions
    {
        Down = 0,
        Up = 1,
        Move = 2,
        Cancel = 3,
        Outside = 4,
        PointerDown = 5,
        PointerUp = 6,
        HoverMove = 7,
        Scroll = 8,
        HoverEnter = 9,
        HoverExit = 10,
        Mask = 255,
    }

    /// <summary>A touch event with one pointer.</summary>
    public sealed class MotionEvent : Java.Lang.Object
    {
        private float x;
        private float y;

        private MotionEvent()
        {
        }

        public MotionEventActions Action { get; set; }
        public MotionEventActions ActionMasked { get { return Action & MotionEventActions.Mask; } }
        public long DownTime { get; private set; }
        public long EventTime { get; private set; }
        public float RawX { get; private set; }
        public float RawY { get; private set; }
        public MetaKeyStates MetaState { get; private set; }
        /// <summary>
        /// Always 1 here, while Android's MotionEvent can carry several pointers, so no multi-touch
        /// path ever runs against this stub.
        /// </summary>
        public int PointerCount { get { return 1; } }
        public int ActionIndex { get { return 0; } }

        public static MotionEvent Obtain(long downTime, long eventTime, MotionEventActions action, float x, float y, MetaKeyStates metaState)
        {
            return new MotionEvent { DownTime = downTime, EventTime = eventTime, Action = action, x = x, y = y, RawX = x, RawY = y, MetaState = metaState };
        }

        public static MotionEvent Obtain(MotionEvent other)
        {
            return new MotionEvent { DownTime = other.DownTime, EventTime = other.EventTime, Action = other.Action, x = other.x, y = other.y, RawX = other.RawX, RawY = other.RawY, MetaState = other.MetaState };
        }

        public float GetX() { return x; }
        public float GetY() { return y; }
        public float GetX(int pointerIndex) { CheckPointer(pointerIndex); return x; }
        public float GetY(int pointerIndex) { CheckPointer(pointerIndex); return y; }
        public int GetPointerId(int pointerIndex) { CheckPointer(pointerIndex); return 0; }
        public int FindPointerIndex(int pointerId) { return pointerId == 0 ? 0 : -1; }
        public void SetLocation(float x, float y) { this.x = x; this.y = y; }
        public void OffsetLocation(float deltaX, float deltaY) { x += deltaX; y += deltaY; }

        /// <summary>
        /// Does nothing in this stub. In Android, recycle returns the event to a shared pool, and
        /// the object must not be used after that.
        /// </summary>
        public void Recycle()
        {
        }

        private static void CheckPointer(int pointerIndex)
        {
            if (pointerIndex != 0)
            {
                throw new Java.Lang.IllegalArgumentException("pointerIndex out of range");
            }
        }

        public override string ToString()
        {
            return "MotionEvent { action=" + Action + ", x=" + x + ", y=" + y + ", eventTime=" + EventTime + ", downTime=" + DownTime + " }";
        }
    }

    public class KeyEvent : Java.Lang.Object
    {
        public KeyEvent(KeyEventActions action, Keycode code)
        {
            Action = action;
            KeyCode = code;
        }

        public KeyEventActions Action { get; }
        public Keycode KeyCode { get; }
    }

    public enum KeyEventActions
    {
        Down = 0,
        Up = 1,
    }

    public enum Keycode
    {
        Back = 4,
        Enter = 66,
        Del = 67,
    }

    /// <summary>The frame clock: animation frames are posted to the main looper this often.</summary>
    internal static class Choreographer
    {
        /// <summary>
        /// A fixed 16 ms in this stub. Android's Choreographer is an instance class whose frame
        /// timing follows the display's vsync.
        /// </summary>
        public const long FrameMillis = 16;
    }

    public sealed class WindowInsets : Java.Lang.Object
    {
        internal WindowInsets(int left, int top, int right, int bottom)
        {
            SystemWindowInsetLeft = left;
            SystemWindowInsetTop = top;
            SystemWindowInsetRight = right;
            SystemWindowInsetBottom = bottom;
        }

        public int SystemWindowInsetLeft { get; }
        public int SystemWindowInsetTop { get; }
        public int SystemWindowInsetRight { get; }
        public int SystemWindowInsetBottom { get; }
    }

    public sealed class ViewTreeObserver : Java.Lang.Object
    {
        private readonly List<IOnGlobalLayoutListener> globalLayoutListeners = new List<IOnGlobalLayoutListener>();

        internal ViewTreeObserver()
        {
        }

        public interface IOnGlobalLayoutListener : IJavaObject
        {
            void OnGlobalLayout();
        }

        public bool IsAlive { get; private set; } = true;

        public event EventHandler GlobalLayout;

        public void AddOnGlobalLayoutListener(IOnGlobalLayoutListener listener)
        {
            CheckAlive();
            globalLayoutListeners.Add(listener);
        }

        public void RemoveOnGlobalLayoutListener(IOnGlobalLayoutListener victim)
        {
            CheckAlive();
            globalLayoutListeners.Remove(victim);
        }

        public void RemoveGlobalOnLayoutListener(IOnGlobalLayoutListener victim)
        {
            RemoveOnGlobalLayoutListener(victim);
        }

        public void DispatchOnGlobalLayout()
        {
            foreach (var listener in globalLayoutListeners.ToList())
            {
                listener.OnGlobalLayout();
            }

            GlobalLayout?.Invoke(this, EventArgs.Empty);
        }

        internal void Merge(ViewTreeObserver observer)
        {
            globalLayoutListeners.AddRange(observer.globalLayoutListeners);
            GlobalLayout += observer.GlobalLayout;
            observer.globalLayoutListeners.Clear();
            observer.IsAlive = false;
        }

        private void CheckAlive()
        {
            if (!IsAlive)
            {
                throw new Java.Lang.IllegalStateException("This ViewTreeObserver is not alive, call getViewTreeObserver() again");
            }
        }
    }

    public abstract class Window : Java.Lang.Object
    {
        public abstract View DecorView { get; }

        public abstract WindowManagerFlags Flags { get; }

        public abstract SoftInput SoftInputMode { get; }

        public abstract void SetContentView(View view);

        public abstract void SetContentView(View view, ViewGroup.LayoutParams @params);

        public abstract bool RequestFeature(WindowFeatures featureId);

        public abstract void AddFlags(WindowManagerFlags flags);

        public abstract void ClearFlags(WindowManagerFlags flags);

        public abstract void SetSoftInputMode(SoftInput mode);
    }

    /// <summary>
    /// An activity's window: a decor view (the content sits below the status bar) and the view root that lays
    /// the tree out, draws it and feeds it touches. Layout and drawing run on the main looper after a request.
    /// </summary>
    internal sealed class PhoneWindow : Window, IViewParent
    {
        private readonly Android.App.Activity activity;
        private readonly DecorLayout decor;
        private readonly FrameLayout content;
        private readonly HashSet<WindowFeatures> features = new HashSet<WindowFeatures>();
        private WindowManagerFlags flags;
        private SoftInput softInputMode;
        private bool traversalScheduled;
        private bool contentSet;

        public PhoneWindow(Android.App.Activity activity)
        {
            this.activity = activity;
            decor = new DecorLayout(activity, this);
            content = new FrameLayout(activity) { Id = 16908290 };
            decor.AddView(content, new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent));
            TreeObserver = new ViewTreeObserver();
        }

        public ViewTreeObserver TreeObserver { get; private set; }

        public IBinder Token { get; private set; }

        public Android.App.Activity Activity { get { return activity; } }

        public override View DecorView { get { return decor; } }

        public ViewGroup ContentParent { get { return content; } }

        public override WindowManagerFlags Flags { get { return flags; } }

        public override SoftInput SoftInputMode { get { return softInputMode; } }

        IViewParent IViewParent.Parent { get { return null; } }

        bool IViewParent.IsLayoutRequested { get { return traversalScheduled; } }

        /// <summary>
        /// A fixed 24 dp rounded to pixels: at density 2.625, 24 × 2.625 + 0.5 = 63.5, which
        /// truncates to 63. Android reads the status bar height from system resources, so it can
        /// differ by device and orientation.
        /// </summary>
        public static int StatusBarHeight
        {
            get { return (int)(24 * Android.App.ActivityThread.Density + 0.5f); }
        }

        public override void SetContentView(View view)
        {
            SetContentView(view, new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent));
        }

        public override void SetContentView(View view, ViewGroup.LayoutParams @params)
        {
            contentSet = true;
            content.RemoveAllViews();
            content.AddView(view, @params);
        }

        public override bool RequestFeature(WindowFeatures featureId)
        {
            if (contentSet)
            {
                throw new Android.Util.AndroidRuntimeException("requestFeature() must be called before adding content");
            }

            return features.Add(featureId) || true;
        }

        public override void AddFlags(WindowManagerFlags flags) { this.flags |= flags; }
        public override void ClearFlags(WindowManagerFlags flags) { this.flags &= ~flags; }

        public override void SetSoftInputMode(SoftInput mode)
        {
            softInputMode = mode;
            decor.RequestLayout();
        }

        /// <summary>Adds the window to the screen: the decor is attached (OnAttachedToWindow runs) and laid out.</summary>
        public void MakeVisible()
        {
            if (Token != null)
            {
                return;
            }

            Token = new Binder();

            if (TreeObserver == null || !TreeObserver.IsAlive)
            {
                TreeObserver = new ViewTreeObserver();
            }

            decor.Parent = this;
            decor.DispatchAttachedToWindow(this);
            decor.DispatchApplyWindowInsets(new WindowInsets(0, StatusBarHeight, 0, 0));
            decor.RequestLayout();
            ScheduleTraversal();
        }

        public void Detach()
        {
            if (Token == null)
            {
                return;
            }

            decor.DispatchDetachedFromWindow();
            decor.Parent = null;
            Token = null;
        }

        public void ScheduleTraversal()
        {
            if (!traversalScheduled && Token != null)
            {
                traversalScheduled = true;
                View.UiHandler.Post(PerformTraversal);
            }
        }

        /// <summary>The visible part of the screen: below the status bar and above the keyboard when it shows.</summary>
        public void GetVisibleDisplayFrame(Rect outRect)
        {
            var keyboard = InputMethodManager.ShownFor(this) ? InputMethodManager.KeyboardHeight : 0;
            outRect.Set(0, StatusBarHeight, Android.App.ActivityThread.ScreenWidth, Android.App.ActivityThread.ScreenHeight - keyboard);
        }

        /// <summary>Measures and lays out the tree at the window's size, tells global layout listeners, and draws.</summary>
        public void PerformTraversal()
        {
            traversalScheduled = false;

            if (Token == null)
            {
                return;
            }

            var width = Android.App.ActivityThread.ScreenWidth;
            var height = Android.App.ActivityThread.ScreenHeight;

            decor.Measure(View.MeasureSpec.MakeMeasureSpec(width, MeasureSpecMode.Exactly), View.MeasureSpec.MakeMeasureSpec(height, MeasureSpecMode.Exactly));
            decor.Layout(0, 0, width, height);
            TreeObserver.DispatchOnGlobalLayout();
            Draw();
        }

        /// <summary>Draws the whole tree into a canvas that draws nothing, so each view records its text.</summary>
        public void Draw()
        {
            if (Token != null)
            {
                decor.Draw(new Canvas());
            }
        }

        /// <summary>A touch from the screen, in window coordinates. A window flagged not touchable ignores it.</summary>
        public bool DispatchTouchEvent(MotionEvent ev)
        {
            if ((flags & WindowManagerFlags.NotTouchable) != 0 || Token == null)
            {
                return false;
            }

            return decor.DispatchTouchEvent(ev);
        }

        void IViewParent.RequestLayout()
        {
            ScheduleTraversal();
        }

        void IViewParent.RequestDisallowInterceptTouchEvent(bool disallowIntercept)
        {
        }

        void IViewParent.RequestChildFocus(View child, View focused)
        {
        }

        void IViewParent.ClearChildFocus(View child)
        {
        }

        /// <summary>The top of the tree: it places the content frame below the status bar.</summary>
        private sealed class DecorLayout : FrameLayout
        {
            private readonly PhoneWindow window;

            public DecorLayout(Context context, PhoneWindow window)
                : base(context)
            {
                this.window = window;
            }

            public override void RequestLayout()
            {
                base.RequestLayout();
                window.ScheduleTraversal();
            }



            protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
            {
                var width = MeasureSpec.GetSize(widthMeasureSpec);
                var height = MeasureSpec.GetSize(heightMeasureSpec);

                // The content sits below the status bar; an AdjustResize window also leaves room for the keyboard.
                var contentHeight = height - StatusBarHeight;

                if ((window.softInputMode & SoftInput.MaskAdjust) == SoftInput.AdjustResize && InputMethodManager.ShownFor(window))
                {
                    contentHeight -= InputMethodManager.KeyboardHeight;
                }

                foreach (var child in Children.ToList())
                {
                    child.Measure(MeasureSpec.MakeMeasureSpec(width, MeasureSpecMode.Exactly), MeasureSpec.MakeMeasureSpec(Math.Max(0, contentHeight), MeasureSpecMode.Exactly));
                }

                SetMeasuredDimension(width, height);
            }

            protected override void OnLayout(bool changed, int left, int top, int right, int bottom)
            {
                foreach (var child in Children.ToList())
                {
                    child.Layout(0, StatusBarHeight, child.MeasuredWidth, StatusBarHeight + child.MeasuredHeight);
                }
            }
        }
    }

    public interface IViewManager : IJavaObject
    {
    }

    public interface IWindowManager : IViewManager
    {
        Display DefaultDisplay { get; }
    }

    internal sealed class WindowManagerImpl : Java.Lang.Object, IWindowManager
    {
        public Display DefaultDisplay { get; } = new Display();
    }

    public class Display : Java.Lang.Object
    {
        internal Display()
        {
        }

        public int DisplayId { get { return 0; } }

        public void GetSize(Point outSize)
        {
            outSize.X = Android.App.ActivityThread.ScreenWidth;
            outSize.Y = Android.App.ActivityThread.ScreenHeight;
        }

        public void GetMetrics(DisplayMetrics outMetrics)
        {
            var metrics = Android.App.ActivityThread.CreateDisplayMetrics();
            outMetrics.WidthPixels = metrics.WidthPixels;
            outMetrics.HeightPixels = metrics.HeightPixels;
            outMetrics.Density = metrics.Density;
            outMetrics.DensityDpi = metrics.DensityDpi;
            outMetrics.ScaledDensity = metrics.ScaledDensity;
            outMetrics.Xdpi = metrics.Xdpi;
            outMetrics.Ydpi = metrics.Ydpi;
        }
    }

    public class ContextThemeWrapper : ContextWrapper
    {
        private Android.Content.Res.Resources.Theme theme;

        public ContextThemeWrapper(Context @base, int themeResId)
            : base(@base)
        {
            ThemeResId = themeResId;
        }

        protected ContextThemeWrapper(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        internal int ThemeResId { get; private set; }

        public void SetTheme(int resid)
        {
            ThemeResId = resid;
            theme = null;
        }

        public override Android.Content.Res.Resources.Theme Theme
        {
            get
            {
                if (theme == null)
                {
                    theme = Resources.NewTheme();
                    theme.Style = ThemeResId;
                }

                return theme;
            }
        }
    }

    public class ViewConfiguration : Java.Lang.Object
    {
        private readonly float density;

        private ViewConfiguration(float density)
        {
            this.density = density;
        }

        public static int LongPressTimeout { get { return 500; } }
        public static int TapTimeout { get { return 100; } }
        public static int DoubleTapTimeout { get { return 300; } }

        public static ViewConfiguration Get(Context context)
        {
            return new ViewConfiguration(context.Resources.DisplayMetrics.Density);
        }

        public int ScaledTouchSlop { get { return (int)(8 * density + 0.5f); } }
        public int ScaledMinimumFlingVelocity { get { return (int)(50 * density + 0.5f); } }
        public int ScaledMaximumFlingVelocity { get { return (int)(8000 * density + 0.5f); } }
        public int ScaledOverscrollDistance { get { return 0; } }
        public int ScaledOverflingDistance { get { return (int)(6 * density + 0.5f); } }
    }

    /// <summary>Velocity of a gesture from its recent movement (the last 100 ms).</summary>
    public sealed class VelocityTracker : Java.Lang.Object
    {
        private readonly List<(long Time, float X, float Y)> points = new List<(long, float, float)>();

        private VelocityTracker()
        {
        }

        public float XVelocity { get; private set; }
        public float YVelocity { get; private set; }

        public static VelocityTracker Obtain()
        {
            return new VelocityTracker();
        }

        public void AddMovement(MotionEvent ev)
        {
            if (ev.Action == MotionEventActions.Down)
            {
                points.Clear();
            }

            points.Add((ev.EventTime, ev.RawX, ev.RawY));
        }

        public void ComputeCurrentVelocity(int units)
        {
            ComputeCurrentVelocity(units, float.MaxValue);
        }

        public void ComputeCurrentVelocity(int units, float maxVelocity)
        {
            if (points.Count < 2)
            {
                XVelocity = YVelocity = 0;
                return;
            }

            var last = points[points.Count - 1];
            // Only the first and last samples in the last 100 ms are used: a 300 px move over 50
            // ms with units 1000 gives 6000 px/s. Android's tracker fits its samples by least
            // squares, so the two can disagree on uneven motion.
            var first = points.First(p => last.Time - p.Time <= 100);
            var dt = last.Time - first.Time;

            if (dt <= 0)
            {
                XVelocity = YVelocity = 0;
                return;
            }

            XVelocity = Math.Max(-maxVelocity, Math.Min(maxVelocity, (last.X - first.X) * units / dt));
            YVelocity = Math.Max(-maxVelocity, Math.Min(maxVelocity, (last.Y - first.Y) * units / dt));
        }

        /// <summary>
        /// The pointer id is ignored here because every event has one pointer; Android returns the
        /// velocity of the given pointer.
        /// </summary>
        public float GetXVelocity(int id) { return XVelocity; }
        public float GetYVelocity(int id) { return YVelocity; }
        public void Clear() { points.Clear(); XVelocity = YVelocity = 0; }
        public void Recycle() { Clear(); }
    }

    /// <summary>Detects taps, scrolls, flings and long presses from a stream of touch events.</summary>
    public class GestureDetector : Java.Lang.Object
    {
        private readonly IOnGestureListener listener;
        private readonly int touchSlop;
        private readonly int minFling;
        private readonly int maxFling;
        private readonly VelocityTracker velocity = VelocityTracker.Obtain();
        private readonly Handler handler = new Handler(Looper.MainLooper);
        private MotionEvent down;
        private float lastX;
        private float lastY;
        private bool inTapRegion;
        private bool inLongPress;
        private Java.Lang.Runnable longPress;
        private Java.Lang.Runnable showPress;

        public GestureDetector(Context context, IOnGestureListener listener)
        {
            this.listener = listener ?? throw new Java.Lang.NullPointerException("OnGestureListener must not be null");
            var configuration = ViewConfiguration.Get(context ?? Android.App.Application.Context);
            touchSlop = configuration.ScaledTouchSlop;
            minFling = configuration.ScaledMinimumFlingVelocity;
            maxFling = configuration.ScaledMaximumFlingVelocity;
        }

        public GestureDetector(IOnGestureListener listener)
            : this(null, listener)
        {
        }

        public bool IsLongpressEnabled { get; set; } = true;

        public interface IOnGestureListener : IJavaObject
        {
            bool OnDown(MotionEvent e);
            bool OnFling(MotionEvent e1, MotionEvent e2, float velocityX, float velocityY);
            void OnLongPress(MotionEvent e);
            bool OnScroll(MotionEvent e1, MotionEvent e2, float distanceX, float distanceY);
            void OnShowPress(MotionEvent e);
            bool OnSingleTapUp(MotionEvent e);
        }

        public class SimpleOnGestureListener : Java.Lang.Object, IOnGestureListener
        {
            public SimpleOnGestureListener()
            {
            }

            protected SimpleOnGestureListener(IntPtr javaReference, JniHandleOwnership transfer)
                : base(javaReference, transfer)
            {
            }

            public virtual bool OnDown(MotionEvent e) { return false; }
            public virtual bool OnFling(MotionEvent e1, MotionEvent e2, float velocityX, float velocityY) { return false; }
            public virtual void OnLongPress(MotionEvent e) { }
            public virtual bool OnScroll(MotionEvent e1, MotionEvent e2, float distanceX, float distanceY) { return false; }
            public virtual void OnShowPress(MotionEvent e) { }
            public virtual bool OnSingleTapUp(MotionEvent e) { return false; }
        }

        public virtual bool OnTouchEvent(MotionEvent ev)
        {
            var handled = false;
            velocity.AddMovement(ev);

            switch (ev.Action)
            {
                case MotionEventActions.Down:
                    Cancel();
                    down = MotionEvent.Obtain(ev);
                    lastX = ev.GetX();
                    lastY = ev.GetY();
                    inTapRegion = true;
                    inLongPress = false;
                    var pressed = down;
                    showPress = new Java.Lang.Runnable(() => listener.OnShowPress(pressed));
                    handler.PostDelayed(showPress, ViewConfiguration.TapTimeout);

                    if (IsLongpressEnabled)
                    {
                        longPress = new Java.Lang.Runnable(() =>
                        {
                            inLongPress = true;
                            listener.OnLongPress(pressed);
                        });
                        handler.PostDelayed(longPress, ViewConfiguration.LongPressTimeout);
                    }

                    handled = listener.OnDown(ev);
                    break;

                case MotionEventActions.Move:
                    if (down == null || inLongPress)
                    {
                        break;
                    }

                    var dx = lastX - ev.GetX();
                    var dy = lastY - ev.GetY();

                    if (inTapRegion)
                    {
                        var totalX = ev.GetX() - down.GetX();
                        var totalY = ev.GetY() - down.GetY();

                        if (totalX * totalX + totalY * totalY > touchSlop * touchSlop)
                        {
                            inTapRegion = false;
                            CancelTimers();
                            handled = listener.OnScroll(down, ev, dx, dy);
                            lastX = ev.GetX();
                            lastY = ev.GetY();
                        }
                    }
                    else if (Math.Abs(dx) >= 1 || Math.Abs(dy) >= 1)
                    {
                        handled = listener.OnScroll(down, ev, dx, dy);
                        lastX = ev.GetX();
                        lastY = ev.GetY();
                    }

                    break;

                case MotionEventActions.Up:
                    if (down == null)
                    {
                        break;
                    }

                    if (inLongPress)
                    {
                        inLongPress = false;
                    }
                    else if (inTapRegion)
                    {
                        handled = listener.OnSingleTapUp(ev);
                    }
                    else
                    {
                        velocity.ComputeCurrentVelocity(1000, maxFling);

                        if (Math.Abs(velocity.YVelocity) > minFling || Math.Abs(velocity.XVelocity) > minFling)
                        {
                            handled = listener.OnFling(down, ev, velocity.XVelocity, velocity.YVelocity);
                        }
                    }

                    CancelTimers();
                    down = null;
                    break;

                case MotionEventActions.Cancel:
                    Cancel();
                    break;
            }

            return handled;
        }

        private void CancelTimers()
        {
            if (longPress != null) handler.RemoveCallbacks(longPress);
            if (showPress != null) handler.RemoveCallbacks(showPress);
            longPress = showPress = null;
        }

        private void Cancel()
        {
            CancelTimers();
            velocity.Clear();
            down = null;
            inTapRegion = false;
            inLongPress = false;
        }
    }

    /// <summary>Pinch detection. Touches here have one pointer, so no scale gesture ever starts.</summary>
    public class ScaleGestureDetector : Java.Lang.Object
    {
        private readonly IOnScaleGestureListener listener;

        public ScaleGestureDetector(Context context, IOnScaleGestureListener listener)
        {
            this.listener = listener;
        }

        public interface IOnScaleGestureListener : IJavaObject
        {
            bool OnScale(ScaleGestureDetector detector);
            bool OnScaleBegin(ScaleGestureDetector detector);
            void OnScaleEnd(ScaleGestureDetector detector);
        }

        public float ScaleFactor { get; private set; } = 1;
        public float FocusX { get; private set; }
        public float FocusY { get; private set; }
        public bool IsInProgress { get { return false; } }

        /// <summary>
        /// Never calls the listener and always returns false here, because PointerCount is always
        /// 1. Android's detector calls OnScaleBegin, OnScale and OnScaleEnd while two pointers
        /// pinch.
        /// </summary>
        public virtual bool OnTouchEvent(MotionEvent ev)
        {
            FocusX = ev.GetX();
            FocusY = ev.GetY();
            ScaleFactor = 1;
            return ev.PointerCount > 1;
        }
    }
}

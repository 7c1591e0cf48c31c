/*
 * Builds a horizontal scroll view that tints its overscroll effects with a given colour, sizes its
 * single child to fill itself, and calls HideKeyboard on a single tap. Tinting follows one of two
 * paths depending on platform level. On Lollipop and later, AssignEdgeEffect uses Java reflection
 * to replace HorizontalScrollView's private edge-glow fields with EdgeEffects that carry the
 * colour. On earlier levels, the wrapper context exposes a Resources subclass whose GetDrawable
 * returns colour-filtered platform overscroll drawables. The view creates its wrapper context in
 * the constructor and disposes it along with itself. The HorizontalScrollView control exposes
 * Bounces and scroll-bar visibility as change-notifying properties and gives each added child
 * control the view's frame.
 */
using System;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Support.V4.View;
using Android.Views;
using Android.Widget;

using Java.Lang.Reflect;

using Object = Java.Lang.Object;

namespace Dorladex.Controls
{
    internal partial class MBHorizontalScrollView : global::Android.Widget.HorizontalScrollView, GestureDetector.IOnGestureListener
    {
        /// <summary>
        /// Context passed to the base view so that resources requested through it come from the
        /// tinted substitute when one exists; it keeps the colour for both tinting paths.
        /// </summary>
        private class MBScrollViewContext : ContextWrapper
        {
            private MBColor color;
            private MBScrollViewResources resources;

            public MBScrollViewContext(Context context, MBColor color) : base(context)
            {
                this.color = color;
                // A substitute Resources is created only before Lollipop; from Lollipop on the
                // field stays null, Resources falls back to the base, and reflection does the
                // tinting instead.
                if (!DeviceInfo.IsLevelLollipop)
                {
                    this.resources = new MBScrollViewResources(context.Resources, color);
                }
            }

            public MBScrollViewContext(IntPtr ptr, Android.Runtime.JniHandleOwnership ownership) : base(ptr, ownership)
            {
            }

            public override Android.Content.Res.Resources Resources
            {
                get { return this.resources ?? base.Resources; }
            }

            /// <summary>
            /// Runs only on Lollipop and later. It looks up the private mEdgeGlowLeft and
            /// mEdgeGlowRight fields declared on android.widget.HorizontalScrollView and writes a
            /// newly coloured EdgeEffect into each one on the given view. Any exception, such as a
            /// field that is not present on a given platform build, is swallowed and the default
            /// glow stays.
            /// </summary>
            public void AssignEdgeEffect(MBHorizontalScrollView scroll)
            {
                if (DeviceInfo.IsLevelLollipop)
                {
                    try
                    {
                        var fieldClass = Java.Lang.Class.ForName("android.widget.HorizontalScrollView");
                        if (fieldClass != null)
                        {
                            //LEFT
                            var mEdgeGlowLeft = fieldClass.GetDeclaredField("mEdgeGlowLeft");
                            if (mEdgeGlowLeft != null)
                            {
                                // The EdgeEffect is built on the base context, not on this
                                // wrapper.
                                var value = new EdgeEffect(this.BaseContext);
                                value.SetColor(this.color);

                                // Marking the private field accessible is required before Set can
                                // write to it.
                                mEdgeGlowLeft.Accessible = true;
                                mEdgeGlowLeft.Set(scroll, value);
                            }
                            //RIGHT
                            var mEdgeGlowRight = fieldClass.GetDeclaredField("mEdgeGlowRight");
                            if (mEdgeGlowRight != null)
                            {
                                var value = new EdgeEffect(this.BaseContext);
                                value.SetColor(this.color);

                                mEdgeGlowRight.Accessible = true;                                
                                mEdgeGlowRight.Set(scroll, value);
                            }
                        }
                    }
                    catch
                    {
                    }
                }
            }

            /// <summary>
            /// Only the pre-Lollipop path creates a Resources substitute, so this dispose has work
            /// to do only there.
            /// </summary>
            protected override void Dispose(bool disposing)
            {
                if (disposing && this.resources != null)
                {
                    this.resources.Dispose();
                    this.resources = null;
                }
                base.Dispose(disposing);
            }
        }
        
        private partial class MBScrollViewResources : Android.Content.Res.Resources
        {
            private MBColor color;

            private int overscrollEdgeId;
            private int overscrollGlowId;

            /// <summary>
            /// Created on first request and reused for every later one, so each tinted drawable
            /// exists once per instance and is disposed with it.
            /// </summary>
            private Drawable overscrollEdge;
            private Drawable overscrollGlow;

            /// <summary>
            /// The drawable ids are looked up once, so that GetDrawable can match them cheaply.
            /// </summary>
            /// <summary>
            /// The id of one of the platform's own drawables, by name.
            /// </summary>
            private int GetPlatformDrawableId(string name)
            {
                // GetIdentifier returns 0 when no drawable with that name exists in the platform
                // package.
                return GetIdentifier(name, "drawable", "android");
            }

            public MBScrollViewResources(Android.Content.Res.Resources resources, MBColor color) : base(resources.Assets, resources.DisplayMetrics, resources.Configuration)
            {
                this.color = color;
                this.overscrollEdgeId = this.GetPlatformDrawableId("overscroll_edge");
                this.overscrollGlowId = this.GetPlatformDrawableId("overscroll_glow");
            }

            public MBScrollViewResources(IntPtr ptr, Android.Runtime.JniHandleOwnership ownership) : base(ptr, ownership)
            {
            }

            /// <summary>
            /// For the edge or glow id, this loads the drawable once through the base, applies a
            /// SrcIn colour filter, caches it and returns the same instance from then on. SrcIn
            /// keeps the drawable's alpha shape but paints every visible pixel in the stored
            /// colour. Any other id passes straight through.
            /// </summary>
            public override Drawable GetDrawable(int id, Android.Content.Res.Resources.Theme theme)
            {
                if (id == this.overscrollEdgeId)
                {
                    if (this.overscrollEdge == null)
                    {
                        this.overscrollEdge = base.GetDrawable(id, theme);
                        this.overscrollEdge.SetColorFilter(this.color, PorterDuff.Mode.SrcIn);
                    }
                    return this.overscrollEdge;
                }
                if (id == this.overscrollGlowId)
                {
                    if (this.overscrollGlow == null)
                    {
                        this.overscrollGlow = base.GetDrawable(id, theme);
                        this.overscrollGlow.SetColorFilter(this.color, PorterDuff.Mode.SrcIn);
                    }
                    return this.overscrollGlow;
                }
                return base.GetDrawable(id, theme);
            }

            /// <summary>
            /// Overload without a theme that follows the same rule, so callers get the same tinted
            /// instances whichever overload they use.
            /// </summary>
            public override Drawable GetDrawable(int id)
            {
                if (id == this.overscrollEdgeId)
                {
                    if (this.overscrollEdge == null)
                    {
                        this.overscrollEdge = base.GetDrawable(id);
                        this.overscrollEdge.SetColorFilter(this.color, PorterDuff.Mode.SrcIn);
                    }
                    return this.overscrollEdge;
                }
                if (id == this.overscrollGlowId)
                {
                    if (this.overscrollGlow == null)
                    {
                        this.overscrollGlow = base.GetDrawable(id);
                        this.overscrollGlow.SetColorFilter(this.color, PorterDuff.Mode.SrcIn);
                    }
                    return this.overscrollGlow;
                }
                return base.GetDrawable(id);
            }

            protected override void Dispose(bool disposing)
            {
                if (disposing)
                {
                    if (this.overscrollGlow != null)
                    {
                        this.overscrollGlow.Dispose();
                        this.overscrollGlow = null;
                    }
                    if (this.overscrollEdge != null)
                    {
                        this.overscrollEdge.Dispose();
                        this.overscrollEdge = null;
                    }
                }
                base.Dispose(disposing);
            }
        }

        private GestureDetectorCompat detector;
        /// <summary>
        /// Starts true; the overscroll mode is first changed only when Bounces is set to a
        /// different value.
        /// </summary>
        private bool bounces = true;
        /// <summary>
        /// Set on entry to RequestChildFocus and cleared by ScrollBy, so it records whether the
        /// base focus handling scrolled during the call.
        /// </summary>
        private bool requestedChildFocus;

        public MBHorizontalScrollView() : this((Color)Colors.Theme)
        {
        }

        /// <summary>
        /// The base view is built on a new wrapper around the application context, so Context is
        /// that wrapper here. AssignEdgeEffect has to run after base construction because it writes
        /// fields of this instance.
        /// </summary>
        public MBHorizontalScrollView(Color color) : base(new MBScrollViewContext(global::Android.App.Application.Context, color))
        {
            var context = this.Context as MBScrollViewContext;
            if (context != null)
            {
                context.AssignEdgeEffect(this);
            }
            // This view is its own gesture listener; only the single-tap callback does anything.
            this.detector = new GestureDetectorCompat(this.Context, this);
        }

        public MBHorizontalScrollView(IntPtr ptr, Android.Runtime.JniHandleOwnership ownership) : base(ptr, ownership)
        {
        }
        
        public bool Bounces
        {
            get { return this.bounces; }
            set
            {
                if (this.bounces != value)
                {
                    this.bounces = value;
                    // True maps to OverScrollMode.Always and false to OverScrollMode.Never, which
                    // turns the edge glow on or off.
                    this.OverScrollMode = value ? OverScrollMode.Always : OverScrollMode.Never;
                }
            }
        }

        public bool IsScrollBarVisible
        {
            get { return this.HorizontalScrollBarEnabled; }
            set { this.HorizontalScrollBarEnabled = value; }
        }

        public override void ScrollBy(int x, int y)
        {
            this.requestedChildFocus = false;
            base.ScrollBy(x, y);
        }

        #region RequestChildFocus
        /// <summary>
        /// If the base call did not scroll through ScrollBy, the flag is still set and a layout
        /// pass is forced with the current bounds so the child is placed again. If the base did
        /// scroll, the extra layout is skipped.
        /// </summary>
        public override void RequestChildFocus(Android.Views.View child, Android.Views.View focused)
        {
            this.requestedChildFocus = true;
            base.RequestChildFocus(child, focused);
            if (this.requestedChildFocus)
            {
                this.requestedChildFocus = false;
                this.OnLayout(false, this.Left, this.Top, this.Right, this.Bottom);
            }
        }
        #endregion

        #region OnTouchEvent
        public override bool OnTouchEvent(MotionEvent e)
        {
            if (this.detector != null)
            {
                // The detector sees every event first and its result is ignored, so the base
                // scroll handling always gets the event as well.
                this.detector.OnTouchEvent(e);
            }
            return base.OnTouchEvent(e);
        }
        #endregion

        #region IDisposable

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Disposing the wrapper context also disposes the substitute Resources it holds,
                // along with the cached tinted drawables.
                var context = this.Context as MBScrollViewContext;
                if (context != null)
                {
                    context.Dispose();
                }

                if (this.detector != null)
                {
                    this.detector.Dispose();
                    this.detector = null;
                }
            }
            base.Dispose(disposing);
        }
        #endregion

        #region OnMeasure / OnLayout
        /// <summary>
        /// Only the first child counts. It is measured with this view's own specs, and the view
        /// then takes the sizes those specs carry; with no child the view measures 0 by 0.
        /// </summary>
        protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
            if (this.ChildCount > 0)
            {
                var child = this.GetChildAt(0);
                child.Measure(widthMeasureSpec, heightMeasureSpec);
                
                var width   = widthMeasureSpec.GetActualSize();
                var height  = heightMeasureSpec.GetActualSize();
                this.SetMeasuredDimension(width, height);
            }
            else
            {
                this.SetMeasuredDimension(0, 0);
            }
        }

        protected override void OnLayout(bool changed, int left, int top, int right, int bottom)
        {
            if (this.ChildCount > 0)
            {
                var child = this.GetChildAt(0);
                // The child is placed at the origin with this view's size before the base layout
                // runs; for bounds left 10 and right 310 the child gets width 300.
                child.Layout(0, 0, right - left, bottom - top);                
            }
            base.OnLayout(changed, left, top, right, bottom);
        }
        #endregion

        #region OnGestureListener        
        bool GestureDetector.IOnGestureListener.OnSingleTapUp(MotionEvent e)
        {            
            // OnTouchEvent discards the detector's return value, so returning true here does not
            // stop the base view from scrolling.
            this.HideKeyboard();
            return true;
        }

        bool GestureDetector.IOnGestureListener.OnDown(MotionEvent e)
        {               
            // Returning false from OnDown leaves the touch to the base handling.
            return false;
        }

        bool GestureDetector.IOnGestureListener.OnFling(MotionEvent e1, MotionEvent e2, float velocityX, float velocityY)
        {
            return false;
        }

        void GestureDetector.IOnGestureListener.OnLongPress(MotionEvent e)
        {
        }
            
        bool GestureDetector.IOnGestureListener.OnScroll(MotionEvent e1, MotionEvent e2, float distanceX, float distanceY)
        {
            return false;
        }

        void GestureDetector.IOnGestureListener.OnShowPress(MotionEvent e)
        {                   
        }
        #endregion        
    }

    /// <summary>
    /// Control wrapper that owns an MBHorizontalScrollView and raises property-change notifications
    /// for the settings it exposes.
    /// </summary>
    internal class HorizontalScrollView : Control<MBHorizontalScrollView>
    {
        public HorizontalScrollView() : base(new MBHorizontalScrollView())
        {
        }

		/// <summary>
		/// The MBColor is converted to an Android Color for the view constructor.
		/// </summary>
		public HorizontalScrollView(MBColor color) : base(new MBHorizontalScrollView((Android.Graphics.Color)color))
        {
        }

        public bool IsBounceEnabled
        {
            get { return this.View.Bounces; }
            set
            {
                if (this.View.Bounces != value)
                {
                    this.View.Bounces = value;
                    this.OnPropertyChanged("Bounces");
                }
            }
        }

        public bool IsScrollBarVisible
        {
            get { return this.View.IsScrollBarVisible; }
            set
            {
                if (this.View.IsScrollBarVisible != value)
                {
                    this.View.IsScrollBarVisible = value;
                    this.OnPropertyChanged("IsScrollBarVisible");
                }
            }
        }

        protected override void OnControlViewAdded(Control control)
        {
            base.OnControlViewAdded(control);
            // A newly added control is given this view's frame, so it starts out the same size as
            // the scroll view.
            control.UIView.SetFrame(this.View.GetRelativeFrame());
        }
    }
}

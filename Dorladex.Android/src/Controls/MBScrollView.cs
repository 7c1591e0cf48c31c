/*
 * A ScrollView whose overscroll glow is tinted with one color and that hides the keyboard on a
 * single tap. The constructor wraps the application context in MBScrollViewContext. When
 * DeviceInfo.IsLevelLollipop is true, that context uses reflection to put colored EdgeEffect
 * objects into the platform ScrollView's top and bottom glow fields. Otherwise it supplies an
 * MBScrollViewResources that tints the platform's overscroll_edge and overscroll_glow drawables.
 * Touches pass through a gesture detector that only acts on a single tap. Measure and layout give
 * the single child the scroll view's own specs and size, and Dispose releases the context, its
 * resources and the detector.
 */
namespace Dorladex.Controls
{
    using System;
    using Android.Content;
    using Android.Content.Res;
    using Android.Graphics;
    using Android.Graphics.Drawables;
    using Android.Runtime;
    using Android.Support.V4.View;
    using Android.Views;
    using Android.Widget;
    using JavaObject = Java.Lang.Object;
    using JavaClass = Java.Lang.Class;
    using JavaReflectField = Java.Lang.Reflect.Field;
    using JavaReflectAccessibleObject = Java.Lang.Reflect.AccessibleObject;


    internal partial class MBScrollView : Android.Widget.ScrollView, GestureDetector.IOnGestureListener
    {
        /// <summary>
        /// Created only by the color constructor. The JNI handle constructor leaves it null, which
        /// is why OnTouchEvent and Dispose check for null.
        /// </summary>
        private GestureDetectorCompat detector;
        private Boolean bounces;
        /// <summary>
        /// Set just before base.RequestChildFocus and cleared by ScrollBy. It tells
        /// RequestChildFocus whether the base call scrolled.
        /// </summary>
        private Boolean requestedChildFocus;


        /// <summary>
        /// Uses Colors.Theme as the glow color.
        /// </summary>
        public MBScrollView() : this(Colors.Theme)
        {
        }
        /// <summary>
        /// The wrapping context is passed to the base constructor, so Context is the tinting
        /// wrapper from the start.
        /// </summary>
        public MBScrollView(Color color) : base(new MBScrollViewContext(Android.App.Application.Context, color))
        {
            // Runs after the base constructor because the glow fields it replaces belong to the
            // constructed ScrollView instance.
            if(Context is MBScrollViewContext context)
                context.AssignEdgeEffect(this);
            detector = new GestureDetectorCompat(Context, this);
        }
        public MBScrollView
        (
            IntPtr ptr,
            JniHandleOwnership ownership
        ) : base(ptr, ownership) { }



        #region Public
        public Boolean Bounces
        {
            get => this.bounces;
            set
            {
                // OverScrollMode is compared too, so setting Bounces to its current value still
                // restores the matching mode if something else changed it.
                if(bounces != value || OverScrollMode != (value ? OverScrollMode.Always : OverScrollMode.Never))
                {
                    bounces = value;
                    OverScrollMode = value ? OverScrollMode.Always : OverScrollMode.Never;
                }
            }
        }
        public override void ScrollBy(Int32 x, Int32 y)
        {
            // Clearing the flag here lets RequestChildFocus see that the base call scrolled
            // through this override.
            this.requestedChildFocus = false;
            base.ScrollBy(x, y);
        }
        public override void RequestChildFocus(Android.Views.View child, Android.Views.View focused)
        {
            this.requestedChildFocus = true;
            base.RequestChildFocus(child, focused);
            // If base.RequestChildFocus did not go through ScrollBy, the flag is still true and an
            // extra base layout pass runs with the view's current bounds and changed set to false.
            if(requestedChildFocus)
            {
                requestedChildFocus = false;
                base.OnLayout(false, this.Left, this.Top, this.Right, this.Bottom);
            }
        }
        /// <summary>
        /// The detector sees every event, but its return value is ignored; the base ScrollView
        /// alone decides whether the event is consumed.
        /// </summary>
        public override Boolean OnTouchEvent(MotionEvent? e)
        {
            // Check valid
            if(null != detector)
                detector.OnTouchEvent(e);
            return base.OnTouchEvent(e);
        }
        #endregion


        #region Protected
        protected override void Dispose(Boolean disposing)
        {
            if(disposing)
            {
                // Check context is resource
                if(Context is MBScrollViewContext context)
                    context.Dispose();
                // Dispose gesture detector
                if(null != detector)
                {
                    detector.Dispose();
                    detector = null!;
                }
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// The child is measured with the same specs the scroll view received, so its height is
        /// bounded by them and not left open. The scroll view always takes the spec sizes, whatever
        /// the mode; for example, AtMost 500 gives 500.
        /// </summary>
        protected override void OnMeasure(Int32 widthMeasureSpec, Int32 heightMeasureSpec)
        {
            // Check child view exists
            if(ChildCount > 0)
            {
                this.GetChildAt(0).Measure(widthMeasureSpec, heightMeasureSpec);
                SetMeasuredDimension(widthMeasureSpec.GetActualSize(), heightMeasureSpec.GetActualSize());
            }
            else
                SetMeasuredDimension(0, 0);
        }
        protected override void OnLayout(Boolean changed, Int32 left, Int32 top, Int32 right, Int32 bottom)
        {
            // Check child view exists
            if(ChildCount > 0)
                this.GetChildAt(0).Layout(0, 0, right - left, bottom - top);
            base.OnLayout(changed, left, top, right, bottom);
        }
        #endregion


        #region IOnGestureListener
        /// <summary>
        /// A single tap anywhere in the scroll view hides the keyboard. The true result is not
        /// used, because OnTouchEvent ignores the detector's answer.
        /// </summary>
        Boolean GestureDetector.IOnGestureListener.OnSingleTapUp(MotionEvent e)
        {
            this.HideKeyboard();
            return true;
        }
        /// <summary>
        /// Returning false from OnDown leaves gesture handling to the base ScrollView.
        /// </summary>
        Boolean GestureDetector.IOnGestureListener.OnDown(MotionEvent e)
            => false;
        Boolean GestureDetector.IOnGestureListener.OnFling(MotionEvent e1, MotionEvent e2, Single velocityX, Single velocityY)
            => false;
        void GestureDetector.IOnGestureListener.OnLongPress(MotionEvent e) { }
        Boolean GestureDetector.IOnGestureListener.OnScroll(MotionEvent e1, MotionEvent e2, Single distanceX, Single distanceY)
            => false;
        void GestureDetector.IOnGestureListener.OnShowPress(MotionEvent e) { }
        #endregion


        /// <summary>
        /// Context wrapper that carries the glow color. When DeviceInfo.IsLevelLollipop is false,
        /// it also replaces Resources so that overscroll drawables come out tinted.
        /// </summary>
        private class MBScrollViewContext : ContextWrapper
        {
            private MBColor color;
            /// <summary>
            /// Stays null when DeviceInfo.IsLevelLollipop is true, so Resources falls back to the
            /// wrapped context's resources.
            /// </summary>
            private MBScrollViewResources? resources;


            public MBScrollViewContext(Context context, MBColor color) : base(context)
            {
                this.color = color;
                // Apply resources
                if(!DeviceInfo.IsLevelLollipop)
                    this.resources = new MBScrollViewResources(context.Resources, color);
            }
            public MBScrollViewContext
            (
                IntPtr ptr,
                JniHandleOwnership ownership
            ) : base(ptr, ownership) { }


            public override Resources? Resources
                => this.resources ?? base.Resources;
            /// <summary>
            /// Looks up the private mEdgeGlowTop and mEdgeGlowBottom fields on
            /// android.widget.ScrollView, makes them accessible and sets each to a new EdgeEffect
            /// colored with the stored color. Any exception is swallowed and the stock glow stays.
            /// Because both fields share one try block, a failure on the top field also skips the
            /// bottom field.
            /// </summary>
            public void AssignEdgeEffect(MBScrollView scroll)
            {
                // Only needed for lollipop stock resources
                if(DeviceInfo.IsLevelLollipop)
                {
                    try
                    {
                        // Get class
                        JavaClass scrollClass = JavaClass.ForName("android.widget.ScrollView")!;
                        if(null != scrollClass)
                        {
                            // Get top field
                            JavaReflectField topField = scrollClass.GetDeclaredField("mEdgeGlowTop")!;
                            if(null != topField)
                            {
                                // Create edge effect
                                var edgeEffect = new EdgeEffect(BaseContext);
                                edgeEffect.SetColor(color);
                                // Assign
                                ((JavaReflectAccessibleObject)topField).Accessible = true;
                                topField.Set(scroll, edgeEffect);
                            }
                            // Get bottom field
                            JavaReflectField bottomField = scrollClass.GetDeclaredField("mEdgeGlowBottom");
                            if(null != bottomField)
                            {
                                // Create edge effect
                                var edgeEffect = new EdgeEffect(BaseContext);
                                edgeEffect.SetColor(color);
                                // Assign
                                ((JavaReflectAccessibleObject)bottomField).Accessible = true;
                                bottomField.Set(scroll, edgeEffect);
                            }
                        }
                    }
                    catch
                    {
                    }
                }
            }
            protected override void Dispose(Boolean disposing)
            {
                // Disposes the replacement Resources only when this context created it.
                if(disposing)
                {
                    // Check resources
                    if(null != this.resources)
                    {
                        this.resources.Dispose();
                        this.resources = null!;
                    }
                }
                base.Dispose(disposing);
            }
        }

        private partial class MBScrollViewResources : Android.Content.Res.Resources
        {
            /// <summary>
            /// The tint applied to the two overscroll drawables.
            /// </summary>
            private MBColor color;
            private Int32 overscrollEdgeId;
            private Int32 overscrollGlowId;
            /// <summary>
            /// Tinted drawables are cached on first request, so every later lookup of the same id
            /// returns the same instance.
            /// </summary>
            private Drawable? overscrollEdge;
            private Drawable? overscrollGlow;


            /// <summary>
            /// The id of one of the platform's own drawables, by name.
            /// </summary>
            private int GetPlatformDrawableId(string name)
            {
                // GetIdentifier returns 0 when no drawable with this name exists in the android
                // package.
                return GetIdentifier(name, "drawable", "android");
            }

            /// <summary>
            /// The base is built from the original assets, display metrics and configuration, so
            /// all other resource lookups behave as before.
            /// </summary>
            public MBScrollViewResources(Android.Content.Res.Resources resources, MBColor color) : base(resources.Assets, resources.DisplayMetrics, resources.Configuration)
            {
                this.color = color;
                // Both ids are resolved once here and compared on every GetDrawable call.
                this.overscrollEdgeId = GetPlatformDrawableId("overscroll_edge");
                this.overscrollGlowId = GetPlatformDrawableId("overscroll_glow");
            }
            public MBScrollViewResources
            (
                IntPtr ptr,
                JniHandleOwnership ownership
            ) : base(ptr, ownership) { }


            /// <summary>
            /// For the two overscroll ids, the first call loads the drawable, tints it with SrcIn
            /// (the color, kept within the drawable's own alpha) and caches it. Later calls return
            /// the cached object whatever theme is passed. All other ids go straight to the base.
            /// </summary>
            public override Drawable? GetDrawable(Int32 id, Android.Content.Res.Resources.Theme? theme)
            {
                if(id == overscrollEdgeId)
                {
                    if(null == overscrollEdge)
                    {
                        overscrollEdge = base.GetDrawable(id, theme);
                        overscrollEdge.SetColorFilter(color, PorterDuff.Mode.SrcIn);
                    }
                    return overscrollEdge;
                }
                else if(id == overscrollGlowId)
                {
                    if(null == overscrollGlow)
                    {
                        overscrollGlow = base.GetDrawable(id, theme);
                        overscrollGlow.SetColorFilter(color, PorterDuff.Mode.SrcIn);
                    }
                    return overscrollGlow;
                }
                else
                    return base.GetDrawable(id, theme);
            }
            /// <summary>
            /// Works like the theme overload and shares its cache fields, so whichever overload
            /// runs first creates the tinted instance.
            /// </summary>
            public override Drawable? GetDrawable(Int32 id)
            {
                if(id == overscrollEdgeId)
                {
                    if(null == overscrollEdge)
                    {
                        overscrollEdge = base.GetDrawable(id);
                        overscrollEdge.SetColorFilter(color, PorterDuff.Mode.SrcIn);
                    }
                    return overscrollEdge;
                }
                else if(id == overscrollGlowId)
                {
                    if(null == overscrollGlow)
                    {
                        overscrollGlow = base.GetDrawable(id);
                        overscrollGlow.SetColorFilter(color, PorterDuff.Mode.SrcIn);
                    }
                    return overscrollGlow;
                }
                else
                    return base.GetDrawable(id);
            }
            protected override void Dispose(Boolean disposing)
            {
                // Check resource stuff
                if(disposing)
                {
                    // Releases the cached tinted drawables; fields are nulled so a repeated
                    // dispose skips them.
                    if(null != this.overscrollGlow)
                    {
                        this.overscrollGlow.Dispose();
                        this.overscrollGlow = null!;
                    }
                    if(null != this.overscrollEdge)
                    {
                        this.overscrollEdge.Dispose();
                        this.overscrollEdge = null!;
                    }
                }
                // Call base
                base.Dispose(disposing);
            }
        }
    }
}

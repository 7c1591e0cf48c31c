/*
 * Provides a scroll view whose single child is panned and pinch-zoomed through a transform matrix
 * instead of native scrolling, with overscroll glow tinted in a chosen color. Each touch goes to a
 * scale detector and a gesture detector. Scroll gestures translate the matrix, pinches scale it
 * between 1x and 5x, and OnDraw clamps the translation so the child's edges never come inside the
 * view before drawing the child through the matrix. A wrapping context supplies the tint: on
 * Lollipop and later it swaps the ScrollView's edge effects by reflection, and on older levels it
 * supplies resources that return tinted overscroll drawables.
 */
using System;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Java.Lang;
using Java.Lang.Reflect;
using GestureDetector = Android.Views.GestureDetector;
using IOnGestureListener = Android.Views.GestureDetector.IOnGestureListener;
using View = Android.Views.View;

namespace Dorladex.Controls
{
    internal partial class MBZoomableScrollView : Android.Widget.ScrollView, IOnGestureListener, ScaleGestureDetector.IOnScaleGestureListener
    {
        private GestureDetector detector;
        private bool bounces;
        /// <summary>
        /// Set during RequestChildFocus and cleared by ScrollBy, so it shows whether the base focus
        /// handling scrolled.
        /// </summary>
        private bool requestedChildFocus;
        private ScaleGestureDetector scaleDetector;
        /// <summary>
        /// Holds the child's pan and zoom; a new Matrix is the identity, meaning scale 1 and no
        /// offset.
        /// </summary>
        private Matrix viewMatrix;

        public MBZoomableScrollView()
            : this(Colors.Theme)
        {
        }

        public MBZoomableScrollView(Color color)
            : base(new MBZoomableScrollViewContext(Application.Context, color))
        {
            // Context is the wrapper built in the base call, so the edge effects can be replaced
            // once the view exists.
            var wrappedContext = Context as MBZoomableScrollViewContext;

            if (wrappedContext != null)
            {
                wrappedContext.AssignEdgeEffect(this);
            }

            // Both detectors report back to this view through the listener interfaces it
            // implements.
            scaleDetector = new ScaleGestureDetector(wrappedContext, this);
            detector = new GestureDetector(wrappedContext, this);

            // FillViewport stretches a child that is shorter than the viewport to the viewport's
            // height.
            FillViewport = true;
            viewMatrix = new Matrix();
        }

        /// <summary>
        /// Used when the runtime wraps an existing Java object; the detectors stay null here, so
        /// OnTouchEvent passes events straight to the base.
        /// </summary>
        public MBZoomableScrollView(IntPtr ptr, JniHandleOwnership ownership)
            : base(ptr, ownership)
        {
        }

        public bool Bounces
        {
            get { return bounces; }
            set
            {
                // Also compares the current overscroll mode, so the mode is applied even when the
                // stored flag already equals the value.
                if (bounces != value || OverScrollMode != (value ? OverScrollMode.Always : OverScrollMode.Never))
                {
                    bounces = value;
                    OverScrollMode = value ? OverScrollMode.Always : OverScrollMode.Never;
                }
            }
        }

        public override void ScrollBy(int x, int y)
        {
            requestedChildFocus = false;
            base.ScrollBy(x, y);
        }

        public override void RequestChildFocus(Android.Views.View child, Android.Views.View focused)
        {
            requestedChildFocus = true;
            base.RequestChildFocus(child, focused);

            // Still set means ScrollBy did not run during the base call, so the child is laid out
            // again at the current bounds.
            if (requestedChildFocus)
            {
                requestedChildFocus = false;
                OnLayout(false, Left, Top, Right, Bottom);
            }
        }

        public override bool OnTouchEvent(MotionEvent e)
        {
            bool returnValue = false;

            if (scaleDetector != null)
            {
                returnValue = scaleDetector.OnTouchEvent(e);
            }

            if (detector != null)
            {
                // The gesture detector is called first in this expression, so it sees every event
                // even when the scale detector has consumed it.
                returnValue = detector.OnTouchEvent(e) || returnValue;
            }

            // Native scrolling runs only for events that neither detector consumed; since OnScroll
            // returns true, drags move the matrix instead.
            return returnValue || base.OnTouchEvent(e);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                var wrappedContext = Context as MBZoomableScrollViewContext;

                if (wrappedContext != null)
                {
                    wrappedContext.Dispose();
                }

                if (detector != null)
                {
                    detector.Dispose();
                    detector = null;
                }

                if (scaleDetector != null)
                {
                    scaleDetector.Dispose();
                    scaleDetector = null;
                }
            }

            base.Dispose(disposing);
        }

        protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
            if (ChildCount > 0)
            {
                var child = GetChildAt(0);
                child.Measure(widthMeasureSpec, heightMeasureSpec);
                // The layout height follows the child's measured height, while this view's own
                // measured size comes from the specs.
                LayoutParameters.Height = child.MeasuredHeight;
                SetMeasuredDimension(widthMeasureSpec.GetActualSize(), heightMeasureSpec.GetActualSize());
            }
            else
            {
                SetMeasuredDimension(0, 0);
            }
        }

        protected override void OnDraw(Canvas canvas)
        {
            if (ChildCount > 0)
            {
                var child = GetChildAt(0);
                // In Android's 3x3 matrix values, indexes 0 and 4 are the x and y scale, and 2 and
                // 5 the x and y translation.
                var values = new float[9];
                viewMatrix.GetValues(values);

                // Translation is kept between (view size - scaled child size) and 0. Example:
                // child width 400, scale 2 and view width 400 give a range of -400 to 0, so a pan
                // to -500 becomes -400 and a pan to 30 becomes 0.
                if (values[2] > 0)
                {
                    values[2] = 0f;
                }
                else if (values[2] < (-child.Width * values[0]) + Width)
                {
                    values[2] = (-child.Width * values[0]) + Width;
                }

                if (values[5] > 0)
                {
                    values[5] = 0f;
                }
                else if (values[5] < (-child.Height * values[4]) + Height)
                {
                    values[5] = (-child.Height * values[4]) + Height;
                }

                // The clamped values are written back, so the next gesture starts from the limit.
                viewMatrix.SetValues(values);
                canvas.Concat(viewMatrix);
                child.Draw(canvas);
            }

            // The base draws after the child, on a canvas that still carries the matrix.
            base.OnDraw(canvas);
        }

        protected override void OnLayout(bool changed, int left, int top, int right, int bottom)
        {
            if (ChildCount > 0)
            {
                // The child is always laid out at this view's size; its apparent size comes from
                // the matrix.
                GetChildAt(0).Layout(0, 0, right - left, bottom - top);
            }

            base.OnLayout(changed, left, top, right, bottom);
        }

        bool IOnGestureListener.OnSingleTapUp(MotionEvent e)
        {
            // A single tap hides the soft keyboard and consumes the event.
            this.HideKeyboard();
            return true;
        }

        bool IOnGestureListener.OnDown(MotionEvent e)
        {
            return false;
        }

        bool IOnGestureListener.OnFling(MotionEvent e1, MotionEvent e2, float velocityX, float velocityY)
        {
            return false;
        }

        void IOnGestureListener.OnLongPress(MotionEvent e)
        {
        }

        bool IOnGestureListener.OnScroll(MotionEvent e1, MotionEvent e2, float distanceX, float distanceY)
        {
            if (ChildCount > 0)
            {
                // The distances are the previous position minus the current one, so negating them
                // moves the child with the finger.
                viewMatrix.PostTranslate(-distanceX, -distanceY);
                this.SetNeedsDisplay();
            }

            return true;
        }

        void IOnGestureListener.OnShowPress(MotionEvent e)
        {
        }

        bool ScaleGestureDetector.IOnScaleGestureListener.OnScale(ScaleGestureDetector detector)
        {
            if (ChildCount > 0)
            {
                var values = new float[9];
                viewMatrix.GetValues(values);

                // Scale is kept between 1 and 5 by scaling only as far as the limit. Example: at
                // scale 2, a factor of 0.4 would give 0.8, so it scales by 1/2 to reach 1; at
                // scale 4, a factor of 1.5 would give 6, so it scales by 5/4 to reach 5.
                if (values[0] * detector.ScaleFactor <= 1f)
                {
                    viewMatrix.PostScale(1f / values[0], 1f / values[0], detector.FocusX, detector.FocusY);
                }
                else if (values[0] * detector.ScaleFactor >= 5f)
                {
                    viewMatrix.PostScale(5f / values[0], 5f / values[0], detector.FocusX, detector.FocusY);
                }
                else
                {
                    viewMatrix.PostScale(detector.ScaleFactor, detector.ScaleFactor, detector.FocusX, detector.FocusY);
                }
            }

            this.SetNeedsDisplay();
            return true;
        }

        bool ScaleGestureDetector.IOnScaleGestureListener.OnScaleBegin(ScaleGestureDetector detector)
        {
            // Accepting the start lets the detector deliver the gesture to OnScale.
            return true;
        }

        void ScaleGestureDetector.IOnScaleGestureListener.OnScaleEnd(ScaleGestureDetector detector)
        {
        }

        /// <summary>
        /// Context the scroll view is built on; it carries the tint color and, before Lollipop, the
        /// replacement resources.
        /// </summary>
        private class MBZoomableScrollViewContext : ContextWrapper
        {
            private MBColor color;
            private MBZoomableScrollViewResources resources;

            public MBZoomableScrollViewContext(Context context, MBColor color)
                : base(context)
            {
                this.color = color;

                // Only levels before Lollipop get custom resources; later levels are tinted
                // through EdgeEffect in AssignEdgeEffect.
                if (!DeviceInfo.IsLevelLollipop)
                {
                    resources = new MBZoomableScrollViewResources(context.Resources, color);
                }
            }

            public MBZoomableScrollViewContext(IntPtr ptr, JniHandleOwnership ownership)
                : base(ptr, ownership)
            {
            }

            public override Android.Content.Res.Resources Resources
            {
                // Falls back to the wrapped context's resources when no custom resources were
                // created.
                get { return resources ?? base.Resources; }
            }

            public void AssignEdgeEffect(MBZoomableScrollView scroll)
            {
                if (DeviceInfo.IsLevelLollipop)
                {
                    // Any failure during the reflection, such as a missing field, is swallowed and
                    // the default glow stays.
                    try
                    {
                        // Replaces ScrollView's private top and bottom edge-effect fields on this
                        // instance with EdgeEffect objects colored by SetColor.
                        var classScrollView = Class.ForName("android.widget.ScrollView");

                        if (classScrollView != null)
                        {
                            var mEdgeGlowTopField = classScrollView.GetDeclaredField("mEdgeGlowTop");

                            if (mEdgeGlowTopField != null)
                            {
                                var edgeEffectTop = new Android.Widget.EdgeEffect(BaseContext);
                                edgeEffectTop.SetColor(color);
                                mEdgeGlowTopField.Accessible = true;
                                mEdgeGlowTopField.Set(scroll, edgeEffectTop);
                            }

                            var mEdgeGlowBottomField = classScrollView.GetDeclaredField("mEdgeGlowBottom");

                            if (mEdgeGlowBottomField != null)
                            {
                                var edgeEffectBottom = new Android.Widget.EdgeEffect(BaseContext);
                                edgeEffectBottom.SetColor(color);
                                mEdgeGlowBottomField.Accessible = true;
                                mEdgeGlowBottomField.Set(scroll, edgeEffectBottom);
                            }
                        }
                    }
                    catch
                    {
                    }
                }
            }

            protected override void Dispose(bool disposing)
            {
                if (disposing && resources != null)
                {
                    resources.Dispose();
                    resources = null;
                }

                base.Dispose(disposing);
            }
        }

        private partial class MBZoomableScrollViewResources : Android.Content.Res.Resources
        {
            private MBColor color;
            private int overscrollEdgeId;
            private int overscrollGlowId;

            private Drawable overscrollEdge;
            private Drawable overscrollGlow;

            /// <summary>
            /// The id of one of the platform's own drawables, by name.
            /// </summary>
            private int GetPlatformDrawableId(string name)
            {
                // GetIdentifier returns 0 when no drawable by that name exists.
                return GetIdentifier(name, "drawable", "android");
            }

            public MBZoomableScrollViewResources(Android.Content.Res.Resources resources, MBColor color)
                : base(resources.Assets, resources.DisplayMetrics, resources.Configuration)
            {
                this.color = color;
                overscrollEdgeId = GetPlatformDrawableId("overscroll_edge");
                overscrollGlowId = GetPlatformDrawableId("overscroll_glow");
            }

            public MBZoomableScrollViewResources(IntPtr ptr, JniHandleOwnership ownership)
                : base(ptr, ownership)
            {
            }

            public override Drawable GetDrawable(int id, Theme theme)
            {
                // Both overloads tint each overscroll drawable once with SrcIn, which keeps the
                // drawable's alpha and replaces its color, then return the same cached instance on
                // every later request.
                if (id == overscrollEdgeId)
                {
                    if (overscrollEdge == null)
                    {
                        overscrollEdge = base.GetDrawable(id, theme);
                        overscrollEdge.SetColorFilter(color, PorterDuff.Mode.SrcIn);
                    }

                    return overscrollEdge;
                }

                if (id == overscrollGlowId)
                {
                    if (overscrollGlow == null)
                    {
                        overscrollGlow = base.GetDrawable(id, theme);
                        overscrollGlow.SetColorFilter(color, PorterDuff.Mode.SrcIn);
                    }

                    return overscrollGlow;
                }

                // Every other id is loaded without change.
                return base.GetDrawable(id, theme);
            }

            public override Drawable GetDrawable(int id)
            {
                if (id == overscrollEdgeId)
                {
                    if (overscrollEdge == null)
                    {
                        overscrollEdge = base.GetDrawable(id);
                        overscrollEdge.SetColorFilter(color, PorterDuff.Mode.SrcIn);
                    }

                    return overscrollEdge;
                }

                if (id == overscrollGlowId)
                {
                    if (overscrollGlow == null)
                    {
                        overscrollGlow = base.GetDrawable(id);
                        overscrollGlow.SetColorFilter(color, PorterDuff.Mode.SrcIn);
                    }

                    return overscrollGlow;
                }

                return base.GetDrawable(id);
            }

            protected override void Dispose(bool disposing)
            {
                // Only the two cached tinted drawables are owned and disposed here.
                if (disposing)
                {
                    if (overscrollGlow != null)
                    {
                        overscrollGlow.Dispose();
                        overscrollGlow = null;
                    }

                    if (overscrollEdge != null)
                    {
                        overscrollEdge.Dispose();
                        overscrollEdge = null;
                    }
                }

                base.Dispose(disposing);
            }
        }
    }
}

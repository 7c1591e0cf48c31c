/*
 * Wraps an Android ViewGroup so subclasses work with the app's own geometry, canvas and touch
 * types. Sealed overrides of the Android measure, layout, draw, size and touch callbacks convert
 * their arguments and call virtual hooks, which subclasses override instead. It also orders MBView
 * children by ZPosition and keeps a per-parent count of children with a nonzero position, so
 * reordering is skipped when none has one. Window insets are tracked so that, on KitKat, measured
 * height is reduced by the amount the current inset exceeds the smallest seen. Actions posted
 * through Post are recorded so disposing cancels those not yet run, and Capture renders the view
 * into a bitmap, optionally blacking out sensitive subviews.
 */
using System;

using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using Java.Lang;
using Dorladex;

namespace Dorladex.Controls
{
	internal class MBView
		: ViewGroup, ViewGroup.IOnHierarchyChangeListener
	{
		#region Constructors / Destructors

		/// <summary>
		/// Starts insets at int.MaxValue as the "none seen yet" value, so the first reported inset
		/// total becomes the minimum; the view also listens to its own child changes for
		/// z-ordering.
		/// </summary>
		public MBView() : base(Application.Context)
		{
			SetOnHierarchyChangeListener(this);

			this.FocusableInTouchMode = true;

			insets = int.MaxValue;
		}

		public MBView(IntPtr ptr, JniHandleOwnership ownership)
			:
			base (ptr, ownership)
		{
		}

		#endregion

		#region Events

		public event EventHandler AttachedToWindow;

		public event EventHandler VisibilityChanged;

		#endregion

		#region Actions

		#endregion

		#region Fields / Constants

		private MBColor backgroundColor;

		private bool clipsToBounds = true;

		private bool isDisposed;
		private bool isDisposing;

		/// <summary>
		/// Smallest top-plus-bottom inset total reported so far, and how far the latest total
		/// exceeds it.
		/// </summary>
		private int insets;
		private int insetsDiff;

		private MBPath mask;

		private bool isSensitive;

		private MBViewInteractions interactions;
		private bool isPressed;

		private static TypedArray scrollStyleAttributes;

		/// <summary>
		/// zcount counts children whose zposition is nonzero; OrderViews does no work while it is
		/// zero.
		/// </summary>
		private int zposition;
		private int zcount;

		/// <summary>
		/// Set while OrderViews detaches and reattaches children, so a nested call returns at once.
		/// </summary>
		private bool ordering;

		/// <summary>
		/// Posted runnables that have not run yet, kept so Dispose can cancel them; the list is
		/// created on the first post.
		/// </summary>
		private List<MBViewRunnable> runnables;

		#endregion

		#region Properties

		public virtual MBColor BackgroundColor
		{
			get
			{
				return backgroundColor;
			}
			set
			{
				if (!MBColor.Equals(backgroundColor, value))
				{
					backgroundColor = value;
					
					SetNeedsDisplay();
				}
			}
		}

		public bool IsSensitive
		{
			get
			{
				return isSensitive;
			}
			set
			{
				isSensitive = value;
			}
		}

		public bool IsAttachedToWindow
		{
			get
			{
				return WindowToken != null;
			}
		}

		public bool HasParent
		{
			get
			{
				return Parent != null;
			}
		}

		public bool IsDisposed
		{
			get
			{
				return isDisposed;
			}
		}

		/// <summary>
		/// Zoom scales both axes equally and reads back ScaleX only, so the change check ignores
		/// ScaleY.
		/// </summary>
		public float Zoom
		{
			get
			{
				return ScaleX;
			}
			set
			{
				if (ScaleX != value)
				{
					ScaleX = value;
					ScaleY = value;
				}
			}
		}

		public float Opacity
		{
			get
			{
				return Alpha;
			}
			set
			{
				Alpha = value;
			}
		}

		#endregion

		#region Methods

		/// <summary>
		/// Position in the parent's coordinates.
		/// </summary>
		public MBRectangleF GetFrame()
		{
			return new MBRectangleF
			(
				Left,
				Top,
				Width,
				Height
			);
		}

		/// <summary>
		/// Origin is the scroll offset, so this is the visible area in the view's own content
		/// coordinates, which drawing code uses as the area to fill.
		/// </summary>
		public MBRectangleF GetRelativeFrame()
		{
			return new MBRectangleF
			(
				ScrollX,
				ScrollY,
				Width,
				Height
			);
		}

		/// <summary>
		/// Adds the Left and Top of each ancestor view up the chain; for example, a view at (10,
		/// 20) inside a parent at (5, 5) inside a root at (0, 0) gives (15, 25). Scroll offsets are
		/// not included.
		/// </summary>
		public MBRectangleF GetAbsoluteFrame()
		{
			var frame = GetFrame();
			var parent = Parent as Android.Views.View;

			while (parent != null)
			{
				frame.X += parent.Left;
				frame.Y += parent.Top;

				parent = parent.Parent as Android.Views.View;
			}

			return frame;
		}

		/// <summary>
		/// Finds the nearest ancestor shared with otherView by listing this view's ancestors, then
		/// walking up from otherView's parent until one is in the list. It then sums the offsets of
		/// this view's ancestors below that one, so the result is in the shared ancestor's
		/// coordinates. If no ancestor is shared, it throws ArgumentException.
		/// </summary>
		public MBRectangleF GetAbsoluteFrameToSharedParent(MBView otherView)
		{
			var frame = GetFrame();
			var parent = Parent as Android.Views.View;
			var otherParent = otherView.Parent as Android.Views.View;

			Android.Views.View sharedParent = null;

			var parents = new List<Android.Views.View>();

			while (parent != null)
			{
				parents.Add(parent);

				parent = parent.Parent as Android.Views.View;
			}

			while (otherParent != null)
			{
				if (parents.Contains(otherParent))
				{
					sharedParent = otherParent;
					break;
				}

				otherParent = otherParent.Parent as Android.Views.View;
			}

			if (sharedParent == null)
			{
				throw new ArgumentException("otherView");
			}

			parent = Parent as Android.Views.View;

			while (parent != null)
			{
				if (parent == sharedParent)
				{
					break;
				}

				frame.X += parent.Left;
				frame.Y += parent.Top;

				parent = parent.Parent as Android.Views.View;
			}

			return frame;
		}

		public void SetFrame(MBRectangleF rect, bool force = false)
		{
			if (force)
			{
				ForceLayout();
			}

			// Fractional parts are truncated, so 10.7 becomes 10.
			var left = (int)rect.X;
			var top = (int)rect.Y;
			var width = (int)rect.Width;
			var height = (int)rect.Height;
	
			// Measure and Layout run only when a listed value differs from the target, so
			// repeating the same frame costs nothing.
			if
			(
				ScrollX != left ||
				ScrollY != top ||
				Left != left ||
				Top != top ||
				MeasuredHeight != height ||
				MeasuredWidth != width ||
				Height != height || 
				Width != width
			)
			{
				Measure(width.WrapExactSize(), height.WrapExactSize());
				Layout(left, top, left + width, top + height);

				// Views with ClipsToBounds off are redrawn after a frame change.
				if (!clipsToBounds)
				{
					SetNeedsDisplay();
				}
			}
		}

		public override void OffsetTopAndBottom(int offset)
		{
			base.OffsetTopAndBottom(offset);

			if (!clipsToBounds)
			{
				SetNeedsDisplay();
			}
		}

		/// <summary>
		/// Runs the OnLayout hook at once; the base call then only flags the view for the next
		/// layout pass.
		/// </summary>
		public sealed override void ForceLayout()
		{
			OnLayout(false);

			base.ForceLayout();
		}

		/// <summary>
		/// Both inset callbacks pass the top-plus-bottom total to ProcessInsets; returning true
		/// here reports the insets as consumed.
		/// </summary>
		protected override bool FitSystemWindows(Rect insets)
		{
			ProcessInsets(insets.Top + insets.Bottom);

			return true;
		}

		public override WindowInsets OnApplyWindowInsets(WindowInsets insets)
		{
			ProcessInsets(insets.SystemWindowInsetTop + insets.SystemWindowInsetBottom);

			return base.OnApplyWindowInsets(insets);
		}

		/// <summary>
		/// Keeps insets at the smallest total seen and insetsDiff at how much the current total
		/// exceeds it. For example, totals of 48 then 96 give insets 48 and insetsDiff 48, and a
		/// later 48 resets insetsDiff to 0.
		/// </summary>
		private void ProcessInsets(int total)
		{
			insets = System.Math.Min(total, insets);

			if (insets != int.MaxValue && insets < total)
			{
				insetsDiff = total - insets;
			}
			if (insets == total)
			{
				insetsDiff = 0;
			}
		}

		public void SetMask(MBPath path)
		{
			mask = path;

			SetNeedsDisplay();
		}

		public bool GetEnabled()
		{
			return Enabled;
		}

		public void SetEnabled(bool enabled)
		{
			Enabled = enabled;
		}

		public bool GetVisibility()
		{
			// Invisible still counts as visible here; only Gone returns false.
			return Visibility != ViewStates.Gone;
		}

		/// <summary>
		/// Returns false if this view or any ancestor is Gone.
		/// </summary>
		public bool GetVisualVisibility()
		{
			var visualCurrent = this as Android.Views.View;

			while (visualCurrent != null)
			{
				if (visualCurrent.Visibility == ViewStates.Gone)
				{
					return false;
				}

				visualCurrent = visualCurrent.Parent as Android.Views.View;
			}

			return true;
		}

		/// <summary>
		/// Maps false to Gone, not Invisible, and calls OnVisibilityChanged only when the state
		/// changes.
		/// </summary>
		public void SetVisibility(bool visible)
		{
			var visibility = visible ? ViewStates.Visible : ViewStates.Gone;

			if (visibility != Visibility)
			{
				Visibility = visibility;

				OnVisibilityChanged();
			}
		}

		public MBSizeF Measure(MBSizeF size, MBMeasureMode modeWidth, MBMeasureMode modeHeight)
		{
			return OnMeasure(size, modeWidth, modeHeight);
		}

		/// <summary>
		/// Both dimensions use AtMost, which treats size as an upper bound.
		/// </summary>
		public MBSizeF Measure(MBSizeF size)
		{
			return OnMeasure(size, MBMeasureMode.AtMost, MBMeasureMode.AtMost);
		}

		public void RemoveFromSuperviewAndDispose()
		{
			RemoveFromSuperview();

			Dispose();
		}

		/// <summary>
		/// Cancels pending posted actions first, so none runs against a disposed view. It then sets
		/// isDisposed before OnDisposed, so subclasses and later callbacks already see the view as
		/// disposed. Because this method is sealed, subclasses clean up in OnDisposed.
		/// </summary>
		protected sealed override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (runnables != null)
				{
					foreach (var runnable in runnables)
					{
						RemoveCallbacks (runnable);
					}

					runnables.Clear();
					runnables = null;
				}

				isDisposed = true;

				OnDisposed();
			}

			base.Dispose(disposing);
		}

		/// <summary>
		/// Touches are refused from the moment this is called, even before Dispose runs.
		/// </summary>
		public void OnDisposing()
		{
			isDisposing = true;
		}

		protected void SetDrawingEnabled(bool enabled)
		{
			SetWillNotDraw(!enabled);
		}

		/// <summary>
		/// OnInvalidate runs before every base invalidation, including those made through
		/// SetNeedsDisplay.
		/// </summary>
		public sealed override void Invalidate()
		{
			OnInvalidate();

			base.Invalidate();
		}

		/// <summary>
		/// Invalidate the view if it is attached to a window.
		/// </summary>
		public void SetNeedsDisplay()
		{
			if (IsAttachedToWindow)
			{
				Invalidate();
			}			
		}

		/// <summary>
		/// Asks for a new layout if the view is attached to a window.
		/// </summary>
		public void SetNeedsLayout()
		{
			ViewExtensions.SetNeedsLayout(this);
		}

		public void SetBackground(MBColor color)
		{
			ViewExtensions.SetBackground(this, color);
		}

		/// <summary>
		/// Invalidate the Android view if possible
		/// </summary>
		/// <param name="quick">quick - if true, then hint that the view should be invalidated immediately. (NOTE: This does nothing under Android.)</param>
		public void SetNeedsDisplay(bool quick)
		{
			if (IsAttachedToWindow)
			{
				Invalidate();
			}
		}

		/// <summary>
		/// Return an image of the view content for the view.
		/// </summary>
		public MBImage Capture(MBSizeF size, bool markSensitiveInformation = false)
		{
			// Size is truncated to whole pixels; ARGB 8888 keeps transparency where nothing is
			// drawn.
			var bitmap = Bitmap.CreateBitmap((int)size.Width, (int)size.Height, Bitmap.Config.Argb8888);

			using (var canvas = new Canvas(bitmap))
			{
				// Only a ColorDrawable background with nonzero alpha pre-fills the whole bitmap
				// before Draw.
				var background = Background as ColorDrawable;

				if (background != null)
				{
					var color = background.Color;

					if (color.A != 0)
					{
						var paint = new Paint();

						paint.AntiAlias = false;
						paint.Color = color;

						canvas.DrawRect(0, 0, size.Width, size.Height, paint);
					}
				}

				Draw(canvas);

				if (markSensitiveInformation)
				{
					MaskSensitiveViewsInCapture(this, canvas);
				}
			}

			// The returned image disposes the bitmap itself.
			return new MBImage(bitmap)
			{
				DisposeBitmap = true
			};
		}

		/// <summary>
		/// Searches the hierarchy depth first. A sensitive MBView is covered with a black rectangle
		/// at its GetAbsoluteFrame and its children are not visited; other view groups are searched
		/// child by child.
		/// </summary>
		private void MaskSensitiveViewsInCapture(Android.Views.View view, Canvas canvas)
		{
			var mbView = (view as MBView);

			if (mbView != null && mbView.isSensitive)
			{
				var frame = mbView.GetAbsoluteFrame();

				var paint = new Paint();

				paint.Color = (Color)Colors.Black;

				canvas.DrawRect((RectF)frame, paint);

				return;
			}

			var viewGroup = view as ViewGroup;

			if (viewGroup != null)
			{
				for (var i = 0; i < viewGroup.ChildCount; i++)
				{
					MaskSensitiveViewsInCapture(viewGroup.GetChildAt(i), canvas);
				}
			}
		}

		protected virtual void OnDisposed()
		{
		}

		protected virtual void OnInvalidate()
		{
		}

		protected virtual void OnVisibilityChanged()
		{
			var handler = VisibilityChanged;

			if (handler != null)
			{
				handler(this, EventArgs.Empty);
			}
		}

		protected sealed override void OnSizeChanged(int w, int h, int oldw, int oldh)
		{
			OnSizeChanged(
				new MBSizeF(oldw, oldh),
				new MBSizeF(w, h));

			base.OnSizeChanged(w, h, oldw, oldh);
		}

		protected virtual void OnSizeChanged(MBSizeF oldSize, MBSizeF newSize)
		{
		}

		protected sealed override void DispatchDraw(Canvas canvas)
		{
			// The mask clips the children drawn by DispatchDraw; the view's own OnDraw content is
			// not inside this clip.
			if (mask != null)
			{
				canvas.ClipPath((Path)mask);
			}

			base.DispatchDraw(canvas);
		}

		protected sealed override void OnDraw(Canvas canvas)
		{
			OnDraw(new MBCanvas(canvas));
		}

		protected virtual void OnDraw(MBCanvas canvas)
		{
		}

		/// <summary>
		/// After disposal, layout passes from Android no longer reach OnLayout(bool).
		/// </summary>
		protected override sealed void OnLayout(bool changed, int l, int t, int r, int b)
		{
			if (!isDisposed)
			{
				OnLayout(changed);
			}
		}

		protected virtual void OnLayout(bool changed)
		{
		}

		/// <summary>
		/// Converts the Android measure specs into a size and modes, shrinks the height by
		/// insetsDiff on KitKat only, and truncates the result to whole pixels for
		/// SetMeasuredDimension.
		/// </summary>
		protected sealed override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
		{
			var size = new MBSizeF(
				widthMeasureSpec.GetActualSize(),
				heightMeasureSpec.GetActualSize());

			var modeWidth = widthMeasureSpec.GetMeasureSpec();
			var modeHeight = heightMeasureSpec.GetMeasureSpec();

			if (Dorladex.DeviceInfo.IsLevelKitKat)
			{
				size.Height -= insetsDiff;
			}

			var outsize = OnMeasure(size, (MBMeasureMode)modeWidth, (MBMeasureMode)modeHeight);

			SetMeasuredDimension((int)outsize.Width, (int)outsize.Height);
		}

		/// <summary>
		/// Default chain: the mode-aware hook ignores the modes and calls OnMeasure(size), which
		/// returns an empty size unless overridden.
		/// </summary>
		protected virtual MBSizeF OnMeasure(MBSizeF size, MBMeasureMode modeWidth, MBMeasureMode modeHeight)
		{
			return OnMeasure(size);
		}

		protected virtual MBSizeF OnMeasure(MBSizeF size)
		{
			return MBSizeF.Empty;
		}

		protected override void OnAttachedToWindow()
		{
			var handler = AttachedToWindow;

			if (handler != null)
			{
				handler(this, EventArgs.Empty);
			}

			base.OnAttachedToWindow();
		}

		/// <summary>
		/// Disabling the view is what makes OnTouchEvent refuse touches.
		/// </summary>
		public void SetIgnoreTouches(bool ignore)
		{
			Enabled = !ignore;
		}

		// Note: OnTouchEvent() must return true if we want to handle events in
		// consecutive calls

		public sealed override bool OnTouchEvent(MotionEvent e)
		{
			// Returning false tells Android the gesture is not handled, so its later events may
			// not arrive.
			if (!Enabled || Parent == null || isDisposed || isDisposing)
			{
				// (Android: May happen after being disposed)

				return false;
			}

			var handled = OnTouchEvent(new MBTouchEvent(e));

			// For views with the Click interaction, press state follows e.IsPressed, and OnClicked
			// fires on an Up event that turns the press off. The event is then always reported as
			// handled, so the whole gesture keeps arriving.
			if (interactions.HasFlag(MBViewInteractions.Click))
			{
				var pressed = e.IsPressed(this);

				if (pressed != isPressed)
				{
					isPressed = pressed;

					if (e.Action == MotionEventActions.Up && !isPressed)
					{
						OnClicked(this, EventArgs.Empty);
					}
				}

				handled = true;
			}

			return handled;
		}

		public sealed override bool OnInterceptTouchEvent(MotionEvent ev)
		{
			return OnInterceptTouchEvent(new MBTouchEvent(ev));
		}

		/// <summary>
		/// Flags accumulate; nothing here removes one.
		/// </summary>
		protected void AddInteractions(MBViewInteractions interactions)
		{
			this.interactions |= interactions;
		}

		protected virtual bool OnTouchEvent(MBTouchEvent e)
		{
			return base.OnTouchEvent(e.MotionEvent);
		}

		protected virtual bool OnInterceptTouchEvent(MBTouchEvent e)
		{
			return base.OnInterceptTouchEvent(e.MotionEvent);
		}

		protected virtual void OnClicked(object sender, EventArgs e)
		{

		}

		public void InitializeScrollbars()
		{
			// Before Lollipop, the framework's View styleable array is read by reflection once and
			// cached in a static field shared by all instances. Any failure returns without
			// turning scrollbars on.
			if (!Dorladex.DeviceInfo.IsLevelLollipop)
			{
				// NOTE: Retrieve the internal View styleable attributes via reflection.
				try
				{
					if (scrollStyleAttributes == null)
					{
						var styleable = Java.Lang.Class.ForName("com.android.internal.R$styleable");
						var defStyle = (int[])styleable.GetField("View").Get(styleable);

						scrollStyleAttributes = Context.ObtainStyledAttributes(defStyle);
					}

					InitializeScrollbars(scrollStyleAttributes);
				}
				catch
				{
					return;
				}
			}
			else 
			{
				InitializeScrollbars((TypedArray)null);
			}

			SetScrollContainer(true);

			ScrollbarFadingEnabled = true;
			VerticalScrollBarEnabled = true;
		}

		/// <summary>
		/// Defaults to unlimited width and no text flow; the longer overloads pass -1 for maxLines
		/// when none is given.
		/// </summary>
		public MBTextSizeF MeasureText(string text, MBFont font)
		{
			return MBText.MeasureText(
				text, 
				font, 
				float.MaxValue,
				MBTextFlow.None);
		}

		public MBTextSizeF MeasureText(string text, MBFont font, float width)
		{
			return MBText.MeasureText(
				text, 
				font,
				width, 
				MBTextFlow.None);
		}

		public MBTextSizeF MeasureText(string text, MBFont font, float width, MBTextFlow flow)
		{
			return MBText.MeasureText(
				text, 
				font,
				width, 
				flow,
				-1);
		}

		public MBTextSizeF MeasureText(string text, MBFont font, float width, MBTextFlow flow, int maxLines)
		{
			return MBText.MeasureText(
				text,
				font,
				width, 
				flow,
				maxLines);
		}

		public MBTextSizeF MeasureText(string text, MBFont font, float width, MBTextFlow flow, int maxLines, MBTextFormat format)
		{
			return MBText.MeasureText(
				text,
				font,
				width,
				flow,
				maxLines,
				format);
		}

		/// <summary>
		/// Defaults to left alignment and truncation.
		/// </summary>
		public void DrawText(MBCanvas canvas, string text, MBFont font, MBColor color, MBRectangleF rect)
		{
			MBText.DrawText(
				canvas,
				text,
				font,
				color,
				rect,
				MBTextAlignment.Left,
				MBTextFlow.Truncate);
		}

		public void DrawText(MBCanvas canvas, string text, MBFont font, MBColor color, MBRectangleF rect, MBTextFlow flow)
		{
			MBText.DrawText(
				canvas,
				text,
				font,
				color,
				rect,
				MBTextAlignment.Left,
				flow);
		}

		public void DrawText(MBCanvas canvas, string text, MBFont font, MBColor color, MBRectangleF rect, MBTextAlignment alignment, MBTextFlow flow)
		{
			MBText.DrawText(
				canvas,
				text,
				font,
				color,
				rect,
				alignment,
				flow,
				-1);
		}

		public void DrawText(MBCanvas canvas, string text, MBFont font, MBColor color, MBRectangleF rect, MBTextAlignment alignment, MBTextFlow flow, int maxLines)
		{
			MBText.DrawText(
				canvas,
				text,
				font,
				color,
				rect,
				alignment,
				flow,
				maxLines);
		}

		public void DrawText(MBCanvas canvas, string text, MBFont font, MBColor color, MBRectangleF rect, MBTextAlignment alignment, MBTextFlow flow, int maxLines, MBTextFormat format)
		{
			MBText.DrawText(
				canvas,
				text,
				font,
				color,
				rect,
				alignment,
				flow,
				maxLines,
				format);
		}

		/// <summary>
		/// Use software layer rendering when the view is not hardware accelerated.
		/// </summary>
		public void SetSoftwareLayerIfNeeded()
		{
			if (!IsHardwareAccelerated)
			{
				SetLayerType(LayerType.Software, null);
			}
		}

		public bool ClipsToBounds
		{
			get
			{
				return clipsToBounds;
			}
			set
			{
				if (clipsToBounds != value)
				{
					clipsToBounds = value;

					SetNeedsDisplay();
				}
			}
		}

		/// <summary>
		/// Moving between zero and nonzero adjusts the parent's zcount: 0 to 3 adds one and 3 to 0
		/// removes one. Any change makes the parent reorder its children.
		/// </summary>
		public int ZPosition
		{
			get
			{
				return zposition;
			}
			set
			{
				if (zposition != value)
				{
					var parent = Parent as MBView;

					if (parent != null && zposition != 0) parent.zcount--;

					zposition = value;

					if (parent != null)
					{
						if (zposition != 0) parent.zcount++;

						parent.OrderViews();
					}
				}
			}
		}

		public void AddSubview(Android.Views.View view)
		{
			AddView(view);
		}

		public void AddSubviews(params Android.Views.View[] views)
		{
			for (int i = 0, ii = views.Length; i < ii; i++)
			{
				AddView(views[i]);
			}
		}

		public void AddSubviewInLayout(MBView view, int index, float width, float height)
		{
			AddViewInLayout(view, index, new LayoutParams((int)width,(int)height));
		}

		public void InsertSubview(Android.Views.View view, int index)
		{
			AddView(view, index);
		}

		public void RemoveSubviewInLayout(MBView view)
		{
			RemoveViewInLayout(view);
		}

		public void RemoveAllSubviews()
		{
			RemoveAllViews();
		}

		public void RemoveFromSuperview()
		{
			var parent = Parent as ViewGroup;

			if (parent != null)
			{
				parent.RemoveView(this);
			}
		}

		public void BringSubviewToFront(MBView view)
		{
			BringChildToFront(view);
		}

		/// <summary>
		/// Entries for children that are not MBView come back null, because GetChildAt casts with
		/// as.
		/// </summary>
		public MBView[] GetChildViews()
		{
			var childViews = new List<MBView>();

			for (int i = 0, ii = ChildCount; i < ii; i++)
			{
				childViews.Add(GetChildAt(i));
			}

			return childViews.ToArray();
		}

		public MBView GetChildAt(int index)
		{
			return base.GetChildAt(index) as MBView;
		}

		public Android.Views.View GetBaseChildAt(int index)
		{
			return base.GetChildAt(index);
		}

		/// <summary>
		/// Returns the nearest ancestor that matches predicate, or null when none does.
		/// </summary>
		public Android.Views.View GetSuperview(Predicate<Android.Views.View> predicate)
		{
			var current = (Android.Views.View)this;

			while (current.Parent != null)
			{			
				var parent = current.Parent as Android.Views.View;

				if (parent == null)
				{
					break;
				}

				if (predicate(parent))
				{
					return parent;
				}

				current = parent;
			}

			return null;
		}

		public TView GetSuperview<TView>()
			where TView : MBView
		{
			var parent = Parent as Android.Views.View;

			while (parent != null)
			{
				var superview = parent as TView;

				if (superview != null)
				{
					return superview;
				}

				parent = parent.Parent as Android.Views.View;
			}

			return null;
		}

		#endregion

		#region OnHierarchyChangeListener implementation

		/// <summary>
		/// Always throws, so child clipping cannot be turned off through this method.
		/// </summary>
		public override void SetClipChildren(bool clipChildren)
		{
			throw new InvalidOperationException("SetClipChildren() should not be used. If clipping needs to be disabled, implement per-view support.");
		}

		/// <summary>
		/// Counts the new child if its zposition is nonzero, then reorders. Removal only adjusts
		/// the count, since it does not change the relative order of the remaining children.
		/// </summary>
		public void OnChildViewAdded(Android.Views.View parent, Android.Views.View child)
		{
			if (parent == this)
			{
				var view = child as MBView;

				if (view != null)
				{
					if (view.zposition != 0) zcount++;
				
					OrderViews();
				}
			}
		}

		public void OnChildViewRemoved(Android.Views.View parent, Android.Views.View child)
		{
			if (parent == this)
			{
				var view = child as MBView;

				if (view != null && view.zposition != 0) zcount--;
			}
		}

		/// <summary>
		/// Detaches MBView children from the last index down so the remaining indices stay valid,
		/// sorts them by zposition, and reattaches each at the end. Children drawn later appear on
		/// top, so higher positions cover lower ones. Other child views stay attached and end up
		/// before them.
		/// </summary>
		private void OrderViews()
		{
			if (ordering) return;
			if (zcount == 0) return;

			ordering = true;

			var views = new List<MBView>();

			for (int i = ChildCount - 1; i >= 0; i--)
			{
				var view = GetChildAt(i);

				if (view != null)
				{
					views.Add(view);

					DetachViewFromParent(i);
				}
			}

			var sortedViews = 
				views
					.OrderBy((v) => v.zposition)
						.ToArray();

			for (int i = 0, ii = sortedViews.Length; i < ii; i++)
			{
				var view = sortedViews[i];

				AttachViewToParent(view, -1, view.LayoutParameters);
			}

			ordering = false;
		}

		#endregion

		/// <summary>
		/// Wraps the action so it is recorded for cancellation on Dispose; the runnable removes
		/// itself from the list when it runs.
		/// </summary>
		public void Post(Action action)
		{
			var runnable = new MBViewRunnable(this, action);

			AddRunnable(runnable);
			Post(runnable);
		}

		/// <summary>
		/// delay is in milliseconds, as for Android's PostDelayed.
		/// </summary>
		public void PostDelayed(Action action, long delay)
		{
			var runnable = new MBViewRunnable(this, action);

			AddRunnable(runnable);
			PostDelayed(runnable, delay);
		}

		private void AddRunnable(MBViewRunnable runnable)
		{
			if (runnables == null)
			{
				runnables = new List<MBViewRunnable>();
			}

			runnables.Add(runnable);
		}

		private void RemoveRunnable(MBViewRunnable runnable)
		{
			if (runnables != null)
			{
				runnables.Remove(runnable);
			}
		}

		private class MBViewRunnable
			: Java.Lang.Object, IRunnable
		{
			private Action action;
			private MBView owner;

			public MBViewRunnable(MBView owner, Action action)
			{
				this.owner = owner;
				this.action = action;
			}

			// Used to restore JNI handle; not to invoke this constructor directly
			public MBViewRunnable(IntPtr ptr, JniHandleOwnership ownership)
				: base(ptr, ownership)
			{
			}

			/// <summary>
			/// Does nothing once the owner is disposed, or when created through the handle
			/// constructor, where action and owner are null.
			/// </summary>
			public void Run()
			{
				if (action == null || owner == null)
				{
					return;
				}

				if (owner.IsDisposed)
				{
					return;
				}

				owner.RemoveRunnable(this);

				action();
			}
		}
	}
}

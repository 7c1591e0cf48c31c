/*
 * A round activity indicator that spins itself while it is visible and attached to a window. In
 * Stroke style it draws a gradient ring, and in the three Sync styles it draws a tinted image
 * chosen by style. UpdateAnimation starts and stops the rotation from the visibility and attach
 * callbacks, and each finished run leads to a new one. Size and stroke use -1 to mean the static
 * default.
 */
using System;
using Android.Graphics;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Widget;
using Android.Views;

namespace Dorladex.Controls {
	internal class MBProgressCircle : MBView {
		
		private static readonly float Size;
		private static readonly float SizeStroke;
		
		static MBProgressCircle()
		{
			Size = MBMetrics.Scale(35);
			SizeStroke = MBMetrics.Scale(5);
		}
		
		/// <summary>
		/// A value of -1 means the static Size is used.
		/// </summary>
		private float size;
		/// <summary>
		/// A value of -1 means SizeStroke is used.
		/// </summary>
		private float stroke;
		private MBColor colorSync;
		private MBColor colorStart;
		private MBColor colorEnd;
		private MBAnimation anim;
		private MBAngleGradient gradient;
		private MBImage imageSync;
		private MBProgressCircleStyle style;

		public MBProgressCircle () : this (false)
		{
		}

		public MBProgressCircle (bool initiallyVisible) : base ()
		{
			InitializeTheme (initiallyVisible);
		}
		
		public MBProgressCircle (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		
		public MBColor ColorEnd {
			get { return colorEnd; }
			set 
			{
				if (colorEnd != value) {
					colorEnd = value;
					UpdateGradient ();
					SetNeedsDisplay ();
				}
			}
		}
		
		public MBColor ColorStart {
			get { return colorStart; }
			set 
			{
				if (colorStart != value) {
					colorStart = value;
					UpdateGradient ();
					SetNeedsDisplay ();
				}
			}
		}

		
		public MBColor ColorSync {
			get { return colorSync; }
			set 
			{
				if (colorSync != value) {
					colorSync = value;
					
					// Re-tints the cached image; an image not created yet gets the color when
					// DrawSync builds it.
					if (imageSync != null) {
						imageSync.AddMask (colorSync);
					}
					
					SetNeedsDisplay ();
				}
			}
		}
			
		public float SquareSize {
			get { return size; }
			set 
			{
				if (size != value) {
					size = value;
					// Size only affects measurement, so the superviews lay out again rather than
					// just redraw.
					this.SetNeedsLayoutOnSuperviews ();
				}
			}
		}
			
		public float Stroke {
			get { return stroke; }
			set 
			{
				if (stroke != value) {
					stroke = value;
					SetNeedsDisplay ();
				}
			}
		}

		public MBProgressCircleStyle Style {
			get { return style; }
			set 
			{
				if (style != value) {
					style = value;
					
					// The cached image belongs to the old style, and dropping it makes DrawSync
					// load the one for the new style.
					if (imageSync != null) {
						imageSync.Dispose ();
						imageSync = null;
					}
					
					SetNeedsDisplay ();
				}
			}
		}
		
		protected override void OnVisibilityChanged ()
		{
			UpdateAnimation ();
			base.OnVisibilityChanged ();
		}

		protected override void OnAttachedToWindow ()
		{
			UpdateAnimation ();	
			base.OnAttachedToWindow ();
		}
		
		protected override MBSizeF OnMeasure (MBSizeF size)
		{
			// A SquareSize of 20 measures 20 × 20, while the default of -1 falls back to Size for
			// both sides.
			if (this.size != -1) {
				return new MBSizeF (this.size, this.size);
			}
			else {
				return new MBSizeF (Size, Size);
			}
		}
		
		protected override void OnDisposed ()
		{
			if (anim != null) {
				anim.Dispose ();
				anim = null;
			}
			
			if (gradient != null) {
				gradient.Dispose ();
				gradient = null;
			}
			
			if (imageSync != null) {
				imageSync.Dispose ();
				imageSync = null;
			}	
			
			base.OnDisposed ();
		}
		
		protected override void OnDraw (MBCanvas canvas)
		{
			MBRectangleF rect = GetRelativeFrame ();

			// Any other style draws nothing of its own.
			if (style == MBProgressCircleStyle.Stroke) {
				DrawStroke (rect, canvas);
			}
			else if (style == MBProgressCircleStyle.Sync || 
			         style == MBProgressCircleStyle.SyncSmall ||
			         style == MBProgressCircleStyle.SyncLarge) {
						
				DrawSync (rect, canvas);
			}

			base.OnDraw (canvas);
		}
			
		
		private void DrawStroke (MBRectangleF rect, MBCanvas canvas)
		{
			// There is no gradient until both colors are non-null.
			if (gradient == null) {
				return;
			}
			
			canvas.SetShouldAntialias (true);
			canvas.FillEllipseInRectWithGradient (rect, gradient);
			
			float value = stroke;
			if (value == -1) {
				value = SizeStroke;
			}
			
			// Insetting by the stroke on all sides and clearing leaves a ring as wide as the
			// stroke, so the inner ellipse is two strokes smaller in each dimension.
			rect.X += value;
			rect.Y += value;
			rect.Height -= (value * 2);
			rect.Width -= (value * 2);
			
			canvas.ClearEllipseInRect (rect);
		}	
			
		private void DrawSync (MBRectangleF rect, MBCanvas canvas)
		{
			// The image is loaded once per style and tinted with colorSync.
			if (imageSync == null) {
				if (style == MBProgressCircleStyle.Sync) {
					imageSync = new MBImage ("Images/progress_sync");
				}
				else if (style == MBProgressCircleStyle.SyncSmall) {
					imageSync = new MBImage ("Images/progress_sync_small");
				}
				else if (style == MBProgressCircleStyle.SyncLarge) {
					imageSync = new MBImage ("Images/progress_large");
				}
				
				imageSync.AddMask (colorSync);
			}
			
			imageSync.SetBounds (rect);
			imageSync.Draw (canvas);
		}


		private void UpdateGradient ()
		{
			// The gradient is rebuilt only when both colors are set, and the previous one is
			// disposed first.
			if (colorStart != null && colorEnd != null) {
				if (gradient != null) {
					gradient.Dispose ();
				}
				
				gradient = new MBAngleGradient (colorStart, colorEnd);
			}
		}
		
		private void UpdateAnimation ()
		{
			// When visible and attached, one long rotation starts if none is running; when hidden,
			// any running rotation is disposed.
			if (GetVisibility ()) {
				if (IsAttachedToWindow && anim == null) {
					// A single rotation of 36000 over 150000 ms; when it ends, the callback clears
					// anim and calls back here, so a view that is still visible starts another.
					anim = MBAnimation.RotateView (this, 36000, TimeSpan.FromMilliseconds (150000));
					// Touches keep reaching the view while it spins.
					anim.IsUserInteractionDisabled = false;
					anim.Execute (delegate () { 
                    	if (anim != null) { 
                    		anim.Dispose ();
                    		anim = null; 
                    	}
                    	
                    	UpdateAnimation ();
                    }, null);
				}
			}
			else {
				if (anim != null) {
					anim.Dispose ();
					anim = null;
				}
			}	
		}

		private void InitializeTheme (bool initiallyVisible)
		{
			this.SetBackground (Colors.Transparent);
			SetDrawingEnabled (true);
			SetSoftwareLayerIfNeeded ();
			
			// These sentinels select the default size and stroke.
			size = -1;
			stroke = -1;
			colorEnd = Colors.ProgressCircleGrayEnd;
			colorStart = Colors.ProgressCircleGrayStart;
			colorSync = Colors.Transparent;
			
			UpdateGradient ();
			
			// Visibility is set last, after the colors and gradient are ready.
			SetVisibility (initiallyVisible);
		}
	}
}

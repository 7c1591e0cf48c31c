/*
 * Draws a logo with a small overlay image centred on its top-right corner, and spins that overlay
 * while the view is shown. The spin is a custom animation that starts only when the view is both
 * visible and attached to a window, and is cancelled when it is hidden or disposed. Each animation
 * frame updates the shared rotation angle and requests a redraw, and OnDraw rotates the canvas by
 * that angle around the overlay's centre.
 */
using System;
using Android.Graphics;
using Android.Views;

namespace Dorladex.Controls
{
	class MBLogoProgress : MBView
	{
		private float rotation;
		/// <summary>
		/// Animation clock value at the start of the current spin; the angle is computed from the
		/// time elapsed since then.
		/// </summary>
		private long rotationTime;

		/// <summary>
		/// Non-null while a spin is running; RotateOverlay checks it so a second animation is never
		/// started.
		/// </summary>
		private MBAnimation anim;
		private MBImage   logo;
		private MBImage   overlay;

		public MBLogoProgress() : this(false)
		{

		}

		public MBLogoProgress(bool initiallyVisible)
		{
			InitializeTheme(initiallyVisible);
		}

		public MBLogoProgress(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) :
			base(javaReference, transfer)
		{

		}

		public MBImage Logo {
			get
			{
				return (logo);
			}
			// The control takes ownership of its images: the previous one is disposed when
			// replaced, so it should not be shared elsewhere; assigning an equal image does
			// nothing.
			set
			{
				if (!MBImage.Equals(logo, value))
				{
					if (logo != null)
					{
						logo.Dispose();
					}

					logo = value;

					SetNeedsDisplay();
				}
			}
		}

		public MBImage Overlay {
			get
			{
				return (overlay);
			}
			set
			{
				if (!MBImage.Equals(overlay, value))
				{
					if (overlay != null)
					{
						overlay.Dispose();
					}

					overlay = value;

					SetNeedsDisplay();
				}
			}
		}

		protected override void OnVisibilityChanged()
		{
			if (GetVisibility() == true)
			{
				RotateOverlay();
			}
			else if (anim != null)
			{
				anim.Cancel();
				anim = null;
			}

			base.OnVisibilityChanged();
		}

		private void RotateOverlay()
		{
			// Not started while detached; OnAttachedToWindow calls back here once the view is in a
			// window and visible.
			if (!IsAttachedToWindow)
				return;

			if (anim != null)
				return;

			rotation = 0;
			rotationTime = MBAnimation.GetCurrentAnimationTime();
			// Given the maximum duration, the animation runs until OnVisibilityChanged or
			// OnDisposed cancels it.
			anim = MBAnimation.Custom(this, progress => {
				long t = (MBAnimation.GetCurrentAnimationTime() - rotationTime);
				// One full turn every 1500 units of animation time: after 750 the angle is 180,
				// after 3000 it is 720, and it keeps growing rather than wrapping.
				rotation = 360.0f * ((float)t / 1500.0f);
				SetNeedsDisplay();
			}, TimeSpan.MaxValue);

			anim.IsUserInteractionDisabled = false;
			anim.Execute();
		}

		protected override void OnAttachedToWindow()
		{
			if (GetVisibility() == true)
			{
				RotateOverlay();
			}

			base.OnAttachedToWindow();
		}

		protected override MBSizeF OnMeasure(MBSizeF size)
		{
			// Falls back to 102 by 51 when no logo is set; the overlay adds its full width but
			// only half its height, so a 100 by 50 logo with a 20 by 20 overlay measures 120 by
			// 60.
			MBSizeF logoSize = new MBSizeF(102.0f, 51.0f);
			MBSizeF overlaySize = (overlay != null) ? overlay.IntrinsicSize : new MBSizeF(0.0f, 0.0f);

			if (logo != null)
			{
				logoSize = logo.IntrinsicSize;
			}

			return (new MBSizeF(
				logoSize.Width + overlaySize.Width,
				logoSize.Height + (overlaySize.Height / 2.0f)));
		}

		protected override void OnDisposed()
		{
			if (anim != null)
			{
				anim.Cancel();
				anim = null;
			}

			base.OnDisposed();
		}

		protected override void OnDraw(MBCanvas canvas)
		{
			MBRectangleF rect = GetRelativeFrame();

			// Nothing is drawn, overlay included, until a logo is set.
			if (logo != null)
			{
				MBSizeF logoSize = logo.IntrinsicSize;
				MBSizeF overlaySize = (overlay != null) ? overlay.IntrinsicSize : new MBSizeF(0.0f, 0.0f);

				// The logo is offset by half the overlay size, which places the overlay's centre
				// exactly on the logo's top-right corner.
				logo.SetBounds(new MBRectangleF(overlaySize.Width / 2, overlaySize.Height / 2, logoSize.Width, logoSize.Height));
				logo.Draw(canvas);

				
				var overlayCx = rect.Right - overlaySize.Width / 2;
				var overlayCy = overlaySize.Height / 2;

				// The canvas turns about the overlay's centre before the overlay is drawn; the -90
				// offset means a rotation of 0 draws it turned back a quarter turn.
				canvas.SetRotation(-90f + this.rotation, overlayCx, overlayCy);

				if (overlay != null)
				{
					overlay.SetBounds(new MBRectangleF(rect.Right - overlaySize.Width, 0, overlaySize.Width, overlaySize.Height));
					overlay.Draw(canvas);
				}
			}
		}

		private void InitializeTheme(bool initiallyVisible)
		{
			this.SetBackground(Colors.Transparent);
			this.SetDrawingEnabled(true);
			this.SetSoftwareLayerIfNeeded();

			// Only the overlay gets a default image; the logo stays null until assigned.
			overlay = new MBImage("Images/chiclet_progress");

			SetVisibility(initiallyVisible);
		}
	}

}

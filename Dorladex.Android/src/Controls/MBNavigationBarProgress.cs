/*
 * Draws a thin strip of five white squares that sweep across the width in a loop of 2500
 * animation-time units while busy. Start launches an endless custom animation whose ticks only
 * request redraws, and postpones it until the view is attached to a window. OnDraw computes every
 * square's position from the elapsed time. A normal Stop lets the current sweep finish before the
 * animation is disposed, and a forced Stop disposes it at once.
 */
using System;
using Android.Graphics;

namespace Dorladex.Controls
{
	class MBNavigationBarProgress : MBView
	{
		static readonly int Dots = 5;
		static readonly float DotSpace = MBMetrics.Scale (10);
		static readonly float DotSpaceFactor = 1.5f;
		static readonly float ProgressHeight = MBMetrics.Scale (3);

		MBAnimation anim;
		long animationTime;
		bool stopping;
		long stoppingTime;
		bool running;
		bool startOnAttach;

		public MBNavigationBarProgress ()
		{
			InitializeTheme ();
		}

		public MBNavigationBarProgress(IntPtr ptr, Android.Runtime.JniHandleOwnership ownership) : base (ptr, ownership)
		{
		}

		/// <summary>
		/// Clearing stopping lets a Start during a pending stop keep the running animation going,
		/// since AnimateDots returns early when one exists.
		/// </summary>
		public void Start ()
		{
			stopping = false;
			stoppingTime = 0;
			startOnAttach = false;
			AnimateDots ();
		}

		public void Stop (bool force = false)
		{
			startOnAttach = false;
			if (force) {
				DisposeAnimation ();
			} else {
				stopping = true;
			}
		}

		protected override void OnDisposed ()
		{
			DisposeAnimation ();

			base.OnDisposed ();
		}

        protected override void OnAttachedToWindow()
        {
            // Picks up a Start that arrived while the view was detached.
            if (startOnAttach) {
                startOnAttach = false;
                AnimateDots();
            }

            base.OnAttachedToWindow();
        }

        protected override MBSizeF OnMeasure (MBSizeF size)
		{
			return new MBSizeF (size.Width, ProgressHeight);
		}

		protected override void OnDraw (MBCanvas canvas)
		{
			if (anim == null) {
				return;
			}
			// An animation cancelled or completed elsewhere is dropped without drawing.
			if (anim.IsCanceled || anim.IsCompleted) {
				anim = null;
				return;
			}
			var time = MBAnimation.GetCurrentAnimationTime () - animationTime;
			time = time % 2500;
			// While stopping, the position in the loop is recorded each frame. When it drops below
			// the last recorded value the sweep has wrapped, and the animation is disposed. If no
			// frame had been drawn yet, it stops at once.
			if (stopping) {
				if (!running || time < stoppingTime) {
					DisposeAnimation ();
					return;
				}
				stoppingTime = time;
			}
			running = true;
			var rect = GetRelativeFrame ();
			var x = new float [Dots];
			var d = (float)x.Length / 2;
			var w = rect.Width;
			var q = w / (float)10;
			// f is the distance a square travels to clear the strip. It is the width plus all the
			// gaps and square sizes, so every square leaves the right edge by the end of the loop.
			var f = w + DotSpace * (x.Length - 1) + rect.Height * x.Length;
			var h = f * 0.85f;
			// For the first 1875 units, square i moves linearly from -0.15 * width * i to a
			// gathering point near 85% of f. Over the last 625 units it moves on to beyond the
			// right edge.
			if (time < 1875) {
				for (int i = 0, c = x.Length; i < c; i++) {
					x [i] -= q * (float)i * DotSpaceFactor;
					var fd = (h + (d - i) * DotSpace - x [i]) / 1875;
					x [i] += fd * (float)time;
				}
			} else {
				for (int i = 0, c = x.Length; i < c; i++) {
					x [i] = h + (d - i) * DotSpace;
					var fd = (f + (c - i) * DotSpace - x [i]) / 625;
					x [i] += fd * (float)(time - 1875);
				}
			}
			canvas.SetFillColor (Colors.White);
			for (int i = 0; i < x.Length; i++) {
				canvas.FillRect (new MBRectangleF (x [i], 0, rect.Height, rect.Height));
			}
		}

		void DisposeAnimation ()
		{
			animationTime = 0;
			if (anim != null) {
				anim.Cancel ();
				anim = null;
			}
			running = false;
		}

		/// <summary>
		/// When detached, sets startOnAttach for OnAttachedToWindow to consume. When an animation
		/// already exists it does nothing, so repeated Starts never stack animations.
		/// </summary>
		void AnimateDots ()
		{
			if (!IsAttachedToWindow) {
				startOnAttach = true;
				return;
			}
			if (anim != null) {
				return;
			}
			animationTime = MBAnimation.GetCurrentAnimationTime ();
			anim = MBAnimation.Custom (this, (progress) => {
				SetNeedsDisplay ();
			}, TimeSpan.MaxValue);
			anim.IsUserInteractionDisabled = false;
			anim.Execute ();
			SetNeedsDisplay ();
		}

		void InitializeTheme ()
		{
			SetBackground (Colors.Transparent);

			SetDrawingEnabled (true);
		}
	}
}

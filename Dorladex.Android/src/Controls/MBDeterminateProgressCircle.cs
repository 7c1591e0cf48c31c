/*
 * Draws a ring-shaped progress indicator: a full ring in one color, and an arc from twelve o'clock
 * in a second color covering the Progress fraction. In timer mode, outside writes to Progress are
 * dropped, and an MBAnimation drives it from 0 to 1 over Duration. The animation starts only while
 * the view is visible and attached to a window. It is cancelled when the view is hidden, leaves
 * timer mode, gets a new Duration or is disposed. A size or stroke of -1 selects the static scaled
 * defaults.
 */
using System;

namespace Dorladex.Controls
{
	internal class MBDeterminateProgressCircle : MBView
	{
		#region Static

		private static readonly float Size = MBMetrics.Scale(35);
		private static readonly float SizeStroke = MBMetrics.Scale(5);

		#endregion
		#region Variables

		private float size;
		private float stroke;

		private float progress;
		private MBColor color;
		private MBColor progressColor;

		private MBAnimation anim;

		private TimeSpan duration;

		private bool reverse;
		private bool timer;

		#endregion
		#region Construction

		public MBDeterminateProgressCircle()
			: this(false)
		{
		}

		public MBDeterminateProgressCircle(bool initiallyVisible)
		{
			InitializeTheme(initiallyVisible);
		}

		public MBDeterminateProgressCircle(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer)
			: base(javaReference, transfer)
		{
		}

		#endregion
		#region Public API

		public MBColor Color
		{
			get 
			{ 
				return color; 
			}
			set
			{
				if (color != value)
				{
					color = value;
					SetNeedsDisplay();
				}
			}
		}

		public MBColor ProgressColor
		{
			get 
			{ 
				return progressColor; 
			}
			set
			{
				if (progressColor != value)
				{
					progressColor = value;
					SetNeedsDisplay();
				}
			}
		}

		public float Progress
		{
			get 
			{ 
				return progress; 
			}
			set
			{
				if (progress != value)
				{
					// In timer mode the animation owns progress, so any value set from outside is
					// discarded.
					if (timer)
						return; // ignore
					
					progress = value;
					SetNeedsDisplay();
				}
			}
		}

		public TimeSpan Duration
		{
			get 
			{ 
				return duration; 
			}
			set
			{
				if (duration != value)
				{
					// Any change, including setting zero, cancels the running animation and in timer
					// mode restarts from 0; zero draws a near-empty arc instead.
					duration = value;

					// (re)start timer
					if (anim != null)
					{
						anim.Cancel();
						anim = null;
					}

					if (timer)
						StartTimer();
				}
			}
		}

		public float SquareSize
		{
			get 
			{ 
				return size; 
			}
			set
			{
				if (size != value)
				{
					size = value;

					this.SetNeedsLayoutOnSuperviews();
				}
			}
		}

		public float Stroke
		{
			get 
			{ 
				return stroke; 
			}
			set
			{
				if (stroke != value)
				{
					stroke = value;
					SetNeedsDisplay();
				}
			}
		}

		public bool Reverse
		{
			get 
			{ 
				return reverse; 
			}
			set
			{
				if (reverse != value)
				{
					reverse = value;
					SetNeedsDisplay();
				}
			}
		}

		public bool Timer
		{
			get 
			{ 
				return timer; 
			}
			set
			{
				if (timer != value)
				{
					timer = value;

					// Turning the timer off cancels the animation but leaves progress at its last
					// animated value.
					if (timer && GetVisibility())
					{
						StartTimer();
					}
					else if (anim != null)
					{
						anim.Cancel();
						anim = null;
					}

					SetNeedsDisplay();
				}
			}
		}

		#endregion
		#region MBView overrides

		protected override void OnVisibilityChanged()
		{
			if (GetVisibility() && timer)
			{
				StartTimer();
			}
			else if (anim != null)
			{
				anim.Cancel();
				anim = null;
			}

			base.OnVisibilityChanged();
		}

		private void StartTimer()
		{
			// When not attached it returns early, and OnAttachedToWindow calls again later. A
			// running animation is never restarted, which is why callers cancel and null anim
			// before calling.
			if (!IsAttachedToWindow)
				return;
			
			if (anim != null)
				return;

			if (duration.TotalSeconds > 0)
			{
				this.progress = 0.0f;

				// The callback writes the field directly, bypassing the Progress setter, which
				// would ignore the value in timer mode.
				anim = MBAnimation.Custom(this, delegate(float progress)
				{
					// progress is [0:1]
					this.progress = progress;

					SetNeedsDisplay();
				}, duration);

				anim.IsUserInteractionDisabled = false;
				anim.Execute();
			}
			else
			{
				this.progress = 0.001f;

				SetNeedsDisplay();
			}
		}

		protected override void OnAttachedToWindow()
		{
			if (GetVisibility() && timer)
			{
				StartTimer();
			}

			base.OnAttachedToWindow();
		}

		protected override MBSizeF OnMeasure(MBSizeF size)
		{
			// -1, set in InitializeTheme, means no SquareSize was given.
			if (this.size != -1)
			{
				return new MBSizeF(this.size, this.size);
			}

			return new MBSizeF(Size, Size);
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

			// The ring background is drawn first and the progress arc is painted over it.
			DrawStroke(rect, canvas);
			DrawProgress(rect, canvas);

			base.OnDraw(canvas);
		}

		#endregion
		#region Drawing Helpers

		private void DrawStroke(MBRectangleF rect, MBCanvas canvas)
		{
			canvas.SaveState();
			canvas.SetShouldAntialias(true);
			// Reverse swaps which color fills the ring and which fills the arc.
			canvas.SetFillColor(reverse ? progressColor : color);
			canvas.FillEllipseInRect(rect.Adjust(new MBThickness(0.3f)));

			float stroke = this.stroke;
			if (stroke == -1)
				stroke = SizeStroke;

			// Shrinking the rect by the stroke on each side and clearing that ellipse leaves a
			// ring one stroke wide. For example, a 35-unit circle with stroke 5 leaves a 25-unit
			// hole.
			rect.X += stroke;
			rect.Y += stroke;
			rect.Height -= (stroke * 2);
			rect.Width -= (stroke * 2);

			canvas.ClearEllipseInRect(rect);
			canvas.RestoreState();
		}

		private void DrawProgress(MBRectangleF rect, MBCanvas canvas)
		{
			canvas.SaveState();
			canvas.SetShouldAntialias(true);
			canvas.SetFillColor(reverse ? color : progressColor);

			// init at twelve o'clock position
			float startAngle = -90;

			// For example, progress 0.25 gives a 90° sweep; Reverse negates it, so the arc runs
			// the other way from twelve o'clock.
			float sweepAngle = 360.0f * progress;
			canvas.FillArcInRect(rect, startAngle, reverse ? -sweepAngle : sweepAngle, !reverse);

			float stroke = this.stroke;
			if (stroke == -1)
				stroke = SizeStroke;

			rect.X += stroke;
			rect.Y += stroke;
			rect.Height -= (stroke * 2);
			rect.Width -= (stroke * 2);

			// Clearing the inner ellipse again removes whatever of the arc lies inside the ring.
			canvas.ClearEllipseInRect(rect);
			canvas.RestoreState();
		}

		#endregion
		#region Theme

		/// <summary>
		/// Size and stroke of -1 pick Size and SizeStroke at measure and draw time. The timer
		/// starts off, so nothing animates until Timer is set.
		/// </summary>
		private void InitializeTheme(bool initiallyVisible)
		{
			SetBackground(Colors.Transparent);
			SetDrawingEnabled(true);
			SetSoftwareLayerIfNeeded();

			// settings
			size = -1;
			stroke = -1;
			color = Colors.ProgressCircleGrayStart;
			progressColor = Colors.Theme;
			duration = TimeSpan.FromSeconds(5);
			reverse = false;
			timer = false;

			// state
			SetVisibility(initiallyVisible);
		}

		#endregion
	}
}

/*
 * Draws a bar for the current month: a rounded track filled up to today's share of the month, five
 * colored dots at days 3, 6, 14, 20 and 29, and a white box with today's day number. An animation
 * starts when the view is attached to a window. On every tick it turns elapsed time into frame and
 * requests a redraw, and OnDraw paints background, fill, dots and today's box. The frame value
 * decides how many dots are drawn and how opaque they are, so the dots fade in one by one, fade
 * out together, and the cycle repeats. Disposal cancels the animation.
 */
using System;
using System.Linq;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace Dorladex.Controls.Specialized {
	internal class MBDateBarAnimationView : MBView {
		
		private static readonly float TrackHeight = MBMetrics.Scale(6);
		private static readonly float TrackPaddingLeft = MBMetrics.Scale(22);
		private static readonly float TrackPaddingRight = MBMetrics.Scale(30);
		private static readonly float TrackPointSize = MBMetrics.Scale(18);
		private static readonly float TrackPointTodaySize = MBMetrics.Scale(15);
		private static readonly float TrackTodaySize = MBMetrics.Scale(21);

		private MBColor backgroundColor;
		private MBColor filledColor;
		private MBColor textColor;
		/// <summary>
		/// Ranges from 0 up to just under 8 over each cycle. Each whole unit reveals one more dot.
		/// </summary>
		private float frame;
		private MBAnimation animation;
		private long animationStart;


		public MBDateBarAnimationView() {
			InitializeTheme();
		}

		/// <summary>
		/// This native-handle constructor skips InitializeTheme, so textColor stays unset and
		/// SetDrawingEnabled is not called.
		/// </summary>
		public MBDateBarAnimationView(IntPtr ptr, JniHandleOwnership ownership) : base(ptr, ownership) {
		}
		
		public MBColor BackgroundColor {
			get { return backgroundColor; }
			set {
				if (!MBColor.Equals(backgroundColor, value)) {
					backgroundColor = value;
					SetNeedsDisplay();
				}
			}
		}

		public MBColor FilledColor {
			get { return filledColor; }
			set {
				if (!MBColor.Equals(filledColor, value)) {
					filledColor = value;
					SetNeedsDisplay();
				}
			}
		}

		public MBColor TextColor {
			get { return textColor; }
			set {
				if (!MBColor.Equals(textColor, value)) {
					textColor = value;
					SetNeedsDisplay();
				}
			}
		}

		/// <summary>
		/// Dots other than today's are drawn before today's box, and today's dot after it, inside
		/// DrawTrackPoints, so a dot falling on today lies above the box.
		/// </summary>
		protected override void OnDraw(MBCanvas canvas) {
			var rect = GetRelativeFrame();
			DrawTrackBackground(canvas, rect);
			DrawTrackFill(canvas, rect);
			DrawTrackPoints(canvas, rect);
		}
		
		/// <summary>
		/// Takes the offered width and a fixed height of 32 (scaled).
		/// </summary>
		protected override MBSizeF OnMeasure(MBSizeF size) {
			return new MBSizeF(size.Width, MBMetrics.Scale(32));
		}
		
		/// <summary>
		/// Reattaching does not stack animations, because StartAnimation returns early while one
		/// exists.
		/// </summary>
		protected override void OnAttachedToWindow() {
			StartAnimation();
			
			base.OnAttachedToWindow();
		}
		
		protected override void OnDisposed() {
			StopAnimation();
			
			base.OnDisposed();
		}
		
		/// <summary>
		/// The tick ignores its offset argument and uses the stored start time instead. Elapsed
		/// time modulo 5000 maps onto 0..1 and is divided by 0.125, giving 0..8. Example: 3100
		/// elapsed gives 0.62 and a frame of 4.96. TimeSpan.MaxValue keeps the animation running
		/// until StopAnimation cancels it.
		/// </summary>
		private void StartAnimation() {
			if (animation == null) {
				this.animationStart = MBAnimation.GetCurrentAnimationTime();
				this.animation = MBAnimation.Custom(this, (offset) => {
					var animTime = MBAnimation.GetCurrentAnimationTime() - this.animationStart;
					var animSpeed = (animTime % 5000) / 5000f;

					this.frame = animSpeed / 0.125f;
					this.SetNeedsDisplay();
				}, TimeSpan.MaxValue);

				this.animation.IsUserInteractionDisabled = false;
				this.animation.Execute(null, null);
			}
		}

		/// <summary>
		/// Cancel comes before Dispose, and the field is cleared, so a later StartAnimation creates
		/// a fresh animation.
		/// </summary>
		private void StopAnimation() {
			if (this.animation != null) {
				this.animation.Cancel();
				this.animation.Dispose();
				this.animation = null;
			}
		}
		
		/// <summary>
		/// The track spans the full width from x 0. Its top is offset by half the today-dot size
		/// plus a centering term inside the today box height, so the track and the box line up.
		/// </summary>
		private MBRectangleF GetTrackRect(MBRectangleF rect) {
			var trackX = 0;
			var trackY = TrackPointTodaySize / 2 + IntExtensions.Center(TrackTodaySize, TrackHeight);
			return new MBRectangleF(trackX, trackY, rect.Width, TrackHeight);
		}
		
		/// <summary>
		/// Below frame 6, dot i fades in as frame goes from i to i+1: at frame 2.4, dot 2 has alpha
		/// 0.4 and dots 0 and 1 have alpha 1. From 6 to 7, all dots fade out together (6.5 gives
		/// 0.5), and from 7 to 8 they are invisible. The index &gt; frame branch returns 1, but
		/// DrawTrackPoints only asks for indices below frame.
		/// </summary>
		private float GetTrackPointAlpha(int index) {
			if (frame >= 6.0f) {
				return Math.Max(0, 1.0f - (frame - 6.0f));
			}
			else if (index > frame) {
				return 1;
			}
			else {
				return Math.Min(1, frame - index);
			}
		}
		
		private void DrawTrackBackground(MBCanvas canvas, MBRectangleF rect) {
			var trackRect = GetTrackRect(rect);
			var path = canvas.CreateRoundedPath(trackRect, TrackHeight / 2, MBCorners.All, false);
			
			canvas.SetFillColor(backgroundColor);
			canvas.AddPath(path);
			canvas.FillPath();
		}

		/// <summary>
		/// The fill width is the track width times day/daysInMonth, floored. Example: day 15 of 30
		/// on a 300-wide track gives 150.
		/// </summary>
		private void DrawTrackFill(MBCanvas canvas, MBRectangleF rect) {
			var today = DateTime.Today;
			var trackRect = GetTrackRect(rect);
			
			var daysInMonth = DateTime.DaysInMonth(today.Year, today.Month);
			var widthPercent = ((float)today.Day)/((float)daysInMonth);
			var fillWidth = (float)Math.Floor(trackRect.Width * widthPercent);
			
			var fillRect = new MBRectangleF(trackRect.X, trackRect.Y, fillWidth, trackRect.Height);
			var path = canvas.CreateRoundedPath(fillRect, TrackHeight / 2, MBCorners.All, false);
			
			canvas.SetFillColor(filledColor);
			canvas.AddPath(path);
			canvas.FillPath();
		}
		
		private void DrawTrackPoints(MBCanvas canvas, MBRectangleF rect) {
			var trackRect = GetTrackRect(rect);
			var today = DateTime.Today;
			var todayIndex = -1;
			
			var days = new int[] { 3, 6, 14, 20, 29 };
			var colors = new MBColor[] { Colors.PaletteCommonRed, Colors.PaletteCommonOrange, Colors.PaletteCommonDarkGreen, Colors.PaletteCommonPurple, Colors.PaletteCommonPink };
			
			// Only dots with index below frame are drawn, and never more than the five in days.
			for (var index = 0; index < frame  && index < days.Length; index++) {
				var day = days[index];

				// A dot whose day is today is held back and redrawn after today's box in its
				// smaller today form.
				if (day != today.Day) {
					DrawTrackPoint(canvas, trackRect, day, colors[index], GetTrackPointAlpha(index), false);
				}
				else {
					todayIndex = index;
				}
			}

			DrawTrackToday(canvas, rect);
			
			if (todayIndex != -1) {
				DrawTrackPoint(canvas, trackRect, days[todayIndex], colors[todayIndex], GetTrackPointAlpha(todayIndex), true);
			}
		}

		private void DrawTrackPoint(MBCanvas canvas, MBRectangleF rectTrack, int day, MBColor color, float alpha, bool isToday) {
			var today = DateTime.Today;
			// daysInMonth is a float, so day / daysInMonth is floating-point division rather than
			// integer division, which would give 0.
			float daysInMonth = DateTime.DaysInMonth(today.Year, today.Month);
			
			MBRectangleF rectPoint;
			
			if (isToday) {
				var pointX = (rectTrack.X + (float)Math.Floor(rectTrack.Width * (day / daysInMonth))) + (TrackTodaySize / 2) - (TrackPointTodaySize / 2);
				rectPoint = new MBRectangleF(pointX, MBMetrics.Scale(1), TrackPointTodaySize, TrackPointTodaySize);
			}
			else {
				var pointX = rectTrack.X + (float)Math.Floor(rectTrack.Width * (day / daysInMonth)) - (TrackPointSize / 2);
				var pointY = (TrackPointTodaySize / 2) + IntExtensions.Center(TrackTodaySize, TrackPointSize);
				rectPoint = new MBRectangleF(pointX, pointY, TrackPointSize, TrackPointSize);
			}
			
			canvas.SetFillColor(color);
			// The alpha stays set on the canvas after this call, which is why DrawTrackToday
			// resets it to 1 first.
			canvas.SetAlpha(alpha);
			canvas.FillEllipseInRect(rectPoint);
		}
		
		/// <summary>
		/// Places a TrackTodaySize square centered on today's unfloored position on the track. It
		/// has a white background, a 4-high top border and 1-wide sides and bottom in the fill
		/// color, and the day number centered inside, shifted down by 1.
		/// </summary>
		private void DrawTrackToday(MBCanvas canvas, MBRectangleF rect) {
			var today = DateTime.Today;
			var daysInMonth = DateTime.DaysInMonth(today.Year, today.Month);
			var widthPercent = ((float)today.Day) / ((float)daysInMonth);
			
			var pointRect = GetTrackRect(rect);
			pointRect.X += pointRect.Width * widthPercent;
			pointRect.X -= TrackTodaySize / 2;
			
			var todayRect = new MBRectangleF(pointRect.X, TrackPointTodaySize / 2, TrackTodaySize, TrackTodaySize);

			
			// Resets the alpha that dot drawing left behind, so the box is not faded.
			canvas.SetAlpha(1);
			
			// Background
			canvas.SetFillColor(Colors.White);
			canvas.FillRect(todayRect);
			
			// Border
			canvas.SetFillColor(filledColor);
			canvas.FillRect(new MBRectangleF(todayRect.X, todayRect.Y, todayRect.Width, MBMetrics.Scale(4)));
			canvas.FillRect(new MBRectangleF(todayRect.X, todayRect.Y, MBMetrics.Scale(1), todayRect.Height));
			canvas.FillRect(new MBRectangleF(todayRect.Right - MBMetrics.Scale(1), todayRect.Y, MBMetrics.Scale(1), todayRect.Height));
			canvas.FillRect(new MBRectangleF(todayRect.X, todayRect.Bottom - MBMetrics.Scale(1), todayRect.Width, MBMetrics.Scale(1)));
			
			// Text
			var textSize = MeasureText(today.Day.ToString(), Fonts.FontExtraSmall);
			DrawText(canvas, today.Day.ToString(), Fonts.FontExtraSmall, Colors.BlackText, new MBRectangleF(todayRect.X + IntExtensions.Center(todayRect.Width, textSize.Width), todayRect.Y + IntExtensions.Center(todayRect.Height, textSize.Height) + MBMetrics.Scale(1), textSize.Width, textSize.Height));
		}

		private void InitializeTheme() {
			SetDrawingEnabled(true);

			this.textColor = Colors.WhiteText;
		}


    }
	
}

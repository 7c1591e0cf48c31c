/*
 * Draws a square checkbox-style toggle with an optional text label to its right, and flips its
 * checked state on a tap. Touches go to an MBGestureDetector, which reports back through the
 * explicit IMBGestureDetectorListener methods. Only a tap changes state; it redraws, plays a sound
 * and raises CheckedChanged. Setting IsChecked from code only redraws, with no event or sound.
 * While disabled, every touch is swallowed before reaching the detector.
 */
using System;
using Android.Views;

namespace Dorladex.Controls
{
	internal class MBToggleSwitch : MBView, IMBGestureDetectorListener
	{
		/// <summary>
		/// DefaultSize is the box edge, LineThickness is both the border width and the check stroke
		/// width, and Spacing is the gap between the box and the label.
		/// </summary>
		private static readonly float DefaultSize = MBMetrics.Scale(19);
		private static readonly float LineThickness = MBMetrics.Scale(2);
		private static readonly float Spacing = MBMetrics.Scale(12);

		private bool isEnabled;
		private bool isChecked;
		private MBColor backgroundDisabledColor;
		private MBColor backgroundOnColor;
		private MBColor backgroundOffColor;
		private MBColor borderColor;
		private MBColor checkColor;
		private MBFont font;
		private string text;
		private MBColor textColor;
		private MBGestureDetector detector;

		public MBToggleSwitch()
		{
			InitializeTheme();
		}

		public MBToggleSwitch(IntPtr ptr, Android.Runtime.JniHandleOwnership ownership)
			: base(ptr, ownership)
		{
		}

		public event EventHandler CheckedChanged;

		public MBColor BackgroundOnColor
		{
			get
			{
				return backgroundOnColor;
			}
			set
			{
				if (!MBColor.Equals(backgroundOnColor, value))
				{
					backgroundOnColor = value;
					SetNeedsDisplay();
				}
			}
		}

		public MBColor BackgroundOffColor
		{
			get
			{
				return backgroundOffColor;
			}
			set
			{
				if (!MBColor.Equals(backgroundOffColor, value))
				{
					backgroundOffColor = value;
					SetNeedsDisplay();
				}
			}
		}

		public MBColor BackgroundDisabledColor
		{
			get
			{
				return backgroundDisabledColor;
			}
			set
			{
				if (!MBColor.Equals(backgroundDisabledColor, value))
				{
					backgroundDisabledColor = value;
					SetNeedsDisplay();
				}
			}
		}

		public MBColor BorderColor
		{
			get
			{
				return borderColor;
			}
			set
			{
				if (!MBColor.Equals(borderColor, value))
				{
					borderColor = value;
					SetNeedsDisplay();
				}
			}
		}

		public MBColor CheckColor
		{
			get
			{
				return checkColor;
			}
			set
			{
				if (!MBColor.Equals(checkColor, value))
				{
					checkColor = value;
					SetNeedsDisplay();
				}
			}
		}

		public bool IsChecked
		{
			get
			{
				return isChecked;
			}
			// A programmatic change raises no CheckedChanged. That is why FormToggleSwitch's
			// IsChecked setter raises its own notification.
			set
			{
				if (isChecked != value)
				{
					isChecked = value;
					SetNeedsDisplay();
				}
			}
		}

		public bool IsEnabled
		{
			get
			{
				return isEnabled;
			}
			set
			{
				if (isEnabled != value)
				{
					isEnabled = value;
					SetNeedsDisplay();
				}
			}
		}

		public string Text
		{
			get
			{
				return text;
			}
			set
			{
				// The label width feeds OnMeasure, so superviews must lay out again as well as
				// redraw.
				if (text != value)
				{
					text = value;
					SetNeedsDisplay();
					this.SetNeedsLayoutOnSuperviews();
				}
			}
		}

		public MBColor TextColor
		{
			get
			{
				return textColor;
			}
			set
			{
				if (!MBColor.Equals(textColor, value))
				{
					textColor = value;
					SetNeedsDisplay();
				}
			}
		}

		public MBFont Font
		{
			get
			{
				return font;
			}
			set
			{
				if (font != value)
				{
					font = value;
					SetNeedsDisplay();
					this.SetNeedsLayoutOnSuperviews();
				}
			}
		}

		/// <summary>
		/// These handlers do nothing and return true; OnTouchTap is the only one that changes
		/// state.
		/// </summary>
		bool IMBGestureDetectorListener.OnTouchCancel(float x, float y)
		{
			return true;
		}

		bool IMBGestureDetectorListener.OnTouchDown(float x, float y)
		{
			return true;
		}

		bool IMBGestureDetectorListener.OnTouchFling(float velocityX, float velocityY)
		{
			return true;
		}

		bool IMBGestureDetectorListener.OnTouchScroll(float x, float y, float distanceX, float distanceY)
		{
			return true;
		}

		bool IMBGestureDetectorListener.OnTouchTap(float x, float y)
		{
			// The field is written directly, so the setter's guard is bypassed. The sound is
			// chosen from the new value, and the event fires last so that handlers read the
			// updated IsChecked.
			isChecked = !isChecked;
			SetNeedsDisplay();

			PlaySound();
			OnValueChanged();

			return true;
		}

		bool IMBGestureDetectorListener.OnTouchUp(float x, float y)
		{
			return true;
		}

		protected override MBSizeF OnMeasure(MBSizeF size)
		{
			// With no label, the view is just the box, a DefaultSize square.
			if (string.IsNullOrEmpty(text))
				return new MBSizeF(DefaultSize, DefaultSize);

			MBTextSizeF sizeText = MeasureText(text, font);
			// Width is the text width, plus the text height for the box, plus Spacing. For
			// example, text 60 × 20 with Spacing 12 measures 92 × 20, matching the offset that
			// DrawText uses.
			sizeText.Width += sizeText.Height;
			sizeText.Width += Spacing;
			return new MBSizeF(sizeText.Width, sizeText.Height);
		}

		protected override void OnDraw(MBCanvas canvas)
		{
			MBRectangleF rect = GetRelativeFrame();

			DrawBox(canvas, rect);
			DrawCheckmark(canvas, rect);
			DrawText(canvas, rect);

			base.OnDraw(canvas);
		}

		protected override bool OnTouchEvent(MBTouchEvent e)
		{
			// While disabled, touches are consumed without toggling. While enabled, they go to the
			// detector, and once the detector has been disposed and is null, they are not handled.
			return !isEnabled
				? true
				: detector != null
					? detector.OnTouchEvent(e)
					: false;
		}

		protected override void OnDisposed()
		{
			if (detector != null)
			{
				// Cleared after Dispose, so later touches see null in OnTouchEvent.
				detector.Dispose();
				detector = null;
			}
			base.OnDisposed();
		}

		private void DrawBox(MBCanvas canvas, MBRectangleF rect)
		{
			// The box is a DefaultSize square at the frame's left edge, vertically centered.
			rect.Y = rect.Height.Center(DefaultSize);
			rect.Height = DefaultSize;
			rect.Width = rect.Height;

			// border
			canvas.SetFillColor(borderColor);
			// The whole box is filled with the border color, then the inset interior is cleared
			// and refilled. Clearing lets the translucent off color blend with cleared pixels
			// rather than with the border color.
			canvas.FillRect(rect);

			// background
			if (!isEnabled)
			{
				canvas.SetFillColor(backgroundDisabledColor);
			}
			else if (isChecked)
			{
				canvas.SetFillColor(backgroundOnColor);
			}
			else
			{
				canvas.SetFillColor(backgroundOffColor);
			}
			rect = new MBRectangleF(rect.X + LineThickness, rect.Y + LineThickness, rect.Width - (LineThickness * 2), rect.Height - (LineThickness * 2));
			canvas.ClearRect(rect);
			canvas.FillRect(rect);
		}

		private void DrawCheckmark(MBCanvas canvas, MBRectangleF rect)
		{
			if (isChecked)
			{
				rect.Y = rect.Height.Center(DefaultSize);
				rect.Height = DefaultSize;
				// The check sits inside the box, inset by twice LineThickness on each side. For
				// example, a box of 19 with a thickness of 2 gives strokes spanning 11.
				float lineLength = rect.Height - (LineThickness * 4);
				canvas.SetStrokeColor(checkColor);
				canvas.SetStrokeWidth(LineThickness);

				rect = new MBRectangleF(rect.X + (LineThickness * 2), rect.Y + (LineThickness * 2), lineLength, lineLength);

				// The short stroke runs from the middle of the left edge to the bottom center. The
				// long stroke starts half a stroke width left of that point so that the two
				// overlap at the joint.
				canvas.DrawStroke(
					new MBPointF(rect.X, rect.Y + (rect.Height * 0.5f)),
					new MBPointF(rect.X + (rect.Width * 0.5f), rect.Bottom)
				);

				canvas.DrawStroke(
					new MBPointF(rect.X + (rect.Width * 0.5f) - (LineThickness / 2), rect.Bottom),
					new MBPointF(rect.Right, rect.Y)
				);
			}
		}

		private void DrawText(MBCanvas canvas, MBRectangleF rect)
		{
			MBTextSizeF sizeText = MeasureText(text, font);
			// The label starts after a square as wide as the frame is tall, plus Spacing. This
			// mirrors the width added in OnMeasure.
			rect.X += rect.Height;
			rect.X += Spacing;
			rect.Y = rect.Height.Center(sizeText.Height) - 1;

			DrawText(canvas, text, font, textColor, new MBRectangleF(rect.X, rect.Y, rect.Width, rect.Height));
		}

		private void PlaySound()
		{
			(IsChecked
				? Sounds.ToggleOn
				: Sounds.ToggleOff)
					.Play();
		}

		private void OnValueChanged()
		{
			if (CheckedChanged != null)
				CheckedChanged(this, EventArgs.Empty);
		}

		private void InitializeTheme()
		{
			SetDrawingEnabled(true);
			SetSoftwareLayerIfNeeded();
			isEnabled = true;
			borderColor = Colors.Theme;
			backgroundDisabledColor = Colors.ButtonGrayBackground;
			backgroundOnColor = Colors.Theme;
			// The off background is translucent, which is why DrawBox clears the interior before
			// filling it.
			backgroundOffColor = Colors.White.Transparent(0.15f);
			checkColor = Colors.White;
			font = Fonts.FontNormal;
			textColor = Colors.BlackText;
			// The detector is given this view as its listener, so gestures come back into the
			// explicit interface methods above.
			detector = new MBGestureDetector(this);
		}
	}
}

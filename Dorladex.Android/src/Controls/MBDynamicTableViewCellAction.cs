/*
 * Describes one action shown in a table cell: an image centred in a given box, with optional
 * word-wrapped text below it, both drawn in one colour. OnLayout must run before OnDraw so that
 * the rectangles are set.
 */
namespace Dorladex.Controls
{
	internal class MBDynamicTableViewCellAction
	{
		private static readonly float Spacing = MBMetrics.Scale(5f);

		private string id;
		private MBImage image;
		private string text;

		private MBRectangleF rectImage;
		private MBRectangleF rectText;

		public MBDynamicTableViewCellAction()
		{
		}
		// ------------------------------------------------------------------------------------
		// properties
		// ------------------------------------------------------------------------------------
		public string Id
		{
			get { return id; }
			set { id = value; }
		}

		public MBImage Image
		{
			get { return image; }
			set { image = value; }
		}

		public string Text
		{
			get { return text; }
			set { text = value; }
		}

		// ------------------------------------------------------------------------------------
		// public methods
		// ------------------------------------------------------------------------------------

		public void OnLayout(float x, float y, float w, float h)
		{
			// Without an image nothing is laid out, and the rectangles keep their previous values.
			if (image == null)
			{
				return;
			}

			var imageSize = image.IntrinsicSize;
			rectImage = new MBRectangleF(x + w.Center(imageSize.Width), y + h.Center(imageSize.Height), imageSize.Width, imageSize.Height);

			if (!string.IsNullOrEmpty(text))
			{
				// Text wraps at the box width, is centred horizontally and sits Spacing below the
				// image.
				var textSize = MBText.MeasureText(text, Fonts.FontExtraExtraSmallBold, w, MBTextFlow.WordWrap);
				rectText = new MBRectangleF(x + w.Center(textSize.Width), rectImage.Bottom + Spacing, textSize.Width, textSize.Height);
			}
		}

		public void OnDraw(MBCanvas canvas, MBColor color)
		{
			// The colour is applied to the image as a mask, and the same colour is used for the
			// text.
			image.AddMask(color);
			image.SetBounds(rectImage);
			image.Draw(canvas);

			if (!string.IsNullOrEmpty(text))
			{
				MBText.DrawText(canvas, text, Fonts.FontExtraExtraSmallBold, color, rectText, MBTextFlow.WordWrap);
			}
		}
	}
}

/*
 * A table cell that can show two extras: a rounded action button on the right (text plus an
 * optional image, filled or outlined) and a caption under the cell image. Each property setter
 * changes its field only when the value differs, then calls UpdateContent. Text, font, image and
 * visibility changes pass true, and colors and outline style pass false. The layout overrides
 * compute rectActionText, rectActionImage, rectImageText and the adorner rectangle, and the draw
 * overrides read those stored rectangles, so a positioning pass has to run before drawing shows
 * current values.
 */
using System;
using Dorladex.Models;
using Dorladex.ViewModels;
using Android.Graphics;
using Android.Runtime;
using Android.Text.Format;

namespace Dorladex.Controls.Specialized {
	
	internal class MBBillShardTableViewCellV2 : MBDynamicTableViewCell {

		private MBColor actionColor;
		private MBColor actionPressColor;
		private MBImage actionImage;
		private string actionText;
		private MBFont actionTextFont;
		private bool isActionOutlined;
		private bool isActionVisible;
		private string imageText;
		private MBColor imageTextColor;
		private MBFont imageTextFont;
		private MBColor imageTextPressColor;
		private MBRectangleF rectActionImage;
		private MBRectangleF rectActionText;
		private MBRectangleF rectImageText;
		
		public MBBillShardTableViewCellV2() {
			InitializeTheme();
		}

		/// <summary>
		/// This constructor wraps an existing native handle and skips InitializeTheme, so the theme
		/// colors and fonts stay at their default values until they are assigned.
		/// </summary>
		public MBBillShardTableViewCellV2(IntPtr ptr, JniHandleOwnership ownership) : base(ptr, ownership) {
		}
		
		public MBColor ActionColor {
			get { return actionColor; }
			set {
				if (!MBColor.Equals(actionColor, value)) {
					actionColor = value;
					UpdateContent(false);
				}
			}
		}
		
		public MBColor ActionPressColor {
			get { return actionPressColor; }
			set {
				if (!MBColor.Equals(actionPressColor, value)) {
					actionPressColor = value;
					UpdateContent(false);
				}
			}
		}
		
		/// <summary>
		/// Replacing the image disposes the previous one, so the cell owns the images it is given.
		/// Reassigning an equal image skips the disposal because of the Equals check.
		/// </summary>
		public MBImage ActionImage {
			get { return actionImage; }
			set {
				if (!MBImage.Equals(actionImage, value)) {
					if (actionImage != null) {
						actionImage.Dispose();
					}
					actionImage = value;
					UpdateContent(true);
				}
			}
		}
		
		public string ActionText {
			get { return actionText; }
			set {
				// Strings compare by value here, so assigning identical text triggers no update.
				if (actionText != value) {
					actionText = value;
					UpdateContent(true);
				}
			}
		}

		public MBFont ActionTextFont {
			get { return actionTextFont; }
			set {
				if (actionTextFont != value) {
					actionTextFont = value;
					UpdateContent(true);
				}
			}
		}

		public bool IsActionOutlined {
			get { return isActionOutlined; }
			set {
				if (isActionOutlined != value) {
					isActionOutlined = value;
					UpdateContent(false);
				}
			}
		}
		
		public bool IsActionVisible {
			get { return isActionVisible; }
			set {
				if (isActionVisible != value) {
					isActionVisible = value;
					UpdateContent(true);
				}
			}
		}
		
		public string ImageText {
			get { return imageText; }
			set {
				if (imageText != value) {
					imageText = value;
					UpdateContent(true);
				}
			}
		}
		
		public MBColor ImageTextColor {
			get { return imageTextColor; }
			set {
				if (!MBColor.Equals(imageTextColor, value)) {
					imageTextColor = value;
					UpdateContent(false);
				}
			}
		}

		public MBFont ImageTextFont {
			get { return imageTextFont; }
			set {
				if (imageTextFont != value) {
					imageTextFont = value;
					UpdateContent(true);
				}
			}
		}

		public MBColor ImageTextPressColor {
			get { return imageTextPressColor; }
			set {
				if (!MBColor.Equals(imageTextPressColor, value)) {
					imageTextPressColor = value;
					UpdateContent(false);
				}
			}
		}

		private void InitializeTheme() {
			actionColor = Colors.MediumGrayText;
			actionTextFont = Fonts.FontNormal;
			imageTextColor = Colors.GrayText;
			imageTextPressColor = Colors.GrayText;
			imageTextFont = Fonts.FontSmall;
		}
		
		/// <summary>
		/// These rectangles are overwritten each time the matching positioning method runs, so
		/// values set from outside last only until the next layout.
		/// </summary>
		public MBRectangleF RectActionImage {
			get { return rectActionImage; }
			set { rectActionImage = value; }
		}
		
		public MBRectangleF RectActionText {
			get { return rectActionText; }
			set { rectActionText = value; }
		}
		
		public MBRectangleF RectImageText {
			get { return rectImageText; }
			set { rectImageText = value; }
		}

		/// <summary>
		/// Measures the caption with a very large width and truncation, so in effect on one line.
		/// The image and the caption are then treated as one block and centered vertically in the
		/// cell. Example: image height 40, spacing 7 and caption height 14 give a block 61 high.
		/// When imageText is empty, RectImage is left alone and rectImageText keeps its old value,
		/// but DrawTextImage ignores that value because it checks the same condition.
		/// </summary>
		protected override void PositionAdditionalContent(MBRectangleF rect) {
			if (!string.IsNullOrEmpty(imageText)) {
				MBTextSizeF textSize = MeasureText(imageText, imageTextFont, 65535f, MBTextFlow.Truncate);
				MBRectangleF imageFrame = RectImage;
				float imageContentHeight = textSize.Height + ImageTextSpacing + imageFrame.Height;
				float imageY = IntExtensions.Center(rect.Height, imageContentHeight);
				
				imageFrame.Y = imageY;
				RectImage = imageFrame;
				// Centers the caption horizontally under the image and puts it ImageTextSpacing
				// below the image's bottom edge.
				rectImageText = new MBRectangleF(imageFrame.X + IntExtensions.Center(imageFrame.Width, textSize.Width), imageFrame.Bottom + ImageTextSpacing, textSize.Width, textSize.Height);
			}
			
			base.PositionAdditionalContent(rect);
		}
		
		/// <summary>
		/// Returns the width that the action takes from the right side of the cell, or 0 when the
		/// action is hidden. The width is text width + 5 + image width (scaled). Example: text 30
		/// with no image gives 35, which is under the minimum of 55. Half of the 20 shortfall (10)
		/// is added to the text width, making it 40, and the action width becomes 55. The return
		/// value is then 55 + 30.
		/// </summary>
		protected override float PositionAdornerText(MBRectangleF rect, float top, float bottom, float left, float right) {
			if (isActionVisible) {
				MBSizeF actionImageSize = MBSizeF.Empty;
				MBTextSizeF actionTextSize = MeasureText(actionText, actionTextFont);
				
				if (actionImage != null) {
					actionImageSize = actionImage.IntrinsicSize;
				}
				
				float actionContentHeight = Math.Max(actionImageSize.Height, actionTextSize.Height);
				float cellContentHeight = bottom - top;
				// The taller of the text and the image sets the action's height, and the action is
				// centered within top..bottom. Each part is then centered within that height.
				float actionY = top + IntExtensions.Center(cellContentHeight, actionContentHeight);
				float actionWidth = actionTextSize.Width + MBMetrics.Scale(5) + actionImageSize.Width;
				
				if (actionWidth < MinimumActionWidth) {
					actionTextSize.Width += (MinimumActionWidth - actionWidth) / 2;
					actionWidth = MinimumActionWidth;
				}

				// The text sits 9 in from the right edge, and the image sits to the left of the
				// text, 14 in from the text's left side measured from the right edge.
				rectActionText = new MBRectangleF(right - actionTextSize.Width - MBMetrics.Scale(9), actionY + IntExtensions.Center(actionContentHeight, actionTextSize.Height), actionTextSize.Width, actionTextSize.Height);
				rectActionImage = new MBRectangleF((right - actionTextSize.Width) - MBMetrics.Scale(14) - actionImageSize.Width, actionY + IntExtensions.Center(actionContentHeight, actionImageSize.Height), actionImageSize.Width, actionImageSize.Height);

				return actionWidth + MBMetrics.Scale(30);
			}
			
			return 0;
		}

		/// <summary>
		/// The base lays out the text first, so RectDetails is current when the adorner is placed
		/// right after its right edge, 1.5 lower.
		/// </summary>
		protected override void PositionText(MBRectangleF rect, float top, float bottom, float left, float right) {
			base.PositionText(rect, top, bottom, left, right);
			
			string adornerText = AdornerText;
			if (!string.IsNullOrEmpty(adornerText)) {
				MBTextSizeF textSize = MeasureText(adornerText, AdornerTextFont);
				MBRectangleF detailsBounds = RectDetails;
				
				RectAdorner = new MBRectangleF(detailsBounds.Right, detailsBounds.Y + MBMetrics.Scale(1.5f), textSize.Width, textSize.Height);
			}
		}
		
		/// <summary>
		/// Ignores the passed rect and fills the full frame. Subtracting the negated SwipeOffset
		/// adds it to the width: an offset of -40 narrows the fill by 40.
		/// </summary>
		protected override void DrawBackground(MBRectangleF rect, MBCanvas canvas) {
			rect = GetFullFrame();
			rect.Width -= -SwipeOffset;
			
			// Save and restore keep this fill color from affecting drawing that happens later.
			canvas.SaveState();
			
			if (IsHighlighted || IsFocus) {
				canvas.SetFillColor(BackgroundPressColor);
			}
			else {
				canvas.SetFillColor(BackgroundColor);
			}
			
			canvas.FillRect(rect);
			canvas.RestoreState();
		}

		protected override void DrawTextAdorner(MBRectangleF rect, MBCanvas canvas, MBRectangleF rectAdorner, MBRectangleF rectAdornerExtra) {
			if (isActionVisible) {
				// The button shape wraps the text, or the union of text and image. If it is
				// narrower than MinimumActionWidth, it grows to the left and keeps its right edge.
				var actionBounds = rectActionText;
				if (actionImage != null) {
					actionBounds = MBRectangleF.Union(rectActionText, rectActionImage);
				}
				if (actionBounds.Width < MinimumActionWidth) {
					actionBounds.X -= MinimumActionWidth - actionBounds.Width;
					actionBounds.Width = MinimumActionWidth;
				}
				
				actionBounds = actionBounds.Adjust(new MBThickness(-3, -9, -5, -9));

				// Choose the correct color - action color or pressed color
				var color = (IsHighlighted || IsFocus) ? actionPressColor : actionColor;

				// Draw the action background, either using a stroke or a fill
				if (isActionOutlined) {
					var path = canvas.CreateRoundedPath(actionBounds.Adjust(new MBThickness(1, 1, 1, 1)), 4, MBCorners.All, true);
					canvas.AddPath(path);
					canvas.SetStrokeColor(color);
					canvas.SetStrokeWidth(MBMetrics.Scale(1));
					canvas.DrawStrokePath();
				}
				else {
					var path = canvas.CreateRoundedPath(actionBounds, 4, MBCorners.All, true);
					canvas.SetFillColor(color);
					canvas.AddPath(path);
					canvas.FillPath();
				}
				
				DrawText(canvas, actionText, actionTextFont, isActionOutlined ? color : Colors.WhiteText, rectActionText);

				if (actionImage != null) {
					canvas.SaveState();

					// The rotation turns about the image center, and the surrounding
					// SaveState/RestoreState limits it to the image.
					if (IsAdornerImageRotating) {
						var centerX = rectActionImage.X + rectActionImage.Width / 2;
						var centerY = rectActionImage.Y + rectActionImage.Height / 2;
						canvas.SetRotation(-90f + AdornerImageRotation, centerX, centerY);
					}

					actionImage.AddMask(isActionOutlined ? color : Colors.WhiteText);
					actionImage.SetBounds(rectActionImage);
					actionImage.Draw(canvas);

					canvas.RestoreState();
				}
			}
			
			// The adorner text is drawn whether or not the action is visible, in the rectangle set
			// by PositionText.
			var adornerText = AdornerText;
			if (!string.IsNullOrEmpty(adornerText)) {
				DrawText(canvas, adornerText, AdornerTextFont, SelectTextColor(AdornerTextPressColor, AdornerTextColor), rectAdorner);
			}
		}

		/// <summary>
		/// The caption is drawn after the base text, in the rectangle computed by
		/// PositionAdditionalContent.
		/// </summary>
		protected override void DrawText(MBRectangleF rect, MBCanvas canvas) {
			base.DrawText(rect, canvas);
			DrawTextImage(rect, canvas, rectImageText);
		}

		/// <summary>
		/// This is a protected virtual hook, so subclasses can replace how the caption is drawn.
		/// The rectangle parameter shadows the field, and the parameter is the one used.
		/// </summary>
		protected virtual void DrawTextImage(MBRectangleF rectangleF, MBCanvas canvas, MBRectangleF rectImageText) {
			if (!string.IsNullOrEmpty(imageText)) {
				DrawText(canvas, imageText, imageTextFont, SelectTextColor(imageTextPressColor, imageTextColor), rectImageText);
			}
		}
		
		
		/// <summary>
		/// Both values are scaled once, on type initialization. MinimumActionWidth is shared by
		/// layout and drawing, so both widen the action in the same way.
		/// </summary>
		private static readonly float ImageTextSpacing = MBMetrics.Scale(7);
		private static readonly float MinimumActionWidth = MBMetrics.Scale(55);
		
	}
	
}

/*
 * Draws a section footer row: a filled background, a thin bottom border, a text on the left and an
 * annotation on the right, both truncated to the padded width. Their positions are computed in
 * UpdateContentLayout, which runs on layout and whenever the text, font or annotation change, and
 * are cached in rectText and rectAnnotationText for OnDraw to use. Colour and the first/last flags
 * only request a redraw. The row's height comes from SectionHeight after scaling, not from its
 * content.
 */
using System;

using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Views;

namespace Dorladex.Controls
{
	class MBTableViewSectionCollapseFooter : MBView
	{
		/// <summary>
		/// Half a unit after scaling; the bottom border strip is this tall.
		/// </summary>
		protected static readonly float BorderThickness = MBMetrics.Scale(0.5f);

		/// <summary>
		/// Stored unscaled and scaled in OnMeasure; changing it neither requests a layout nor a
		/// redraw.
		/// </summary>
		private int sectionHeight;

		/// <summary>
		/// Fixed in InitializeTheme; only its scaled left and its scaled width are used, to inset
		/// the text area.
		/// </summary>
		private MBThickness padding;

		private string annotationText;
		private string text;
		private MBFont textFont;
		private MBColor textColor;

		private MBRectangleF rectText;
		private MBRectangleF rectAnnotationText;
		private bool isFirstInTable;
		private bool isLastInTable;

		public MBTableViewSectionCollapseFooter()
		{
			InitializeTheme();
		}

		public MBTableViewSectionCollapseFooter(IntPtr ptr, Android.Runtime.JniHandleOwnership ownership)
			: base(ptr, ownership)
		{

		}

		public int Key {
			get;
			set;
		}

		public int SectionHeight {
			get
			{
				return sectionHeight;
			}
			set
			{
				sectionHeight = value;
			}
		}

		public string Text {
			get
			{
				return (text);
			}
			set
			{
				if (value != text)
				{
					text = value;
					UpdateContent(layout: true);
				}
			}
		}

		public MBColor TextColor {
			get
			{
				return (textColor);
			}
			set
			{
				if (value != textColor)
				{
					textColor = value;
					UpdateContent();
				}
			}
		}

		public MBFont TextFont {
			get
			{
				return (textFont);
			}
			set
			{
				if (value != textFont)
				{
					textFont = value;
					UpdateContent(layout: true);
				}
			}
		}

		public string AnnotationText {
			get
			{
				return (annotationText);
			}
			set
			{
				if (annotationText != value)
				{
					annotationText = value;
					UpdateContent(layout: true);
				}
			}
		}

		public bool IsFirstInTable {
			get
			{
				return (isFirstInTable);
			}
			set
			{
				if (isFirstInTable != value)
				{
					isFirstInTable = value;

					UpdateContent();
				}
			}
		}

		public bool IsLastInTable {
			get
			{
				return (isLastInTable);
			}
			set
			{
				if (isLastInTable != value)
				{
					isLastInTable = value;

					UpdateContent();
				}
			}
		}

		protected override MBSizeF OnMeasure(MBSizeF size)
		{
			// Full available width, height fixed by SectionHeight: 44 gives Scale(44) whatever the
			// text.
			return new MBSizeF(size.Width, MBMetrics.Scale(sectionHeight));
		}

		protected override void OnLayout(bool changed)
		{
			UpdateContentLayout();
		}

		protected override void OnDraw(MBCanvas canvas)
		{
			MBRectangleF rect = GetHeaderFrame();

			DrawBackground(rect, canvas);
			DrawBorder(rect, canvas);
			DrawText(rect, canvas);
			base.OnDraw(canvas);
		}

		/// <summary>
		/// Virtual so a subclass can move the area used for both layout and drawing.
		/// </summary>
		protected virtual MBRectangleF GetHeaderFrame()
		{
			return GetRelativeFrame();
		}

		/// <summary>
		/// Every change redraws; the cached rectangles are recomputed only for changes that can
		/// move or resize the text.
		/// </summary>
		protected virtual void UpdateContent(bool layout = false)
		{
			SetNeedsDisplay();

			if (layout)
				UpdateContentLayout();
		}

		protected virtual void UpdateContentLayout()
		{
			MBThickness sectionMetrics = padding;
			MBRectangleF rect = GetHeaderFrame();

			// Shifts the text area right by the padding's scaled left and narrows it by the
			// padding's scaled width.
			rect.X += sectionMetrics.ScaledLeft;
			rect.Width -= sectionMetrics.ScaledWidth;

			// Text
			if (!String.IsNullOrEmpty(text))
			{
				MBTextSizeF textSize = MeasureText(text, textFont, rect.Width, MBTextFlow.Truncate);

				// Left-aligned at the inset edge and vertically centred in the frame height.
				rectText = new MBRectangleF(rect.X, rect.Height.Center(textSize.Height), textSize.Width, textSize.Height);
			}
			else
			{
				rectText = MBRectangleF.Empty;
			}

			// Annotation Text
			if (!String.IsNullOrEmpty(annotationText))
			{
				// The annotation always uses FontSmallBold, independent of TextFont, and sits
				// flush with the padded right edge.
				MBTextSizeF textSize = MeasureText(annotationText, Fonts.FontSmallBold, rect.Width, MBTextFlow.Truncate);
				rectAnnotationText = new MBRectangleF(rect.Right - textSize.Width, rect.Height.Center(textSize.Height), textSize.Width, textSize.Height);
			}
			else
			{
				rectAnnotationText = MBRectangleF.Empty;
			}
		}

		protected virtual void DrawBackground(MBRectangleF rect, MBCanvas canvas)
		{
			canvas.SetFillColor(Colors.TableViewCellBackground);
			canvas.FillRect(rect);
		}

		/// <summary>
		/// Fills a full-width strip of BorderThickness along the bottom edge of the frame.
		/// </summary>
		protected virtual void DrawBorder(MBRectangleF rect, MBCanvas canvas)
		{
			//draw below (inset)
			MBRectangleF borderCurveRect = new MBRectangleF(0, rect.Height - BorderThickness, rect.Width, BorderThickness);
			canvas.SetFillColor(Colors.TableViewHeaderBorder);
			canvas.FillRect(borderCurveRect);
		}

		protected virtual void DrawText(MBRectangleF rect, MBCanvas canvas)
		{
			// Empty strings are skipped, so the empty rectangles set for them in layout are never
			// drawn into.
			if (!String.IsNullOrEmpty(text))
			{
				DrawText(canvas, text, textFont, textColor, rectText, MBTextAlignment.Left, MBTextFlow.Truncate);
			}

			if (!String.IsNullOrEmpty(annotationText))
			{
				DrawText(canvas, annotationText, Fonts.FontSmallBold, Colors.TableViewSectionAnnotationText, rectAnnotationText, MBTextAlignment.Left, MBTextFlow.Truncate);
			}
		}

		private void InitializeTheme()
		{
			// Drawing must be enabled for OnDraw to paint the background, border and text.
			SetDrawingEnabled(true);

			this.padding = new MBThickness(0, 80.0f, 0, 13.0f);

			this.textColor = Colors.Theme;
			this.textFont = Fonts.FontMediumNarrowBold;
		}

	}
}

/*
 * Section header view that fills its frame with a background color, draws thin top and bottom
 * borders, a left-aligned title and an optional annotation at the right edge. Setters for text,
 * annotation or font call UpdateContent(true) to remeasure both text rects, while color and
 * first/last flags only request a redraw. OnLayout also recomputes the rects, and OnDraw paints
 * background, border, then text. Subclasses can override GetHeaderFrame and the draw steps, and
 * can read RectText.
 */
using System;
using Android.Content;
using static Android.Views.View;
using Android.Util;
using Dx = Android.Graphics.Drawables;
using Android.Widget;
using Android.Views;

namespace Dorladex.Controls
{
	internal class MBTableViewSectionHeader : MBView
	{
		protected static readonly float BorderThickness = MBMetrics.Scale(0.5f);

		/// <summary>
		/// Height in unscaled units; OnMeasure scales it each time the view is measured.
		/// </summary>
		int sectionHeight;
		MBThickness padding;

		string annotationText;
		string text;
		MBFont textFont;
		MBColor textColor;
		MBColor backgroundColor;
		MBColor borderColor;
		MBRectangleF rectText;
		MBRectangleF rectAnnotationText;
		bool isFirstInTable;
		bool isLastInTable;

		#region Constructors

		public MBTableViewSectionHeader()
		{
			InitializeTheme();
		}

		/// <summary>
		/// This constructor skips InitializeTheme, so padding, colors and font keep their default
		/// values.
		/// </summary>
		public MBTableViewSectionHeader(IntPtr ptr, Android.Runtime.JniHandleOwnership ownership) : base(ptr, ownership)
		{
		}

		#endregion

		#region Properties


		public int Key { get; set; }

		public MBColor BackgroundColor
		{
			get { return backgroundColor; }
			set
			{
				if (!MBColor.Equals(backgroundColor, value))
				{
					backgroundColor = value;
					SetNeedsDisplay();
				}
			}
		}

		public MBColor BorderColor
		{
			get { return borderColor; }
			set
			{
				if (!MBColor.Equals(borderColor, value))
				{
					borderColor = value;
					SetNeedsDisplay();
				}
			}
		}

		public int SectionHeight
		{
			get { return sectionHeight; }
			set { sectionHeight = value; }
		}

		public string Text
		{
			get { return text; }
			set
			{
				if (value != text)
				{
					text = value;
					UpdateContent(true);
				}
			}
		}

		public MBColor TextColor
		{
			get { return textColor; }
			set
			{
				if (value != textColor)
				{
					textColor = value;
					UpdateContent();
				}
			}
		}

		public MBFont TextFont
		{
			get { return textFont; }
			set
			{
				if (value != textFont)
				{
					textFont = value;
					UpdateContent(true);
				}
			}
		}

		public string AnnotationText
		{
			get { return annotationText; }
			set
			{
				if (annotationText != value)
				{
					annotationText = value;
					UpdateContent(true);
				}
			}
		}

		public bool IsFirstInTable
		{
			get { return isFirstInTable; }
			set
			{
				if (isFirstInTable != value)
				{
					isFirstInTable = value;
					UpdateContent();
				}
			}
		}

		public bool IsLastInTable
		{
			get { return isLastInTable; }
			set
			{
				if (isLastInTable != value)
				{
					isLastInTable = value;
					UpdateContent();
				}
			}
		}

		protected MBRectangleF RectText
		{
			get { return rectText; }
		}
		#endregion

		#region Methods

		protected override MBSizeF OnMeasure(MBSizeF size)
		{
			// return preferred header size
			return new MBSizeF(size.Width, MBMetrics.Scale(sectionHeight));
		}

		protected override void OnLayout(bool changed)
		{
			UpdateContentLayout();
		}

		protected override void OnDraw(MBCanvas canvas)
		{
			// draw content frame
			var rect = GetHeaderFrame();
			DrawBackground(rect, canvas);
			DrawBorder(rect, canvas);
			DrawText(rect, canvas);

			// draw default implementation (subviews)
			base.OnDraw(canvas);
		}

		/// <summary>
		/// Layout and drawing both use this frame, so an override moves the text rects and the
		/// painted area together.
		/// </summary>
		protected virtual MBRectangleF GetHeaderFrame()
		{
			return GetRelativeFrame();
		}

		/// <summary>
		/// A redraw is always requested; the text rects are recomputed only when the caller passes
		/// true because the text size may have changed.
		/// </summary>
		protected virtual void UpdateContent(bool layout = false)
		{
			SetNeedsDisplay();

			if (layout)
				UpdateContentLayout();
		}

		protected virtual void UpdateContentLayout()
		{
			// resolve effective rect
			var padding = this.padding;
			var rect = GetHeaderFrame();
			// Only horizontal padding is applied; the vertical position comes from centering
			// within the full header height.
			rect.X += padding.ScaledLeft;
			rect.Width -= padding.ScaledWidth;

			// resolve text rect
			if (!String.IsNullOrEmpty(text))
			{
				var size = MeasureText(text, textFont, rect.Width, MBTextFlow.Truncate);
				// The text rect starts at the padded left edge, and its Y comes from Center
				// applied to the header height and the measured text height.
				rectText = new MBRectangleF(rect.X, rect.Height.Center(size.Height), size.Width, size.Height);
			}
			else
			{
				rectText = MBRectangleF.Empty;
			}

			// resolve annotation (right text) rect
			if (!String.IsNullOrEmpty(annotationText))
			{
				// The annotation is measured with the same fixed font that DrawText uses for it;
				// changing one without the other misplaces the text.
				var size = MeasureText(annotationText, Fonts.FontSmallBold, rect.Width, MBTextFlow.Truncate);
				// Right-aligned by placing X at the padded right edge minus the measured width.
				rectAnnotationText = new MBRectangleF(rect.Right - size.Width, rect.Height.Center(size.Height), size.Width, size.Height);
			}
			else
			{
				rectAnnotationText = MBRectangleF.Empty;
			}
		}

		protected virtual void DrawBackground(MBRectangleF rect, MBCanvas canvas)
		{
			canvas.SetFillColor(backgroundColor);
			canvas.FillRect(rect);
		}

		protected virtual void DrawBorder(MBRectangleF rect, MBCanvas canvas)
		{
			// draw horizontal borders
			canvas.SetFillColor(borderColor);
			// Borders are drawn from the origin using the header rect's size, BorderThickness
			// thick, one at the top edge and one at the bottom edge.
			canvas.FillRect(new MBRectangleF(0, 0, rect.Width, BorderThickness));
			canvas.FillRect(new MBRectangleF(0, rect.Height - BorderThickness, rect.Width, BorderThickness));
		}

		protected virtual void DrawText(MBRectangleF rect, MBCanvas canvas)
		{
			// draw text at the center of rect
			if (!String.IsNullOrEmpty(text))
			{
				DrawText(canvas, text, textFont, textColor, rectText, MBTextAlignment.Left, MBTextFlow.Truncate);
			}

			// draw annotation text at the right side
			if (!String.IsNullOrEmpty(annotationText))
			{
				DrawText(canvas, annotationText, Fonts.FontSmallBold, Colors.TableViewSectionAnnotationText, rectAnnotationText, MBTextAlignment.Left, MBTextFlow.Truncate);
			}
		}

		private void InitializeTheme()
		{
			SetDrawingEnabled(true);

			this.padding = new MBThickness(0f, 13f, 0f, 13f);

			this.backgroundColor = Colors.TableViewHeaderBackground;
			this.borderColor = Colors.TableViewHeaderBorder;
			this.textColor = Colors.TableViewHeaderText;
			this.textFont = Fonts.FontNormalBold;
		}
		#endregion
	}
}

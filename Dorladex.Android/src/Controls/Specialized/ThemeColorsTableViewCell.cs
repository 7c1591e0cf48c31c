/*
 * Builds a table cell that draws a row of small colored squares beneath its title text.
 * ThemeColorsTableViewCell exposes Palette, fed by an optional PaletteBinding, and forwards the
 * array to MBThemeColorsTableViewCell, which stores and paints it. When drawing, the title is
 * moved so that the title and the squares are centered together, and DrawPalette places the
 * squares just below the title starting from the left padding.
 */
using System;

namespace Dorladex.Controls.Specialized
{
	internal class ThemeColorsTableViewCell : TableViewCell
	{
		public ThemeColorsTableViewCell() : base(new MBThemeColorsTableViewCell())
		{
		}

		public new MBThemeColorsTableViewCell View { get { return (MBThemeColorsTableViewCell)base.View; } }

		public MBColor[] Palette {
			get { return View.Palette; }
			set
			{
				// Reference comparison: a new array holding the same colors still counts as a
				// change.
				if (View.Palette != value)
				{
					View.Palette = value;
					OnPropertyChanged("Palette");
				}
			}
		}

		public Dorladex.Data.Binding PaletteBinding {
			// Same binding pattern as the other controls: dispose the old binding, aim the new one
			// at Palette and copy the source value in at once.
			get { return paletteBinding; }
			set
			{
				if (paletteBinding != value)
				{
					if (paletteBinding != null)
						paletteBinding.Dispose();
					paletteBinding = value;
					if (paletteBinding != null)
					{
						paletteBinding.Target = this;
						paletteBinding.TargetPath = "Palette";
						paletteBinding.UpdateTarget();
					}
					OnPropertyChanged("PaletteBinding");
				}
			}
		}

		protected override void OnDisposed()
		{
			// Going through the setter disposes the binding.
			PaletteBinding = null;
			base.OnDisposed();
		}

		Dorladex.Data.Binding paletteBinding;
	}

	internal class MBThemeColorsTableViewCell : MBTableViewCell
	{
		public MBThemeColorsTableViewCell()
		{
			// Starts as an empty array so DrawPalette can read Length without a null check; the
			// JNI constructor sets it too.
			palette = new MBColor[0];
		}

		public MBThemeColorsTableViewCell(IntPtr ptr, Android.Runtime.JniHandleOwnership ownership) : base(ptr, ownership)
		{
			palette = new MBColor[0];
		}

		public MBColor[] Palette {
			get { return palette; }
			set
			{
				if (palette != value)
				{
					palette = value;
					UpdateContent(false, false);
				}
			}
		}

		protected override void OnDraw(MBCanvas canvas)
		{
			// The base drawing runs first, so the squares are painted over it.
			base.OnDraw(canvas);

			// Only the frame's height is used by DrawPalette; x comes from Padding.
			var rect = GetContentFrame();
			DrawPalette(rect, canvas);
		}

		protected override void DrawTextTitle(MBRectangleF rect, MBCanvas canvas, MBRectangleF rectText)
		{
			// The text line, one row of squares and the gap are centered as a single block. For
			// example, a 20-unit text line with 15-unit squares and 2-unit spacing forms a 37-unit
			// block.
			var heightIndicators = rectText.Height + SquareSize + SquareSpacing;

			rectText.Y = rect.Height.Center(heightIndicators);
			base.DrawTextTitle(rect, canvas, rectText);
		}

		protected virtual void DrawPalette(MBRectangleF rect, MBCanvas canvas)
		{
			var padding = Padding;
			var palette = Palette;
			var size = SquareSize;
			var spacing = SquareSpacing;
			var heightIndicators = size + spacing + RectTitle.Height;
			var x = (float)padding.ScaledLeft;
			// Uses the same centered block as DrawTextTitle, then steps past the title height and
			// the gap so the squares sit directly below the text.
			var y = rect.Height.Center(heightIndicators) + RectTitle.Height + spacing;

			// Saving and restoring keeps the fill color set in the loop from affecting later
			// drawing.
			canvas.SaveState();

			// Each square advances by its size plus the spacing; 15 and 2 give offsets 0, 17 and
			// 34 from the left padding. An empty palette draws nothing.
			for (int i = 0, count = palette.Length; i < count; i++)
			{
				canvas.SetFillColor(palette[i]);
				canvas.FillRect(new MBRectangleF(x, y, size, size));

				x += size;
				x += spacing;
			}

			canvas.RestoreState();
		}

		MBColor[] palette;

		static readonly float SquareSize = MBMetrics.Scale(15);
		static readonly float SquareSpacing = MBMetrics.Scale(2);
	}
}

/*
 * Lists theme color choices as a picker-style table. Each row shows a check mark when selected,
 * the theme's name and a strip of its palette colors. The source builds ThemeColorsTableViewCell
 * rows and binds each row's color, name and palette to its item's Theme through converters created
 * once per source.
 */
using Dorladex.Data;

namespace Dorladex.Controls.Specialized
{
	internal class ThemeColorsTableView : TableView<ViewModels.Settings.ThemeColorViewModel>
	{
		public ThemeColorsTableView()
		{
			InitializeTheme();
		}

		protected override TableViewSource<ViewModels.Settings.ThemeColorViewModel> CreateSource()
		{
			return new ThemeColorsTableViewSource(this);
		}

		void InitializeTheme()
		{
			// Picker selection style; the check-mark visibility below follows the cell's own
			// IsSelected.
			SelectionStyle = MBTableViewSelectionStyle.Picker;
		}

		class ThemeColorsTableViewSource : TableViewSource<ViewModels.Settings.ThemeColorViewModel>
		{
			public ThemeColorsTableViewSource(ThemeColorsTableView table) : base(table)
			{
				// Each converter is created once here and shared by every cell this source
				// updates.
				converterAdornerImageColor = new ThemeColorToAdornerImageColorConverter();
				converterName = new ThemeColorToNameConverter();
				converterPalette = new ThemeColorToPaletteConverter();
			}

			protected override TableViewCell CreateCell()
			{
				// UpdateCell casts each cell to ThemeColorsTableViewCell, which holds only because
				// this method creates that type.
				return new ThemeColorsTableViewCell();
			}

			protected override void UpdateCell(TableViewCell cell, ViewModels.Settings.ThemeColorViewModel item)
			{
				cell.AdornerImage = new MBImage("Images/cell_icon_check_small");
				cell.TextFont = Fonts.FontMedium;
				// The same converter supplies both the normal and the pressed color of the check
				// mark.
				cell.UpdateAdornerImageColorBinding(item, "Theme", converterAdornerImageColor);
				cell.UpdateAdornerImagePressColorBinding(item, "Theme", converterAdornerImageColor);
				// Bound to the cell itself, not the item, so the check mark tracks selection.
				cell.UpdateIsAdornerImageVisibleBinding(cell, "IsSelected");
				cell.UpdateTextBinding(item, "Theme", converterName);
				((ThemeColorsTableViewCell)cell).PaletteBinding = new Dorladex.Data.Binding(item, "Theme", converterPalette);

				// On a reused cell, assigning a new PaletteBinding disposes the one set on the
				// previous update.
				base.UpdateCell(cell, item);
			}

			ThemeColorToPaletteConverter converterPalette;
			ThemeColorToNameConverter converterName;
			ThemeColorToAdornerImageColorConverter converterAdornerImageColor;
		}
	}
}

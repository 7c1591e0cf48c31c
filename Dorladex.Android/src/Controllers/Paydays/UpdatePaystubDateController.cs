/*
 * Popup that lists candidate paystub dates as a picker-style table. The table's items, its
 * selection command and its selected item all come from UpdatePaystubDateViewModel. Each rendered
 * cell restyles itself when it is selected.
 */
using Android.App;
using Android.Content.PM;
using Dorladex.Controls;
using Dorladex.Data;
using Dorladex.Resources;
using Dorladex.ViewModels.Paydays;

namespace Dorladex.Controllers.Paydays
{
    [Activity(Name = "com.dorladex.android.paydays.UpdatePaystubDateActivity", ScreenOrientation = ScreenOrientation.Portrait)]
    internal class UpdatePaystubDateController : PopupController
    {
        public UpdatePaystubDateController() : base(new UpdatePaystubDateViewModel())
		{
        }

        protected override void OnInitialized()
		{
			var viewModel = GetViewModel<UpdatePaystubDateViewModel>();
            Title = Strings.UpdatePaystubDateTitle;
            // The two converters map a cell's IsSelected flag to one of two styles: theme color
            // with a bold font, or black text with a regular font. Each is created once and shared
            // by every cell.
            var converterColor = new BooleanToColorConverter(Colors.Theme, Colors.BlackText);
		    var converterFont = new BooleanToFontConverter(Fonts.FontMediumLargeBold, Fonts.FontMediumLarge);
            var tableView = new TableView<UpdatePaystubDateDateTimeViewModel>
            {
                Command = viewModel.SelectCommand,
                ItemsBinding = new Binding(viewModel, "Items"),
                RenderedCallback = (cell, date) =>
                {
                    // Text comes from the item's Text property. The check icon's visibility, the
                    // text color and the font bind to the cell's own IsSelected, so they follow
                    // selection rather than item data.
                    cell.UpdateTextBinding(date, "Text");
                    cell.AdornerImage = new MBImage("Images/cell_icon_check_small");
                    cell.AdornerImageColor = Colors.Theme;
                    cell.AdornerImagePressColor = Colors.Theme;
                    cell.UpdateIsAdornerImageVisibleBinding(cell, "IsSelected");
                    cell.UpdateTextColorBinding(cell, "IsSelected", converterColor);
                    cell.UpdateTextFontBinding(cell, "IsSelected", converterFont);
                },
                SelectedItemBinding = new Binding(viewModel, "SelectedDate"), 
                SelectionStyle = MBTableViewSelectionStyle.Picker
            };
		    AddControlView(tableView);
		}
    }

}

/*
 * Shows a popup listing candidate due dates in a picker-style table bound to the view model's
 * Items. Tapping a row runs SelectCommand, and the table's selection is bound to SelectedDate.
 * Each row's text comes from its item's Text. A checkmark, the theme colour and a bold font appear
 * only while the cell's IsSelected is true.
 */
using Android.App;
using Android.Content.PM;
using Dorladex.Controls;
using Dorladex.Data;
using Dorladex.Resources;
using Dorladex.ViewModels.Reminders;

namespace Dorladex.Controllers
{
    [Activity(Name = "com.dorladex.android.reminders.UpdateDueDateActivity", ScreenOrientation = ScreenOrientation.Portrait)]
    internal class UpdateDueDateController : PopupController
    {
        public UpdateDueDateController() : base(new UpdateDueDateViewModel())
        {}

        protected override void OnInitialized()
        {
            UpdateDueDateViewModel viewModel = GetViewModel<UpdateDueDateViewModel>();

            Title = Strings.AdjustDueDateTitle;

            // True, meaning selected, maps to the theme colour and bold font; false maps to black
            // text and the regular font.
            BooleanToColorConverter converterColor = new BooleanToColorConverter(Colors.Theme, Colors.BlackText);
            BooleanToFontConverter converterFont = new BooleanToFontConverter(Fonts.FontMediumLargeBold, Fonts.FontMediumLarge);

            TableView<UpdateDueDateDateTimeViewModel> table = new TableView<UpdateDueDateDateTimeViewModel>
            {
                Command = viewModel.SelectCommand,
                RenderedCallback = delegate(TableViewCell cell, UpdateDueDateDateTimeViewModel date)
                {
                    cell.UpdateTextBinding(date, "Text");
                    cell.AdornerImage = new MBImage("Images/cell_icon_check_small");
                    cell.AdornerImageColor = Colors.Theme;
                    cell.AdornerImagePressColor = Colors.Theme;
                    // These three bindings read the cell's own IsSelected rather than the item, so
                    // row styling follows the table's selection.
                    cell.UpdateIsAdornerImageVisibleBinding(cell, "IsSelected");
                    cell.UpdateTextColorBinding(cell, "IsSelected", converterColor);
                    cell.UpdateTextFontBinding(cell, "IsSelected", converterFont);
                },
                RowHeight = 60,
                SelectedItemBinding = new Binding(viewModel, "SelectedDate"),
                SelectionStyle = MBTableViewSelectionStyle.Picker
            };
            AddControlView(table);
            table.ItemsBinding = new Binding(viewModel, "Items");
        }
    }
}

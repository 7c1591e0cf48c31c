/*
 * Embedded section that lists contacts from ContactViewModel under a bold heading. It is hidden
 * while HasItems is false, uses a non-scrolling table inside the grid, and ends with a 25-unit
 * spacer. Tapping a row runs the view model's SelectCommand.
 */
using System;
using Dorladex.Controls;
using Dorladex.Data;
using Dorladex.Models;
using Dorladex.Resources;
using Dorladex.ViewModels.Reminders;

namespace Dorladex.Controllers.Reminders
{
    internal class ContactView : DorladexView<ContactViewModel>
    {

        protected override void OnInitialized()
        {
            var viewModel = ViewModel;
            var grid = new VerticalGrid
            {
                IsVisibleBinding = new Binding(viewModel, "HasItems")
            };
            grid.Add(MBGridSizing.Auto, new Label
            {
                Font = Fonts.FontNormalBold,
                Padding = new MBThickness(0, 13, 0, 0),
                Text = Strings.ReminderContact,
                TextColor = Colors.DarkGrayText
            });
            // Both converters are created once and shared by every rendered cell. The same Type
            // property feeds both a row's icon and its label text.
            var converterImage = new ContactTypeToImageConverter();
            var converterText = new ContactTypeConverter();
            grid.Add(MBGridSizing.Fixed, 10);
            grid.Add(MBGridSizing.Auto, new TableView<Contact>
            {
                Command = viewModel.SelectCommand,
                IsScrollEnabled = false, 
                IsStandalone = false,
                ItemsBinding = new Binding(viewModel, "Items"),
                RenderedCallback = (cell, contact) =>
                {
                    // The image and pressed-image colors are the same, so the icon keeps its color
                    // when the row is pressed. The details line shows the contact's DisplayValue.
                    cell.ImageColor = Colors.TableViewCellImage;
                    cell.ImagePressColor = Colors.TableViewCellImage;
                    cell.UpdateImageBinding(contact, "Type", converterImage);
                    cell.UpdateTextBinding(contact, "Type", converterText);
                    cell.UpdateDetailsTextBinding(contact, "DisplayValue");
                }
            });
            grid.Add(MBGridSizing.Fixed, 25);
            View = grid;
        }
    }
}

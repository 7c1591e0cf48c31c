/*
 * Builds the contacts section for a service: a titled, non-scrolling table of contacts whose whole
 * grid stays hidden until the SubServicesContactViewModel reports IsReady. Each row shows the
 * contact's DisplayValue as details, and its Type is turned into both the icon and the title text
 * through two converters shared by all rows. Tapping a row runs the model's SelectCommand, and the
 * finished grid becomes this view's View for a parent to place.
 */
using Dorladex.Controls;
using Dorladex.Data;
using Dorladex.Models;
using Dorladex.ViewModels.Services;
using Dorladex.Resources;

namespace Dorladex.Controllers.Services
{
    class SubServicesContactView : DorladexView<SubServicesContactViewModel>
    {
        protected override void OnInitialized()
        {
            VerticalGrid grid = new VerticalGrid
            {
                IsVisibleBinding = new Binding(ViewModel, "IsReady"),
            };

            grid.Add(MBGridSizing.Auto, new Label
            {
                Font = Fonts.FontNormalBold,
                Padding = new MBThickness(0, 13, 0, 0),
                Text = Strings.ServiceContact,
                TextColor = Colors.DarkGrayText,
            });

            ContactTypeToImageConverter converterImage = new ContactTypeToImageConverter();
            ContactTypeConverter converterText = new ContactTypeConverter();

            grid.Add(MBGridSizing.Fixed, 10);
            grid.Add(MBGridSizing.Auto, new TableView<Contact>
            {
                Command = ViewModel.SelectCommand,
                IsScrollEnabled = false,
                IsStandalone = false,
                ItemsBinding = new Binding
                {
                    Source = ViewModel,
                    SourcePath="Items",
                },
                RenderedCallback = delegate(TableViewCell cell, Contact contact)
                {
                    cell.ImageColor = Colors.TableViewCellImage;
                    // The press color matches the normal color, so the icon keeps its color while
                    // a row is pressed.
                    cell.ImagePressColor = Colors.TableViewCellImage;
                    cell.UpdateDetailsTextBinding(contact, "DisplayValue");
                    cell.UpdateImageBinding(contact, "Type", converterImage);
                    // Type is bound twice, once through the image converter for the icon and once
                    // through the text converter for the row's title.
                    cell.UpdateTextBinding(contact, "Type", converterText);
                },
            });

            grid.Add(MBGridSizing.Fixed, 25);

            View = grid;
        }
    }
}

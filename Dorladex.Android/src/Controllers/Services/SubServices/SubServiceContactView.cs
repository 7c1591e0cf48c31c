/*
 * Builds the contact section of a sub-service page: a title, then a non-scrolling table with one
 * row per Contact from the view model's Items, shown once IsReady is true. A row's title and image
 * both come from the contact's Type through two converters, its details come from DisplayValue,
 * and a tap goes to SelectCommand.
 */
namespace Dorladex.Controllers.Services.SubServices
{
   using Dorladex.Controls;
   using Dorladex.Controllers.Notifications;
   using Dorladex.Data;
   using Dorladex.Models;
   using Dorladex.Resources;
   using Dorladex.ViewModels.Services.SubServices;
   using System;

   class SubServiceContactView : DorladexView<SubServiceContactViewModel>
   {
      protected override void OnInitialized()
      {
         var content = new VerticalGrid() { IsVisibleBinding = new Binding(ViewModel, "IsReady") };
         content.Add(MBGridSizing.Auto, new Label() { Font = Fonts.FontNormalBold, Padding = new MBThickness(0, 13, 0, 0), Text = Strings.ServiceContact, TextColor = Colors.DarkGrayText });
         // One instance of each converter is shared by every rendered cell.
         var converterImage = new ContactTypeToImageConverter();
         var converterText = new ContactTypeConverter();
         content.Add(MBGridSizing.Fixed, 10);
         content.Add(MBGridSizing.Auto, new TableView<Contact>()
         {
            Command = this.ViewModel.SelectCommand,
            IsScrollEnabled = false,
            IsStandalone = false,
            ItemsBinding = new Binding(ViewModel, "Items"),
            RenderedCallback = (cell, contact) =>
            {
               cell.ImageColor = Colors.TableViewCellImage;
               // The press color equals the normal color, so the icon keeps the same tint while
               // the row is pressed.
               cell.ImagePressColor = Colors.TableViewCellImage;
               cell.UpdateDetailsTextBinding(contact, "DisplayValue");
               cell.UpdateImageBinding(contact, "Type", converterImage);
               cell.UpdateTextBinding(contact, "Type", converterText);
            }
         });
         content.Add(MBGridSizing.Fixed, 25);
         this.View = content;
      }
   }
}

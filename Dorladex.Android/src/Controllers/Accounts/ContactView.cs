/*
 * Renders an account's contacts as a section with a bold heading, a non-scrolling table and a
 * 25-unit bottom gap. The whole section is bound to the view model's IsNotEmpty, and tapping a row
 * runs SelectCommand.
 */
namespace Dorladex.Controllers.Accounts
{
	using Controls;
	using Data;
	using Resources;
	using ViewModels.Accounts;

	internal class ContactView : DorladexView<ContactViewModel>
	{
		protected override void OnInitialized()
		{
			var root = new VerticalGrid { IsVisibleBinding = new Binding(ViewModel, "IsNotEmpty") };
			root.Add(MBGridSizing.Auto, new Label { Font = Fonts.FontNormalBold, Padding = new MBThickness(0, 13, 0, 0), Text = Strings.AccountContact, TextColor = Colors.DarkGrayText });

			var converterImage = new ContactTypeToImageConverter();
			var converterText = new ContactTypeConverter();
			root.Add(MBGridSizing.Fixed, 10);
			// Each row takes both its icon and its title from the contact's Type through two
			// converters, which are created once and shared by all rows. The detail line shows
			// DisplayValue, and the image keeps the same colour whether or not it is pressed.
			root.Add(MBGridSizing.Auto, new TableView<Models.Contact>
			{
				Command = ViewModel.SelectCommand,
				IsScrollEnabled = false,
				IsStandalone = false,
				ItemsBinding = new Binding(ViewModel, "Items"),
				RenderedCallback = (cell, contact) =>
				{
					cell.ImageColor = Colors.TableViewCellImage;
					cell.ImagePressColor = Colors.TableViewCellImage;
					cell.UpdateDetailsTextBinding(contact, "DisplayValue");
					cell.UpdateImageBinding(contact, "Type", converterImage);
					cell.UpdateTextBinding(contact, "Type", converterText);
				}
			});
			root.Add(MBGridSizing.Fixed, 25);

			View = root;
		}
	}
}

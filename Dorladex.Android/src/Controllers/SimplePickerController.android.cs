/*
 * Connects a PickerViewModel to PickerController: it copies the commands, binds the items and the
 * selection by property name, and can add a centred footer label.
 */
using Dorladex.Controls;
using Dorladex.Data;
using Dorladex.ViewModels;

namespace Dorladex.Controllers {
	internal abstract class SimplePickerController : PickerController {
		protected SimplePickerController(ViewModel model)
			: base(model) {
		}

		protected void InitializePicker<TValue>(PickerViewModel<TValue> model, IValueConverter converter, string headerText) {
			CancelCommand			 = model.CancelCommand;
			DoneCommand				 = model.DoneCommand;
			HeaderText				 = headerText;
			// The title of each item is read from its Value property through the given converter.
			ItemTitleBinding		 = new Binding { Converter = converter, SourcePath = "Value" };
			ItemsBinding			 = new Binding(model, "Items");
			// Two-way, so the model's selection reaches the picker and a committed choice flows
			// back to the model.
			SelectedItemBinding		 = new Binding(model, "SelectedItem", BindingMode.TwoWay);
		}

		protected void InitializePicker<TValue>(PickerViewModel<TValue> model, IValueConverter converter, string headerText, string footerText) {
			InitializePicker(model, converter, headerText);
			// After the base setup, a single centred label with the footer text becomes the table
			// footer.
			TableViewFooter footerView = new TableViewFooter();
			footerView.AddControlView(
				new Label {
					TextAlignment = MBTextAlignment.Center,
					Font = Fonts.FontMedium,
					Text = footerText
				}
			);
			Footer = footerView;
		}
	}
}

/*
 * Shows a single-choice popup of strings in which the item list, the selection and the cancel and
 * done actions all bind to a ChooseSupportChoiceViewModel created in the constructor. SelectedItem
 * is bound two-way, so choosing a row writes the choice back into the view model.
 */
using Dorladex.Controls;
using Dorladex.Controls.Popups;
using Dorladex.Data;
using Dorladex.ViewModels.Support;

namespace Dorladex.Controllers.Popups
{
	class ChooseSupportChoicePopup : DorladexPopup
	{
		public ChooseSupportChoicePopup ()
			: base (new ChooseSupportChoiceViewModel ())
		{
		}

		protected override void OnInitialized ()
		{
			ChooseSupportChoiceViewModel vm = GetViewModel<ChooseSupportChoiceViewModel> ();

			SimplePickerStringTableView table = new SimplePickerStringTableView ();

			AddControlView (
				new SimplePickerPopupOverlay <string> (table) {
					CancelCommand = vm.CancelCommand,
					DoneCommand = vm.DoneCommand,
					ItemTitleFont = Fonts.FontMedium,
					ItemTitleTextFlow = MBTextFlow.WordWrap,
					ItemsBinding = new Binding (vm, "Items"),
					SelectedItemBinding = new Binding (vm, "SelectedItem", BindingMode.TwoWay),
				}
			);

			// The base initializer runs only after the overlay has been added as the popup's
			// control view.
			base.OnInitialized ();
		}
	}
}

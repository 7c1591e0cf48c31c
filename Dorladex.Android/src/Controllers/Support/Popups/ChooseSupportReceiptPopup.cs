/*
 * Shows a picker popup that lists the view model's bill receipts, each row with a logo, a title
 * and up to two wrapped lines of details. Picking a row writes SelectedItem back to the view
 * model, and Done or Cancel run its commands.
 */
using Dorladex.Controls.Popups;
using Dorladex.Data;
using Dorladex.Models;
using Dorladex.Resources;
using Dorladex.ViewModels.Support;
using Color = Dorladex.Controls.Colors;
using Fonts = Dorladex.Controls.Fonts;
using MBGridAlignment = Dorladex.Controls.MBGridAlignment;
using MBGridSizing = Dorladex.Controls.MBGridSizing;

namespace Dorladex.Controllers.Support.Popups
{
	class ChooseSupportReceiptPopup : DorladexPopup
	{
		public ChooseSupportReceiptPopup()
			: base(new ChooseSupportReceiptsViewModel())
		{
		}

		protected override void OnInitialized()
		{
			ChooseSupportReceiptsViewModel viewModel = GetViewModel<ChooseSupportReceiptsViewModel>();

			// One logo converter is shared by every row's image binding. The per-row bindings name
			// properties of each receipt, while Items and SelectedItem bind to the view model.
			var converter = new LogoToImageConverter();

			AddControlView(new SimplePickerPopupOverlay<BillReceipt>
			{
				CancelCommand = viewModel.CancelCommand,
				DoneCommand = viewModel.DoneCommand,
				HeaderText = Strings.ChooseRecentPayment,
				ItemDetailsMaxLines = 2,
				ItemDetailsTextFlow = Controls.MBTextFlow.WordWrap,
				ItemDetailsBinding = new Binding("Details"),
				ItemImageBinding = new Binding("Logo", converter),
				ItemTitleBinding = new Binding("Title"),
				ItemsBinding = new Binding(viewModel, "Items"),
				RowHeight = 75,
				SelectedItemBinding = new Binding(viewModel, "SelectedItem", BindingMode.TwoWay),
			});
		}
	}
}

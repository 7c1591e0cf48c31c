/*
 * Builds a wide popup where the user types a support message, bound two-way to the view model's
 * Message and capped at its MessageMaxLength. Below the field, Cancel and Send buttons sit side by
 * side. Send is enabled by CanSubmit and shows progress while IsBusy.
 */
using Dorladex.Controls;
using Dorladex.Controls.Popups;
using Dorladex.Data;
using Dorladex.Resources;
using Dorladex.ViewModels.Support;

namespace Dorladex.Controllers.Support.Popups
{
	class SupportInputPopup : DorladexPopup
	{
		public SupportInputPopup()
			: base(new SupportInputViewModel())
		{
		}

		protected override void OnInitialized()
		{
			SupportInputViewModel viewModel = GetViewModel<SupportInputViewModel>();

			// The close button is hidden, so the popup offers Cancel as its way out.
			ThemedPopupOverlay overlay = new ThemedPopupOverlay
			{
				IsCloseVisible = false,
				IsImageVisible = false,
				Title = Strings.SupportInputTitle,
				IsWide = true,
				IsThinHeader = true,
			};
			var content = new FormGrid
			{
				Padding = new MBThickness(20, 0, 20, 0),
			};
			// Tall devices get an 8-line input, and all others get 5 lines.
			content.Add(MBGridSizing.Auto, new Controls.Specialized.SupportTreeSupportInputField
			{
				BackgroundColor = Controls.Colors.InputFieldInOverlayBackground,
				IsOptional = false,
				MaxLength = viewModel.MessageMaxLength,
				MessageBinding = new Binding(viewModel, "Message", BindingMode.TwoWay),
				Lines = DeviceInfo.IsTall ? 8 : 5,
				ReturnKeyType = MBReturnKeyType.Default,
			});
			content.Add(MBGridSizing.Fixed, 20);

			var buttonGrid = new HorizontalGrid
			{
				Padding = new MBThickness(0, 20, 0, 20),
			};
			// Two Star 1 columns around the fixed 15 gap split the remaining width equally between
			// the buttons.
			buttonGrid.Add(MBGridSizing.Star, 1, new Button(MBButtonStyle.Gray)
			{
				Command = viewModel.CancelCommand,
				TextFont = Controls.Fonts.FontMediumLargeNarrowBold,
				Padding = new MBThickness(0, 20, 0, 20),
				Text = Strings.CommandCancel,
			});
			buttonGrid.Add(MBGridSizing.Fixed, 15);
			buttonGrid.Add(MBGridSizing.Star, 1, new Button(MBButtonStyle.Theme)
			{
				Command = viewModel.SubmitCommand,
				TextFont = Controls.Fonts.FontMediumLargeNarrowBold,
				IsEnabledBinding = new Binding(viewModel, "CanSubmit"),
				IsProgressVisibleBinding = new Binding(viewModel, "IsBusy"),
				Padding = new MBThickness(0, 20, 0, 20),
				Text = Strings.CommandSend,
			});
			content.Add(MBGridSizing.Fixed, 40, buttonGrid);

			overlay.AddControlView(content);
			AddControlView(overlay);
		}
	}
}

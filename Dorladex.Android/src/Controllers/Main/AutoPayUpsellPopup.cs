/*
 * Defines the autopay upsell popup, drawn over a background image that covers the overlay. From
 * the top it shows a bound title, a fixed heading and a 290-unit empty row, followed by a dark
 * panel. The panel holds a white set-up button that runs SettingsCommand and a "no thanks" text
 * button. The "no thanks" button and the overlay's cancel both run CloseCommand, so every
 * dismissal path goes through the view model.
 */
using Dorladex.ViewModels;
using Dorladex.ViewModels.Tipping;
using Dorladex.Controls;
using Dorladex.Controls.Popups;
using Dorladex.Data;
using Dorladex.Resources;

namespace Dorladex.Controllers.Main
{
	class AutoPayUpsellPopup : DorladexPopup
	{
		public AutoPayUpsellPopup()
			: base(new AutoPayUpsellViewModel())
		{
		}

		protected override void OnInitialized()
		{
			AutoPayUpsellViewModel viewModel = GetViewModel<AutoPayUpsellViewModel>();

			// Only the left edge is padded, by 20.
			var grid = new VerticalGrid() { Padding = new MBThickness(20, 0, 0, 0) };

			grid.Add(MBGridSizing.Auto, new Label
			{
				Font = Fonts.FontSmall,
				TextBinding = new Binding(viewModel, "Title"),
				TextAlignment = MBTextAlignment.Center,
				TextColor = Colors.WhiteText,
				TextFlow = MBTextFlow.WordWrap,
				Padding = new MBThickness(0, 25, 0, 25)
			});
			grid.Add(MBGridSizing.Auto, new Label
			{
				Font = Fonts.FontLargeBold,
				Text = Strings.PrismAutoPay,
				TextAlignment = MBTextAlignment.Center,
				TextColor = Colors.WhiteText,
				TextFlow = MBTextFlow.WordWrap
			});
			// This empty fixed row leaves 290 units of space between the heading and the dark
			// button panel.
			grid.Add(MBGridSizing.Fixed, 290);

			var viewGrid = new VerticalGrid() { BackgroundColor = Colors.ThemeDark, Padding = MBThickness.Empty };
			viewGrid.Add(MBGridSizing.Fixed, 20);
			// The button stretches across the panel, with 30 units of margin on the left and
			// right.
			viewGrid.Add(MBGridSizing.Auto, MBGridAlignment.Stretch, new MBThickness(0, 30, 0, 30), new Button(MBButtonStyle.Theme)
			{
				BackgroundColor = Colors.White,
				Command = viewModel.SettingsCommand,
				TextFont = Fonts.FontMediumBold,
				Text = Strings.CommandSetUpAutopay,
				TextColor = Colors.ThemeDark,
				TextPressColor = Colors.White,
				BackgroundPressColor = Colors.Theme
			});
			viewGrid.Add(MBGridSizing.Fixed, 12);
			viewGrid.Add(MBGridSizing.Auto, MBGridAlignment.Center, new TextButton
			{
				Command = viewModel.CloseCommand,
				Font = Fonts.FontNormalBold,
				Text = Strings.CommandNoThanks,
				TextColor = Colors.WhiteText,
				TextPressColor = Colors.GrayText
			});
			viewGrid.Add(MBGridSizing.Fixed, 10);
			grid.Add(MBGridSizing.Auto, viewGrid);

			// CancelCommand uses the same CloseCommand as "No thanks", so closing the overlay and
			// declining behave the same way.
			var popupOverlay = new PopupOverlay()
			{
				CancelCommand = viewModel.CloseCommand,
				CloseColor = Colors.White,
				ClosePressColor = Colors.White,
				OverlayBackgroundImage = new MBImage("Images/background_autopay_astronaut"),
				OverlayBackgroundImageScaling = MBImageScaling.Cover,
				OverlayColor = Colors.ThemeDark,
				FillBottomEdge = true
			};
			popupOverlay.AddControlView(grid);
			AddControlView(popupOverlay);
		}
	}
}

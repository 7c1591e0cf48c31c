/*
 * Builds a sticky popup for biometric sign-in, and binds all changing content to a new
 * AuthenticateViewModel. The message label takes both its text and its color from the view model,
 * and uses the error color while HasError is true. A cancel button is always present. The
 * enter-PIN fallback button, and the spacer before it, appear only while FallbackVisible is true.
 * The overlay has no close button and ignores taps outside, so the two text buttons are the only
 * controls it offers for leaving.
 */
using Android.App;
using Android.Content.PM;
using Dorladex.Controls;
using Dorladex.Controls.Popups;
using Dorladex.Data;
using Dorladex.ViewModels.Pin;

namespace Dorladex.Controllers.Pin
{
	using Resources = Dorladex.Resources.Strings;
	sealed class AuthenticatePopup : DorladexPopup
	{
		public AuthenticatePopup() : base(new AuthenticateViewModel()) {}

		protected override void OnInitialized()
		{
			var viewModel = GetViewModel<AuthenticateViewModel>();
			var view = new VerticalGrid();

			// The FormGrid holds the visible content; it sits inside the outer grid that goes into
			// the overlay.
			var content = new FormGrid
			{
				Padding = new MBThickness(30, 10, 30, 10),
			};

			view.Add(MBGridSizing.Auto, content);

			content.Add(MBGridSizing.Auto, MBGridAlignment.Center, new ImageView { Image = new MBImage("Images/pin_touchid") });

			content.Add(MBGridSizing.Fixed, 15);

			var layoutMessage = new VerticalGrid();
			// Star rows above and below centre the message in its fixed 60-unit slot, so the popup
			// keeps the same height whether the message wraps to one line or several.
			layoutMessage.Add(MBGridSizing.Star, 1);
			layoutMessage.Add(MBGridSizing.Auto, MBGridAlignment.Center, new Label
			                                                             {
				                                                             Font = Fonts.FontNormal,
				                                                             TextAlignment = MBTextAlignment.Center,
				                                                             TextBinding = new Binding(viewModel, nameof(viewModel.Message)),
				                                                             TextColorBinding = new Binding(viewModel, nameof(viewModel.HasError), new BooleanToColorConverter(Colors.ErrorText, Colors.BlackText)),
				                                                             TextFlow = MBTextFlow.WordWrap
			                                                             });
			layoutMessage.Add(MBGridSizing.Star, 1);
			content.Add(MBGridSizing.Fixed, 60, layoutMessage);

			content.Add(MBGridSizing.Fixed, 15);

			var layoutButtons = new HorizontalGrid();
			layoutButtons.Add(MBGridSizing.Star, 1);
			layoutButtons.Add(MBGridSizing.Auto, MBGridAlignment.Center, new TextButton { Command = viewModel.CloseCommand, Font = Fonts.FontSmallBold, Text = Resources.Cancel });
			// The 45-unit spacer shares the FallbackVisible binding. When the fallback button
			// hides, the gap goes with it, and Cancel stays centred between the two star columns.
			layoutButtons.Add(MBGridSizing.Fixed, 45, new View { IsVisibleBinding = new Binding(viewModel, nameof(viewModel.FallbackVisible)) });
			layoutButtons.Add(MBGridSizing.Auto, MBGridAlignment.Center, new TextButton
			                                                             {
				                                                             Command = viewModel.FallbackCommand,
				                                                             Font = Fonts.FontSmallBold,
				                                                             Text = Resources.EnterPin,
				                                                             IsVisibleBinding = new Binding(viewModel, nameof(viewModel.FallbackVisible)),
			                                                             });
			layoutButtons.Add(MBGridSizing.Star, 1);
			content.Add(MBGridSizing.Auto, MBGridAlignment.Center, layoutButtons);

			// Outside taps do not cancel and no close button shows, so the popup closes only
			// through CloseCommand or FallbackCommand.
			var popup = new PopupOverlay
			            {
				            IsCancelOnTapOutsideEnabled = false,
				            IsCloseVisible = false,
				            IsSticky = true,
			            };
			popup.AddControlView(view);
			AddControlView(popup);
		}
	}
}

/*
 * Builds a help popup from one padded FormGrid placed inside a themed overlay that shows a header
 * image and title. OnInitialized fetches the popup's view model, wires its LearnMore and Close
 * commands to the controls, then adds the overlay as the popup's only child. Rows stack top to
 * bottom with fixed gaps between them, and CreateBullet builds each bullet row.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Views;

using Dorladex.Models;
using Dorladex.ViewModels;
using Dorladex.Controls;
using Dorladex.Controls.Popups;
using Dorladex.Data;
using Dorladex.Resources;
using Dorladex.ViewModels.Settings;
using Dorladex.ViewModels.Services.Bills;

namespace Dorladex.Controllers.Services.Bills
{
	/// <summary>
	/// Help popup about card payments: description, three bullets, a learn-more link and a close
	/// button.
	/// </summary>
	class PayBillCardPaymentsHelpPopup : DorladexPopup
	{
		public PayBillCardPaymentsHelpPopup()
			: base(new PayBillCardPaymentsHelpViewModel())
		{
		}

		protected override void OnInitialized ()
		{
			var viewModel = GetViewModel<PayBillCardPaymentsHelpViewModel>();

			var all = new FormGrid {
				Padding = new MBThickness(30, 20, 20, 20)
			};

			all.Add (MBGridSizing.Auto, new Label {
				Font = Fonts.FontSmall,
				Text = Strings.MoreWaysToPayDescription,
				TextAlignment = MBTextAlignment.Center,
				TextColor = Colors.DarkGrayText
			});

			// Each bullet is start-aligned inside this column, and the column itself is centered
			// in the form below. The check icons therefore share one left edge even when the
			// bullet texts differ in width.
			VerticalGrid bullets = new VerticalGrid ();
			bullets.Add (MBGridSizing.Auto, MBGridAlignment.Start, CreateBullet(Strings.MoreWaysToPayFlexibility));
			bullets.Add (MBGridSizing.Fixed, 15);
			bullets.Add (MBGridSizing.Auto, MBGridAlignment.Start, CreateBullet(Strings.MoreWaysToPaySpeed));
			bullets.Add (MBGridSizing.Fixed, 15);
			bullets.Add (MBGridSizing.Auto, MBGridAlignment.Start, CreateBullet(Strings.MoreWaysToPayPrism));

			all.Add (MBGridSizing.Fixed, 30);
			all.Add (MBGridSizing.Auto, MBGridAlignment.Center, bullets);
			// The 25-unit gaps around the learn-more link match on both sides, so the link sits
			// midway between the bullets and the close button.
			all.Add (MBGridSizing.Fixed, 25);
			all.Add (MBGridSizing.Auto, MBGridAlignment.Center, new TextButton {
				Command = viewModel.LearnMoreCommand,
				Font = Fonts.FontSmallBold,
				Text = Strings.CommandLearnMore
			});
			all.Add (MBGridSizing.Fixed, 25);
			// The close button and the overlay close both run CloseCommand, so either way out
			// behaves the same.
			all.Add (MBGridSizing.Fixed, MBGridAlignment.Stretch, 40, new Button (MBButtonStyle.Theme) {
				Command = viewModel.CloseCommand,
				TextFont = Fonts.FontMediumNarrowBold,
				Padding = MBThickness.Empty,
				Text = Strings.CommandGotIt
			});

			// Unlike the terms popup, this overlay shows its image, and no close visibility is set
			// here.
			var popup = new ThemedPopupOverlay {
				CloseCommand = viewModel.CloseCommand,
				Image = new MBImage ("Images/header_card_upsell"),
				IsImageVisible = true,
				Title = Strings.MoreWaysToPayTitle
			};
			popup.AddControlView (all);

			AddControlView (popup);
		}

		/// <summary>
		/// Same layout as the terms popup bullet: check icon, 3-unit gap, wrapping text and a
		/// 33-unit trailing gap.
		/// </summary>
		private Control CreateBullet (string text)
		{
			// Only the text column can wrap. The icon and both fixed gaps take their own width,
			// and the label gets what remains.
			var grid = new HorizontalGrid ();
			grid.Add (MBGridSizing.Auto, MBGridAlignment.Center, new ImageView {
				Image = new MBImage("Images/cell_icon_check_small"),
				ImageColor = Colors.ThemeGreen
			});
			grid.Add (MBGridSizing.Fixed, 3);
			grid.Add (MBGridSizing.Auto, new Label {
				Font = Fonts.FontSmallBold,
				Text = text,
				TextFlow = MBTextFlow.WordWrap
			});
			grid.Add (MBGridSizing.Fixed, 33);

			return grid;
		}
	}
}

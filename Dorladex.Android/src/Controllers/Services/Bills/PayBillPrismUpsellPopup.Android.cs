/*
 * Builds a swipeable upsell carousel whose first panel depends on the view model: the plus panel
 * when IsPrismPlusUpsellPanelVisible is set, otherwise the start panel when IsPayButtonVisible is
 * false, otherwise no lead panel. The pull, same-day, security and help panels always follow, so
 * the carousel has four or five panels. Each panel is built by CreatePanelContent and tagged with
 * an analytics name. Cancelling the overlay and the Got it button on the last panel both run
 * DoneCommand.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Views;

using Dorladex.Controls;
using Dorladex.Controls.Popups;
using Dorladex.Data;
using Dorladex.Resources;
using Dorladex.ViewModels;
using Dorladex.ViewModels.Settings;
using Dorladex.ViewModels.Services.Bills;

namespace Dorladex.Controllers.Services.Bills
{
	class PayBillPrismUpsellPopup : DorladexPopup
	{
		public PayBillPrismUpsellPopup()
			: base(new PayBillPrismUpsellViewModel())
		{
		}

		protected override void OnInitialized ()
		{
			var viewModel = GetViewModel<PayBillPrismUpsellViewModel>();

			var swipePopup = new SwipePopupOverlay
			{
				AnalyticsName = "mb_paybill_upsell_swipe",
				CancelCommand = viewModel.DoneCommand
			};

			// The plus panel takes priority even when the pay button is hidden, and it is the only
			// panel whose text comes from the view model rather than fixed strings.
			if (viewModel.IsPrismPlusUpsellPanelVisible)
			{
				swipePopup.Add(CreatePanelContent("plus", "Images/upsell_plus", viewModel.PayBillUpsellTitle, viewModel.PayBillUpsellDescription));
			}
			else if (!viewModel.IsPayButtonVisible)
			{
				swipePopup.Add(CreatePanelContent("start", "Images/upsell_logo", Strings.PayBillUpsellStartTitle, Strings.PayBillUpsellStartDescription));
			}

			swipePopup.Add(CreatePanelContent("pull", "Images/upsell_pull", Strings.PayBillUpsellConvenienceTitle, Strings.PayBillUpsellConvenienceDescription));
			swipePopup.Add(CreatePanelContent("same-day", "Images/upsell_calendar", Strings.PayBillUpsellSameDayTitle, Strings.PayBillUpsellSameDayDescription));
			swipePopup.Add(CreatePanelContent("security", "Images/upsell_security", Strings.PayBillUpsellSecurityTitle, Strings.PayBillUpsellSecurityDescription));

			// Extra content for the help panel only: a Got it button framed by 20- and 10-unit
			// spacers.
			var helpExtra = new VerticalGrid();
			helpExtra.Add(MBGridSizing.Fixed, 20);
			helpExtra.Add(MBGridSizing.Auto, MBGridAlignment.Center, new TextButton
			{
				Command = viewModel.DoneCommand,
				Font = Fonts.FontNormalBold,
				Text = Strings.CommandGotIt
			});
			helpExtra.Add(MBGridSizing.Fixed, 10);

			swipePopup.Add(CreatePanelContent("help", "Images/upsell_chat", Strings.PayBillUpsellHelpTitle, Strings.PayBillUpsellHelpDescription, helpExtra));

			AddControlView(swipePopup);
		}

		/// <summary>
		/// Stacks the centered image, title and padded description, adds contentExtra only when it
		/// is not null, and wraps the result in a panel carrying analyticsName.
		/// </summary>
		private SwipePanelItem CreatePanelContent (string analyticsName, string image, string title, string description, Control contentExtra=null)
		{
			var grid = new VerticalGrid();
			grid.Add(MBGridSizing.Auto, MBGridAlignment.Center, new ImageView(image));
			grid.Add(MBGridSizing.Fixed, 20);
			grid.Add(MBGridSizing.Auto, new Label
			{
				Font = Fonts.FontMediumNarrowBold,
				Text = title,
				TextAlignment = MBTextAlignment.Center
			});
			grid.Add(MBGridSizing.Fixed, 15);
			// The description's 25-unit top and bottom padding adds to the fixed 15 gap above it.
			grid.Add(MBGridSizing.Auto, new Label {
				Font = Fonts.FontSmall,
				Padding = new MBThickness (0.0f, 25.0f, 0.0f, 25.0f),
				Text = description,
				TextAlignment = MBTextAlignment.Center
			});

			if (contentExtra != null)
			{
				grid.Add (MBGridSizing.Auto, contentExtra);
			}

			var panel = new SwipePanelItem {
				AnalyticsName = analyticsName
			};
			panel.AddControlView(grid);

			return panel;
		}
	}
}

/*
 * Shows a portrait-only screen for picking a new bill account from two sections, free and paid,
 * whose visibility and contents are bound to the view model. Free accounts appear in a wrap grid
 * of logo buttons. Paid accounts come in groups, each rendered with a title, fee, pricing badge
 * and its own wrap grid of the same logo buttons. Every account button, in either section, is
 * built by OnItemRendered and passes its account as the SelectCommand parameter. One logo
 * converter is created in the constructor, shared by all buttons, and released when the controller
 * is disposed.
 */
using System;
using System.Linq;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

using Dorladex.Controls;
using Dorladex.Data;
using Dorladex.Resources;
using Dorladex.ViewModels;
using Dorladex.ViewModels.Services.Bills;

namespace Dorladex.Controllers.Services.Bills
{
	[Activity(Name = "com.dorladex.android.services.bills.PayBillChooseNewAccountActivity", ScreenOrientation = ScreenOrientation.Portrait)]
	class PayBillChooseNewAccountController : PopupController, IStickyWithOverlayPopupController
	{
		/// <summary>
		/// Turns each account's Logo into the button image; this single instance serves every
		/// rendered item and is owned by this controller.
		/// </summary>
		private PayBillChooseAccountLogoToImageConverter converterLogo;

		public PayBillChooseNewAccountController ()
			: base(new PayBillChooseNewAccountViewModel())
		{
			Title = Strings.AddAccountTitle;
			converterLogo = new PayBillChooseAccountLogoToImageConverter ();
		}

		protected override void OnInitialized ()
		{
			var viewModel = GetViewModel<PayBillChooseNewAccountViewModel>();

			AddLeftBarButton (new NavigationBarTextButton {
				Command = viewModel.CancelCommand,
				Text = Strings.CommandCancel,
			});

			var contentGrid = InitializeContent ();
			AddScrollableRootGrid(contentGrid, true);
		}

		protected override void OnDisposed ()
		{
			// The null check and reset mean a repeated dispose does not dispose the converter a
			// second time.
			if (converterLogo != null) {
				converterLogo.Dispose ();
				converterLogo = null;
			}

			base.OnDisposed ();
		}

		private RootGrid InitializeContent ()
		{
			var viewModel = GetViewModel<PayBillChooseNewAccountViewModel>();

			// The whole content, both sections included, stays hidden until IsReady is true.
			var grid = new RootGrid {
				IsVisibleBinding = new Binding (viewModel, "IsReady"),
				Padding = MBThickness.Empty
			};

			var freeSection = InitializeFreeOptions ();
			grid.Add (MBGridSizing.Auto, freeSection);

			var paidSection = InitializePaidOptions ();
			grid.Add (MBGridSizing.Auto, paidSection);

			return grid;
		}

		private Section InitializeFreeOptions ()
		{
			var viewModel = GetViewModel<PayBillChooseNewAccountViewModel>();

			// Hidden when HasFreeAccounts is false; this section sets its padding explicitly,
			// while the paid section keeps the Section default.
			var section = new Section {
				IsContentBoxed = true,
				IsVisibleBinding = new Binding (viewModel, "HasFreeAccounts"),
				Padding = new MBThickness (20, 49, 20, 15),
				Title = Strings.PaymentOptionFree
			};
			section.AddControlView (new WrapGrid {
				ItemProvider = new GridItemProvider<PayBillAccountViewModel> {
					ItemsBinding = new Binding (viewModel, "FreeAccounts"),
					RenderCallback = new Func<PayBillAccountViewModel, Control>(OnItemRendered)
				},
				Spacing = MBMetrics.Scale(20)
			});

			return section;
		}

		private Section InitializePaidOptions ()
		{
			var viewModel = GetViewModel<PayBillChooseNewAccountViewModel>();

			var section = new Section {
				IsContentBoxed = true,
				IsVisibleBinding = new Binding (viewModel, "HasPaidAccountGroups"),
				Title = Strings.PaymentOptionPaid
			};
			// ClipsToBounds is off so that anything a group draws past its own bounds, such as its
			// pricing badge, is not cut off by the list.
			section.AddControlView (new VerticalGrid {
				ClipsToBounds = false,
				ItemProvider = new GridItemProvider<PayBillAccountGroupViewModel> {
					ItemsBinding = new Binding (viewModel, "PaidAccountGroups"),
					RenderCallback = new Func<PayBillAccountGroupViewModel, Control>(OnGroupItemRendered)
				}
			});

			return section;
		}

		private Control OnGroupItemRendered (PayBillAccountGroupViewModel group)
		{
			var nameFeeGrid = new HorizontalGrid ();
			nameFeeGrid.Add (MBGridSizing.Auto, new Label {
				Font = Fonts.FontSmallBold,
				TextBinding = new Binding(group, "Title")
			});
			// The star spacer takes the leftover width, pushing the fee label to the right edge
			// opposite the title.
			nameFeeGrid.Add (MBGridSizing.Star, 1);
			nameFeeGrid.Add (MBGridSizing.Auto, new Label {
				Font = Fonts.FontSmallBold,
				TextBinding = new Binding(group, "FeeText")
			});

			var contentGrid = new VerticalGrid ();
			contentGrid.Add (MBGridSizing.Fixed, 3);
			contentGrid.Add (MBGridSizing.Auto, MBGridAlignment.Stretch, nameFeeGrid);
			contentGrid.Add (MBGridSizing.Fixed, 8);
			// A border 1 unit high with no thickness serves as a divider line under the name and
			// fee row.
			contentGrid.Add (MBGridSizing.Auto, MBGridAlignment.Stretch, new Border {
				BackgroundColor = Colors.BillChooseNewLine,
				BorderThickness = MBThickness.Empty,
				Corners = MBCorners.None,
				Height = 1
			});
			contentGrid.Add (MBGridSizing.Fixed, 15);
			contentGrid.Add (MBGridSizing.Auto, new WrapGrid {
				ItemProvider = new GridItemProvider<PayBillAccountViewModel> {
					ItemsBinding = new Binding (group, "Accounts"),
					RenderCallback = new Func<PayBillAccountViewModel, Control>(OnItemRendered)
				},
				Spacing = MBMetrics.Scale(20)
			});
			contentGrid.Add (MBGridSizing.Fixed, 25);

			// CornerRadius 12 is half of the 24 height, giving the badge fully rounded ends;
			// MinWidth 24 keeps a short badge at least as wide as it is tall.
			var pricingBorder = new Border {
				BackgroundColor = Colors.BillChooseNewRatingBackground,
				BorderThickness = MBThickness.Empty,
				Corners = MBCorners.All,
				CornerRadius = 12,
				Height = 24,
				MinWidth = 24
			};
			pricingBorder.AddControlView (new Label {
				Font = Fonts.FontExtraExtraSmallBold,
				Padding = new MBThickness(5, 4, 0, 4),
				TextAlignment = MBTextAlignment.Center,
				TextBinding = new Binding (group, "Pricing"),
				TextColor = Colors.WhiteText
			});

			var itemGrid = new HorizontalGrid {
				ClipsToBounds = false
			};
			// The badge sits start-aligned in a 24-wide FixedOverflow column; with ClipsToBounds
			// off on this grid, a longer pricing text can draw past that width.
			itemGrid.Add (MBGridSizing.FixedOverflow, MBGridAlignment.Start, 24, pricingBorder);
			itemGrid.Add (MBGridSizing.Fixed, 10);
			itemGrid.Add (MBGridSizing.Star, 1, contentGrid);
			itemGrid.Add (MBGridSizing.Fixed, 5);

			return itemGrid;
		}

		private Control OnItemRendered (PayBillAccountViewModel item)
		{
			var viewModel = GetViewModel<PayBillChooseNewAccountViewModel>();

			// CommandParameter carries the account itself, so a single SelectCommand serves every
			// button in both sections and learns which item was tapped.
			var button = new TextButton {
				Command = viewModel.SelectCommand,
				CommandParameter = item,
				Font = Fonts.FontNormal,
				ImageBinding = new Binding(item, "Logo", converterLogo),
				ImageColor = Colors.Transparent,
				ImagePressColor = Colors.Black.Transparent(0.1f),
				ImagePadding = MBThickness.Empty,
				TextPadding = MBThickness.Empty
			};

			return button;
		}
	}
}

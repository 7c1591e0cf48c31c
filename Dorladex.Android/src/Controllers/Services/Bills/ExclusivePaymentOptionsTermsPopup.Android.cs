/*
 * Builds a terms popup whose body is one of three panels stacked in a single themed overlay,
 * switched only by the view model's IsBusy and IsError flags. The terms form binds to not-busy and
 * not-error, the progress panel to busy, and the error panel to not-busy and error. The overlay's
 * close button runs RejectTermsCommand, the same command as the No thanks button. Each builder
 * fetches the view model itself through GetViewModel, so they rely only on the constructor having
 * supplied it.
 */
using System.Linq;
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

namespace Dorladex.Controllers.Services.Bills
{
	class ExclusivePaymentOptionsTermsPopup : DorladexPopup
	{
		public ExclusivePaymentOptionsTermsPopup ()
			: base(new ExclusivePaymentOptionsTermsViewModel())
		{
		}

		protected override void OnInitialized ()
		{
			var viewModel = GetViewModel<ExclusivePaymentOptionsTermsViewModel>();

			var content = CreateContent();
			var pendingContent = CreatePendingContent();
			var errorContent = CreateErrorContent();

			var popup = new ThemedPopupOverlay {
				CloseCommand = viewModel.RejectTermsCommand,
				IsCloseVisible = true,
				IsImageVisible = false,
				Title = Strings.ExclusivePaymentTermsTitle
			};
			// All three panels are added whatever the current state; which one the user sees is
			// left entirely to their visibility bindings.
			popup.AddControlView (content);
			popup.AddControlView (pendingContent);
			popup.AddControlView (errorContent);

			AddControlView (popup);
		}

		private Control CreateContent ()
		{
			var viewModel = GetViewModel<ExclusivePaymentOptionsTermsViewModel>();

			// Both flags are inverted before being combined, so the form shows only while the
			// popup is neither busy nor in error.
			var form = new FormGrid {
				IsVisibleBinding = new MultiBinding (new Binding[] {
					new Binding(viewModel, "IsBusy", new InvertBooleanConverter ()),
					new Binding(viewModel, "IsError", new InvertBooleanConverter ())
				}, new MultiBooleanAndToBooleanConverter ()),
				Padding = new MBThickness(20, 20, 20, 20)
			};

			form.Add (MBGridSizing.Auto, new Label {
				Font = Fonts.FontSmall,
				Text = Strings.ExclusivePaymentTermsDescription,
				TextAlignment = MBTextAlignment.Center,
				TextColor = Colors.DarkGrayText,
				TextFlow = MBTextFlow.WordWrap
			});

			var stepsGrid = new VerticalGrid ();
			// The fixed 15 row between the bullets spaces the two steps; the steps grid is
			// centered in the form as a block, while each bullet is start-aligned inside it.
			stepsGrid.Add (MBGridSizing.Auto, MBGridAlignment.Start, CreateBulletPoint(Strings.ExclusivePaymentTermsStep1));
			stepsGrid.Add (MBGridSizing.Fixed, 15);
			stepsGrid.Add (MBGridSizing.Auto, MBGridAlignment.Start, CreateBulletPoint(Strings.ExclusivePaymentTermsStep2));

			form.Add (MBGridSizing.Fixed, 30);
			form.Add (MBGridSizing.Auto, MBGridAlignment.Center, stepsGrid);
			form.Add (MBGridSizing.Fixed, 30);

			var acceptGrid = new VerticalGrid ();
			acceptGrid.Add (MBGridSizing.Auto, new Label {
				Font = Fonts.FontExtraExtraSmall,
				Text = Strings.ExclusivePaymentTermsAccept,
				TextAlignment = MBTextAlignment.Center,
				TextColor = Colors.Theme,
				TextFlow = MBTextFlow.WordWrap
			});
			acceptGrid.Add (MBGridSizing.Fixed, 5);
			// This link is bound to ViewTermsCommand, kept separate from AcceptTermsCommand on the
			// Accept button below.
			acceptGrid.Add (MBGridSizing.Auto, MBGridAlignment.Center, new TextButton {
				Command = viewModel.ViewTermsCommand,
				Font = Fonts.FontExtraExtraSmallBold,
				Text = Strings.CommandViewTermsOfService
			});

			var acceptBorder = new Border {
				BackgroundColor = Colors.ThemeExtraExtraLight,
				BorderColor = Colors.Theme,
				BorderThickness = new MBThickness(1, 1, 1, 1),
				Corners = MBCorners.All,
				Padding = new MBThickness(10, 13, 10, 13)
			};
			acceptBorder.AddControlView (acceptGrid);

			form.Add (MBGridSizing.Auto, acceptBorder);
			form.Add (MBGridSizing.Fixed, 25);

			var buttons = new HorizontalGrid ();
			// Both buttons take one star share around a fixed 15 gap, so they split the remaining
			// width equally.
			buttons.Add (MBGridSizing.Star, 1, new Button (MBButtonStyle.Theme) {
				Command = viewModel.AcceptTermsCommand,
				TextFont = Fonts.FontMediumNarrowBold,
				Padding = MBThickness.Empty,
				Text = Strings.CommandAccept
			});
			buttons.Add (MBGridSizing.Fixed, 15);
			buttons.Add (MBGridSizing.Star, 1, new Button (MBButtonStyle.Gray) {
				Command = viewModel.RejectTermsCommand,
				TextFont = Fonts.FontMediumNarrowBold,
				Padding = MBThickness.Empty,
				Text = Strings.CommandNoThanks
			});

			// The button row gets a fixed height of 40 instead of sizing to its content.
			form.Add (MBGridSizing.Fixed, 40, buttons);

			return form;
		}

		private Control CreatePendingContent ()
		{
			var viewModel = GetViewModel<ExclusivePaymentOptionsTermsViewModel>();

			// Visible while IsBusy is true, the state in which the terms form and the error panel
			// are both hidden by their inverted IsBusy bindings.
			var form = new FormGrid {
				IsVisibleBinding = new Binding(viewModel, "IsBusy"),
				Padding = new MBThickness(20, 20, 20, 20)
			};

			form.Add (MBGridSizing.Auto, MBGridAlignment.Center, new ProgressCircle {
				IsVisibleBinding = new Binding(viewModel, "IsBusy"),
				SquareSize = MBMetrics.Scale(45)
			});

			return form;
		}

		private Control CreateErrorContent ()
		{
			var viewModel = GetViewModel<ExclusivePaymentOptionsTermsViewModel>();

			// IsError is bound directly but IsBusy inverted, so while a request is pending the
			// progress panel is shown instead of any earlier error.
			var form = new FormGrid {
				IsVisibleBinding = new MultiBinding (new Binding[] {
					new Binding(viewModel, "IsBusy", new InvertBooleanConverter ()),
					new Binding(viewModel, "IsError")
				}, new MultiBooleanAndToBooleanConverter ()),
				Padding = new MBThickness(20, 20, 20, 20)
			};

			form.Add (MBGridSizing.Auto, new Label {
				Font = Fonts.FontMediumLargeNarrowBold,
				Text = Strings.ErrorTitle,
				TextAlignment = MBTextAlignment.Center
			});
			form.Add (MBGridSizing.Fixed, 15);
			// The message comes from ErrorMessage through a binding, while the title above is a
			// fixed string.
			form.Add (MBGridSizing.Auto, new Label {
				Font = Fonts.FontNormal,
				TextAlignment = MBTextAlignment.Center,
				TextBinding = new Binding (viewModel, "ErrorMessage")
			});
			form.Add (MBGridSizing.Fixed, 25);
			form.Add (MBGridSizing.Fixed, 40, new Button (MBButtonStyle.Theme) {
				Command = viewModel.ErrorCommand,
				TextFont = Fonts.FontMediumNarrowBold,
				Text = Strings.CommandOkay
			});

			return form;
		}

		private Control CreateBulletPoint (string text)
		{
			// One bullet row: a green check icon, a 3-unit gap, the wrapping label, then a fixed
			// 33-unit trailing spacer that keeps the label back from the right edge of the steps
			// grid.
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

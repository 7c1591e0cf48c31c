/*
 * Builds the subscription screen entirely from bindings to SubscriptionViewModel, so the
 * controller keeps no state of its own. The constructor sets the bar logo and the title.
 * OnInitialized then stacks rows top to bottom: the logo, an optional pay-bill link, read-only
 * status and due-date fields, a payment section and an error label. Rows bound to
 * IsSubscribeVisible, DueDateVisible or CanSubscribeYearly collapse and reappear as the model
 * changes. Every button forwards its tap to a model command.
 */
using Android.App;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Dorladex.Controls;
using Dorladex.Data;
using Dorladex.ViewModels;
using Dorladex.ViewModels.Settings;

namespace Dorladex.Controllers.Settings
{
	/// <summary>
	/// Subscription status and payment screen, with the logo in the bar.
	/// </summary>
	[Activity(Name = "com.dorladex.android.settings.SubscriptionActivity", ScreenOrientation = ScreenOrientation.Portrait)]
	class SubscriptionController : DorladexController
	{
		/// <summary>
		/// The logo flags and the title are set here, when the controller is built, ahead of the
		/// layout that OnInitialized adds.
		/// </summary>
		public SubscriptionController()
			: base(new SubscriptionViewModel())
		{
			IsLogoEnabled = true;
			IsLogoPlusEnabled = true;
			Title = Dorladex.Resources.Strings.SubscriptionTitle;
		}

		protected override void OnInitialized()
		{
			// This returns the view model given to the base constructor, so every binding and
			// command below targets that one instance.
			var viewModel = GetViewModel<SubscriptionViewModel>();

			// Bar

			AddRightBarButton(new NavigationBarTextButton
			{
				Text = Dorladex.Resources.Strings.CommandHelp,
				Command = viewModel.ViewSubscriptionCommand,
			});

			// Root

			var root = new RootGrid
			{
				Padding = new MBThickness(20, 0, 20, 0),
			};

			// The logo row has no binding, so it shows in every state.
			root.Add(MBGridSizing.Auto, MBGridAlignment.Center, new ImageView("Images/logo_subscription"));

			// Spacer tied to the same visibility as the pay-bill button, so the gap collapses with
			// it.
			root.Add(MBGridSizing.Fixed, 20, new View
			{
				IsVisibleBinding = new Binding(viewModel, SubscriptionViewModel.PropertyIsSubscribeVisible),
			});

			// This link shares IsSubscribeVisible with the spacer above it and with the payment
			// section below, so all three show or hide together.
			root.Add(MBGridSizing.Auto,
				MBGridAlignment.Center,
				new TextButton
				{
					Command = viewModel.PayBillCommand,
					Font = Fonts.FontNormalBold,
					IsVisibleBinding = new Binding(viewModel, SubscriptionViewModel.PropertyIsSubscribeVisible),
					Text = Dorladex.Resources.Strings.CommandPayBillInstead,
				});

			// This gap has no binding, so it stays even when the link rows above collapse.
			root.Add(MBGridSizing.Fixed, 30);

			// Read-only fields that only display status and due date.
			root.Add(MBGridSizing.Auto,
				new FormInputField
				{
					IsEnabled = false,
					PlaceholderText = Dorladex.Resources.Strings.SubscriptionStatus,
					TextBinding = new Binding(viewModel, SubscriptionViewModel.PropertySubscriptionStatusTitle),
				});

			// The label and the value both come from the model, and the whole row hides while
			// DueDateVisible is false.
			root.Add(MBGridSizing.Auto,
				new FormInputField
				{
					IsEnabled = false,
					IsVisibleBinding = new Binding(viewModel, SubscriptionViewModel.PropertyDueDateVisible),
					PlaceholderTextBinding = new Binding(viewModel, SubscriptionViewModel.PropertyDueDateSubtitle),
					TextBinding = new Binding(viewModel, SubscriptionViewModel.PropertyDueDateTitle),
				});

			root.Add(MBGridSizing.Fixed, 20);

			// Payment section (amount, account, subscribe button, duration toggle) shown only
			// while subscribing is offered.
			var onDemand = new VerticalGrid
			{
				IsVisibleBinding = new Binding(viewModel, SubscriptionViewModel.PropertyIsSubscribeVisible),
			};

			// The amount is display-only and arrives already formatted in AmountTitle.
			onDemand.Add(MBGridSizing.Auto,
				new FormInputField
				{
					IsEnabled = false,
					PlaceholderText = Dorladex.Resources.Strings.CurrencyAmount,
					TextBinding = new Binding(viewModel, SubscriptionViewModel.PropertyAmountTitle),
				});

			// The press colour equals the normal subtitle colour, so the account details do not
			// change colour while the row is held.
			onDemand.Add(MBGridSizing.Auto,
				new FormButton
				{
					Command = viewModel.ChangeAccountCommand,
					TextBinding = new Binding(viewModel, SubscriptionViewModel.PropertySelectedAccountTitle),
					SubtitleBinding = new Binding(viewModel, SubscriptionViewModel.PropertySelectedAccountDetails),
					SubtitleColor = Colors.GrayText,
					SubtitleFont = Fonts.FontSmall,
					SubtitlePressColor = Colors.GrayText,
					PlaceholderText = Dorladex.Resources.Strings.SubscriptionPaymentAccount,
				});

			onDemand.Add(MBGridSizing.Fixed, 20);

			// The label comes from SubscriptionCommandTitle, so one button serves every
			// subscription state; the thickness adds 20 above and below it.
			onDemand.Add(MBGridSizing.Auto,
				MBGridAlignment.Stretch,
				new MBThickness(0, 20, 0, 20),
				new Button(MBButtonStyle.Theme)
				{
					TextBinding = new Binding(viewModel, SubscriptionViewModel.PropertySubscriptionCommandTitle),
					Command = viewModel.ChangeSubscriptionCommand,
				});

			onDemand.Add(MBGridSizing.Fixed, 20);
			// Duration switch and its trailing spacer share CanSubscribeYearly so both collapse
			// together.
			onDemand.Add(
				MBGridSizing.Auto,
				MBGridAlignment.Center,
				new TextButton
				{
					Command = viewModel.ChangeDurationCommand,
					Font = Fonts.FontNormalBold,
					TextBinding = new Binding(viewModel, SubscriptionViewModel.PropertyChangeDurationText),
					IsVisibleBinding = new Binding(viewModel, SubscriptionViewModel.PropertyCanSubscribeYearly),
				});

			onDemand.Add(MBGridSizing.Fixed, 20, new View
			{
				IsVisibleBinding = new Binding(viewModel, SubscriptionViewModel.PropertyCanSubscribeYearly),
			});

			// Stretch lets the full-width button inside this section span the padded root.
			root.Add(MBGridSizing.Auto, MBGridAlignment.Stretch, onDemand);

			// Bound by literal property names, unlike the rest, so renaming them in the model
			// breaks this silently.
			root.Add(MBGridSizing.Auto, new Label
			{
				Font = Fonts.FontNormal,
				TextColor = Colors.ErrorText,
				TextBinding = new Binding(viewModel, "ErrorMessage"),
				IsVisibleBinding = new Binding(viewModel, "ErrorVisible"),
				TextAlignment = MBTextAlignment.Center,
			});

			AddScrollableRootGrid(root);
		}
	}
}

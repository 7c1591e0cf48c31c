/*
 * Builds the email-preferences page from one EmailViewModel: an address field, notification
 * switches, marketing switches, transaction switches and a save button. OnInitialized calls the
 * section helpers in a fixed order. Each helper appends a spacer and then its own FormGrid to the
 * shared RootGrid, so call order is on-screen order. Switches and the address field bind two-way,
 * so edits write straight into the view model. The save button runs SubmitCommand and is enabled
 * only while CanSubmit is true.
 */
using Android.Content;

using Dorladex.Controls;
using Dorladex.Data;
using Dorladex.Resources;
using Dorladex.ViewModels.Settings;

namespace Dorladex.Controllers.Settings
{
	/// <summary>
	/// A controller for updating email addresses and marketing options.
	/// </summary>
	[Android.App.Activity(Name = "com.dorladex.android.settings.EmailActivity", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
	class EmailController : DorladexController
	{
		public EmailController() : base(new EmailViewModel())
		{
			// The page-wide busy indicator is turned off; saving progress shows on the save button
			// through IsBusy instead.
			this.IsBusyIndicatorEnabled = false;
			this.Title = Strings.EmailTitle;
		}

		protected override void OnInitialized()
		{

			RootGrid content = new RootGrid();

			content.Add(MBGridSizing.Auto, MBGridAlignment.Center, new ImageView("Images/header_email"));
			content.Add(MBGridSizing.Fixed, 30.0f);

			content.Add(MBGridSizing.Auto, MBGridAlignment.Center, new Label
			{
				Font = Fonts.FontNormal,
				Text = Strings.EmailDescription,
				TextAlignment = MBTextAlignment.Center
			});

			// Reordering these calls reorders the sections on screen, because each one appends to
			// the end of content.
			AddEmailInput(content);
			AddEmailOptions(content);
			AddMarketingOptions(content);
			AddTransactions(content);
			AddSubmit(content);

			AddScrollableRootGrid(content, extendBehindStatusBar: true, extendBehindWaterMark: null);
		}

		/// <summary>
		/// Adds the section for providing a notification email address.
		/// </summary>
		private void AddEmailInput(RootGrid root)
		{
			// The address field's length cap comes from MaxEmailAddressLength. The Done return key
			// ends entry on this single field.
			EmailViewModel viewModel = this.GetViewModel<EmailViewModel>();

			var grid = new FormGrid();

			// Prompt for email address

			grid.Add(MBGridSizing.Auto, new FormEmailAddressInputField
			{
				MaxLength = viewModel.MaxEmailAddressLength,
				PlaceholderText = Strings.EmailPlaceholderRequired,
				ReturnKeyType = MBReturnKeyType.Done,
				TextBinding = new Binding(viewModel, nameof(EmailViewModel.EmailAddress), BindingMode.TwoWay),
			});

			// Each section adds its spacer before its grid. The gap therefore separates it from
			// whatever was appended earlier, here the description label.
			root.Add(MBGridSizing.Fixed, 20.0f);
			root.Add(MBGridSizing.Auto, grid);

		}

		/// <summary>
		/// Adds the section for notification options.
		/// </summary>
		private void AddEmailOptions(RootGrid root)
		{
			EmailViewModel viewModel = this.GetViewModel<EmailViewModel>();

			var grid = new FormGrid();

			// The digest switch is hidden unless IsEmailDigestAvailable is true. Its checked state
			// stays bound two-way whether or not it is shown.
			grid.Add(MBGridSizing.Auto, new FormToggleSwitch
			{
				IsCheckedBinding = new Binding(viewModel, nameof(EmailViewModel.IsEmailDigestEnabled), BindingMode.TwoWay),
				IsVisibleBinding = new Binding(viewModel, nameof(EmailViewModel.IsEmailDigestAvailable)),
				PlaceholderText = Strings.EmailDigestDescription,
				Text = Strings.EmailDigestDetails
			});

			grid.Add(MBGridSizing.Auto, new FormToggleSwitch
			{
				IsCheckedBinding = new Binding(viewModel, nameof(EmailViewModel.IsEmailTipsEnabled), BindingMode.TwoWay),
				PlaceholderText = Strings.EmailTipsDescription,
				Text = Strings.EmailTipsDetails
			});

			grid.Add(MBGridSizing.Auto, new FormToggleSwitch
			{
				IsCheckedBinding = new Binding(viewModel, nameof(EmailViewModel.IsEmailAppRemindersEnabled), BindingMode.TwoWay),
				PlaceholderText = Strings.EmailAppRemindersDescription,
				Text = Strings.EmailAppRemindersDetails
			});

			root.Add(MBGridSizing.Fixed, 20.0f);
			root.Add(MBGridSizing.Auto, grid);

		}

		/// <summary>
		/// Adds the section for marketing email options.
		/// </summary>
		private void AddMarketingOptions(RootGrid root)
		{
			EmailViewModel viewModel = this.GetViewModel<EmailViewModel>();

			// The first switch is the master marketing option. The two below it bind IsEnabled to
			// it and are indented one level, so turning marketing off greys out product news and
			// offers while their checked bindings stay in place.
			var grid = new FormGrid();

			// All marketing

			grid.Add(MBGridSizing.Auto, new FormToggleSwitch
			{
				IsCheckedBinding = new Binding(viewModel, nameof(EmailViewModel.IsEmailMarketingEnabled), BindingMode.TwoWay),
				PlaceholderText = Strings.SettingsMarketingDescription
			});

			// New products and enhancements

			grid.Add(MBGridSizing.Auto, new FormToggleSwitch
			{
				IsCheckedBinding = new Binding(viewModel, nameof(EmailViewModel.IsEmailProductNewsEnabled), BindingMode.TwoWay),
				IsEnabledBinding = new Binding(viewModel, nameof(EmailViewModel.IsEmailMarketingEnabled)),
				PlaceholderText = Strings.SettingsProductNewsDescription,
				TextIndent = 1,
				Text = Strings.SettingsProductNewsDetails
			});

			// Offers and promotions

			grid.Add(MBGridSizing.Auto, new FormToggleSwitch
			{
				IsCheckedBinding = new Binding(viewModel, nameof(EmailViewModel.IsEmailOffersEnabled), BindingMode.TwoWay),
				IsEnabledBinding = new Binding(viewModel, nameof(EmailViewModel.IsEmailMarketingEnabled)),
				PlaceholderText = Strings.SettingsOffersDescription,
				TextIndent = 1,
				Text = Strings.SettingsOffersDetails
			});

			root.Add(MBGridSizing.Fixed, 20.0f);
			root.Add(MBGridSizing.Auto, grid);

		}

		/// <summary>
		/// Adds the section for transaction email options.
		/// </summary>
		private void AddTransactions(RootGrid root)
		{
			EmailViewModel viewModel = this.GetViewModel<EmailViewModel>();

			// The first switch has its toggle hidden and no binding. It acts only as a heading row
			// for the two indented switches below it.
			var grid = new FormGrid();

			// Bills and reminders

			grid.Add(MBGridSizing.Auto, new FormToggleSwitch
			{
				PlaceholderText = Strings.SettingsTransactionsDescription,
				IsToggleVisible = false,
			});

			grid.Add(MBGridSizing.Auto, new FormToggleSwitch
			{
				IsCheckedBinding = new Binding(viewModel, nameof(EmailViewModel.IsEmailBillsEnabled), BindingMode.TwoWay),
				PlaceholderText = Strings.EmailBillsDescription,
				Text = Strings.EmailBillsDetails,
				TextIndent = 1
			});

			// Issues with bill presentment and payment

			grid.Add(MBGridSizing.Auto, new FormToggleSwitch
			{
				IsCheckedBinding = new Binding(viewModel, nameof(EmailViewModel.IsEmailBillerProblemsEnabled), BindingMode.TwoWay),
				PlaceholderText = Strings.EmailBillerProblemsDescription,
				Text = Strings.EmailBillerProblemsDetails,
				TextIndent = 1
			});

			root.Add(MBGridSizing.Fixed, 20.0f);
			root.Add(MBGridSizing.Auto, grid);

		}

		/// <summary>
		/// Adds the section for submitting new email preferences.
		/// </summary>
		private void AddSubmit(RootGrid root)
		{
			// The save button is disabled while CanSubmit is false and shows progress while IsBusy
			// is true.
			EmailViewModel viewModel = this.GetViewModel<EmailViewModel>();

			// The grid's top padding of 20 adds to the 30-unit spacer appended below, so the save
			// button gets a wider gap than the other sections.
			var grid = new FormGrid { Padding = new MBThickness(0.0f, 20.0f, 0.0f, Paddings.PageRight) };

			// Save button

			grid.Add(MBGridSizing.Auto,
				new Button(MBButtonStyle.Theme)
				{
					Command = viewModel.SubmitCommand,
					IsEnabledBinding = new Binding(viewModel, nameof(EmailViewModel.CanSubmit)),
					IsProgressVisibleBinding = new Binding(viewModel, nameof(EmailViewModel.IsBusy)),
					Text = Strings.CommandSave,
				});

			root.Add(MBGridSizing.Fixed, 30.0f);
			root.Add(MBGridSizing.Auto, grid);

		}

	}

}

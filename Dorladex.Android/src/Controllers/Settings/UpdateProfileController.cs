/*
 * Builds a profile-editing page with a header image, a description bound from the view model, and
 * fields for preferred name, name, birth year and a postal address. An update button sits at the
 * bottom, and a follow-up overlay reports a pending or completed operation. The field helpers
 * append to the shared grid in call order and spread TabIndex 1 through 7 across the fields, so
 * adding or moving a field means renumbering. The back button runs CancelCommand, and the update
 * button runs UpdateCommand with a parameter of false.
 */
using Android.Content;

using Dorladex.Controls;
using Dorladex.Controls.Specialized;
using Dorladex.Data;
using Dorladex.Resources;
using Dorladex.ViewModels.Settings;

namespace Dorladex.Controllers.Settings
{
	/// <summary>
	/// A controller for changing profile preferences.
	/// </summary>
	[Android.App.Activity(Name = "com.dorladex.android.settings.UpdateProfileController", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
	class UpdateProfileController : DorladexController
	{
		public UpdateProfileController() : base(new UpdateProfileViewModel())
		{
		}

		protected override void OnInitialized()
		{
			UpdateProfileViewModel viewModel = this.GetViewModel<UpdateProfileViewModel>();
			this.IsBusyIndicatorEnabled = false;
			this.Title = Strings.ChangePersonalDetailsTitle;

			// The back button's caption follows CancelCommandText, so the view model decides what
			// the label reads.
			this.AddLeftBarButton(new NavigationBarBackButton
			{
				Command = viewModel.CancelCommand,
				TextBinding = new Binding(viewModel, nameof(UpdateProfileViewModel.CancelCommandText))
			});

			// The overlay switches between its pending and completed states from
			// IsOperationPending and IsOperationCompleted, with text and tooltip bound per state.
			// It is attached only after the scrollable content is added.
			var overlay = new FollowUpOverlay
			{
				FollowUpBinding = new Binding(viewModel, nameof(UpdateProfileViewModel.FollowUp)),
				IsOperationCompletedBinding = new Binding(viewModel, nameof(UpdateProfileViewModel.IsOperationCompleted)),
				IsOperationPendingBinding = new Binding(viewModel, nameof(UpdateProfileViewModel.IsOperationPending)),
				OperationCompletedImage = new MBImage("Images/bill_complete"),
				OperationCompletedTextBinding = new Binding(viewModel, nameof(UpdateProfileViewModel.OperationCompletedText)),
				OperationCompletedTooltipBinding = new Binding(viewModel, nameof(UpdateProfileViewModel.OperationCompletedTooltip)),
				OperationPendingTextBinding = new Binding(viewModel, nameof(UpdateProfileViewModel.OperationPendingText))
			};

			var content = new RootGrid();

			content.Add(MBGridSizing.Auto, MBGridAlignment.Center, new ImageView { Image = new MBImage("Images/header_user") });
			content.Add(MBGridSizing.Fixed, 30.0f);
			// The description text is bound rather than fixed, so the view model supplies it.
			content.Add(MBGridSizing.Auto, new Label
			{
				Font = Fonts.FontNormal,
				TextAlignment = MBTextAlignment.Center,
				TextBinding = new Binding(viewModel, nameof(UpdateProfileViewModel.Description))
			});
			content.Add(MBGridSizing.Fixed, 30.0f);

			// These calls set the vertical order of the fields. They also line up with the
			// TabIndex values assigned inside each helper.
			this.AddPreferredName(content);
			this.AddName(content);
			this.AddBirthYear(content);
			this.AddAddress(content);

			content.Add(MBGridSizing.Fixed, 30.0f);
			// The button passes false to UpdateCommand as its command parameter. It is enabled by
			// CanSubmit and shows progress while IsBusy is true.
			content.Add(MBGridSizing.Auto, new Button(MBButtonStyle.Theme)
			{
				Command = viewModel.UpdateCommand,
				CommandParameter = false,
				IsEnabledBinding = new Binding(viewModel, nameof(UpdateProfileViewModel.CanSubmit)),
				IsProgressVisibleBinding = new Binding(viewModel, nameof(UpdateProfileViewModel.IsBusy)),
				Text = Strings.CommandUpdateDetails
			});

			this.AddScrollableRootGrid(content, extendBehindStatusBar: true, extendBehindWaterMark: null);
			this.AddOverlay(overlay);

		}

		/// <summary>
		/// Adds controls for managing a preferred user name.
		/// </summary>
		private void AddPreferredName(VerticalGrid content)
		{
			// The helpers accept a VerticalGrid, and OnInitialized passes its RootGrid here. Both
			// name fields share the MaxNameLength cap.
			UpdateProfileViewModel viewModel = this.GetViewModel<UpdateProfileViewModel>();

			content.Add(MBGridSizing.Auto, new FormInputField
			{
				MaxLength = viewModel.MaxNameLength,
				PlaceholderText = Strings.ProfilePreferredName,
				TabIndex = 1,
				TextBinding = new Binding(viewModel, nameof(UpdateProfileViewModel.PreferredName), BindingMode.TwoWay)
			});

			// Each of the first three helpers ends with a 20-unit gap. The address fields that
			// follow are stacked with no spacing between them.
			content.Add(MBGridSizing.Fixed, 20.0f);

		}

		/// <summary>
		/// Adds a control for managing a user name.
		/// </summary>
		private void AddName(VerticalGrid content)
		{
			UpdateProfileViewModel viewModel = this.GetViewModel<UpdateProfileViewModel>();

			content.Add(MBGridSizing.Auto, new FormInputField
			{
				MaxLength = viewModel.MaxNameLength,
				PlaceholderText = Strings.ProfileName,
				TabIndex = 2,
				TextBinding = new Binding(viewModel, nameof(UpdateProfileViewModel.Name), BindingMode.TwoWay)
			});

			content.Add(MBGridSizing.Fixed, 20.0f);

		}

		/// <summary>
		/// Adds a control for managing a birth year.
		/// </summary>
		private void AddBirthYear(VerticalGrid content)
		{
			UpdateProfileViewModel viewModel = this.GetViewModel<UpdateProfileViewModel>();

			// Birth year uses a dedicated year field bound through BirthYearBinding rather than
			// TextBinding. It sets no MaxLength.
			content.Add(MBGridSizing.Auto, new FormYearInputField
			{
				BirthYearBinding = new Binding(viewModel, nameof(UpdateProfileViewModel.BirthYear), BindingMode.TwoWay),
				PlaceholderText = Strings.ProfileBirthYear,
				TabIndex = 3
			});

			content.Add(MBGridSizing.Fixed, 20.0f);

		}

		/// <summary>
		/// Adds controls for managing a primary home address.
		/// </summary>
		private void AddAddress(VerticalGrid content)
		{
			UpdateProfileViewModel viewModel = this.GetViewModel<UpdateProfileViewModel>();

			// Each address field takes its length cap from its own view-model limit: Address1,
			// Address2, City and ZipCode.
			content.Add(MBGridSizing.Auto, new FormInputField
			{
				MaxLength = viewModel.MaxAddress1Length,
				PlaceholderText = Strings.AddressAddress1,
				TabIndex = 4,
				TextBinding = new Binding(viewModel, nameof(UpdateProfileViewModel.Address1), BindingMode.TwoWay)
			});

			content.Add(MBGridSizing.Auto, new FormInputField
			{
				MaxLength = viewModel.MaxAddress2Length,
				PlaceholderText = Strings.AddressAddress2,
				TabIndex = 5,
				TextBinding = new Binding(viewModel, nameof(UpdateProfileViewModel.Address2), BindingMode.TwoWay)
			});

			content.Add(MBGridSizing.Auto, new FormInputField
			{
				MaxLength = viewModel.MaxCityLength,
				PlaceholderText = Strings.AddressCity,
				TabIndex = 6,
				TextBinding = new Binding(viewModel, nameof(UpdateProfileViewModel.City), BindingMode.TwoWay)
			});

			// The state is picked through ChooseStateCommand rather than typed. The button shows
			// State through StringConverter and has no TabIndex, so the tab order runs from city
			// (6) straight to ZIP code (7).
			content.Add(MBGridSizing.Auto, new FormButton()
			{
				Command = viewModel.ChooseStateCommand,
				PlaceholderText = Strings.AddressState,
				TextBinding = new Binding(viewModel, nameof(UpdateProfileViewModel.State), new StringConverter())
			});

			content.Add(MBGridSizing.Auto, new FormZipCodeInputField
			{
				MaxLength = viewModel.MaxZipCodeLength,
				PlaceholderText = Strings.AddressZipCode,
				TabIndex = 7,
				TextBinding = new Binding(viewModel, nameof(UpdateProfileViewModel.ZipCode), BindingMode.TwoWay)
			});

		}

	}

}

/*
 * Builds a screen where the user edits a nickname held in the view model and submits it. The
 * screen stacks a description label, a text field two-way bound to Nickname, and a button that
 * runs SubmitCommand, with 20-unit gaps between them. The controller only wires bindings; the
 * state and the submit behaviour belong to the view model.
 */
using Dorladex.Controls;
using Dorladex.Data;
using Dorladex.Resources;
using Dorladex.ViewModels.Services;

namespace Dorladex.Controllers.Services
{
	/// <summary>
	/// A controller for setting a service nickname.
	/// </summary>
	[Android.App.Activity(Name = "com.dorladex.android.services.ServiceNicknameActivity", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
	class ServiceNicknameController : DorladexController, IInputController
	{
		public ServiceNicknameController() : base(new ServiceNicknameViewModel())
		{
		}

		protected override void OnInitialized()
		{
			ServiceNicknameViewModel viewModel = this.GetViewModel<ServiceNicknameViewModel>();

			// The inverted binding shows the page busy indicator while IsReady is false and hides
			// it once the view model reports it is ready.
			this.IsBusyIndicatorEnabledBinding = new Binding(viewModel, nameof(ServiceNicknameViewModel.IsReady), new InvertBooleanConverter());
			this.Title = Strings.NicknameTitle;

			RootGrid content = new RootGrid();

			// Create page content

			content.Add(MBGridSizing.Auto, new Label
			{
				Font = Fonts.FontNormal,
				Text = Strings.NicknameDescription,
				TextAlignment = MBTextAlignment.Center,
			});

			content.Add(MBGridSizing.Fixed, 20.0f);

			// The field's length cap is read from MaxNicknameLength once, when the page is built.
			content.Add(MBGridSizing.Auto, new FormInputField
			{
				MaxLength = viewModel.MaxNicknameLength,
				PlaceholderText = Strings.ServiceNickname,
				ReturnKeyType = MBReturnKeyType.Done,
				TabIndex = 1,
				TextBinding = new Binding(viewModel, nameof(ServiceNicknameViewModel.Nickname), BindingMode.TwoWay)
			});

			content.Add(MBGridSizing.Fixed, 20.0f);

			// The button is enabled while CanSubmit is true and shows its own progress while
			// IsBusy is true.
			content.Add(MBGridSizing.Auto, MBGridAlignment.Stretch, new Button(MBButtonStyle.Theme)
			{
				Command = viewModel.SubmitCommand,
				IsEnabledBinding = new Binding(viewModel, nameof(ServiceNicknameViewModel.CanSubmit)),
				IsProgressVisibleBinding = new Binding(viewModel, nameof(ServiceNicknameViewModel.IsBusy)),
				Text = Strings.CommandUpdateNickname
			});

			AddScrollableRootGrid(content, extendBehindStatusBar: true, extendBehindWaterMark: null);

		}

	}

}

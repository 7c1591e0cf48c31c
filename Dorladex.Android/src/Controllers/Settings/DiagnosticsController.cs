/*
 * Lays out a diagnostics page: a header image, a two-way screenshot toggle, and two buttons that
 * send a test notification and upload logs. Both buttons are enabled by the view model's
 * CanSubmit. Each helper takes the view model from the controller and appends rows to the same
 * RootGrid in call order, so the screenshot row sits above the button group.
 */
using Dorladex.Controls;
using Dorladex.Data;
using Dorladex.Resources;
using Dorladex.ViewModels.Settings;

namespace Dorladex.Controllers.Settings
{
	/// <summary>
	/// A collection of diagnostic options.
	/// </summary>
	[Android.App.Activity(Name = "com.dorladex.android.settings.DiagnosticsActivity", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
	class DiagnosticsController : DorladexController
	{
		public DiagnosticsController() : base(new DiagnosticsViewModel())
		{
		}

		protected override void OnInitialized()
		{
			this.Title = Strings.SettingsDiagnostics;

			// Create the content
			var content = new RootGrid();
			content.Padding = new MBThickness(20, 0, 20, 0);

			// Add diagnostic options
			content.Add(MBGridSizing.Fixed, 10.0f);
			content.Add(MBGridSizing.Auto, MBGridAlignment.Center, new ImageView { Image = new MBImage("Images/header_diagnostics") });
			content.Add(MBGridSizing.Fixed, 40.0f);

			// Keep this order: AddButtons appends a star-sized spacer before its button grid, so
			// it must run last for the buttons to sit below the free space.
			this.AddScreenshot(content);
			this.AddButtons(content);

			this.AddScrollableRootGrid(content, extendBehindStatusBar: true, extendBehindWaterMark: null);

		}

		/// <summary>
		/// Adds the screenshot option.
		/// </summary>
		/// <param name="content">Content.</param>
		private void AddScreenshot(RootGrid content)
		{
			// Both the switch's checked state and its text read IsScreenshotEnabled. The text
			// passes through OnOffConverter, so the caption changes as the switch flips.
			DiagnosticsViewModel viewModel = this.GetViewModel<DiagnosticsViewModel>();

			// Create item
			var grid = new FormGrid();

			// Add toggle
			grid.Add(MBGridSizing.Auto, new FormToggleSwitch
			{
				IsCheckedBinding = new Binding(viewModel, nameof(DiagnosticsViewModel.IsScreenshotEnabled), BindingMode.TwoWay),
				PlaceholderText = Strings.ScreenshotOptionName,
				TextBinding = new Binding(viewModel, nameof(DiagnosticsViewModel.IsScreenshotEnabled), new OnOffConverter())
			});

			// Add content
			content.Add(MBGridSizing.Auto, grid);
		}

		/// <summary>
		/// Adds the buttons.
		/// </summary>
		/// <param name="content">Content.</param>
		private void AddButtons(RootGrid content)
		{
			// Only the test-notification button shows progress, driven by IsSendingNotification.
			// The upload button is gated by CanSubmit alone.
			DiagnosticsViewModel viewModel = this.GetViewModel<DiagnosticsViewModel>();

			// Create buttons
			var grid = new VerticalGrid { Padding = new MBThickness(0, 20, 0, Paddings.PageRight) };

			// Add Test Notification button
			grid.Add(MBGridSizing.Auto, new Button(MBButtonStyle.Theme)
			{
				Command = viewModel.TestNotificationCommand,
				IsEnabledBinding = new Binding(viewModel, nameof(DiagnosticsViewModel.CanSubmit)),
				Text = Strings.DiagnosticsTestNotificationButton,
				IsProgressVisibleBinding = new Binding(viewModel, nameof(DiagnosticsViewModel.IsSendingNotification))
			});

			// Spacer
			grid.Add(MBGridSizing.Fixed, 15.0f);

			// Add Upload Logs button
			grid.Add(MBGridSizing.Auto, new Button(MBButtonStyle.Theme)
			{
				Command = viewModel.UploadLogsCommand,
				IsEnabledBinding = new Binding(viewModel, nameof(DiagnosticsViewModel.CanSubmit)),
				Text = Strings.CommandUploadLogs,
			});

			// Add content
			content.Add(MBGridSizing.Star, 1.0f);
			// The star row added just before this one takes the leftover height, so this button
			// group lands beneath any free space.
			content.Add(MBGridSizing.Auto, grid);

		}

	}

}

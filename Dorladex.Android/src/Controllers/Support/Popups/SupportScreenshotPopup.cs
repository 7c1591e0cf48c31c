/*
 * Asks whether to send a support message with a screenshot and then collects that message, using
 * one popup with two stacked panels. The first panel, content-ask, holds a description with Yes
 * and No buttons. The second, content-submit, holds a problem label, a message field bound to
 * Message, and a send button gated by CanSubmit and IsBusy. An animator fades the first panel out
 * and the second in, driven by the view model's IsSubmitVisible. The overlay's close button and
 * the No button both run CancelCommand.
 */
using Dorladex.Controls;
using Dorladex.Controls.Popups;
using Dorladex.Data;
using Dorladex.Resources;
using Dorladex.ViewModels.Support;

namespace Dorladex.Controllers.Support.Popups
{
	class SupportScreenshotPopup : DorladexPopup
	{
		public SupportScreenshotPopup()
			: base(new SupportScreenshotViewModel())
		{
		}

		protected override void OnInitialized()
		{
			SupportScreenshotViewModel viewModel = GetViewModel<SupportScreenshotViewModel>();

			var overlay = new ThemedPopupOverlay
			{
				CloseCommand = viewModel.CancelCommand,
				IsImageVisible = false,
				Title = Strings.SupportScreenshotTitle,
			};
			// The panels' Id strings, content-ask and content-submit, match the names given to the
			// animator's fade steps, so renaming one side needs the other renamed too. Both panels
			// are added before Prepare is given the overlay.
			overlay.AddControlView(InitializeConfirmationContent());
			overlay.AddControlView(InitializeSubmitContent());
			AddControlView(overlay);

			// animator
			var animator = new Animator(new[]
			{
				Animator.CreateFastFadeOut("content-ask"),
				Animator.CreateFastFadeIn("content-submit")
			});
			animator.Prepare(overlay);
			animator.ExecuteWhen(new Binding(viewModel, "IsSubmitVisible"));
			AddAnimator(animator);
		}

		Control InitializeConfirmationContent()
		{
			SupportScreenshotViewModel viewModel = GetViewModel<SupportScreenshotViewModel>();
			var content = new FormGrid
			{
				Id = "content-ask",
				Padding = new MBThickness(20, 20, 20, 20),
			};
			// Star rows of equal weight above and below the label keep it vertically centred in
			// the space above the 40-high button row.
			content.Add(MBGridSizing.Star, 1);
			content.Add(MBGridSizing.Auto, new Label
			{
				Font = Controls.Fonts.FontNormal,
				Text = Strings.SupportScreenshotDescription,
				TextAlignment = MBTextAlignment.Center,
			});
			var buttonGrid = new HorizontalGrid();
			buttonGrid.Add(MBGridSizing.Star, 1, new Button(MBButtonStyle.Theme)
			{
				Command = viewModel.SendCommand,
				TextFont = Controls.Fonts.FontMediumLargeNarrowBold,
				Padding = new MBThickness(0, 20, 0, 20),
				Text = Strings.CommandYes,
			});
			buttonGrid.Add(MBGridSizing.Fixed, 15);
			// Narrow screens get the CommandNo caption in place of CommandNoThanks.
			buttonGrid.Add(MBGridSizing.Star, 1, new Button(MBButtonStyle.Gray)
			{
				Command = viewModel.CancelCommand,
				TextFont = Controls.Fonts.FontMediumLargeNarrowBold,
				Padding = new MBThickness(0, 20, 0, 20),
				Text = DeviceInfo.IsNarrow ? Strings.CommandNo : Strings.CommandNoThanks,
			});
			content.Add(MBGridSizing.Star, 1);
			content.Add(MBGridSizing.Fixed, 40, buttonGrid);
			return content;
		}

		Control InitializeSubmitContent()
		{
			SupportScreenshotViewModel viewModel = GetViewModel<SupportScreenshotViewModel>();
			var content = new FormGrid
			{
				Id = "content-submit",
				Padding = new MBThickness(20, 0, 20, 0),
			};
			content.Add(MBGridSizing.Auto, new Label
			{
				Font = Controls.Fonts.FontNormal,
				Padding = new MBThickness(0, 20, 0, 20),
				Text = Strings.SupportScreenshotProblem,
				TextAlignment = MBTextAlignment.Center,
			});
			content.Add(MBGridSizing.Fixed, 20);
			// Unlike the message field in SupportInputPopup, this one has a fixed height of 120.
			content.Add(MBGridSizing.Fixed, 120, new Controls.Specialized.SupportTreeSupportInputField
			{
				BackgroundColor = Controls.Colors.InputFieldInOverlayBackground,
				IsOptional = false,
				MaxLength = viewModel.MessageMaxLength,
				MessageBinding = new Binding(viewModel, "Message", BindingMode.TwoWay),
			});
			content.Add(MBGridSizing.Fixed, 20);
			content.Add(MBGridSizing.Fixed, MBGridAlignment.Stretch, 40, new MBThickness(0, 20, 0, 20), new Button(MBButtonStyle.Theme)
			{
				Command = viewModel.SubmitCommand,
				TextFont = Controls.Fonts.FontMediumLargeNarrowBold,
				IsEnabledBinding = new Binding(viewModel, "CanSubmit"),
				IsProgressVisibleBinding = new Binding(viewModel, "IsBusy"),
				Padding = new MBThickness(0, 20, 0, 20),
				Text = Strings.CommandSendMessage,
			});
			return content;
		}
	}
}

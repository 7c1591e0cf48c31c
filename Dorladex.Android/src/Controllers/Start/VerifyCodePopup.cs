/*
 * Builds the popup where the user types the verification code, driven by a VerifyCodeViewModel.
 * OnInitialized lays out a description, a numeric code field, a submit button and a help link
 * inside a sticky overlay, with a follow-up panel above them for pending and completed states. The
 * help link calls OpenActionSheet, which builds a fresh action sheet of recovery commands each
 * time it is tapped. Closing the overlay runs SkipCommand, the same command as the sheet's
 * verify-later item, so dismissing the popup and choosing to verify later behave alike.
 */
using Dorladex.Controls;
using Dorladex.Controls.Popups;
using Dorladex.Controls.Specialized;
using Dorladex.Data;
using Dorladex.Resources;
using Dorladex.ViewModels;
using Dorladex.ViewModels.Start;

namespace Dorladex.Controllers.Start
{
    /// <summary>
    /// Popup for entering the phone-verification code, with a help menu offering resend, voice
    /// call, change number and skip.
    /// </summary>
    internal class VerifyCodePopup : DorladexPopup
    {
        public VerifyCodePopup() : base(new VerifyCodeViewModel())
        {
        }

        protected override void OnInitialized()
        {
            VerifyCodeViewModel viewModel = GetViewModel<VerifyCodeViewModel>();
            // Back follows IsCancelCommandVisible, the same property that shows the close button,
            // so the hardware back key and the close button are enabled together.
            IsBackEnabledBinding = new Binding(viewModel, nameof(viewModel.IsCancelCommandVisible));

            // This outer grid holds the form; it and the follow-up panel are both added to the
            // overlay.
            var overlayGrid = new VerticalGrid();

            var contentGrid = new FormGrid
            {
                Padding = new MBThickness(35, 15, 20, 15)
            };
            overlayGrid.Add(MBGridSizing.Auto, contentGrid);

            contentGrid.Add(MBGridSizing.Auto, new Label
            {
                Font = Fonts.FontNormal,
                TextAlignment = MBTextAlignment.Center,
                TextBinding = new Binding(viewModel, nameof(viewModel.Description))
            });
            contentGrid.Add(MBGridSizing.Fixed, 20);

            // The field uses a numeric keypad and is capped at MaxCodeLength, with
            // IsDismissedOnMaxLength set so input ends once the code is full; the two-way binding
            // keeps Code current.
            contentGrid.Add(MBGridSizing.Auto, new FormInputField
            {
                BackgroundColor = Colors.InputFieldInOverlayBackground,
                Font = Fonts.FontNormal,
                IsDismissedOnMaxLength = true,
                KeyboardType = MBKeyboardType.NumberPad,
                MaxLength = viewModel.MaxCodeLength,
                PlaceholderText = Strings.VerifyCodeName,
                ReturnKeyType = MBReturnKeyType.Done,
                TabIndex = 1,
                TextBinding = new Binding(viewModel, nameof(viewModel.Code), BindingMode.TwoWay)
            });

            contentGrid.Add(MBGridSizing.Fixed, 20);
            // Enabled only while CanSubmit is true, so the button cannot fire SubmitCommand while
            // CanSubmit is false.
            contentGrid.Add(MBGridSizing.Fixed, MBGridAlignment.Center, 40, new Button(MBButtonStyle.Theme)
            {
                Text = Strings.CommandVerifyNumber,
                IsEnabledBinding = new Binding(viewModel, nameof(viewModel.CanSubmit)),
                Command = viewModel.SubmitCommand,
                TextFont = Fonts.FontMediumLargeNarrowBold,
                Padding = new MBThickness(15, 25, 15, 25)
            });
            contentGrid.Add(MBGridSizing.Fixed, 20);
            // Help opens an action sheet rather than a fixed command, keeping the recovery options
            // off the main form.
            contentGrid.Add(MBGridSizing.Auto, MBGridAlignment.Center, new TextButton
            {
                Text = Strings.CommandNeedHelp,
                Command = new Command(OpenActionSheet),
                Font = Fonts.FontSmallBold
            });

            FollowUpPanel followUp = new FollowUpPanel
            {
                FollowUpBinding = new Binding(viewModel, nameof(viewModel.FollowUp)),
                IsOperationCompletedBinding = new Binding(viewModel, nameof(viewModel.IsOperationCompleted)),
                IsOperationPendingBinding = new Binding(viewModel, nameof(viewModel.IsOperationPending)),
                OperationCompletedImage = new MBImage("Images/complete_generic"),
                OperationCompletedTextBinding = new Binding(viewModel, nameof(viewModel.OperationCompletedText)),
                OperationPendingTextBinding = new Binding(viewModel, nameof(viewModel.OperationPendingText))
            };

            // CancelCommand is SkipCommand rather than a cancel, so the close button skips
            // verification; tapping outside does not close the popup.
            PopupOverlay overlay = new PopupOverlay
            {
                CancelCommand = viewModel.SkipCommand,
                IsCloseVisibleBinding = new Binding(viewModel, nameof(viewModel.IsCancelCommandVisible)),
                IsCancelOnTapOutsideEnabled = false,
                IsSticky = true,
            };
            overlay.AddControlView(overlayGrid);
            // Added after the form so the follow-up panel sits above it while an operation is
            // pending or completed.
            overlay.AddControlView(followUp);

            AddControlView(overlay);
        }

        /// <summary>
        /// Builds the action sheet each time it opens; the item order here is the order shown.
        /// </summary>
        private void OpenActionSheet()
        {
            // Fetched again here because this runs later, from the help link's command, not during
            // OnInitialized.
            VerifyCodeViewModel viewModel = GetViewModel<VerifyCodeViewModel>();

            // The popup's ActionSheet is reused, so the image and title are set again before each
            // Show.
            ActionSheet sheet = this.ActionSheet;
            sheet.Image = new MBImage("Images/action_title_gear");
            sheet.Title = Strings.ActionSheetOptions;

            // Four items, each bound to a view-model command; the last reuses SkipCommand,
            // matching the overlay's close action.
            sheet.Show(new ActionSheetItem[]
            {
                new ActionSheetTextItem
                {
                    Image = new MBImage("Images/action_item_reply"),
                    Text = Strings.CommandResend,
                    Command = viewModel.ResendCommand
                },                                
                new ActionSheetTextItem
                {
                    Image = new MBImage("Images/action_item_phone"),
                    Text = Strings.CommandCallInstead,
                    Command = viewModel.ResendViaVoiceCommand
                },
                new ActionSheetTextItem
                {
                    Image = new MBImage("Images/action_item_edit"),
                    Text = Strings.CommandChangeUsername,
                    Command = viewModel.ChangeNumberCommand
                },
                new ActionSheetTextItem
                {
                    Image = new MBImage("Images/action_item_skip"),
                    Text = Strings.CommandVerifyLater,
                    Command = viewModel.SkipCommand
                }
            });
        }
    }
}

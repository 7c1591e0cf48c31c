/*
 * Shows the sign-up form as a sticky popup overlay bound to a SignUpViewModel. OnInitialized
 * builds a title and description header, then calls helpers that append the input fields, terms
 * links, create-account button and skip button to one form grid; their call order is the order on
 * screen. AddInputFields must run before the two autocomplete controls are added to the overlay
 * grid, because that is the only place those fields are assigned. A FollowUpPanel is added to the
 * overlay after the form and is bound to the view model's pending and completed operation state.
 * Both the close button and the "not now" button run the view model's CancelCommand.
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
    internal class SignUpPopup : DorladexPopup
    {
        /// <summary>
        /// Suggestion lists for the phone and email fields. Each is linked to its field through
        /// AutoCompleteControl and is also added to the overlay grid itself, below the form,
        /// instead of sitting in the form rows.
        /// </summary>
        private FormInputFieldAutoComplete suggestPhone;
        private FormInputFieldAutoComplete suggestEmail;

        public SignUpPopup() : base(new SignUpViewModel())
        {
        }

        protected override void OnInitialized()
        {
            SignUpViewModel viewModel = GetViewModel<SignUpViewModel>();
            // The hardware back button and the overlay's close button follow the same
            // IsCancelCommandVisible flag, so the popup is dismissable either way or neither.
            IsBackEnabledBinding = new Binding(viewModel, nameof(viewModel.IsCancelCommandVisible));

            var overlayGrid = new VerticalGrid();

            var contentGrid = new FormGrid
            {
                Padding = new MBThickness(20, 15, 20, 15)
            };
            overlayGrid.Add(MBGridSizing.Auto, contentGrid);

            // Bound by name to this popup's own IsKeyboardVisible through an inverting converter:
            // the title and description are hidden while the keyboard is up and shown again when
            // it closes.
            var headerGrid = new VerticalGrid
            {
                IsVisibleBinding = new Binding(this, "IsKeyboardVisible", new InvertBooleanConverter())
            };
            headerGrid.Add(MBGridSizing.Auto, new Label
            {
                Font = Fonts.FontMediumNarrowBold,
                TextAlignment = MBTextAlignment.Center,
                TextBinding = new Binding(viewModel, nameof(viewModel.Title))
            });
            headerGrid.Add(MBGridSizing.Fixed, 15);
            headerGrid.Add(MBGridSizing.Auto, new Label
            {
                Font = Fonts.FontSmall,
                Padding = new MBThickness(0, 0, 20, 0),
                TextAlignment = MBTextAlignment.Center,
                TextBinding = new Binding(viewModel, nameof(viewModel.Description))
            });

            contentGrid.Add(MBGridSizing.Auto, headerGrid);

            AddInputFields(contentGrid);
            AddTermsSecurity(contentGrid);
            AddSignUpButton(contentGrid);
            AddSkipButton(contentGrid);

            // These fields are set in AddInputFields above; moving these calls before the helpers
            // would add unassigned controls.
            overlayGrid.AddControlView(this.suggestPhone);
            overlayGrid.AddControlView(this.suggestEmail);

            FollowUpPanel followUp = new FollowUpPanel
            {
                FollowUpBinding = new Binding(viewModel, nameof(viewModel.FollowUp)),
                IsOperationCompletedBinding = new Binding(viewModel, nameof(viewModel.IsOperationCompleted)),
                IsOperationPendingBinding = new Binding(viewModel, nameof(viewModel.IsOperationPending)),
                OperationCompletedTextBinding = new Binding(viewModel, nameof(viewModel.OperationCompletedText)),
                OperationPendingTextBinding = new Binding(viewModel, nameof(viewModel.OperationPendingText))
            };

            // Tapping outside does not cancel and the overlay is sticky, so the popup is left only
            // through CancelCommand or the view model's own flow.
            PopupOverlay overlay = new PopupOverlay
            {
                CancelCommand = viewModel.CancelCommand,
                IsCancelOnTapOutsideEnabled = false,
                IsCloseVisibleBinding = new Binding(viewModel, nameof(viewModel.IsCancelCommandVisible)),
                IsSticky = true,
            };
            overlay.AddControlView(overlayGrid);
            // Added after the form grid, in the same overlay as the form.
            overlay.AddControlView(followUp);

            AddControlView(overlay);
        }

        private void AddInputFields(VerticalGrid content)
        {
            SignUpViewModel viewModel = GetViewModel<SignUpViewModel>();
            // Maps true to Next and false to Done. For the password field, when the email field is
            // visible the key reads Next; when it is hidden, password is the last visible field
            // before any social security field and the key reads Done.
            BooleanToReturnKeyTypeConverter nextConverter = new BooleanToReturnKeyTypeConverter(MBReturnKeyType.Next, MBReturnKeyType.Done);

            suggestPhone = new FormInputFieldAutoComplete
            {
                ItemsBinding = new Binding(viewModel, nameof(viewModel.SuggestedPhoneItems)),
                OverlayColor = Colors.InputFieldAutoCompleteInOverlay
            };
            suggestEmail = new FormInputFieldAutoComplete
            {
                ItemsBinding = new Binding(viewModel, nameof(viewModel.SuggestedEmailItems)),
                OverlayColor = Colors.InputFieldAutoCompleteInOverlay
            };

            // Username is entered as a phone number. Its MaxLength is read from the view model
            // once, at build time, unlike the social security field whose limit is bound.
            FormPhoneNumberInputField username = new FormPhoneNumberInputField
            {
                AutoCompleteControl = this.suggestPhone,
                AutoCompleteControlMargin = new MBThickness(0, 10, 0, 10),
                AutoFillCommand = viewModel.AutoFillCommand,
                BackgroundColor = Colors.InputFieldInOverlayBackground,
                Font = Fonts.FontNormal,
                IsAutoFillEnabledBinding = new Binding(viewModel, nameof(viewModel.IsAutoFillEnabled)),
                KeyboardType = MBKeyboardType.PhonePad,
                MaxLength = viewModel.MaxUsernameLength,
                PlaceholderText = Strings.SignUpUsername,
                TabIndex = 1,
                TextAutoFillType = MBTextAutoFillType.PhoneNumber,
                TextBinding = new Binding(viewModel, nameof(viewModel.Username), BindingMode.TwoWay)                
            };
            // NewPassword autofill type marks this as a password being created rather than an
            // existing one.
            FormInputField password = new FormInputField
            {
                AutoFillCommand = viewModel.AutoFillCommand,
                BackgroundColor = Colors.InputFieldInOverlayBackground,
                Font = Fonts.FontNormal,
                IsAutoFillEnabledBinding = new Binding(viewModel, nameof(viewModel.IsAutoFillEnabled)),
                IsPassword = true,
                IsSensitive = true,                
                MaxLength = viewModel.MaxPasswordLength,
                PlaceholderText = Strings.SignUpPassword,
                ReturnKeyTypeBinding = new Binding(viewModel, nameof(viewModel.IsEmailAddressVisible), nextConverter),
                TabIndex = 2,
                TextAutoFillType = MBTextAutoFillType.NewPassword,
                TextBinding = new Binding(viewModel, nameof(viewModel.Password), BindingMode.TwoWay)
            };

            // Visibility, placeholder and text all follow the view model, so the email row can
            // appear or disappear after the popup is built.
            FormEmailAddressInputField emailAddress = new FormEmailAddressInputField
            {
                AutoCompleteControl = this.suggestEmail,
                AutoCompleteControlMargin = new MBThickness(0, 10, 0, 10),
                BackgroundColor = Colors.InputFieldInOverlayBackground,
                Font = Fonts.FontNormal,
                IsVisibleBinding = new Binding(viewModel, nameof(viewModel.IsEmailAddressVisible)),
                MaxLength = viewModel.MaxEmailAddressLength,
                PlaceholderTextBinding = new Binding(viewModel, nameof(viewModel.EmailAddressPlaceholderText)),
                ReturnKeyTypeBinding = new Binding(viewModel, nameof(viewModel.SocialSecurityInputVisible), nextConverter),
                TabIndex = 3,
                TextAutoFillType = MBTextAutoFillType.Email,
                TextBinding = new Binding(viewModel, nameof(viewModel.EmailAddress), BindingMode.TwoWay)
            };

            // Flagged as password and sensitive but with masking off. Its maximum length is a
            // binding, so a new limit from the view model takes effect without rebuilding. The
            // return key is always Done because this is the last field.
            FormInputField socialSecurityNumber = new FormInputField
            {
                AutoFillCommand = viewModel.AutoFillCommand,
                BackgroundColor = Colors.InputFieldInOverlayBackground,
                Font = Fonts.FontNormal,
                IsSensitive = true,
                IsPassword = true,
                IsPasswordMasked = false,
                MaxLengthBinding = new Binding(viewModel, nameof(viewModel.MaxSocialSecurityNumberLength)),
                PlaceholderText = "Social Security Number",
                ReturnKeyType = MBReturnKeyType.Done,
                TabIndex = 4,
                TextBinding = new Binding(viewModel, nameof(viewModel.SocialSecurityNumber), BindingMode.TwoWay),
                IsVisibleBinding = new Binding(viewModel, nameof(viewModel.SocialSecurityInputVisible))
            };

            // Rows are added in the same order as TabIndex 1 to 4; hidden rows keep their place in
            // that order.
            content.Add(MBGridSizing.Auto, username);
            content.Add(MBGridSizing.Auto, password);
            content.Add(MBGridSizing.Auto, emailAddress);
            content.Add(MBGridSizing.Auto, socialSecurityNumber);
        }

        private void AddSignUpButton(VerticalGrid content)
        {
            SignUpViewModel viewModel = GetViewModel<SignUpViewModel>();

            // A twenty-unit gap, then a button row fixed at forty units, enabled only while
            // CanSubmit is true.
            content.Add(MBGridSizing.Fixed, 20);
            content.Add(MBGridSizing.Fixed, MBGridAlignment.Center, 40, new Button(MBButtonStyle.Theme)
            {
                Text = Strings.CommandCreateAccount,
                IsEnabledBinding = new Binding(viewModel, nameof(viewModel.CanSubmit)),
                Command = viewModel.SignUpCommand,
                TextFont = Fonts.FontMediumLargeNarrowBold,
                Padding = new MBThickness(15, 20, 15, 20)
            });
        }

        private void AddSkipButton(VerticalGrid content)
        {
            SignUpViewModel viewModel = GetViewModel<SignUpViewModel>();

            // The spacer sits inside the grid that carries the visibility binding, so hiding the
            // skip option also removes its gap above.
            VerticalGrid skipGrid = new VerticalGrid
            {
                IsVisibleBinding = new Binding(viewModel, nameof(viewModel.IsSkipCommandVisible)),
            };
            skipGrid.Add(MBGridSizing.Fixed, 20);
            skipGrid.Add(MBGridSizing.Auto, MBGridAlignment.Center, new TextButton
            {
                Text = Strings.CommandNotNow,
                Command = viewModel.CancelCommand,
                Font = Fonts.FontNormalBold
            });

            content.Add(MBGridSizing.Auto, MBGridAlignment.Center, skipGrid);
        }
        
        private void AddTermsSecurity(VerticalGrid content)
        {
            SignUpViewModel viewModel = GetViewModel<SignUpViewModel>();

            content.Add(MBGridSizing.Fixed, 20);
            MBFont termFont = Fonts.FontSmall;
            // Short or small devices get the extra-small font for the terms text; all others use
            // the small font.
            if (DeviceInfo.IsShort || DeviceInfo.IsSmall)
            {
                termFont = Fonts.FontExtraSmall;
            }

            content.Add(MBGridSizing.Auto, MBGridAlignment.Stretch, new Label
            {
                Font = termFont,
                Text = Strings.SignUpTerms,
                TextAlignment = MBTextAlignment.Center
            });

            // The terms and privacy links sit side by side, ten units apart, centred as one row
            // under the terms text.
            HorizontalGrid termsLinks = new HorizontalGrid();
            termsLinks.Add(MBGridSizing.Auto, new TextButton
            {
                Text = Strings.CommandViewTermsOfService,
                Command = viewModel.TermsCommand,
                Font = Fonts.FontSmallBold
            });
            termsLinks.Add(MBGridSizing.Fixed, 10);
            termsLinks.Add(MBGridSizing.Auto, new TextButton
            {
                Text = Strings.CommandViewPrivacyPolicy,
                Command = viewModel.PrivacyCommand,
                Font = Fonts.FontSmallBold
            });

            content.Add(MBGridSizing.Fixed, 10);
            content.Add(MBGridSizing.Auto, MBGridAlignment.Center, termsLinks);
        }
    }
}

/*
 * Builds the first-run sign-up screen and routes its buttons and keyboard actions to the sign-up
 * view model. The constructor creates the view model, and OnInitialized lays out the header, the
 * phone and password fields, an optional social security section, the email field, a skip link and
 * a bottom row with the terms link and the Next button. Each CreateInput method builds one field
 * group and also stores its input control in a field. OnNextClicked later uses those fields to
 * move focus to the first invalid entry, and it offers a corrected email address before
 * submitting. Visibility, validity marks and text are bound to view model properties, so the
 * layout updates as the user types.
 */
using Android.App;
using Android.Content.PM;

using Dorladex.Controls;
using Dorladex.Data;
using Dorladex.ViewModels.StartNew;

namespace Dorladex.Controllers.StartNew
{
    /// <summary>
    /// Registers the controller as an Android activity under the given name and locks it to
    /// portrait orientation.
    /// </summary>
    [Activity(Name = "com.dorladex.android.startnew.FirstSignUpActivity", ScreenOrientation=ScreenOrientation.Portrait)]
    class FirstRunSignUpController : DorladexController, IEntryPointController
    {
        /// <summary>
        /// The four input fields are assigned by the CreateInput methods while OnInitialized runs,
        /// and OnNextClicked reads them to move focus. They stay null until the layout is built.
        /// inputSocial is created even when the social security section is hidden.
        /// </summary>
        private FormInputField inputEmail;
        private FormInputField inputPhone;
        private FormInputField inputPassword;
        private FormInputField inputSocial;

        #region initialization

        /// <summary>
        /// Hands a new FirstRunSignUpViewModel to the base class; every method below gets it back
        /// through GetViewModel rather than keeping its own reference.
        /// </summary>
        public FirstRunSignUpController() : base(new FirstRunSignUpViewModel())
        {
            BackgroundImage = new MBImage("Images/background_start_new_blue");
            CanShowDeepLinkOrNotificationPopup = false;
            InAnimation = DorladexControllerAnimation.Fade;
            OutAnimation = DorladexControllerAnimation.Fade;
            // The built-in busy indicator is off because this screen shows its own ProgressCircle
            // in place of the Next button while the model's IsBusy is true.
            IsBusyIndicatorEnabled = false;
            IsNavigationBarHidden = true;
            IsStatusBarTransparent = true;
        }

        /// <summary>
        /// Assembles the whole screen in one pass. The CreateInput calls inside it also fill the
        /// input fields, so the event handlers rely on this method having run first.
        /// </summary>
        protected override void OnInitialized()
        {
            var model = GetViewModel<FirstRunSignUpViewModel>();

            // Rows added to this grid stack in call order, so moving an Add call moves that
            // element on screen.
            var grid = new RootGrid
            {
                Padding = new MBThickness(20, 35, 20, 35)
            };
            {
                // Header row: an icon, a fixed 15-unit gap, then a centred bold label whose
                // embedded line break splits it over two lines.
                var disclaimerGrid = new HorizontalGrid();
                disclaimerGrid.Add(MBGridSizing.Auto, MBGridAlignment.Center, new ImageView("Images/start_upsell_notification_new"));
                disclaimerGrid.Add(MBGridSizing.Fixed, 15);
                disclaimerGrid.Add(MBGridSizing.Auto, MBGridAlignment.Center, new Label
                {
                    Font = Fonts.FontNormalBold,
                    Text = "You're moments\r\naway from magic!",
                    TextAlignment = MBTextAlignment.Center,
                    TextColor = Colors.WhiteText,
                    TextFlow = MBTextFlow.WordWrap,
                });

                grid.Add(MBGridSizing.Auto, MBGridAlignment.Center, disclaimerGrid);
                grid.Add(MBGridSizing.Fixed, 30);

                grid.Add(MBGridSizing.Auto, new Label
                {
                    Font = Fonts.FontNormalBold,
                    Text = "You'll use these to sign in",
                    TextColor = Colors.WhiteText,
                });
                // On small devices every gap shrinks, here from 10 to 3 units under a section
                // label and from 10 to 5 between fields, so the form fits shorter screens.
                grid.Add(MBGridSizing.Fixed, DeviceInfo.IsSmall ? 3 : 10);
                // Each CreateInput call returns the finished row group and, as a side effect,
                // stores the input control for later focus changes.
                grid.Add(MBGridSizing.Auto, CreateInputPhone());
                grid.Add(MBGridSizing.Fixed, DeviceInfo.IsSmall ? 5 : 10);
                grid.Add(MBGridSizing.Auto, CreateInputPassword());

                // The whole social security section, including its own 30-unit spacers above and
                // below, is shown or hidden by IsSocialSecurityNumberVisible.
                var socialSectionGrid = new VerticalGrid
                {
                    IsVisibleBinding = new Binding(model, nameof(model.IsSocialSecurityNumberVisible))
                };
                socialSectionGrid.Add(MBGridSizing.Fixed, 30);
                socialSectionGrid.Add(MBGridSizing.Auto, new Label
                {
                    Font = Fonts.FontNormalBold,
                    Text = "For FDIC insured payments",
                    TextColor = Colors.WhiteText,
                });
                socialSectionGrid.Add(MBGridSizing.Fixed, DeviceInfo.IsSmall ? 3 : 10);
                socialSectionGrid.Add(MBGridSizing.Auto, CreateInputSocial());
                socialSectionGrid.Add(MBGridSizing.Fixed, 30);
                grid.Add(MBGridSizing.Auto, socialSectionGrid);

                // Empty view in a fixed 40 or 60 unit row, bound to the inverse of the social
                // section's flag, so exactly one of the two is visible at any time.
                var emailFormGrid = new View
                {
                    IsVisibleBinding = new Binding(model, nameof(model.IsSocialSecurityNumberVisible), new InvertBooleanConverter())
                };
                grid.Add(MBGridSizing.Fixed, DeviceInfo.IsSmall ? 40 : 60, emailFormGrid);

                grid.Add(MBGridSizing.Auto, new Label
                {
                    Font = Fonts.FontNormalBold,
                    Text = "In case we need to reach you",
                    TextColor = Colors.WhiteText,
                });

                grid.Add(MBGridSizing.Fixed, DeviceInfo.IsSmall ? 3 : 10);
                grid.Add(MBGridSizing.Auto, CreateInputEmail());
                grid.Add(MBGridSizing.Fixed, 20);

                // The skip link runs model.SkipCommand directly, so no analytics call or
                // validation from this controller happens on that path.
                var skipGrid = new VerticalGrid
                {
                    IsVisibleBinding = new Binding(model, nameof(model.IsSkipCommandVisible)),
                };
                skipGrid.Add(MBGridSizing.Fixed, DeviceInfo.IsSmall ? 15 : 30);
                skipGrid.Add(MBGridSizing.Auto, MBGridAlignment.Center, new TextButton
                {
                    Command = model.SkipCommand,
                    Font = Fonts.FontSmallBold,
                    Text = "I'll do this later",
                    TextColor = Colors.WhiteText,
                    TextPressColor = Colors.WhiteTransparentText,
                });
                skipGrid.Add(MBGridSizing.Fixed, DeviceInfo.IsSmall ? 20 : 25);

                grid.Add(MBGridSizing.Auto, skipGrid);

                // Star row that takes whatever height remains, placing the terms and Next row
                // below it at the bottom of the grid.
                grid.Add(MBGridSizing.Star, 1);

                // Bottom row: terms text in a fixed 120-unit column on the left, a star spacer,
                // then the Next button and progress circle aligned to the end.
                var nextGrid = new HorizontalGrid();
                nextGrid.Add(
                    MBGridSizing.Fixed,
                    MBGridAlignment.End,
                    120,
                    new TextButton
                    {
                        Command = new Command(OnTermsClicked),
                        Font = Fonts.FontExtraSmall,
                        Text = "I agree to the *Terms* and *Privacy Policy*.",
                        TextAlignment = MBTextAlignment.Left,
                        TextColor = Colors.WhiteText,
                        TextFlow = MBTextFlow.WordWrap,
                        TextFormat = MBTextFormat.Markdown,
                        TextPressColor = MBColor.FromRgb(0x2ca9ef),
                    });
                nextGrid.Add(MBGridSizing.Star, 1);
                // The Next button runs OnNextClicked rather than model.NextCommand, so the
                // analytics and focus logic there always run first. It is hidden while IsBusy is
                // true through the inverted binding, and the progress circle below binds to IsBusy
                // directly, so they swap places during a submit.
                nextGrid.Add(
                    MBGridSizing.Auto,
                    MBGridAlignment.End,
                    new Button(MBButtonStyle.None
                        ) {
                            BackgroundColor = Colors.Transparent,
                            BackgroundPressColor = Colors.Transparent,
                            BorderThickness = MBThickness.Empty,
                            ContentAlignment = MBTextAlignment.Right,
                            Command = new Command(OnNextClicked),
                            Image = new MBImage(DeviceInfo.IsSmall ? "Images/command_next_firstrun_medium" : "Images/command_next_firstrun"),
                            ImageColor = Colors.White,
                            ImagePressColor = MBColor.FromRgb(0x2ca9ef),
                            IsVisibleBinding = new Binding(model, nameof(model.IsBusy), new InvertBooleanConverter()),
                            Padding = MBThickness.Empty,
                            Text = "Let's go!",
                            TextColor = Colors.WhiteText,
                            TextFont = DeviceInfo.IsSmall ? Fonts.FontMediumLargeNarrowBold : Fonts.FontLargeNarrowBold,
                            TextPressColor = MBColor.FromRgb(0x2ca9ef),
                        });
                nextGrid.Add(
                    MBGridSizing.Auto,
                    MBGridAlignment.End,
                    new ProgressCircle
                    {
                        ColorEnd = Colors.White.Transparent(0.5f),
                        ColorStart = Colors.White,
                        IsVisibleBinding = new Binding(model, nameof(model.IsBusy)),
                        SquareSize = MBMetrics.Scale(DeviceInfo.IsSmall ? 32 : 45),
                    });
                grid.Add(MBGridSizing.Auto, nextGrid);
            }
            // The finished root grid is handed to the base class to become the screen's scrollable
            // content.
            AddScrollableRootGrid(grid);
        }

        #endregion

        #region inputs

        /// <summary>
        /// Builds the phone group: an icon, a 20-unit gap, then a column holding the 40-unit input,
        /// a 10-unit gap and a hint row. It assigns inputPhone as a side effect.
        /// </summary>
        private Control CreateInputPhone()
        {
            var model = GetViewModel<FirstRunSignUpViewModel>();

            // The two-way TextBinding pushes each edit into model.PhoneNumber, which drives
            // IsPhoneNumberValid and therefore the check image and hint colours. The maximum
            // length also comes from the model.
            inputPhone = new FormPhoneNumberInputField
            {
                ActionImage = new MBImage("Images/firstrun_signup_check"),
                BackgroundColor = Colors.Transparent,
                BorderColor = Colors.White,
                BorderFocusColor = Colors.White,
                BorderStyle = MBFormBorderStyle.Bottom,
                CaretColor = Colors.White,
                Font = Fonts.FontMedium,
                IsActionVisibleBinding = new Binding(model, nameof(model.IsPhoneNumberValid)),
                IsClearHidden = true,
                MaxLengthBinding = new Binding(model, nameof(model.MaxPhoneNumberLength)),
                Padding = MBThickness.Empty,
                PlaceholderMode = MBFormPlaceholderMode.Classic,
                PlaceholderText = "Your mobile number",
                PlaceholderTextColor = Colors.WhiteText,
                PlaceholderTextFocusColor = Colors.WhiteText,
                ReturnKeyType = MBReturnKeyType.Next,
                TabIndex = 1,
                TextBinding = new Binding(model, nameof(model.PhoneNumber), BindingMode.TwoWay),
                TextColor = Colors.WhiteText,
            };
            // The same colour and image converters feed both the hint icon and the hint label, so
            // both switch together whenever IsPhoneNumberValid changes.
            var colorConverter = new BooleanToColorConverter(Colors.WhiteText, MBColor.FromRgb(0x2d7aa5));
            var imageConverter = new BooleanToImageConverter("Images/firstrun_signup_pw_check", "Images/firstrun_signup_pw_cross");
            // The model decides when the hint row appears through IsPhoneNumberHintVisible. Inside
            // the row, the check or cross follows IsPhoneNumberValid independently.
            var infoGrid = new HorizontalGrid
            {
                IsVisibleBinding = new Binding(model, nameof(model.IsPhoneNumberHintVisible)),
            };
            infoGrid.Add(MBGridSizing.Auto, MBGridAlignment.Center, new ImageView
            {
                ImageBinding = new Binding(model, nameof(model.IsPhoneNumberValid), converter: imageConverter),
                ImageColorBinding = new Binding(model, nameof(model.IsPhoneNumberValid), converter: colorConverter),
            });
            infoGrid.Add(MBGridSizing.Fixed, 10);
            infoGrid.Add(MBGridSizing.Star, MBGridAlignment.Center, 1, new Label
            {
                Font = Fonts.FontSmallBold,
                Text = "Mobile number",
                TextColorBinding = new Binding(model, nameof(model.IsPhoneNumberValid), converter: colorConverter),
            });

            var formGrid = new FormGrid();
            formGrid.Add(MBGridSizing.Fixed, 40, inputPhone);
            formGrid.Add(MBGridSizing.Fixed, 10);
            formGrid.Add(MBGridSizing.Auto, infoGrid);

            var groupGrid = new HorizontalGrid();
            groupGrid.Add(MBGridSizing.Auto, MBGridAlignment.Start, new ImageView("Images/firstrun_signup_phone"));
            groupGrid.Add(MBGridSizing.Fixed, 20);
            groupGrid.Add(MBGridSizing.Star, 1, formGrid);
            return groupGrid;
        }

        /// <summary>
        /// Builds the password group, whose hint area lists four requirements with a check or cross
        /// each. It assigns inputPassword as a side effect.
        /// </summary>
        private Control CreateInputPassword()
        {
            var model = GetViewModel<FirstRunSignUpViewModel>();

            // inputPassword must be assigned before the requirement rows are built, because their
            // visibility bindings read this instance's HasFocus property.
            inputPassword = new FormInputField
            {
                ActionImage = new MBImage("Images/firstrun_signup_check"),
                BackgroundColor = Colors.Transparent,
                BorderColor = Colors.White,
                BorderFocusColor = Colors.White,
                BorderStyle = MBFormBorderStyle.Bottom,
                CaretColor = Colors.White,
                Font = Fonts.FontMedium,
                IsActionVisibleBinding = new Binding(model, nameof(model.IsPasswordValid)),
                IsClearHidden = true,
                IsPassword = true,
                IsPasswordMasked = true,
                IsPasswordRevealVisible = false,
                MaxLengthBinding = new Binding(model, nameof(model.MaxPasswordLength)),
                Padding = MBThickness.Empty,
                PlaceholderMode = MBFormPlaceholderMode.Classic,
                PlaceholderText = "Choose a password",
                PlaceholderTextColor = Colors.WhiteText,
                PlaceholderTextFocusColor = Colors.WhiteText,
                ReturnKeyType = MBReturnKeyType.Next,
                TabIndex = 2,
                TextBinding = new Binding(model, nameof(model.Password), BindingMode.TwoWay),
                TextColor = Colors.WhiteText
            };
            var colorConverter = new BooleanToColorConverter(Colors.WhiteText, MBColor.FromRgb(0x2d7aa5));
            var imageConverter = new BooleanToImageConverter("Images/firstrun_signup_pw_check", "Images/firstrun_signup_pw_cross");

            HorizontalGrid
                lengthGrid, lowercaseGrid, uppercaseGrid, numberOrSymbolGrid;
            // Each requirement row is visible when the field has focus OR when its own hint flag
            // is true. With the field focused, all four rows show; unfocused with only
            // IsPasswordLowercaseHintVisible true, only the lowercase row shows, provided the
            // container below is visible.
            lengthGrid = new HorizontalGrid
            {
                IsVisibleBinding = new MultiBinding(
                    new[]
                    {
                        new Binding(inputPassword, nameof(inputPassword.HasFocus)),
                        new Binding(model, nameof(model.IsPasswordLengthHintVisible)),
                    },
                    new MultiBooleanOrToBooleanConverter()),
            };
            lengthGrid.Add(MBGridSizing.Auto, MBGridAlignment.Center, new ImageView
            {
                ImageBinding = new Binding(model, nameof(model.IsPasswordLengthCompleted), converter: imageConverter),
                ImageColorBinding = new Binding(model, nameof(model.IsPasswordLengthCompleted), converter: colorConverter),
            });
            lengthGrid.Add(MBGridSizing.Fixed, 10);
            // The label text is fixed; whether it shows the check comes only from
            // IsPasswordLengthCompleted in the model.
            var lengthLabel = new Label
            {
                Font = Fonts.FontSmallBold,
                Text = "At least 6 characters",
                TextColorBinding = new Binding(model, nameof(model.IsPasswordLengthCompleted), converter: colorConverter),
            };
            lengthGrid.Add(MBGridSizing.Star, MBGridAlignment.Center, 1, lengthLabel);

            lowercaseGrid = new HorizontalGrid
            {
                IsVisibleBinding = new MultiBinding(
                    new[]
                    {
                        new Binding(inputPassword, nameof(inputPassword.HasFocus)),
                        new Binding(model, nameof(model.IsPasswordLowercaseHintVisible)),
                    },
                    new MultiBooleanOrToBooleanConverter()),
            };
            lowercaseGrid.Add(MBGridSizing.Auto, MBGridAlignment.Center, new ImageView
            {
                ImageBinding = new Binding(model, nameof(model.IsPasswordLowercaseCompleted), converter: imageConverter),
                ImageColorBinding = new Binding(model, nameof(model.IsPasswordLowercaseCompleted), converter: colorConverter),
            });
            lowercaseGrid.Add(MBGridSizing.Fixed, 10);
            lowercaseGrid.Add(MBGridSizing.Star, MBGridAlignment.Center, 1, new Label
            {
                Font = Fonts.FontSmallBold,
                Text = "Lowercase letter",
                TextColorBinding = new Binding(model, nameof(model.IsPasswordLowercaseCompleted), converter: colorConverter),
            });

            uppercaseGrid = new HorizontalGrid
            {
                IsVisibleBinding = new MultiBinding(
                    new[]
                    {
                        new Binding(inputPassword, nameof(inputPassword.HasFocus)),
                        new Binding(model, nameof(model.IsPasswordUppercaseHintVisible)),
                    },
                    new MultiBooleanOrToBooleanConverter()),
            };
            uppercaseGrid.Add(MBGridSizing.Auto, MBGridAlignment.Center, new ImageView
            {
                ImageBinding = new Binding(model, nameof(model.IsPasswordUppercaseCompleted), converter: imageConverter),
                ImageColorBinding = new Binding(model, nameof(model.IsPasswordUppercaseCompleted), converter: colorConverter),
            });
            uppercaseGrid.Add(MBGridSizing.Fixed, 10);
            uppercaseGrid.Add(MBGridSizing.Star, MBGridAlignment.Center, 1, new Label
            {
                Font = Fonts.FontSmallBold,
                Text = "Uppercase letter",
                TextColorBinding = new Binding(model, nameof(model.IsPasswordUppercaseCompleted), converter: colorConverter),
            });

            numberOrSymbolGrid = new HorizontalGrid
            {
                IsVisibleBinding = new MultiBinding(
                    new[]
                    {
                        new Binding(inputPassword, nameof(inputPassword.HasFocus)),
                        new Binding(model, nameof(model.IsPasswordNumberOrSymbolHintVisible)),
                    },
                    new MultiBooleanOrToBooleanConverter()),
            };
            numberOrSymbolGrid.Add(MBGridSizing.Auto, MBGridAlignment.Center, new ImageView
            {
                ImageBinding = new Binding(model, nameof(model.IsPasswordNumberOrSymbolCompleted), converter: imageConverter),
                ImageColorBinding = new Binding(model, nameof(model.IsPasswordNumberOrSymbolCompleted), converter: colorConverter),
            });
            numberOrSymbolGrid.Add(MBGridSizing.Fixed, 10);
            numberOrSymbolGrid.Add(MBGridSizing.Star, MBGridAlignment.Center, 1, new Label
            {
                Font = Fonts.FontSmallBold,
                Text = "Number or symbol",
                TextColorBinding = new Binding(model, nameof(model.IsPasswordNumberOrSymbolCompleted), converter: colorConverter),
            });

            // The container uses the same OR with IsPasswordHintsVisible. A row can only appear
            // while the container is visible, so the per-row flags matter only when the field is
            // unfocused and IsPasswordHintsVisible is true.
            var infoGrid = new VerticalGrid
            {
                IsVisibleBinding = new MultiBinding(
                    new BindingBase[]
                    {
                        new Binding(inputPassword, nameof(inputPassword.HasFocus)),
                        new Binding(model, nameof(model.IsPasswordHintsVisible)),
                    },
                    new MultiBooleanOrToBooleanConverter()),
            };
            // This leading 10-unit spacer inside the container provides the gap between field and
            // hints. formGrid adds no separate spacer, so the gap disappears together with the
            // hints.
            infoGrid.Add(MBGridSizing.Fixed, 10);
            infoGrid.Add(MBGridSizing.Auto, lengthGrid);
            infoGrid.Add(MBGridSizing.Fixed, 5);
            infoGrid.Add(MBGridSizing.Auto, lowercaseGrid);
            infoGrid.Add(MBGridSizing.Fixed, 5);
            infoGrid.Add(MBGridSizing.Auto, uppercaseGrid);
            infoGrid.Add(MBGridSizing.Fixed, 5);
            infoGrid.Add(MBGridSizing.Auto, numberOrSymbolGrid);

            // Unlike the other groups, the form column holds only the field and the hint
            // container, because the spacing lives inside the container.
            var formGrid = new FormGrid();
            formGrid.Add(MBGridSizing.Fixed, 40, inputPassword);
            formGrid.Add(MBGridSizing.Auto, infoGrid);

            var groupGrid = new HorizontalGrid();
            groupGrid.Add(MBGridSizing.Auto, MBGridAlignment.Start, new ImageView("Images/firstrun_signup_password"));
            groupGrid.Add(MBGridSizing.Fixed, 20);
            groupGrid.Add(MBGridSizing.Star, 1, formGrid);
            return groupGrid;
        }

        /// <summary>
        /// Builds the social security group and assigns inputSocial. It is always built, even when
        /// the surrounding section is hidden, so the field exists for the focus check in
        /// OnNextClicked.
        /// </summary>
        private Control CreateInputSocial()
        {
            var model = GetViewModel<FirstRunSignUpViewModel>();

            // The return key shows Done, but no CompletedCommand is set, so pressing it here does
            // not submit the form.
            inputSocial = new FormInputField
            {
                ActionImage = new MBImage("Images/firstrun_signup_check"),
                BackgroundColor = Colors.Transparent,
                BorderColor = Colors.White,
                BorderFocusColor = Colors.White,
                BorderStyle = MBFormBorderStyle.Bottom,
                CaretColor = Colors.White,
                Font = Fonts.FontMedium,
                IsActionVisibleBinding = new Binding(model, nameof(model.IsSocialSecurityNumberValid)),
                IsClearHidden = true,
                MaxLengthBinding = new Binding(model, nameof(model.MaxSocialSecurityNumberLength)),
                Padding = MBThickness.Empty,
                PlaceholderMode = MBFormPlaceholderMode.Classic,
                PlaceholderText = "Your social security number",
                PlaceholderTextColor = Colors.WhiteText,
                PlaceholderTextFocusColor = Colors.WhiteText,
                ReturnKeyType = MBReturnKeyType.Done,
                TabIndex = 3,
                TextBinding = new Binding(model, nameof(model.SocialSecurityNumber), BindingMode.TwoWay),
                TextColor = Colors.WhiteText,
            };
            var colorConverter = new BooleanToColorConverter(Colors.WhiteText, MBColor.FromRgb(0x2d7aa5));
            var imageConverter = new BooleanToImageConverter("Images/firstrun_signup_pw_check", "Images/firstrun_signup_pw_cross");
            var infoGrid = new HorizontalGrid
            {
                IsVisibleBinding = new Binding(model, nameof(model.IsSocialSecurityNumberHintVisible)),
            };
            infoGrid.Add(MBGridSizing.Auto, MBGridAlignment.Center, new ImageView
            {
                ImageBinding = new Binding(model, nameof(model.IsSocialSecurityNumberValid), converter: imageConverter),
                ImageColorBinding = new Binding(model, nameof(model.IsSocialSecurityNumberValid), converter: colorConverter),
            });
            infoGrid.Add(MBGridSizing.Fixed, 10);
            infoGrid.Add(MBGridSizing.Star, MBGridAlignment.Center, 1, new Label
            {
                Font = Fonts.FontSmallBold,
                Text = "Social security number",
                TextColorBinding = new Binding(model, nameof(model.IsSocialSecurityNumberValid), converter: colorConverter),
            });

            var formGrid = new FormGrid();
            formGrid.Add(MBGridSizing.Fixed, 40, inputSocial);
            formGrid.Add(MBGridSizing.Fixed, 10);
            formGrid.Add(MBGridSizing.Auto, infoGrid);

            var groupGrid = new HorizontalGrid();
            groupGrid.Add(MBGridSizing.Auto, MBGridAlignment.Start, new ImageView("Images/firstrun_signup_social"));
            groupGrid.Add(MBGridSizing.Fixed, 20);
            groupGrid.Add(MBGridSizing.Star, 1, formGrid);
            return groupGrid;
        }

        /// <summary>
        /// Builds the email group and assigns inputEmail. Its structure matches the phone group.
        /// </summary>
        private Control CreateInputEmail()
        {
            var model = GetViewModel<FirstRunSignUpViewModel>();

            // This is the only field with a CompletedCommand: pressing Done runs OnInputDone,
            // which submits only if the model reports CanSubmit.
            inputEmail = new FormEmailAddressInputField
            {
                ActionImage = new MBImage("Images/firstrun_signup_check"),
                BackgroundColor = Colors.Transparent,
                BorderColor = Colors.White,
                BorderFocusColor = Colors.White,
                BorderStyle = MBFormBorderStyle.Bottom,
                CaretColor = Colors.White,
                CompletedCommand = new Command(OnInputDone),
                Font = Fonts.FontMedium,
                IsActionVisibleBinding = new Binding(model, nameof(model.IsEmailAddressValid)),
                IsClearHidden = true,
                MaxLengthBinding = new Binding(model, nameof(model.MaxEmailAddressLength)),
                Padding = MBThickness.Empty,
                PlaceholderMode = MBFormPlaceholderMode.Classic,
                PlaceholderText = "Your email address",
                PlaceholderTextColor = Colors.WhiteText,
                PlaceholderTextFocusColor = Colors.WhiteText,
                ReturnKeyType = MBReturnKeyType.Done,
                TabIndex = 3,
                TextBinding = new Binding(model, nameof(model.EmailAddress), BindingMode.TwoWay),
                TextColor = Colors.WhiteText,
            };
            var colorConverter = new BooleanToColorConverter(Colors.WhiteText, MBColor.FromRgb(0x2d7aa5));
            var imageConverter = new BooleanToImageConverter("Images/firstrun_signup_pw_check", "Images/firstrun_signup_pw_cross");
            var infoGrid = new HorizontalGrid
            {
                IsVisibleBinding = new Binding(model, nameof(model.IsEmailAddressHintVisible)),
            };
            infoGrid.Add(MBGridSizing.Auto, MBGridAlignment.Center, new ImageView
            {
                ImageBinding = new Binding(model, nameof(model.IsEmailAddressValid), converter: imageConverter),
                ImageColorBinding = new Binding(model, nameof(model.IsEmailAddressValid), converter: colorConverter),
            });
            infoGrid.Add(MBGridSizing.Fixed, 10);
            infoGrid.Add(MBGridSizing.Star, MBGridAlignment.Center, 1, new Label
            {
                Font = Fonts.FontSmallBold,
                Text = "Email address",
                TextColorBinding = new Binding(model, nameof(model.IsEmailAddressValid), converter: colorConverter),
            });

            var formGrid = new FormGrid();
            formGrid.Add(MBGridSizing.Fixed, 40, inputEmail);
            formGrid.Add(MBGridSizing.Fixed, 10);
            formGrid.Add(MBGridSizing.Auto, infoGrid);

            var groupGrid = new HorizontalGrid();
            groupGrid.Add(MBGridSizing.Auto, MBGridAlignment.Start, new ImageView("Images/firstrun_signup_email"));
            groupGrid.Add(MBGridSizing.Fixed, 20);
            groupGrid.Add(MBGridSizing.Star, 1, formGrid);
            return groupGrid;
        }

        #endregion

        #region event handlers

        /// <summary>
        /// Handles the Next button. It logs the attempt, submits when the model allows it, and
        /// otherwise focuses the first invalid field. If every field checked here is valid but
        /// CanSubmit is still false, it returns without any action.
        /// </summary>
        private void OnNextClicked()
        {
            var model = GetViewModel<FirstRunSignUpViewModel>();
            // Analytics are sent on every tap, before any check, with populated and valid flags
            // for phone, password and email. The social security number is not reported.
            model.Analytics.OnFirstRunSignUpNext(
                isPhonePopulated: !string.IsNullOrEmpty(model.PhoneNumber),
                isPhoneValid: model.IsPhoneNumberValid,

                isPasswordPopulated: !string.IsNullOrEmpty(model.Password),
                isPasswordValid: model.IsPasswordValid,

                isEmailPopulated: !string.IsNullOrEmpty(model.EmailAddress),
                isEmailValid: model.IsEmailAddressValid);

            // When the model allows submission, NextCommand runs and none of the focus checks
            // below are reached.
            if (model.CanSubmit)
            {
                model.NextCommand.Execute(null);
                return;
            }

            // The checks follow the on-screen order and stop at the first failure. For example,
            // with a valid phone but an invalid password and email, only the password field gets
            // focus.
            if (!model.IsPhoneNumberValid)
            {
                inputPhone.Focus();
                return;
            }

            if (!model.IsPasswordValid)
            {
                inputPassword.Focus();
                return;
            }

            // The social security field is only checked while its section is visible, so a hidden
            // section never blocks or steals focus.
            if (model.IsSocialSecurityNumberVisible && !model.IsSocialSecurityNumberValid)
            {
                inputSocial.Focus();
                return;
            }

            if (!model.IsEmailAddressValid)
            {
                // A null AutoCorrectedEmailAddress means the model has no suggestion, and the code
                // falls through to focusing the email field.
                var correctedEmailAddress = model.AutoCorrectedEmailAddress;
                if (correctedEmailAddress != null)
                {
                    // Asks whether the suggested address was meant. Yes stores it and submits, and
                    // No returns focus to the email field so the user can edit it.
                    model.MessageBox.ShowConfirmation(
                        "Email address",
                        $"Looks like you entered \"{model.EmailAddress}\". Did you mean \"{correctedEmailAddress}\"?",
                        "Yes",
                        "No",
                        confirmed =>
                        {
                            if (confirmed)
                            {
                                // This branch is only reached after the phone, password and any
                                // visible social security checks have passed, so the corrected
                                // address is the last value replaced before NextCommand runs.
                                model.EmailAddress = correctedEmailAddress;
                                model.NextCommand.Execute(null);
                                return;
                            }

                            inputEmail.Focus();
                        });
                    // Returns right after showing the dialog so the fallback focus below does not
                    // also run; the dialog's callback decides what happens next.
                    return;
                }

                inputEmail.Focus();
                return;
            }
        }

        /// <summary>
        /// Opens the terms action sheet after logging that it was opened. The two items run the
        /// model's privacy and terms commands.
        /// </summary>
        private void OnTermsClicked()
        {
            var model = GetViewModel<FirstRunSignUpViewModel>();
            model.Analytics.OnFirstRunSignUpTermsSheetOpened();

            // The title is set on the shared ActionSheet before Show, so it applies to this sheet.
            ActionSheet.Title = "Terms of Service & Privacy Policy";
            ActionSheet.Show(
                new ActionSheetTextItem("View Privacy Policy", model.PrivacyCommand),
                new ActionSheetTextItem("View Terms of Service", model.TermsCommand));
        }

        /// <summary>
        /// Runs when Done is pressed on the email field. It submits through NextCommand only if
        /// CanSubmit is true and otherwise does nothing, with no analytics and no focus change.
        /// </summary>
        private void OnInputDone()
        {
            var model = GetViewModel<FirstRunSignUpViewModel>();
            if (model.CanSubmit)
            {
                model.NextCommand.Execute(null);
            }
        }

        #endregion
    }
}

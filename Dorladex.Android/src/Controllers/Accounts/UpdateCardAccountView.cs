/*
 * Builds the card-update form as one FormGrid: OnInitialized calls six Add methods in order, each
 * appending rows to the shared layout, and then hands the finished grid to View. Every widget
 * binds to the same UpdateCardAccountViewModel, read through ViewModel. Text fields use two-way
 * bindings so typed values flow back into the model, and buttons call model commands. Sections
 * appear or disappear through model flags (HasLinkableAccounts, IsChooseOwnerTypeCommandVisible,
 * IsInvalidOrPartialOrRenamed, IsPartial) and through the view's own IsKeyboardVisible. TabIndex
 * values run from 1 to 9 across the card and address fields, so focus order continues from one
 * section into the next.
 */
using Dorladex.Resources;
using Dorladex.Controls;
using Dorladex.Controls.Specialized;
using Dorladex.Data;
using Dorladex.ViewModels.Accounts;

namespace Dorladex.Controllers.Accounts
{
    /// <summary>
    /// This is the form for updating a stored card. Sections show or hide from model flags, so one
    /// view covers invalid, partial and renamed cards.
    /// </summary>
    internal class UpdateCardAccountView : DorladexView<UpdateCardAccountViewModel>
    {
        /// <summary>
        /// The model passed to the base is the instance that every Add method later reads through
        /// ViewModel.
        /// </summary>
        public UpdateCardAccountView(UpdateCardAccountViewModel model) : base(model)
        {
        }

        /// <summary>
        /// Sections are added top to bottom in this order. Reordering these calls changes the
        /// on-screen order.
        /// </summary>
        protected override void OnInitialized()
        {
            // Layout
            FormGrid layout = new FormGrid();

            // Header
            AddHeader(layout);

            // LinkableAccounts
            AddLinkableAccounts(layout);

            // AccountType
            AddAccountType(layout);

            // InputFields
            AddInputFields(layout);

            // AddressFields
            AddAddressFields(layout);

            // Submit button
            AddSubmit(layout);

            // The layout is assigned only after all sections have been appended, so View gets the
            // complete form.
            View = layout;
        }

        private void AddHeader(VerticalGrid content)
        {
            // Read once into a local so that every binding in this method targets the same model
            // instance.
            UpdateCardAccountViewModel model = ViewModel;
            // The header image is hidden while the keyboard is up, which leaves more room for the
            // input fields. ClipsToBounds keeps it from drawing outside its collapsed row.
            VerticalGrid header = new VerticalGrid()
            {
                ClipsToBounds = true,
                IsVisibleBinding = new Binding(this, "IsKeyboardVisible", new InvertBooleanConverter()),
            };
            // The image sits in an Auto row centred horizontally, so its row takes the image's own
            // height.
            header.Add(MBGridSizing.Auto, MBGridAlignment.Center, new ImageView("Images/header_card"));
            // This gap is inside the header grid, so it disappears together with the image when
            // the keyboard shows.
            header.Add(MBGridSizing.Fixed, 20.0f);

            // The header grid is a single Auto row of the form, so hiding it collapses the image
            // and its gap as one unit.
            content.Add(MBGridSizing.Auto, header);

            // The description is added outside the header grid, so it stays visible while the
            // keyboard hides the image.
            content.Add(MBGridSizing.Auto, new Label()
            {
                Font = Fonts.FontNormal,
                Padding = new MBThickness(0f, 20f, 0f, Paddings.PageRight),
                TextAlignment = MBTextAlignment.Center,
                TextBinding = new Binding(model, "Description")
            });

            // The linking help link appears only when linkable accounts exist, matching the
            // section built in AddLinkableAccounts.
            content.Add(MBGridSizing.Auto, MBGridAlignment.Center, new MBThickness(10f, 0f, 0f, 0f), new TextButton()
            {
                Command = model.HelpLinkCommand,
                Font = Fonts.FontNormalBold,
                IsVisibleBinding = new Binding(model, "HasLinkableAccounts"),
                Text = Strings.CommandLearnAboutLinking
            });

            // A fixed 30-unit gap separates the header from the linkable-accounts section that
            // follows.
            content.Add(MBGridSizing.Fixed, 30.0f);
        }

        /// <summary>
        /// Builds the optional section that lists existing accounts the card can be linked to. The
        /// whole block, including the "or" divider and the TitleNew heading, shows only while
        /// HasLinkableAccounts is true.
        /// </summary>
        private void AddLinkableAccounts(VerticalGrid content)
        {
            UpdateCardAccountViewModel model = ViewModel;
            // Both converters are created once per section and shared by the bindings of every
            // rendered cell, rather than one per row.
            AccountBalanceToColorConverter converterBalance = new AccountBalanceToColorConverter();
            // Typed as IValueConverter because it is only passed to the cell's image binding.
            IValueConverter converterLogo = new LogoToImageConverter();

            // FormGrid
            FormGrid formGrid = new FormGrid()
            {
                Padding = MBThickness.Empty,
                IsVisibleBinding = new Binding(model, "HasLinkableAccounts"),
            };

            // Title
            formGrid.Add(MBGridSizing.Auto, new Label()
            {
                Font = Fonts.FontNormalBold,
                Padding = new MBThickness(0f, 15f, 0f, 15f),
                TextBinding = new Binding(model, "TitleAccounts"),
                TextColor = Colors.DarkGrayText
            });

            // A fixed gap between the section title and the account table.
            formGrid.Add(MBGridSizing.Fixed, 10.0f);

            // AccountsView
            formGrid.Add(MBGridSizing.Auto, new TableView<AddAccountSyncChoiceAccountViewModel>()
            {
                Command = model.SelectAccountCommand,
                IsScrollEnabled = false,
                IsStandalone = false,
                ItemsBinding = new Binding(model, "Accounts"),
                RenderedCallback = (cell, account) =>
                {
                    // Details wrap and are cut off at 2 lines so they fit the fixed 90-unit row
                    // height.
                    cell.DetailsTextFlow = MBTextFlow.WordWrap | MBTextFlow.TruncateAllLines;
                    cell.DetailsMaxLines = 2;
                    // The adorner text holds the account balance, bound below with a colour that
                    // follows the balance values.
                    cell.IsAdornerTextVisible = true;
                    // The stroke-style progress circle is shown or hidden by the account's IsBusy
                    // binding below.
                    cell.ProgressStyle = MBProgressCircleStyle.Stroke;

                    // The balance colour depends on both the available and outstanding balances.
                    // The converter gets the two values together, so a change to either one
                    // recolours the text.
                    cell.AdornerTextColorBinding = new MultiBinding(new Binding[] { new Binding(account, "BalanceAvailable"), new Binding(account, "BalanceOutstanding") }, converterBalance);
                    // Each Update call binds a cell property to a property of the row's account
                    // item, not to the form's model.
                    cell.UpdateAdornerTextBinding(account, "Balance");
                    cell.UpdateDetailsTextBinding(account, "Details");
                    // The account's Logo value goes through the shared converter to become the
                    // cell image.
                    cell.UpdateImageBinding(account, "Logo", converterLogo);
                    // This spinner follows each account's own IsBusy, separate from the
                    // model-level IsBusy that drives the Update button.
                    cell.UpdateIsProgressVisibleBinding(account, "IsBusy");
                    cell.UpdateTextBinding(account, "Title");
                },
                RowHeight = 90
            });

            // Equal 30-unit gaps above and below keep the "or" divider centred between the table
            // and the new-card heading.
            formGrid.Add(MBGridSizing.Fixed, 30.0f);

            // The "or" image separates linking an existing account from entering new card details
            // below.
            formGrid.Add(MBGridSizing.Auto, MBGridAlignment.Center, new ImageView("Images/or") { ImageColor = Colors.BlackText });

            formGrid.Add(MBGridSizing.Fixed, 30.0f);

            // TitleNew heads the new-card fields that follow, but it belongs to this grid, so it
            // disappears when there are no linkable accounts.
            formGrid.Add(MBGridSizing.Auto, new Label()
            {
                Font = Fonts.FontNormalBold,
                Padding = new MBThickness(0f, 15f, 0f, 15f),
                TextBinding = new Binding(model, "TitleNew"),
                TextColor = Colors.DarkGrayText
            });

            formGrid.Add(MBGridSizing.Fixed, 10.0f);

            // The whole section takes one Auto row, so hiding it leaves no leftover spacing in the
            // form.
            content.Add(MBGridSizing.Auto, formGrid);
        }

        /// <summary>
        /// Appends the terms text and the Update button as the last rows of the form.
        /// </summary>
        private void AddSubmit(VerticalGrid content)
        {
            UpdateCardAccountViewModel model = ViewModel;

            content.Add(MBGridSizing.Fixed, 20.0f);

            // The terms text comes from the model through a binding rather than a fixed string.
            content.Add(MBGridSizing.Auto, new Label()
            {
                Font = Fonts.FontSmall,
                TextAlignment = MBTextAlignment.Center,
                TextBinding = new Binding(model, "TermsOfService")
            });

            content.Add(MBGridSizing.Fixed, 20.0f);

            // Update stays disabled until the model's CanSubmit is true. Its progress spinner
            // follows the model's IsBusy.
            content.Add(MBGridSizing.Auto, MBGridAlignment.Stretch, new MBThickness(0f, 20f, 0f, Paddings.PageRight), new Button(MBButtonStyle.Theme)
            {
                Command = model.UpdateCommand,
                IsEnabledBinding = new Binding(model, "CanSubmit"),
                IsProgressVisibleBinding = new Binding(model, "IsBusy"),
                Text = Strings.CommandUpdateInformation
            });
        }

        /// <summary>
        /// Adds an owner-type picker whose grid is visible only while
        /// IsChooseOwnerTypeCommandVisible is true.
        /// </summary>
        private void AddAccountType(VerticalGrid content)
        {
            UpdateCardAccountViewModel model = ViewModel;

            // FormGrid
            FormGrid formGrid = new FormGrid()
            {
                IsVisibleBinding = new Binding(model, "IsChooseOwnerTypeCommandVisible")
            };
            // Turns the model's OwnerType value into display text. The binding is one-way, and the
            // value changes only through ChooseOwnerTypeCommand.
            IValueConverter cardOwnerTypeConverter = new AccountCardOwnerTypeToStringConverter();

            // OwnerType
            formGrid.Add(MBGridSizing.Auto, new FormButton()
            {
                Command = model.ChooseOwnerTypeCommand,
                PlaceholderText = Strings.AccountAccountType,
                TextBinding = new Binding(model, "OwnerType", cardOwnerTypeConverter)
            });

            // The spacer is inside the hidden-able grid, so no gap is left when the picker is
            // hidden.
            formGrid.Add(MBGridSizing.Fixed, 20.0f);

            content.Add(MBGridSizing.Auto, formGrid);
        }

        /// <summary>
        /// Card number and cardholder name show only while IsInvalidOrPartialOrRenamed is true.
        /// Expiration date and both security-code fields have no visibility binding here, so they
        /// show in every case.
        /// </summary>
        private void AddInputFields(VerticalGrid content)
        {
            // Lengths for the card number and name are read once at build time, but the
            // security-code length is bound and can follow the model.
            UpdateCardAccountViewModel model = ViewModel;

            // CardNumber
            content.Add(MBGridSizing.Auto, new FormCardNumberInputField()
            {
                MaxLength = model.MaxCardNumberLength,
                PlaceholderText = Strings.AccountCardNumber,
                TabIndex = 1,
                IsVisibleBinding = new Binding(model, "IsInvalidOrPartialOrRenamed"),
                TextBinding = new Binding(model, "CardNumber", BindingMode.TwoWay)
            });

            // CardholdersName
            content.Add(MBGridSizing.Auto, new FormInputField()
            {
                MaxLength = model.MaxCardholdersNameLength,
                PlaceholderText = Strings.AccountCardholdersNameShort,
                TabIndex = 2,
                IsVisibleBinding = new Binding(model, "IsInvalidOrPartialOrRenamed"),
                TextBinding = new Binding(model, "CardholdersName", BindingMode.TwoWay)
            });

            // ExpirationDate
            content.Add(MBGridSizing.Auto, new FormExpirationInputField()
            {
                PlaceholderText = Strings.AccountExpirationDate,
                TabIndex = 3,
                TextBinding = new Binding(model, "ExpirationDate", BindingMode.TwoWay)
            });

            // SecurityCode
            FormSecurityCodeInputField viewSecurityCode = new FormSecurityCodeInputField()
            {
                IsPassword = true,
                IsPasswordRevealVisible = false,
                IsSensitive = true,
                MaxLengthBinding = new Binding(model, "SecurityCodeMaxLength"),
                PlaceholderText = Strings.AccountSecurityCode,
                TabIndex = 4,
                TextBinding = new Binding(model, "SecurityCode", BindingMode.TwoWay)
            };

            // SecurityCodeConfirm
            FormSecurityCodeInputField viewSecurityCodeConfirm = new FormSecurityCodeInputField()
            {
                IsPassword = true,
                IsPasswordRevealVisible = false,
                IsSensitive = true,
                MaxLengthBinding = new Binding(model, "SecurityCodeMaxLength"),
                PlaceholderText = Strings.AccountSecurityCodeConfirm,
                TabIndex = 5,
                TextBinding = new Binding(model, "SecurityCodeConfirm", BindingMode.TwoWay)
            };

            // IsPasswordMasked
            viewSecurityCode.IsPasswordMaskedBinding = new Binding(viewSecurityCode, "HasFocus", new InvertBooleanConverter());
            // Each code field is masked unless it has focus itself. Only the field being typed
            // in can reveal its text, and reveal is turned off either way.
            viewSecurityCodeConfirm.IsPasswordMaskedBinding = new Binding(viewSecurityCodeConfirm, "HasFocus", new InvertBooleanConverter());

            // Both security-code fields are added only after their masking bindings are set, with
            // the code placed above its confirmation.
            content.Add(MBGridSizing.Auto, viewSecurityCode);
            content.Add(MBGridSizing.Auto, viewSecurityCodeConfirm);

            // A fixed 15-unit gap sits between the code fields and the security button.
            content.Add(MBGridSizing.Fixed, 15.0f);

            //  SecureAndEncrypted
            content.Add(MBGridSizing.Auto, MBGridAlignment.Center, new TextButton()
            {
                CommandBinding = new Binding(model, "SecurityCommand"),
                Font = Fonts.FontSmall,
                Image = new MBImage("Images/lock"),
                ImageColor = Colors.SecurityButton,
                ImagePadding = new MBThickness(0f, 0f, 0f, 8f),
                ImagePressColor = Colors.SecurityButtonPress,
                Text = Strings.SecureAndEncrypted,
                TextColor = Colors.SecurityButton,
                TextPressColor = Colors.SecurityButtonPress
            });

            // A small 5-unit gap closes the input section before the optional address block.
            content.Add(MBGridSizing.Fixed, 5.0f);
        }

        /// <summary>
        /// Adds the address block, shown only while IsPartial is true. TabIndex continues from 6 to
        /// 9 after the security codes. The State field is a button that runs ChooseStateCommand, so
        /// it has no TabIndex and is skipped in tab order.
        /// </summary>
        private void AddAddressFields(VerticalGrid content)
        {
            // The Max*Length values are read once when the fields are built, not bound.
            UpdateCardAccountViewModel model = ViewModel;

            // FormGrid
            FormGrid formGrid = new FormGrid()
            {
                IsVisibleBinding = new Binding(model, "IsPartial")
            };

            // Spacer
            formGrid.Add(MBGridSizing.Fixed, 20.0f);

            // Address1
            formGrid.Add(MBGridSizing.Auto, new FormInputField()
            {
                MaxLength = model.MaxAddress1Length,
                PlaceholderText = Strings.AddressAddress1,
                TabIndex = 6,
                TextBinding = new Binding(model, "Address1", BindingMode.TwoWay)
            });

            // Address2
            formGrid.Add(MBGridSizing.Auto, new FormInputField()
            {
                MaxLength = model.MaxAddress2Length,
                PlaceholderText = Strings.AddressAddress2,
                TabIndex = 7,
                TextBinding = new Binding(model, "Address2", BindingMode.TwoWay)
            });

            // City
            formGrid.Add(MBGridSizing.Auto, new FormInputField()
            {
                MaxLength = model.MaxCityLength,
                PlaceholderText = Strings.AddressCity,
                TabIndex = 8,
                TextBinding = new Binding(model, "City", BindingMode.TwoWay)
            });

            // State
            formGrid.Add(MBGridSizing.Auto, new FormButton()
            {
                Command = model.ChooseStateCommand,
                PlaceholderText = Strings.AddressState,
                TextBinding = new Binding(model, "State", new StringConverter())
            });

            // ZipCode
            formGrid.Add(MBGridSizing.Auto, new FormZipCodeInputField()
            {
                MaxLength = model.MaxZipCodeLength,
                PlaceholderText = Strings.AddressZipCode,
                TabIndex = 9,
                TextBinding = new Binding(model, "ZipCode", BindingMode.TwoWay)
            });

            // The address grid is hidden as one block, which drops its 20-unit spacer along with
            // the fields.
            content.Add(MBGridSizing.Auto, formGrid);
        }
    }
}

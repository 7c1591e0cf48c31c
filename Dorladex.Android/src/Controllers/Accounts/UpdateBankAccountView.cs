/*
 * Builds the bank account entry form as a single vertical grid whose rows are bound to an
 * UpdateBankAccountViewModel, so the view holds no field values of its own. OnInitialized calls
 * six private helpers in a fixed sequence, each appending rows to the same grid, and only then
 * assigns that grid as the view's content. Text inputs use two-way bindings to write edits back to
 * the model. Visibility, labels, enabled state and progress use one-way bindings, and user actions
 * go to commands on the model. Tab indices 1 to 8 run across two helpers, so adding or moving an
 * input field means renumbering the others.
 */
using Dorladex.Controls;
using Dorladex.Data;
using Dorladex.Resources;
using Dorladex.ViewModels.Accounts;

namespace Dorladex.Controllers.Accounts
{
    /// <summary>
    /// Shared bank account form used by both the full-screen and popup controllers.
    /// </summary>
    internal class UpdateBankAccountView : DorladexView<UpdateBankAccountViewModel>
    {
        /// <summary>
        /// Only hands the model to the base class; every control is created later in OnInitialized.
        /// </summary>
        public UpdateBankAccountView(UpdateBankAccountViewModel model) : base(model)
        {
        }

        protected override void OnInitialized()
        {
            var model = ViewModel;

            // The helpers take a VerticalGrid, so this FormGrid is passed to them as one. Each
            // helper appends rows below those already added.
            var content = new FormGrid();

            // Call order sets row order: header, linkable accounts, account type, numbers,
            // address, submit.
            AddHeader(content);
            AddLinkableAccounts(content);
            AddAccountType(content);
            AddInputFields(content);
            AddAddressFields(content);
            AddSubmit(content);

            // View is assigned only after every helper has added its rows, so the grid is complete
            // when it becomes the view.
            View = content;
        }

        /// <summary>
        /// Adds the header block, the model's description, the help link for linking, and a 30-unit
        /// gap before the next section.
        /// </summary>
        private void AddHeader(VerticalGrid content)
        {
            var model = ViewModel;

            // Header image is hidden while the keyboard is visible, leaving room for the fields.
            var topGrid = new VerticalGrid {
                ClipsToBounds = true,
                IsVisibleBinding = new Binding(this, "IsKeyboardVisible", new InvertBooleanConverter())
            };
            // The 20-unit spacer sits inside topGrid rather than in content, so it disappears
            // together with the image when the keyboard is shown.
            topGrid.Add(MBGridSizing.Auto, MBGridAlignment.Center, new ImageView("Images/header_bank"));
            topGrid.Add(MBGridSizing.Fixed, 20f);

            content.Add(MBGridSizing.Auto, topGrid);

            content.Add(MBGridSizing.Auto, new Label
            {
                Font = Fonts.FontNormal,
                Padding = new MBThickness(0f, 20f, 0f, Paddings.PageRight),
                TextAlignment = MBTextAlignment.Center,
                TextBinding = new Binding(model, "Description")
            });

            // The linking help link only appears when there are linkable accounts to pick.
            content.Add(MBGridSizing.Auto, MBGridAlignment.Center, new MBThickness(10, 0, 0, 0), new TextButton
            {
                Command = model.HelpLinkCommand,
                Font = Fonts.FontNormalBold,
                IsVisibleBinding = new Binding(model, "HasLinkableAccounts"),
                Text = Strings.CommandLearnAboutLinking
            });

            // Fixed gap separating the header from whichever section follows, even when the
            // linkable accounts section is hidden.
            content.Add(MBGridSizing.Fixed, 30f);
        }

        /// <summary>
        /// List of existing accounts to link, followed by an "or" divider before the new-account
        /// fields; hidden when there are none.
        /// </summary>
        private void AddLinkableAccounts(VerticalGrid content)
        {
            var model = ViewModel;
            // Both converters are created once here and captured by the render callback, so every
            // rendered cell shares the same instances instead of allocating new ones.
            var converterBalance = new AccountBalanceToColorConverter();
            var converterLogo = new LogoToImageConverter();

            // All rows of this section live in one inner grid, so a single visibility binding
            // shows or hides the list, the titles, the divider and their spacers together.
            var grid = new FormGrid
            {
                Padding = MBThickness.Empty,
                IsVisibleBinding = new Binding(model, "HasLinkableAccounts")
            };

            grid.Add(MBGridSizing.Auto, new Label
            {
                Font = Fonts.FontNormalBold,
                Padding = new MBThickness(0, 15, 0, 15),
                TextBinding = new Binding(model, "TitleAccounts"),
                TextColor = Colors.DarkGrayText
            });
            // Spacers inside this grid disappear with it, so a hidden section leaves no empty
            // space behind.
            grid.Add(MBGridSizing.Fixed, 10f);

            // Scrolling is off so the list grows inside the outer scrollable grid instead of
            // nesting a scroll.
            grid.Add(MBGridSizing.Auto, new TableView<AddAccountSyncChoiceAccountViewModel>
            {
                Command = model.SelectAccountCommand,
                IsScrollEnabled = false,
                IsStandalone = false,
                ItemsBinding = new Binding(model, "Accounts"),
                RenderedCallback = delegate (TableViewCell cell, AddAccountSyncChoiceAccountViewModel account) {
                    // Details wrap and are cut to two lines.
                    cell.DetailsTextFlow = MBTextFlow.WordWrap | MBTextFlow.TruncateAllLines;
                    cell.DetailsMaxLines = 2;

                    // The adorner text carries the account's balance, so it is made visible on
                    // every cell the callback renders.
                    cell.IsAdornerTextVisible = true;
                    // Sets how the progress circle is drawn; whether it shows is bound to the
                    // account's IsBusy just below.
                    cell.ProgressStyle = MBProgressCircleStyle.Stroke;

                    // Balance text colour is derived from both available and outstanding balance.
                    cell.AdornerTextColorBinding = new MultiBinding(new Binding[] {
                        new Binding(account, "BalanceAvailable"),
                        new Binding(account, "BalanceOutstanding")
                    }, converterBalance);
                    // Each Update call binds one cell property to a property of this account, so
                    // one callback configures any row the table renders, including rows shown
                    // again for a different account.
                    cell.UpdateAdornerTextBinding(account, "Balance");
                    cell.UpdateDetailsTextBinding(account, "Details");
                    cell.UpdateImageBinding(account, "Logo", converterLogo);
                    cell.UpdateIsProgressVisibleBinding(account, "IsBusy");
                    cell.UpdateTextBinding(account, "Title");
                }
            });
            // Spacing above and below the "or" image keeps the divider apart from the list and
            // from the new-account title.
            grid.Add(MBGridSizing.Fixed, 30f);

            grid.Add(MBGridSizing.Auto, MBGridAlignment.Center, new ImageView("Images/or") {
                ImageColor = Colors.BlackText
            });
            grid.Add(MBGridSizing.Fixed, 30f);

            grid.Add(MBGridSizing.Auto, new Label
            {
                Font = Fonts.FontNormalBold,
                Padding = new MBThickness(0, 15, 0, 15),
                TextBinding = new Binding(model, "TitleNew"),
                TextColor = Colors.DarkGrayText
            });
            grid.Add(MBGridSizing.Fixed, 10f);

            content.Add(MBGridSizing.Auto, grid);
        }

        /// <summary>
        /// Adds the terms text and the submit button. The button is enabled only while the model's
        /// CanSubmit is true and shows progress while IsBusy is true.
        /// </summary>
        private void AddSubmit(VerticalGrid content)
        {
            var model = ViewModel;

            content.Add(MBGridSizing.Fixed, 20f);

            content.Add(MBGridSizing.Auto, new Label
            {
                Font = Fonts.FontSmall,
                TextAlignment = MBTextAlignment.Center,
                TextBinding = new Binding(model, "TermsOfService")
            });
            // Keeps the terms label from touching the submit button.
            content.Add(MBGridSizing.Fixed, 20f);

            content.Add(MBGridSizing.Auto, MBGridAlignment.Stretch, new MBThickness(0, 20f, 0, Paddings.PageRight), new Button(MBButtonStyle.Theme)
            {
                Command = model.UpdateCommand,
                IsEnabledBinding = new Binding(model, "CanSubmit"),
                IsProgressVisibleBinding = new Binding(model, "IsBusy"),
                Text = Strings.CommandUpdateInformation
            });
        }

        /// <summary>
        /// Adds the account type picker, which opens a choice through the model's command instead
        /// of taking typed input.
        /// </summary>
        private void AddAccountType(VerticalGrid content)
        {
            var model = ViewModel;

            // Account type picker appears only when the model allows choosing the owner type.
            var grid = new FormGrid
            {
                IsVisibleBinding = new Binding(model, "IsChooseOwnerTypeCommandVisible")
            };
            grid.Add(MBGridSizing.Auto, new FormButton
            {
                Command = model.ChooseOwnerTypeCommand,
                PlaceholderText = Strings.AccountAccountType,
                TextBinding = new MultiBinding(new Binding[] {
                    new Binding(model, "OwnerType"),
                    new Binding(model, "Subtype")
                }, new AccountBankOwnerTypeToStringConverter())
            });
            // The spacer is inside the conditional grid, so the gap goes away whenever the picker
            // is hidden.
            grid.Add(MBGridSizing.Fixed, 20f);

            content.Add(MBGridSizing.Auto, grid);
        }

        /// <summary>
        /// Adds the holder name, routing number and account number fields with tab indices 1 to 4,
        /// then the security link. Each MaxLength comes from the model, so limits are set in one
        /// place.
        /// </summary>
        private void AddInputFields(VerticalGrid content)
        {
            var model = ViewModel;

            content.Add(MBGridSizing.Auto, new FormInputField
            {
                MaxLength = model.MaxAccountHoldersNameLength,
                PlaceholderText = Strings.AccountAccountHoldersNameShort,
                TabIndex = 1,
                TextBinding = new Binding(model, "AccountHoldersName", BindingMode.TwoWay)
            });
            // Uses the dedicated routing number field type rather than a plain FormInputField; it
            // still writes back to the model through a two-way binding.
            content.Add(MBGridSizing.Auto, new FormRoutingNumberInputField
            {
                MaxLength = model.MaxRoutingNumberLength,
                PlaceholderText = Strings.AccountRoutingNumber,
                TabIndex = 2,
                TextBinding = new Binding(model, "RoutingNumber", BindingMode.TwoWay)
            });
            // Account number and its confirmation are password-style number fields with no reveal
            // button.
            var accountNumberField = new FormInputField
            {
                IsPassword = true,
                IsPasswordRevealVisible = false,
                IsSensitive = true,
                KeyboardType = MBKeyboardType.NumberPad,
                MaxLength = model.MaxAccountNumberLength,
                PlaceholderText = Strings.AccountAccountNumber,
                TabIndex = 3,
                TextBinding = new Binding(model, "AccountNumber", BindingMode.TwoWay)
            };
            // Matches the account number field in every setting except the placeholder, tab index
            // 4 and the bound AccountNumberConfirm property, so any change to one field's masking
            // or keyboard should be made to the other as well.
            var accountNumberConfirmField = new FormInputField
            {
                IsPassword = true,
                IsPasswordRevealVisible = false,
                IsSensitive = true,
                KeyboardType = MBKeyboardType.NumberPad,
                MaxLength = model.MaxAccountNumberLength,
                PlaceholderText = Strings.AccountAccountNumberConfirm,
                TabIndex = 4,
                TextBinding = new Binding(model, "AccountNumberConfirm", BindingMode.TwoWay)
            };
            // Each field is masked unless it has focus itself, so only the field being edited
            // shows its digits.
            accountNumberField.IsPasswordMaskedBinding = new Binding(accountNumberField, "HasFocus", new InvertBooleanConverter());
            // Each field binds its masking to its own HasFocus. Moving focus from one field to the
            // other masks the first and unmasks the second.
            accountNumberConfirmField.IsPasswordMaskedBinding = new Binding(accountNumberConfirmField, "HasFocus", new InvertBooleanConverter());

            // The field and its confirmation are added next to each other so their tab indices 3
            // and 4 follow the visual order.
            content.Add(MBGridSizing.Auto, accountNumberField);
            content.Add(MBGridSizing.Auto, accountNumberConfirmField);

            content.Add(MBGridSizing.Fixed, 15f);
            // Command is bound rather than set, so the model may replace it later.
            content.Add(MBGridSizing.Auto, MBGridAlignment.Center, new TextButton
            {
                CommandBinding = new Binding(model, "SecurityCommand"),
                Font = Fonts.FontSmall,
                Image = new MBImage("Images/lock"),
                ImageColor = Colors.SecurityButton,
                ImagePadding = new MBThickness(0, 0, 0, 8),
                ImagePressColor = Colors.SecurityButtonPress,
                Text = Strings.SecureAndEncrypted,
                TextColor = Colors.SecurityButton,
                TextPressColor = Colors.SecurityButtonPress,
            });
            // A small gap after the security link before the address section or the submit block.
            content.Add(MBGridSizing.Fixed, 5f);
        }

        /// <summary>
        /// Adds the address inputs inside one grid so they can be shown or hidden as a unit.
        /// </summary>
        private void AddAddressFields(VerticalGrid content)
        {
            var model = ViewModel;

            // Address fields show only when the model is partial; tab order continues at 5 after
            // the account number fields.
            var grid = new FormGrid
            {
                IsVisibleBinding = new Binding(model, "IsPartial")
            };
            // The leading spacer belongs to the conditional grid, so hiding the address section
            // also removes this gap.
            grid.Add(MBGridSizing.Fixed, 20f);
            grid.Add(MBGridSizing.Auto, new FormInputField
            {
                MaxLength = model.MaxAddress1Length,
                PlaceholderText = Strings.AddressAddress1,
                TabIndex = 5,
                TextBinding = new Binding(model, "Address1", BindingMode.TwoWay)
            });
            grid.Add(MBGridSizing.Auto, new FormInputField
            {
                MaxLength = model.MaxAddress2Length,
                PlaceholderText = Strings.AddressAddress2,
                TabIndex = 6,
                TextBinding = new Binding(model, "Address2", BindingMode.TwoWay)
            });
            grid.Add(MBGridSizing.Auto, new FormInputField
            {
                MaxLength = model.MaxCityLength,
                PlaceholderText = Strings.AddressCity,
                TabIndex = 7,
                TextBinding = new Binding(model, "City", BindingMode.TwoWay)
            });
            // State is picked through a command and has no tab index.
            grid.Add(MBGridSizing.Auto, new FormButton
            {
                Command = model.ChooseStateCommand,
                PlaceholderText = Strings.AddressState,
                TextBinding = new Binding(model, "State", new StringConverter())
            });
            // Tab index 8 follows City at 7 because the state picker in between has no tab index.
            grid.Add(MBGridSizing.Auto, new FormZipCodeInputField
            {
                MaxLength = model.MaxZipCodeLength,
                PlaceholderText = Strings.AddressZipCode,
                TabIndex = 8,
                TextBinding = new Binding(model, "ZipCode", BindingMode.TwoWay)
            });

            // The address grid is appended after the account number fields and before the submit
            // block, matching the order in OnInitialized.
            content.Add(MBGridSizing.Auto, grid);
        }
    }
}

/*
 * Builds and drives the add-card form. The constructor wraps a new MBAddAccountCardForm and
 * appends four sections to it: owner type, card details, address and terms. Each section is a grid
 * of child controls bound back to properties here. Bindings that target this form push their
 * source values into properties such as OwnerType, State or IsAddEnabled. The input-field text
 * bindings are only stored and handed on, because each field's TextBindingBinding is bound to
 * them. Most buttons, and both view events, run the command fields as read at click time.
 * OnDisposed clears every binding property, so each setter disposes what it held.
 */
using System;
using Dorladex.Data;
using Dorladex.Models;

namespace Dorladex.Controls.Specialized
{
    internal class AddAccountCardForm : Control<MBAddAccountCardForm>
    {
        #region Properties

        /// <summary>
        /// Run by the owner-type picker button through OnChooseOwnerTypeClicked; while null, that
        /// click does nothing.
        /// </summary>
        private ICommand chooseOwnerTypeCommand;

        /// <summary>
        /// The setter only stores the command and raises a change notice. The button's Command
        /// wrapper reads the field on each click, so a command swapped in later takes effect
        /// without rewiring the button.
        /// </summary>
        public ICommand ChooseOwnerTypeCommand
        {
            get
            {
                return chooseOwnerTypeCommand;
            }

            set
            {
                if (chooseOwnerTypeCommand != value)
                {
                    chooseOwnerTypeCommand = value;
                    OnPropertyChanged("ChooseOwnerTypeCommand");
                }
            }
        }

        /// <summary>
        /// Run by the state picker button in the address section through OnChooseStateClicked.
        /// </summary>
        private ICommand chooseStateCommand;

        public ICommand ChooseStateCommand
        {
            get
            {
                return chooseStateCommand;
            }

            set
            {
                if (chooseStateCommand != value)
                {
                    chooseStateCommand = value;
                    OnPropertyChanged("ChooseStateCommand");
                }
            }
        }

        /// <summary>
        /// Run by the centered text button under the terms label, through OnTermsOfServiceClicked.
        /// </summary>
        private ICommand termsOfServiceCommand;

        public ICommand TermsOfServiceCommand
        {
            get
            {
                return termsOfServiceCommand;
            }

            set
            {
                if (termsOfServiceCommand != value)
                {
                    termsOfServiceCommand = value;
                    OnPropertyChanged("TermsOfServiceCommand");
                }
            }
        }

        /// <summary>
        /// No control built here uses this directly. It runs when the view raises AddButtonClicked,
        /// which InitializeTheme subscribes to.
        /// </summary>
        private ICommand addCommand;

        public ICommand AddCommand
        {
            get
            {
                return addCommand;
            }

            set
            {
                if (addCommand != value)
                {
                    addCommand = value;
                    OnPropertyChanged("AddCommand");
                }
            }
        }

        /// <summary>
        /// Unlike the other commands, this one reaches its button through the lock text button's
        /// CommandBinding. That button learns of a new command from the change notice raised below,
        /// not from a click handler in this class.
        /// </summary>
        private ICommand securityCommand;

        public ICommand SecurityCommand
        {
            get
            {
                return securityCommand;
            }

            set
            {
                if (securityCommand != value)
                {
                    securityCommand = value;
                    OnPropertyChanged("SecurityCommand");
                }
            }
        }

        /// <summary>
        /// Runs when the view raises SwitchButtonClicked. OnSwitchButtonClicked calls it directly
        /// rather than through ExecuteCommand, with the same null check.
        /// </summary>
        private ICommand switchCommand;

        public ICommand SwitchCommand
        {
            get
            {
                return switchCommand;
            }

            set
            {
                if (switchCommand != value)
                {
                    switchCommand = value;
                    OnPropertyChanged("SwitchCommand");
                }
            }
        }

        /// <summary>
        /// The value lives on the view, not in a field. The getter reads View.IsAddEnabled, and the
        /// setter writes it and notifies only when the view's value actually changes, so a binding
        /// that repeats an equal value raises nothing.
        /// </summary>
        public bool IsAddEnabled
        {
            get
            {
                return View.IsAddEnabled;
            }

            set
            {
                if (View.IsAddEnabled != value)
                {
                    View.IsAddEnabled = value;
                    OnPropertyChanged("IsAddEnabled");
                }
            }
        }

        private Binding isAddEnabledBinding;

        /// <summary>
        /// Assigning a binding hands it to this form. The previous binding is disposed, and the new
        /// one is pointed at IsAddEnabled. UpdateTarget then copies the source's current value in
        /// at once, so the view is right before the source next changes. Reassigning the same
        /// instance is skipped by the reference check, so that instance is not disposed. Assigning
        /// null only disposes the old binding.
        /// </summary>
        public Binding IsAddEnabledBinding
        {
            get
            {
                return isAddEnabledBinding;
            }

            set
            {
                if (isAddEnabledBinding != value)
                {
                    // The outgoing binding is disposed before the field is overwritten, after
                    // which this form keeps no reference to it.
                    isAddEnabledBinding?.Dispose();

                    isAddEnabledBinding = value;

                    if (isAddEnabledBinding != null)
                    {
                        isAddEnabledBinding.Target = this;
                        isAddEnabledBinding.TargetPath = nameof(IsAddEnabled);
                        isAddEnabledBinding.UpdateTarget();
                    }

                    OnPropertyChanged("IsAddEnabledBinding");
                }
            }
        }

        /// <summary>
        /// Like IsAddEnabled, the value is stored on the view and a notice is raised only on a real
        /// change. In this class it is fed only through IsSwitchVisibleBinding.
        /// </summary>
        public bool IsSwitchVisible
        {
            get
            {
                return View.IsSwitchVisible;
            }

            set
            {
                if (View.IsSwitchVisible != value)
                {
                    View.IsSwitchVisible = value;
                    OnPropertyChanged(nameof(IsSwitchVisible));
                }
            }
        }

        private Binding isSwitchVisibleBinding;

        /// <summary>
        /// Follows the same ownership rules as IsAddEnabledBinding, targeting IsSwitchVisible.
        /// </summary>
        public Binding IsSwitchVisibleBinding
        {
            get
            {
                return isSwitchVisibleBinding;
            }

            set
            {
                if (isSwitchVisibleBinding != value)
                {
                    isSwitchVisibleBinding?.Dispose();

                    isSwitchVisibleBinding = value;

                    if (isSwitchVisibleBinding != null)
                    {
                        isSwitchVisibleBinding.Target = this;
                        isSwitchVisibleBinding.TargetPath = nameof(IsSwitchVisible);
                        isSwitchVisibleBinding.UpdateTarget();
                    }

                    OnPropertyChanged(nameof(IsSwitchVisibleBinding));
                }
            }
        }

        /// <summary>
        /// A plain value with no binding of its own. The card number field reads it through its
        /// MaxLengthBinding, so it stays 0 until the form's owner sets it, and a later change
        /// reaches the field through the change notice.
        /// </summary>
        private int maxCardNumberLength;

        public int MaxCardNumberLength
        {
            get
            {
                return maxCardNumberLength;
            }

            set
            {
                if (maxCardNumberLength != value)
                {
                    maxCardNumberLength = value;
                    OnPropertyChanged("MaxCardNumberLength");
                }
            }
        }

        /// <summary>
        /// Set from outside in the same way as MaxCardNumberLength, and read by the cardholder's
        /// name field. The address line, city and zip code limits below follow the same pattern.
        /// </summary>
        private int maxCardholdersNameLength;

        public int MaxCardholdersNameLength
        {
            get
            {
                return maxCardholdersNameLength;
            }

            set
            {
                if (maxCardholdersNameLength != value)
                {
                    maxCardholdersNameLength = value;
                    OnPropertyChanged("MaxCardholdersNameLength");
                }
            }
        }

        private int maxSecurityCodeLength;

        /// <summary>
        /// Both security code fields bind their MaxLengthBinding to this one value, so the code and
        /// its confirmation always share the same limit. Unlike the other limits, it can also be
        /// fed by MaxSecurityCodeLengthBinding.
        /// </summary>
        public int MaxSecurityCodeLength
        {
            get
            {
                return maxSecurityCodeLength;
            }

            set
            {
                if (maxSecurityCodeLength != value)
                {
                    maxSecurityCodeLength = value;
                    OnPropertyChanged("MaxSecurityCodeLength");
                }
            }
        }

        private Binding maxSecurityCodeLengthBinding;

        /// <summary>
        /// Follows the same ownership rules as IsAddEnabledBinding. The value it delivers reaches
        /// both security fields through MaxSecurityCodeLength.
        /// </summary>
        public Binding MaxSecurityCodeLengthBinding
        {
            get
            {
                return maxSecurityCodeLengthBinding;
            }

            set
            {
                if (maxSecurityCodeLengthBinding != value)
                {
                    maxSecurityCodeLengthBinding?.Dispose();

                    maxSecurityCodeLengthBinding = value;

                    if (maxSecurityCodeLengthBinding != null)
                    {
                        maxSecurityCodeLengthBinding.Target = this;
                        maxSecurityCodeLengthBinding.TargetPath = nameof(MaxSecurityCodeLength);
                        maxSecurityCodeLengthBinding.UpdateTarget();
                    }

                    OnPropertyChanged("MaxSecurityCodeLengthBinding");
                }
            }
        }

        private int maxAddress1Length;

        public int MaxAddress1Length
        {
            get
            {
                return maxAddress1Length;
            }

            set
            {
                if (maxAddress1Length != value)
                {
                    maxAddress1Length = value;
                    OnPropertyChanged("MaxAddress1Length");
                }
            }
        }

        private int maxAddress2Length;

        public int MaxAddress2Length
        {
            get
            {
                return maxAddress2Length;
            }

            set
            {
                if (maxAddress2Length != value)
                {
                    maxAddress2Length = value;
                    OnPropertyChanged("MaxAddress2Length");
                }
            }
        }

        private int maxCityLength;

        public int MaxCityLength
        {
            get
            {
                return maxCityLength;
            }

            set
            {
                if (maxCityLength != value)
                {
                    maxCityLength = value;
                    OnPropertyChanged("MaxCityLength");
                }
            }
        }

        private int maxRoutingNumberLength;

        public int MaxRoutingNumberLength
        {
            get
            {
                return maxRoutingNumberLength;
            }

            set
            {
                if (maxRoutingNumberLength != value)
                {
                    maxRoutingNumberLength = value;
                    OnPropertyChanged("MaxRoutingNumberLength");
                }
            }
        }

        private int maxZipCodeLength;

        public int MaxZipCodeLength
        {
            get
            {
                return maxZipCodeLength;
            }

            set
            {
                if (maxZipCodeLength != value)
                {
                    maxZipCodeLength = value;
                    OnPropertyChanged("MaxZipCodeLength");
                }
            }
        }

        private Binding cardNumberBinding;

        /// <summary>
        /// Held only to be handed on. The card number field's TextBindingBinding is bound to this
        /// property, so the field receives this Binding object itself. For that reason no Target is
        /// set here, unlike the bindings that feed this form's own properties. A new assignment
        /// disposes the old binding, and the change notice passes the new one to the field.
        /// </summary>
        public Binding CardNumberBinding
        {
            get
            {
                return cardNumberBinding;
            }

            set
            {
                if (cardNumberBinding != value)
                {
                    cardNumberBinding?.Dispose();

                    cardNumberBinding = value;
                    OnPropertyChanged("CardNumberBinding");
                }
            }
        }

        private Binding cardholdersNameBinding;

        /// <summary>
        /// Passed to the cardholder's name field in the same way as CardNumberBinding.
        /// </summary>
        public Binding CardholdersNameBinding
        {
            get
            {
                return cardholdersNameBinding;
            }

            set
            {
                if (cardholdersNameBinding != value)
                {
                    cardholdersNameBinding?.Dispose();

                    cardholdersNameBinding = value;
                    OnPropertyChanged("CardholdersNameBinding");
                }
            }
        }

        private Binding expirationDateBinding;

        /// <summary>
        /// Passed to the expiration date field in the same way as CardNumberBinding.
        /// </summary>
        public Binding ExpirationDateBinding
        {
            get
            {
                return expirationDateBinding;
            }

            set
            {
                if (expirationDateBinding != value)
                {
                    expirationDateBinding?.Dispose();

                    expirationDateBinding = value;
                    OnPropertyChanged("ExpirationDateBinding");
                }
            }
        }

        private Binding securityCodeBinding;

        /// <summary>
        /// Passed to the first masked security code field.
        /// </summary>
        public Binding SecurityCodeBinding
        {
            get
            {
                return securityCodeBinding;
            }

            set
            {
                if (securityCodeBinding != value)
                {
                    securityCodeBinding?.Dispose();

                    securityCodeBinding = value;
                    OnPropertyChanged("SecurityCodeBinding");
                }
            }
        }

        private Binding securityCodeConfirmBinding;

        /// <summary>
        /// Passed to the second masked field, the confirmation entry. It is kept apart from
        /// SecurityCodeBinding so each field gets its own binding.
        /// </summary>
        public Binding SecurityCodeConfirmBinding
        {
            get
            {
                return securityCodeConfirmBinding;
            }

            set
            {
                if (securityCodeConfirmBinding != value)
                {
                    securityCodeConfirmBinding?.Dispose();

                    securityCodeConfirmBinding = value;
                    OnPropertyChanged("SecurityCodeConfirmBinding");
                }
            }
        }

        /// <summary>
        /// Text of the centered label that opens the address section, normally filled through
        /// AddressDescriptionBinding.
        /// </summary>
        private string addressDescription;

        public string AddressDescription
        {
            get
            {
                return addressDescription;
            }

            set
            {
                if (addressDescription != value)
                {
                    addressDescription = value;
                    OnPropertyChanged("AddressDescription");
                }
            }
        }

        private Binding addressDescriptionBinding;

        public Binding AddressDescriptionBinding
        {
            get
            {
                return addressDescriptionBinding;
            }

            set
            {
                if (addressDescriptionBinding != value)
                {
                    addressDescriptionBinding?.Dispose();

                    addressDescriptionBinding = value;

                    if (addressDescriptionBinding != null)
                    {
                        addressDescriptionBinding.Target = this;
                        addressDescriptionBinding.TargetPath = nameof(AddressDescription);
                        addressDescriptionBinding.UpdateTarget();
                    }

                    OnPropertyChanged("AddressDescriptionBinding");
                }
            }
        }

        private Binding address1Binding;

        public Binding Address1Binding
        {
            get
            {
                return address1Binding;
            }

            set
            {
                if (address1Binding != value)
                {
                    address1Binding?.Dispose();

                    address1Binding = value;
                    OnPropertyChanged("Address1Binding");
                }
            }
        }

        private Binding address2Binding;

        public Binding Address2Binding
        {
            get
            {
                return address2Binding;
            }

            set
            {
                if (address2Binding != value)
                {
                    address2Binding?.Dispose();

                    address2Binding = value;
                    OnPropertyChanged("Address2Binding");
                }
            }
        }

        private Binding cityBinding;

        public Binding CityBinding
        {
            get
            {
                return cityBinding;
            }

            set
            {
                if (cityBinding != value)
                {
                    cityBinding?.Dispose();

                    cityBinding = value;
                    OnPropertyChanged("CityBinding");
                }
            }
        }

        private State state;

        /// <summary>
        /// The selected state, shown on the state picker button through a StringConverter. Clicking
        /// that button only runs ChooseStateCommand, so a new value has to arrive through
        /// StateBinding or a direct set.
        /// </summary>
        public State State
        {
            get
            {
                return state;
            }

            set
            {
                if (state != value)
                {
                    state = value;
                    OnPropertyChanged(nameof(State));
                }
            }
        }

        private Binding stateBinding;

        public Binding StateBinding
        {
            get
            {
                return stateBinding;
            }

            set
            {
                if (stateBinding != value)
                {
                    stateBinding?.Dispose();

                    stateBinding = value;

                    if (stateBinding != null)
                    {
                        stateBinding.Target = this;
                        stateBinding.TargetPath = nameof(State);
                        stateBinding.UpdateTarget();
                    }

                    OnPropertyChanged(nameof(StateBinding));
                }
            }
        }

        private Binding zipCodeBinding;

        public Binding ZipCodeBinding
        {
            get
            {
                return zipCodeBinding;
            }

            set
            {
                if (zipCodeBinding != value)
                {
                    zipCodeBinding?.Dispose();

                    zipCodeBinding = value;
                    OnPropertyChanged("ZipCodeBinding");
                }
            }
        }

        private string termsOfService;

        /// <summary>
        /// Text of the terms label in the last section, normally filled through
        /// TermsOfServiceBinding.
        /// </summary>
        public string TermsOfService
        {
            get
            {
                return termsOfService;
            }

            set
            {
                if (termsOfService != value)
                {
                    termsOfService = value;
                    OnPropertyChanged(nameof(TermsOfService));
                }
            }
        }

        private Binding termsOfServiceBinding;

        public Binding TermsOfServiceBinding
        {
            get
            {
                return termsOfServiceBinding;
            }

            set
            {
                if (termsOfServiceBinding != value)
                {
                    termsOfServiceBinding?.Dispose();

                    termsOfServiceBinding = value;

                    if (termsOfServiceBinding != null)
                    {
                        termsOfServiceBinding.Target = this;
                        termsOfServiceBinding.TargetPath = nameof(TermsOfService);
                        termsOfServiceBinding.UpdateTarget();
                    }

                    OnPropertyChanged("TermsOfServiceBinding");
                }
            }
        }

        private AccountOwnerType ownerType;

        /// <summary>
        /// Shown on the owner-type button through AccountCardOwnerTypeToStringConverter. The button
        /// only runs ChooseOwnerTypeCommand, so the chosen value has to come back through
        /// OwnerTypeBinding or a direct set.
        /// </summary>
        public AccountOwnerType OwnerType
        {
            get
            {
                return ownerType;
            }

            set
            {
                if (ownerType != value)
                {
                    ownerType = value;
                    OnPropertyChanged("OwnerType");
                }
            }
        }

        private Binding ownerTypeBinding;

        public Binding OwnerTypeBinding
        {
            get
            {
                return ownerTypeBinding;
            }

            set
            {
                if (ownerTypeBinding != value)
                {
                    ownerTypeBinding?.Dispose();

                    ownerTypeBinding = value;

                    if (ownerTypeBinding != null)
                    {
                        ownerTypeBinding.Target = this;
                        ownerTypeBinding.TargetPath = "OwnerType";
                        ownerTypeBinding.UpdateTarget();
                    }

                    OnPropertyChanged("OwnerTypeBinding");
                }
            }
        }
        #endregion

        #region Construction and Destruction

        /// <summary>
        /// The view is created here and passed to the base class, then InitializeTheme fills it.
        /// Every section and both view event handlers therefore exist as soon as construction ends.
        /// </summary>
        public AddAccountCardForm() : base(new MBAddAccountCardForm())
        {
            InitializeTheme();
        }

        protected override void OnDisposed()
        {
            // Each binding is cleared through its property rather than its field. That reuses the
            // setter's dispose step and raises a change notice, so fields bound to the
            // pass-through bindings also see them become null.
            CardNumberBinding = null;
            CardholdersNameBinding = null;
            ExpirationDateBinding = null;
            SecurityCodeBinding = null;
            SecurityCodeConfirmBinding = null;
            MaxSecurityCodeLengthBinding = null;
            AddressDescriptionBinding = null;
            Address1Binding = null;
            Address2Binding = null;
            CityBinding = null;
            StateBinding = null;
            ZipCodeBinding = null;
            TermsOfServiceBinding = null;
            IsAddEnabledBinding = null;
            IsSwitchVisibleBinding = null;
            OwnerTypeBinding = null;

            base.OnDisposed();
        }
        #endregion

        #region Form Methods

        /// <summary>
        /// Builds the first section: one FormButton with no TabIndex that shows OwnerType as text
        /// and runs ChooseOwnerTypeCommand when clicked. The grid goes to AddControl and its view
        /// to View.AddSection, the same pairing every section uses.
        /// </summary>
        private void AddAccountType()
        {
            var ownerTypeFilter = new AccountCardOwnerTypeToStringConverter();
            var grid = new FormGrid();

            grid.Add(MBGridSizing.Auto, new FormButton
            {
                Command = new Command(OnChooseOwnerTypeClicked),
                PlaceholderText = Resources.Strings.AccountAccountType,
                TextBinding = new Binding(this, nameof(OwnerType), ownerTypeFilter)
            });

            AddControl(grid);
            View.AddSection(grid.View);
        }

        /// <summary>
        /// Builds the card section: number, name, expiration and two security code fields, with tab
        /// indices 1 to 5 that continue into the address section at 6. Each field takes its text
        /// binding from a pass-through property and its length limit from a limit property, so both
        /// can change after construction.
        /// </summary>
        private void AddAccountDetails()
        {
            var grid = new FormGrid();

            grid.Add(MBGridSizing.Auto, new FormCardNumberInputField
            {
                MaxLengthBinding = new Binding(this, nameof(MaxCardNumberLength)),
                PlaceholderText = Resources.Strings.AccountCardNumber,
                TabIndex = 1,
                TextBindingBinding = new Binding(this, nameof(CardNumberBinding))
            });

            grid.Add(MBGridSizing.Auto, new FormInputField
            {
                MaxLengthBinding = new Binding(this, nameof(MaxCardholdersNameLength)),
                PlaceholderText = Resources.Strings.AccountCardholdersNameShort,
                TabIndex = 2,
                TextBindingBinding = new Binding(this, nameof(CardholdersNameBinding))
            });

            grid.Add(MBGridSizing.Auto, new FormExpirationInputField
            {
                PlaceholderText = Resources.Strings.AccountExpirationDate,
                TabIndex = 3,
                TextBindingBinding = new Binding(this, nameof(ExpirationDateBinding))
            });

            // The two security fields differ only in placeholder, tab index and the pass-through
            // binding they take. The reveal button is turned off on both, so masking depends on
            // focus alone.
            var security = new FormSecurityCodeInputField
            {
                IsPassword = true,
                IsPasswordRevealVisible = false,
                MaxLengthBinding = new Binding(this, nameof(MaxSecurityCodeLength)),
                PlaceholderText = Resources.Strings.AccountSecurityCode,
                TabIndex = 4,
                TextBindingBinding = new Binding(this, nameof(SecurityCodeBinding))
            };

            var confirm = new FormSecurityCodeInputField
            {
                IsPassword = true,
                IsPasswordRevealVisible = false,
                MaxLengthBinding = new Binding(this, nameof(MaxSecurityCodeLength)),
                PlaceholderText = Resources.Strings.AccountSecurityCodeConfirm,
                TabIndex = 5,
                TextBindingBinding = new Binding(this, nameof(SecurityCodeConfirmBinding))
            };

            // Each security code field is masked unless it has focus itself. The value being
            // typed is visible, and the other is hidden, so both codes are never shown at once.
            security.IsPasswordMaskedBinding = new Binding(security, "HasFocus", new InvertBooleanConverter());
            confirm.IsPasswordMaskedBinding = new Binding(confirm, "HasFocus", new InvertBooleanConverter());

            grid.Add(MBGridSizing.Auto, security);
            grid.Add(MBGridSizing.Auto, confirm);
            // A fixed spacer of 15 separates the confirmation field from the security button
            // below.
            grid.Add(MBGridSizing.Fixed, 15);

            // Button padding overrides required to keep space between button text and image for label-only buttons
            grid.Add(MBGridSizing.Auto, MBGridAlignment.Center, new TextButton
            {
                CommandBinding = new Binding(this, nameof(SecurityCommand)),
                Font = Fonts.FontSmall,
                Image = new MBImage("Images/lock"),
                ImageColor = Colors.SecurityButton,
                ImagePadding = new MBThickness(0f, 0f, 0f, 8f),
                ImagePressColor = Colors.SecurityButtonPress,
                Text = Resources.Strings.SecureAndEncrypted,
                TextColor = Colors.SecurityButton,
                TextPressColor = Colors.SecurityButtonPress
            });

            // A trailing spacer of 5 closes the section after the security button.
            grid.Add(MBGridSizing.Fixed, 5);

            AddControl(grid);
            View.AddSection(grid.View);
        }

        /// <summary>
        /// Builds the address section: description label, spacer, two address lines, city, state
        /// picker and zip code. The state picker has no TabIndex, and tab indices 6 to 9 cover the
        /// four typed fields only.
        /// </summary>
        private void AddAccountAddress()
        {
            var grid = new FormGrid();

            grid.Add(MBGridSizing.Auto, new Label
            {
                Font = Fonts.FontNormal,
                Padding = new MBThickness(0, 15, 0, 15),
                TextAlignment = MBTextAlignment.Center,
                TextBinding = new Binding(this, nameof(AddressDescription))
            });

            grid.Add(MBGridSizing.Fixed, 15);

            grid.Add(MBGridSizing.Auto, new FormInputField
            {
                MaxLengthBinding = new Binding(this, nameof(MaxAddress1Length)),
                PlaceholderText = Resources.Strings.AddressAddress1,
                TabIndex = 6,
                TextBindingBinding = new Binding(this, nameof(Address1Binding))
            });

            grid.Add(MBGridSizing.Auto, new FormInputField
            {
                MaxLengthBinding = new Binding(this, nameof(MaxAddress2Length)),
                PlaceholderText = Resources.Strings.AddressAddress2,
                TabIndex = 7,
                TextBindingBinding = new Binding(this, nameof(Address2Binding))
            });

            grid.Add(MBGridSizing.Auto, new FormInputField
            {
                MaxLengthBinding = new Binding(this, nameof(MaxCityLength)),
                PlaceholderText = Resources.Strings.AddressCity,
                TabIndex = 8,
                TextBindingBinding = new Binding(this, nameof(CityBinding))
            });

            // Shows State as text through StringConverter; a click only runs ChooseStateCommand.
            grid.Add(MBGridSizing.Auto, new FormButton
            {
                Command = new Command(OnChooseStateClicked),
                PlaceholderText = Resources.Strings.AddressState,
                TextBinding = new Binding(this, nameof(State), new StringConverter())
            });

            grid.Add(MBGridSizing.Auto, new FormZipCodeInputField
            {
                MaxLengthBinding = new Binding(this, nameof(MaxZipCodeLength)),
                PlaceholderText = Resources.Strings.AddressZipCode,
                TabIndex = 9,
                TextBindingBinding = new Binding(this, nameof(ZipCodeBinding))
            });

            AddControl(grid);
            View.AddSection(grid.View);
        }

        /// <summary>
        /// Uses a plain VerticalGrid rather than a FormGrid. It holds the terms label, a spacer of
        /// 5 and a centered text button that runs TermsOfServiceCommand.
        /// </summary>
        private void AddTermsOfService()
        {
            var grid = new VerticalGrid();

            grid.Add(MBGridSizing.Auto, new Label
            {
                Font = Fonts.FontSmall,
                Padding = new MBThickness(0, 15, 0, 15),
                TextAlignment = MBTextAlignment.Center,
                TextBinding = new Binding(this, nameof(TermsOfService))
            });

            grid.Add(MBGridSizing.Fixed, 5);

            grid.Add(MBGridSizing.Auto, MBGridAlignment.Center, new TextButton
            {
                Command = new Command(OnTermsOfServiceClicked),
                Font = Fonts.FontSmallBold,
                Text = Resources.Strings.CommandLearnMore
            });

            AddControl(grid);
            View.AddSection(grid.View);
        }
        #endregion

        #region Event Handlers

        private void OnChooseOwnerTypeClicked()
        {
            ExecuteCommand(chooseOwnerTypeCommand);
        }

        private void OnChooseStateClicked()
        {
            ExecuteCommand(chooseStateCommand);
        }

        private void OnTermsOfServiceClicked()
        {
            ExecuteCommand(termsOfServiceCommand);
        }

        private void OnAddButtonClicked(object sender, EventArgs e)
        {
            ExecuteCommand(addCommand);
        }

        /// <summary>
        /// Shared by the click handlers. It passes a null parameter and skips an unset command, so
        /// a click made before the owner assigns commands is ignored.
        /// </summary>
        private void ExecuteCommand(ICommand command)
        {
            command?.Execute(null);
        }

        /// <summary>
        /// Reads switchCommand at click time, so a command assigned after construction is still
        /// used.
        /// </summary>
        private void OnSwitchButtonClicked(object sender, EventArgs e)
        {
            switchCommand?.Execute(null);
        }
        #endregion

        #region Theme Class Implementation

        /// <summary>
        /// The sections reach View.AddSection in this order: type, details, address, terms. The
        /// view's add and switch events are hooked after the sections are built.
        /// </summary>
        private void InitializeTheme()
        {
            AddAccountType();
            AddAccountDetails();
            AddAccountAddress();
            AddTermsOfService();
            View.AddButtonClicked += OnAddButtonClicked;
            View.SwitchButtonClicked += OnSwitchButtonClicked;
        }
        #endregion
    }
}

/*
 * Builds the add-bank-account form as four stacked sections on an MBAddAccountBankForm view:
 * account type, account details, address and terms of service. It also exposes the commands,
 * length limits and bindings that an owning screen supplies. The constructor builds the sections
 * once through InitializeTheme and hooks the view's add and switch button events. Each click goes
 * through ExecuteCommand to whichever ICommand is set at that moment, and nothing happens if none
 * is set. There are two kinds of Binding property: ones this control targets itself to fill one of
 * its own properties, and ones it only stores so child input fields can take them as their text
 * binding.
 */
using System;
using Dorladex.Data;
using Dorladex.Models;
using Dorladex.Resources;

namespace Dorladex.Controls.Specialized
{
    internal class AddAccountBankForm : Control<MBAddAccountBankForm>
    {
        #region Fields

        /// <summary>
        /// Command slots filled by the owning screen. Clicks read these fields at click time, so a
        /// command assigned after construction is the one that runs.
        /// </summary>
        ICommand _chooseStateCommand;
        ICommand _chooseOwnerTypeCommand;
        ICommand _termsOfServiceCommand;
        ICommand _addCommand;
        ICommand _securityCommand;
        ICommand _switchCommand;
        /// <summary>
        /// Maximum lengths for the text inputs, read by each field's MaxLengthBinding on the
        /// matching public property. The setters raise a property change on every update for those
        /// bindings, and a limit never assigned stays at 0.
        /// </summary>
        int _maxAccountHoldersNameLength;
        int _maxAccountNumberLength;
        int _maxAddress1Length;
        int _maxAddress2Length;
        int _maxCityLength;
        int _maxRoutingNumberLength;
        int _maxZipCodeLength;
        /// <summary>
        /// Values behind the account type button's text. Both feed one MultiBinding, so a change to
        /// either one refreshes the text.
        /// </summary>
        AccountSubtype _subtype;
        AccountOwnerType _ownerType;
        /// <summary>
        /// Bindings that target this control. Each matching setter points the binding at one of
        /// this control's properties and disposes the binding it replaces.
        /// </summary>
        Binding _ownerTypeBinding;
        Binding _subtypeBinding;
        /// <summary>
        /// Bindings held only so child input fields can pick them up. This control never sets their
        /// Target or TargetPath.
        /// </summary>
        Binding _accountHoldersNameBinding;
        Binding _accountNumberBinding;
        Binding _accountNumberConfirmBinding;
        Binding _routingNumberBinding;
        /// <summary>
        /// Text of the centred label at the top of the address section.
        /// </summary>
        string _addressDescription;
        Binding _addressDescriptionBinding;
        Binding _address1Binding;
        Binding _address2Binding;
        Binding _cityBinding;
        State _state;
        Binding _stateBinding;
        Binding _zipCodeBinding;
        /// <summary>
        /// Text of the label at the top of the terms of service section.
        /// </summary>
        string _termsOfService;
        Binding _termsOfServiceBinding;
        Binding _isAddEnabledBinding;
        Binding _isSwitchVisibleBinding;

        #endregion

        #region Constructors

        public AddAccountBankForm() : base(new MBAddAccountBankForm())
        {
            // Sections are built right away, so the whole form exists before the owner assigns any
            // command or binding. Bindings set later take effect through their setters.
            InitializeTheme();
        }

        #endregion

        #region Commands

        /// <summary>
        /// Raises a change only when a different command object is assigned. Assigning the same
        /// instance again does nothing.
        /// </summary>
        public ICommand ChooseStateCommand
        {
            get { return _chooseStateCommand; }
            set
            {
                if (_chooseStateCommand != value)
                {
                    _chooseStateCommand = value;
                    OnPropertyChanged("ChooseStateCommand");
                }
            }
        }

        public ICommand ChooseOwnerTypeCommand
        {
            get { return _chooseOwnerTypeCommand; }
            set
            {
                if (_chooseOwnerTypeCommand != value)
                {
                    _chooseOwnerTypeCommand = value;
                    OnPropertyChanged("ChooseOwnerTypeCommand");
                }
            }
        }

        public ICommand TermsOfServiceCommand
        {
            get { return _termsOfServiceCommand; }
            set
            {
                if (_termsOfServiceCommand != value)
                {
                    _termsOfServiceCommand = value;
                    OnPropertyChanged("TermsOfServiceCommand");
                }
            }
        }

        public ICommand AddCommand
        {
            get { return _addCommand; }
            set
            {
                if (_addCommand != value)
                {
                    _addCommand = value;
                    OnPropertyChanged("AddCommand");
                }
            }
        }

        public ICommand SecurityCommand
        {
            get { return _securityCommand; }
            set
            {
                if (_securityCommand != value)
                {
                    _securityCommand = value;
                    OnPropertyChanged("SecurityCommand");
                }
            }
        }

        public ICommand SwitchCommand
        {
            get { return _switchCommand; }
            set
            {
                if (_switchCommand != value)
                {
                    _switchCommand = value;
                    OnPropertyChanged("SwitchCommand");
                }
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Stored on the view rather than in a field, so the getter reports what the view currently
        /// holds. The inequality check avoids redundant writes to the view and redundant
        /// notifications.
        /// </summary>
        public bool IsAddEnabled
        {
            get { return View.IsAddEnabled; }
            set
            {
                if (View.IsAddEnabled != value)
                {
                    View.IsAddEnabled = value;
                    OnPropertyChanged("IsAddEnabled");
                }
            }
        }

        /// <summary>
        /// Replacing this binding disposes the old one before wiring the new one, so two bindings
        /// never drive IsAddEnabled at once. UpdateTarget runs straight after wiring so the view
        /// takes the source's current value immediately, not on the source's next change. Assigning
        /// null only disposes the old binding and leaves IsAddEnabled at its last value.
        /// </summary>
        public Binding IsAddEnabledBinding
        {
            get { return _isAddEnabledBinding; }
            set
            {
                if (_isAddEnabledBinding != value)
                {
                    _isAddEnabledBinding?.Dispose();
                    _isAddEnabledBinding = value;
                    if (_isAddEnabledBinding != null)
                    {
                        _isAddEnabledBinding.Target = this;
                        _isAddEnabledBinding.TargetPath = "IsAddEnabled";
                        _isAddEnabledBinding.UpdateTarget();
                    }
                    OnPropertyChanged("IsAddEnabledBinding");
                }
            }
        }

        /// <summary>
        /// Like IsAddEnabled, this lives on the view and only reports or changes the view's own
        /// flag.
        /// </summary>
        public bool IsSwitchVisible
        {
            get { return View.IsSwitchVisible; }
            set
            {
                if (View.IsSwitchVisible != value)
                {
                    View.IsSwitchVisible = value;
                    OnPropertyChanged("IsSwitchVisible");
                }
            }
        }

        /// <summary>
        /// Same dispose-then-wire pattern as IsAddEnabledBinding, aimed at IsSwitchVisible.
        /// </summary>
        public Binding IsSwitchVisibleBinding
        {
            get { return _isSwitchVisibleBinding; }
            set
            {
                if (_isSwitchVisibleBinding != value)
                {
                    _isSwitchVisibleBinding?.Dispose();
                    _isSwitchVisibleBinding = value;
                    if (_isSwitchVisibleBinding != null)
                    {
                        _isSwitchVisibleBinding.Target = this;
                        _isSwitchVisibleBinding.TargetPath = "IsSwitchVisible";
                        _isSwitchVisibleBinding.UpdateTarget();
                    }
                    OnPropertyChanged("IsSwitchVisibleBinding");
                }
            }
        }

        /// <summary>
        /// Read by the account holder's name field through its MaxLengthBinding.
        /// </summary>
        public int MaxAccountHoldersNameLength
        {
            get { return _maxAccountHoldersNameLength; }
            set
            {
                if (_maxAccountHoldersNameLength != value)
                {
                    _maxAccountHoldersNameLength = value;
                    OnPropertyChanged("MaxAccountHoldersNameLength");
                }
            }
        }

        public int MaxAccountNumberLength
        {
            get { return _maxAccountNumberLength; }
            set
            {
                if (_maxAccountNumberLength != value)
                {
                    _maxAccountNumberLength = value;
                    OnPropertyChanged("MaxAccountNumberLength");
                }
            }
        }

        /// <summary>
        /// Filled by AddressDescriptionBinding once that is set. Until then it stays null, and the
        /// label bound to it shows whatever that gives.
        /// </summary>
        public string AddressDescription
        {
            get { return _addressDescription; }
            set
            {
                if (_addressDescription != value)
                {
                    _addressDescription = value;
                    OnPropertyChanged("AddressDescription");
                }
            }
        }

        public Binding AddressDescriptionBinding
        {
            get { return _addressDescriptionBinding; }
            set
            {
                if (_addressDescriptionBinding != value)
                {
                    _addressDescriptionBinding?.Dispose();
                    _addressDescriptionBinding = value;
                    if (_addressDescriptionBinding != null)
                    {
                        _addressDescriptionBinding.Target = this;
                        _addressDescriptionBinding.TargetPath = "AddressDescription";
                        _addressDescriptionBinding.UpdateTarget();
                    }
                    OnPropertyChanged("AddressDescriptionBinding");
                }
            }
        }

        public int MaxAddress1Length
        {
            get { return _maxAddress1Length; }
            set
            {
                if (_maxAddress1Length != value)
                {
                    _maxAddress1Length = value;
                    OnPropertyChanged("MaxAddress1Length");
                }
            }
        }

        public int MaxAddress2Length
        {
            get { return _maxAddress2Length; }
            set
            {
                if (_maxAddress2Length != value)
                {
                    _maxAddress2Length = value;
                    OnPropertyChanged("MaxAddress2Length");
                }
            }
        }

        public int MaxCityLength
        {
            get { return _maxCityLength; }
            set
            {
                if (_maxCityLength != value)
                {
                    _maxCityLength = value;
                    OnPropertyChanged("MaxCityLength");
                }
            }
        }

        public int MaxRoutingNumberLength
        {
            get { return _maxRoutingNumberLength; }
            set
            {
                if (_maxRoutingNumberLength != value)
                {
                    _maxRoutingNumberLength = value;
                    OnPropertyChanged("MaxRoutingNumberLength");
                }
            }
        }

        public int MaxZipCodeLength
        {
            get { return _maxZipCodeLength; }
            set
            {
                if (_maxZipCodeLength != value)
                {
                    _maxZipCodeLength = value;
                    OnPropertyChanged("MaxZipCodeLength");
                }
            }
        }

        /// <summary>
        /// Combined with OwnerType by AccountBankOwnerTypeToStringConverter to produce the account
        /// type button's text.
        /// </summary>
        public AccountSubtype Subtype
        {
            get { return _subtype; }
            set
            {
                if (_subtype != value)
                {
                    _subtype = value;
                    OnPropertyChanged("Subtype");
                }
            }
        }

        /// <summary>
        /// Targets Subtype on this control and pushes the source value in at once through
        /// UpdateTarget.
        /// </summary>
        public Binding SubtypeBinding
        {
            get { return _subtypeBinding; }
            set
            {
                if (_subtypeBinding != value)
                {
                    _subtypeBinding?.Dispose();
                    _subtypeBinding = value;
                    if (_subtypeBinding != null)
                    {
                        _subtypeBinding.Target = this;
                        _subtypeBinding.TargetPath = "Subtype";
                        _subtypeBinding.UpdateTarget();
                    }
                    OnPropertyChanged("SubtypeBinding");
                }
            }
        }

        public AccountOwnerType OwnerType
        {
            get { return _ownerType; }
            set
            {
                if (_ownerType != value)
                {
                    _ownerType = value;
                    OnPropertyChanged("OwnerType");
                }
            }
        }

        public Binding OwnerTypeBinding
        {
            get { return _ownerTypeBinding; }
            set
            {
                if (_ownerTypeBinding != value)
                {
                    _ownerTypeBinding?.Dispose();
                    _ownerTypeBinding = value;
                    if (_ownerTypeBinding != null)
                    {
                        _ownerTypeBinding.Target = this;
                        _ownerTypeBinding.TargetPath = "OwnerType";
                        _ownerTypeBinding.UpdateTarget();
                    }
                    OnPropertyChanged("OwnerTypeBinding");
                }
            }
        }

        /// <summary>
        /// Unlike the bindings above, this one gets no Target or TargetPath here. The name field's
        /// TextBindingBinding watches this property and adopts each new Binding as its own text
        /// binding, so the owning screen decides what the field's text is tied to. Replacing it
        /// disposes the old binding.
        /// </summary>
        public Binding AccountHoldersNameBinding
        {
            get { return _accountHoldersNameBinding; }
            set
            {
                if (_accountHoldersNameBinding != value)
                {
                    _accountHoldersNameBinding?.Dispose();
                    _accountHoldersNameBinding = value;
                    OnPropertyChanged("AccountHoldersNameBinding");
                }
            }
        }

        public Binding AccountNumberBinding
        {
            get { return _accountNumberBinding; }
            set
            {
                if (_accountNumberBinding != value)
                {
                    _accountNumberBinding?.Dispose();
                    _accountNumberBinding = value;
                    OnPropertyChanged("AccountNumberBinding");
                }
            }
        }

        /// <summary>
        /// Feeds the second, confirmation account-number field in the same way the first field is
        /// fed.
        /// </summary>
        public Binding AccountNumberConfirmBinding
        {
            get { return _accountNumberConfirmBinding; }
            set
            {
                if (_accountNumberConfirmBinding != value)
                {
                    _accountNumberConfirmBinding?.Dispose();
                    _accountNumberConfirmBinding = value;
                    OnPropertyChanged("AccountNumberConfirmBinding");
                }
            }
        }

        public Binding RoutingNumberBinding
        {
            get { return _routingNumberBinding; }
            set
            {
                if (_routingNumberBinding != value)
                {
                    _routingNumberBinding?.Dispose();
                    _routingNumberBinding = value;
                    OnPropertyChanged("RoutingNumberBinding");
                }
            }
        }

        public Binding Address1Binding
        {
            get { return _address1Binding; }
            set
            {
                if (_address1Binding != value)
                {
                    _address1Binding?.Dispose();
                    _address1Binding = value;
                    OnPropertyChanged("Address1Binding");
                }
            }
        }

        public Binding Address2Binding
        {
            get { return _address2Binding; }
            set
            {
                if (_address2Binding != value)
                {
                    _address2Binding?.Dispose();
                    _address2Binding = value;
                    OnPropertyChanged("Address2Binding");
                }
            }
        }

        public Binding CityBinding
        {
            get { return _cityBinding; }
            set
            {
                if (_cityBinding != value)
                {
                    _cityBinding?.Dispose();
                    _cityBinding = value;
                    OnPropertyChanged("CityBinding");
                }
            }
        }

        /// <summary>
        /// Shown on the state button through StringConverter. The value is picked through
        /// ChooseStateCommand, not typed.
        /// </summary>
        public State State
        {
            get { return _state; }
            set
            {
                // Casting both sides to object forces a reference comparison, so any == defined on
                // State is bypassed. A different instance holding the same state therefore still
                // counts as a change and raises the notification.
                if ((object)_state != (object)value)
                {
                    _state = value;
                    OnPropertyChanged("State");
                }
            }
        }

        public Binding StateBinding
        {
            get { return _stateBinding; }
            set
            {
                if (_stateBinding != value)
                {
                    _stateBinding?.Dispose();
                    _stateBinding = value;
                    if (_stateBinding != null)
                    {
                        _stateBinding.Target = this;
                        _stateBinding.TargetPath = "State";
                        _stateBinding.UpdateTarget();
                    }
                    OnPropertyChanged("StateBinding");
                }
            }
        }

        public Binding ZipCodeBinding
        {
            get { return _zipCodeBinding; }
            set
            {
                if (_zipCodeBinding != value)
                {
                    _zipCodeBinding?.Dispose();
                    _zipCodeBinding = value;
                    OnPropertyChanged("ZipCodeBinding");
                }
            }
        }

        /// <summary>
        /// Body text for the terms section label, normally filled by TermsOfServiceBinding.
        /// </summary>
        public string TermsOfService
        {
            get { return _termsOfService; }
            set
            {
                if (_termsOfService != value)
                {
                    _termsOfService = value;
                    OnPropertyChanged("TermsOfService");
                }
            }
        }

        public Binding TermsOfServiceBinding
        {
            get { return _termsOfServiceBinding; }
            set
            {
                if (_termsOfServiceBinding != value)
                {
                    _termsOfServiceBinding?.Dispose();
                    _termsOfServiceBinding = value;
                    if (_termsOfServiceBinding != null)
                    {
                        _termsOfServiceBinding.Target = this;
                        _termsOfServiceBinding.TargetPath = "TermsOfService";
                        _termsOfServiceBinding.UpdateTarget();
                    }
                    OnPropertyChanged("TermsOfServiceBinding");
                }
            }
        }

        #endregion

        #region Control implementation

        /// <summary>
        /// Setting each listed binding property to null runs its setter, which disposes the held
        /// binding and raises a change. Child fields watching these properties therefore see the
        /// change before the base disposal runs.
        /// </summary>
        protected override void OnDisposed()
        {
            AccountHoldersNameBinding = null;
            AccountNumberBinding = null;
            AccountNumberConfirmBinding = null;
            RoutingNumberBinding = null;
            AddressDescriptionBinding = null;
            Address1Binding = null;
            Address2Binding = null;
            CityBinding = null;
            StateBinding = null;
            ZipCodeBinding = null;
            TermsOfServiceBinding = null;
            IsAddEnabledBinding = null;
            IsSwitchVisibleBinding = null;

            base.OnDisposed();
        }

        #endregion

        #region Methods

        /// <summary>
        /// Builds the first section: one button whose click runs ChooseOwnerTypeCommand and whose
        /// text describes the chosen owner type and subtype.
        /// </summary>
        private void AddAccountType()
        {
            FormGrid grid = new FormGrid();
            // The MultiBinding reads OwnerType and Subtype together, so a change to either re-runs
            // the converter on the pair.
            grid.Add(MBGridSizing.Auto, new FormButton
            {
                Command = new Command(OnChooseOwnerTypeClicked),
                PlaceholderText = Strings.AccountAccountType,
                TextBinding = new MultiBinding(new Binding[] { new Binding(this, "OwnerType"), new Binding(this, "Subtype") },
                    new AccountBankOwnerTypeToStringConverter())
            });
            // The grid is first registered as a child control, then its view is appended as a
            // section. Sections appear in the order the Add methods run in InitializeTheme.
            AddControl(grid);
            View.AddSection(grid.View);
        }

        /// <summary>
        /// Builds the details section: name, routing number, account number and its confirmation.
        /// Below them sits a centred secure-and-encrypted button wired to SecurityCommand.
        /// </summary>
        private void AddAccountDetails()
        {
            FormGrid grid = new FormGrid();
            // Tab indices run 1 to 4 in this section and continue 5 to 8 in the address section.
            // The two picker buttons get no TabIndex.
            grid.Add(MBGridSizing.Auto, new FormInputField
            {
                MaxLengthBinding = new Binding(this, "MaxAccountHoldersNameLength"),
                PlaceholderText = Strings.AccountAccountHoldersNameShort,
                TabIndex = 1,
                TextBindingBinding = new Binding(this, "AccountHoldersNameBinding")
            });
            // A dedicated routing-number field type whose text is tied through
            // RoutingNumberBinding, like the plain fields.
            grid.Add(MBGridSizing.Auto, new FormRoutingNumberInputField
            {
                MaxLengthBinding = new Binding(this, "MaxRoutingNumberLength"),
                PlaceholderText = Strings.AccountRoutingNumber,
                TabIndex = 2,
                TextBindingBinding = new Binding(this, "RoutingNumberBinding")
            });
            // Account number entry: hidden text, number pad, no reveal toggle, and marked
            // sensitive. Both entries share MaxAccountNumberLength, so the confirmation accepts
            // exactly as many digits as the original.
            FormInputField accountNumberInput = new FormInputField
            {
                IsPassword = true,
                IsPasswordRevealVisible = false,
                IsSensitive = true,
                KeyboardType = MBKeyboardType.NumberPad,
                MaxLengthBinding = new Binding(this, "MaxAccountNumberLength"),
                PlaceholderText = Strings.AccountAccountNumber,
                TabIndex = 3,
                TextBindingBinding = new Binding(this, "AccountNumberBinding")
            };
            FormInputField accountNumberConfirmInput = new FormInputField
            {
                IsPassword = true,
                IsPasswordRevealVisible = false,
                IsSensitive = true,
                KeyboardType = MBKeyboardType.NumberPad,
                MaxLengthBinding = new Binding(this, "MaxAccountNumberLength"),
                PlaceholderText = Strings.AccountAccountNumberConfirm,
                TabIndex = 4,
                TextBindingBinding = new Binding(this, "AccountNumberConfirmBinding")
            };
            // Each account-number field is masked unless it has focus itself. So typing into the
            // confirm field hides the first entry, and the reverse, and neither shows once focus
            // moves on. The user therefore can't copy the first value by sight into the confirm field.
            accountNumberInput.IsPasswordMaskedBinding = new Binding(accountNumberInput, "HasFocus", new InvertBooleanConverter());
            accountNumberConfirmInput.IsPasswordMaskedBinding = new Binding(accountNumberConfirmInput, "HasFocus", new InvertBooleanConverter());
            grid.Add(MBGridSizing.Auto, accountNumberInput);
            grid.Add(MBGridSizing.Auto, accountNumberConfirmInput);
            grid.Add(MBGridSizing.Fixed, 15);
            // This button's CommandBinding follows SecurityCommand directly instead of going
            // through ExecuteCommand, so it uses whatever command the property holds.
            grid.Add(MBGridSizing.Auto, MBGridAlignment.Center, new TextButton
            {
                CommandBinding = new Binding(this, "SecurityCommand"),
                Font = Fonts.FontSmall,
                Image = new MBImage("Images/lock"),
                ImageColor = Colors.SecurityButton,
                ImagePadding = new MBThickness(0, 0, 0, 8),
                ImagePressColor = Colors.SecurityButtonPress,
                Text = Strings.SecureAndEncrypted,
                TextColor = Colors.SecurityButton,
                TextPressColor = Colors.SecurityButtonPress
            });
            grid.Add(MBGridSizing.Fixed, 5);
            AddControl(grid);
            View.AddSection(grid.View);
        }

        /// <summary>
        /// Address section: a description label, then two address lines, city, a state picker and a
        /// ZIP code field.
        /// </summary>
        private void AddAccountAddress()
        {
            FormGrid grid = new FormGrid();
            grid.Add(MBGridSizing.Auto, new Label
            {
                Font = Fonts.FontNormal,
                Padding = new MBThickness(0, 15, 0, 15),
                TextAlignment = MBTextAlignment.Center,
                TextBinding = new Binding(this, "AddressDescription")
            });
            grid.Add(MBGridSizing.Fixed, 15);
            grid.Add(MBGridSizing.Auto, new FormInputField
            {
                MaxLengthBinding = new Binding(this, "MaxAddress1Length"),
                PlaceholderText = Strings.AddressAddress1,
                TabIndex = 5,
                TextBindingBinding = new Binding(this, "Address1Binding")
            });
            grid.Add(MBGridSizing.Auto, new FormInputField
            {
                MaxLengthBinding = new Binding(this, "MaxAddress2Length"),
                PlaceholderText = Strings.AddressAddress2,
                TabIndex = 6,
                TextBindingBinding = new Binding(this, "Address2Binding")
            });
            grid.Add(MBGridSizing.Auto, new FormInputField
            {
                MaxLengthBinding = new Binding(this, "MaxCityLength"),
                PlaceholderText = Strings.AddressCity,
                TabIndex = 7,
                TextBindingBinding = new Binding(this, "CityBinding")
            });
            // The state is chosen through a command rather than typed, so this button has no
            // TabIndex. It displays State converted to text by StringConverter.
            grid.Add(MBGridSizing.Auto, new FormButton
            {
                Command = new Command(OnChooseStateClicked),
                PlaceholderText = Strings.AddressState,
                TextBinding = new Binding(this, "State", new StringConverter())
            });
            // A dedicated ZIP code field type, limited by MaxZipCodeLength and tied through
            // ZipCodeBinding.
            grid.Add(MBGridSizing.Auto, new FormZipCodeInputField
            {
                MaxLengthBinding = new Binding(this, "MaxZipCodeLength"),
                PlaceholderText = Strings.AddressZipCode,
                TabIndex = 8,
                TextBindingBinding = new Binding(this, "ZipCodeBinding")
            });
            AddControl(grid);
            View.AddSection(grid.View);
        }

        /// <summary>
        /// The terms section uses a VerticalGrid instead of a FormGrid. It holds the TermsOfService
        /// label and a centred learn-more button that runs TermsOfServiceCommand.
        /// </summary>
        private void AddTermsOfService()
        {
            VerticalGrid grid = new VerticalGrid();
            grid.Add(MBGridSizing.Auto, new Label
            {
                Font = Fonts.FontSmall,
                Padding = new MBThickness(0, 15, 0, 15),
                TextAlignment = MBTextAlignment.Center,
                TextBinding = new Binding(this, "TermsOfService")
            });
            grid.Add(MBGridSizing.Fixed, 5);
            grid.Add(MBGridSizing.Auto, MBGridAlignment.Center, new TextButton
            {
                Command = new Command(OnTermsOfServiceClicked),
                Font = Fonts.FontSmallBold,
                Text = Strings.CommandLearnMore
            });
            AddControl(grid);
            View.AddSection(grid.View);
        }

        #endregion

        #region Event handlers

        /// <summary>
        /// Reads the command field at click time, so reassigning ChooseOwnerTypeCommand takes
        /// effect without rebuilding the button.
        /// </summary>
        void OnChooseOwnerTypeClicked()
        {
            ExecuteCommand(_chooseOwnerTypeCommand);
        }

        void OnChooseStateClicked()
        {
            ExecuteCommand(_chooseStateCommand);
        }

        void OnTermsOfServiceClicked()
        {
            ExecuteCommand(_termsOfServiceCommand);
        }

        /// <summary>
        /// Handlers for the view's own add and switch buttons, hooked in InitializeTheme. Their
        /// signatures match the view's event delegates.
        /// </summary>
        private void OnAddButtonClicked(object sender, EventArgs e)
        {
            ExecuteCommand(_addCommand);
        }

        private void OnSwitchButtonClicked(object sender, EventArgs e)
        {
            ExecuteCommand(_switchCommand);
        }

        #endregion

        #region Helpers

        /// <summary>
        /// A null command is skipped, so a click before the owner assigns a command does nothing.
        /// Every command runs with a null parameter.
        /// </summary>
        void ExecuteCommand(ICommand command)
        {
            if (command != null)
                command.Execute(null);
        }

        /// <summary>
        /// Called once from the constructor. The section calls must stay in this order because each
        /// appends its section below the previous one.
        /// </summary>
        void InitializeTheme()
        {
            AddAccountType();
            AddAccountDetails();
            AddAccountAddress();
            AddTermsOfService();
            // The add and switch buttons belong to the view and are not built here. Their clicks
            // arrive as view events and are routed to AddCommand and SwitchCommand.
            View.AddButtonClicked += OnAddButtonClicked;
            View.SwitchButtonClicked += OnSwitchButtonClicked;
        }

        #endregion
    }
}

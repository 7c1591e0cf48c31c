/*
 * Drives the screen for adding a bank or card account. The user picks a form, fills in account and
 * address fields, and submits through Client. Each setter stores its value, checks it against
 * Account rules with Validate, and raises change notifications. The OnPropertyChanged override
 * also re-raises CanSubmitBank and CanSubmitCard on every change, so the submit buttons follow the
 * form. Submitting runs as a chain of callbacks: a registration check, deferred action start, a
 * validator list, the Client add call, a payment option refresh, a settings update, then Close,
 * which picks where to go next. Navigation parameters (FirstRun, AccountType, BillID, ServiceID,
 * Subscription) choose the title, the starting form and the completion route.
 */
using System;
using System.Linq;
using System.Windows.Input;
using Dorladex.Data;
using Dorladex.Models;
using Dorladex.Resources;



namespace Dorladex.ViewModels.Accounts
{
	/// <summary>
	/// Uses the follow-up dialogs and Defer helpers of its base class for prompts, error display
	/// and timing around the asynchronous Client calls.
	/// </summary>
	public class AddAccountViewModel : FollowUpCapableViewModel
	{
    #region Fields

    /// <summary>
    /// Each command is built once in the constructor around one private method and exposed
    /// read-only through a matching property.
    /// </summary>
    private readonly ICommand commandAddBank = null;
    private readonly ICommand commandAddCard = null;
    private readonly ICommand commandChooseOwnerType = null;
    private readonly ICommand commandChooseState = null;
    private readonly ICommand commandHelp = null;
    private readonly ICommand commandSecurity = null;
    private readonly ICommand commandSkip = null;
    private readonly ICommand commandSwitch = null;
    private readonly ICommand commandSwitchBank = null;
    private readonly ICommand commandSwitchCard = null;
    private readonly ICommand commandTermsOfService = null;
    private readonly ICommand commandCancel = null;

    /// <summary>
    /// Tracks which form is shown. OnInitialized writes this field directly, and the Switch
    /// commands change it through SelectedForm.
    /// </summary>
    private AddAccountForms selectedForm = AddAccountForms.None;
    private AccountSubtype accountSubtype = AccountSubtype.None;
    /// <summary>
    /// Bank and card keep separate owner types, so a choice made on one form survives switching to
    /// the other.
    /// </summary>
    private AccountOwnerType accountBankOwnerType = AccountOwnerType.None;
    private AccountOwnerType accountCardOwnerType = AccountOwnerType.None;
    /// <summary>
    /// All text fields start as null, and the submit checks only test for null. A field the user
    /// clears to an empty string therefore counts as filled there.
    /// </summary>
    private string accountHoldersName = null;
    private string accountNumber = null;
    private string accountNumberConfirm = null;
    private string routingNumber = null;
    private string cardNumber = null;
    private string cardholdersName = null;
    private string expirationDate = null;
    private string securityCode = null;
    private string securityCodeConfirm = null;

    /// <summary>
    /// The address fields are shared by both forms and prefilled in OnInitialized.
    /// </summary>
    private string address1 = null;
    private string address2 = null;
    private string city = null;
    private State state = null;
    private string zipCode = null;

    #endregion

    #region Constructors

    public AddAccountViewModel()
    {
      commandAddBank = new Command(AddBank);
      commandAddCard = new Command(AddCard);
      commandCancel = new Command(Cancel);
      commandChooseOwnerType = new Command(ChooseOwnerType);
      commandChooseState = new Command(ChooseState);
      commandHelp = new Command(Help);
      commandSecurity = new Command(Security);
      commandSkip = new Command(Skip);
      commandSwitch = new Command(Switch);
      commandSwitchBank = new Command(SwitchBank);
      commandSwitchCard = new Command(SwitchCard);
      commandTermsOfService = new Command(TermsOfService);
    }

    #endregion

    #region Public Properties

        public ICommand CancelCommand { get { return commandCancel; } }
        public ICommand AddBankCommand { get { return commandAddBank; } }
    public ICommand AddCardCommand { get { return commandAddCard; } }
    public ICommand ChooseOwnerTypeCommand { get { return commandChooseOwnerType; } }
    public ICommand ChooseStateCommand { get { return commandChooseState; } }

    public ICommand HelpCommand { get { return commandHelp; } }

    public ICommand SecurityCommand { get { return commandSecurity; } }

    public ICommand SkipCommand { get { return commandSkip; } }

    public ICommand SwitchCommand { get { return commandSwitch; } }
    public ICommand SwitchBankCommand { get { return commandSwitchBank; } }
    public ICommand SwitchCardCommand { get { return commandSwitchCard; } }

    public ICommand TermsOfServiceCommand { get { return commandTermsOfService; } }

    public string Title
    {
      get
      {
        if (IsFirstRun) return Strings.YourAccountTitle;
        return Strings.AddAccountTitle;
      }
    }

    /// <summary>
    /// The setter is private and notifies only on a real change. Switch, SwitchBank and SwitchCard
    /// go through it so the view swaps forms, while OnInitialized bypasses it and raises a blanket
    /// notification instead.
    /// </summary>
    public AddAccountForms SelectedForm
    {
      get { return selectedForm; }
      private set
      {
        if (selectedForm != value)
        {
          selectedForm = value;
          OnPropertyChanged("SelectedForm");
        }
      }
    }

    /// <summary>
    /// Only checks that the parameter is present, not its value.
    /// </summary>
    public bool IsFirstRun { get { return HasParameter("FirstRun"); } }

    /// <summary>
    /// None and Choose share the chooser text, which differs on first run. Any other enum value
    /// yields null.
    /// </summary>
    public string Description
    {
      get
      {
        switch (selectedForm)
        {
          case AddAccountForms.None:
          case AddAccountForms.Choose:
            if (IsFirstRun) return Strings.AddAccountDescriptionFirstRun;
            return Strings.AddAccountDescription;
          case AddAccountForms.Bank: return Strings.AddBankAccountDescription;
          case AddAccountForms.Card: return Strings.AddCardAccountDescription;
          default: return null;
        }
      }
    }

    /// <summary>
    /// Business on either owner type selects the business text, even when the other form is shown.
    /// For example, bank owner Business with the card form visible still gives the business
    /// description.
    /// </summary>
    public string AddressDescription
    {
      get
      {
        if (AccountBankOwnerType == AccountOwnerType.Business
          || AccountCardOwnerType == AccountOwnerType.Business)
        {
          return Strings.AddressBusinessDescription;
        }
        return Strings.AddressDescription;
      }
    }

    /// <summary>
    /// Also raises AddressDescription, because that text is derived from this value.
    /// </summary>
    public AccountOwnerType AccountBankOwnerType
    {
      get { return accountBankOwnerType; }
      set
      {
        if (accountBankOwnerType != value)
        {
          accountBankOwnerType = value;
          OnPropertyChanged("AccountBankOwnerType");
          OnPropertyChanged("AddressDescription");
        }
      }
    }

    public AccountOwnerType AccountCardOwnerType
    {
      get { return accountCardOwnerType; }
      set
      {
        if (accountCardOwnerType != value)
        {
          accountCardOwnerType = value;
          OnPropertyChanged("AccountCardOwnerType");
          OnPropertyChanged("AddressDescription");
        }
      }
    }

    public AccountSubtype AccountSubtype
    {
      get { return accountSubtype; }
      set
      {
        if (accountSubtype != value)
        {
          accountSubtype = value;
          OnPropertyChanged("AccountSubtype");
        }
      }
    }

    /// <summary>
    /// Checks the form-specific choices first, then the shared address and state rules. Example:
    /// the Bank form with owner type Personal but subtype None returns false, while the Card form
    /// needs no subtype. Choose and None always return false.
    /// </summary>
    private bool CanSubmit
    {
      get
      {
        switch (selectedForm)
        {
          case AddAccountForms.Bank:
            if (accountBankOwnerType == AccountOwnerType.None) return false;
            if (accountSubtype == AccountSubtype.None) return false;
            break;
          case AddAccountForms.Card:
            if (accountCardOwnerType == AccountOwnerType.None) return false;
            break;
          default:
            return false;
        }
        return (address1 != null && city != null && state != null &&
          zipCode != null && !HasErrors && !IsBusy &&
          !IsOperationCompleted && !IsOperationPending);
      }
    }

    /// <summary>
    /// When the caller fixes the account type through the AccountType parameter, switching forms is
    /// not offered.
    /// </summary>
    public bool CanSwitch { get { return !HasParameter("AccountType"); } }

    public int MaxAccountHoldersNameLength { get { return Account.MaxAccountHoldersNameLength; } }
    public int MaxRoutingNumberLength { get { return Account.MaxRoutingNumberLength; } }
    public int MaxAccountNumberLength { get { return Account.MaxAccountNumberLength; } }

    /// <summary>
    /// A mismatch between the two account numbers is not tested here. ValidateAccountNumbers
    /// records it as an error, and HasErrors inside CanSubmit blocks submission.
    /// </summary>
    public bool CanSubmitBank
    {
      get
      {
        return (CanSubmit
          && accountHoldersName != null
          && accountNumber != null && accountNumberConfirm != null
          && routingNumber != null);
      }
    }

    public string AccountHoldersName
    {
      get { return accountHoldersName; }
      set
      {
        if (accountHoldersName != value)
        {
          accountHoldersName = value;
          Validate("AccountHoldersName", value, Account.IsAccountHoldersNameValid);
          OnPropertyChanged("AccountHoldersName");
        }
      }
    }

    public string RoutingNumber
    {
      get { return routingNumber; }
      set
      {
        if (routingNumber != value)
        {
          routingNumber = value;
          Validate("RoutingNumber", value, Account.IsRoutingNumberValid);
          OnPropertyChanged("RoutingNumber");
        }
      }
    }

    public string AccountNumber
    {
      get { return accountNumber; }
      set
      {
        if (accountNumber != value)
        {
          accountNumber = value;
          Validate("AccountNumber", value, Account.IsAccountNumberValid);
          // The pair is rechecked whenever either side changes. TermsOfServiceBank is raised
          // because it shows the last four digits.
          ValidateAccountNumbers();
          OnPropertyChanged("AccountNumber");
          OnPropertyChanged("TermsOfServiceBank");
        }
      }
    }

    public string AccountNumberConfirm
    {
      get { return accountNumberConfirm; }
      set
      {
        if (accountNumberConfirm != value)
        {
          accountNumberConfirm = value;
          Validate("AccountNumberConfirm", value, Account.IsAccountNumberValid);
          ValidateAccountNumbers();
          OnPropertyChanged("AccountNumberConfirm");
        }
      }
    }

    /// <summary>
    /// The last four characters are shown only when the number passes IsAccountNumberValid, e.g. a
    /// valid number ending 6789 fills EndingIn with "6789". Otherwise the text is empty. The short
    /// terms text is used when registration is required or terms were already accepted, and the
    /// long one otherwise.
    /// </summary>
    public string TermsOfServiceBank
    {
      get
      {
        string message = null;
        var accountNumberText = string.Empty;
        if (Account.IsAccountNumberValid(accountNumber, out message))
          accountNumberText = string.Format(Strings.EndingIn, accountNumber.Substring(accountNumber.Length - 4));
        var settings = Client.Settings;
        if (settings.AddAccountRegistrationRequired || settings.TermsAccepted.HasValue)
        {
          return string.Format(Strings.AddBankAccountTermsOfSevice, accountNumberText);
        }
        return string.Format(Strings.AddBankAccountTermsOfSeviceLong, accountNumberText);
      }
    }

    public int MaxCardNumberLength { get { return Account.MaxCardNumberLength; } }
    public int MaxCardholdersNameLength { get { return Account.MaxCardholdersNameLength; } }
    /// <summary>
    /// The limit depends on the current card number, so the CardNumber setter raises this property.
    /// </summary>
    public int MaxSecurityCodeLength { get { return Account.GetSecurityCodeMaxLength(cardNumber); } }

    /// <summary>
    /// The expiration date must be non-empty here, while the other card fields are only checked for
    /// null.
    /// </summary>
    public bool CanSubmitCard
    {
      get
      {
        return (CanSubmit
          && cardholdersName != null
          && cardNumber != null
          && securityCode != null
          && securityCodeConfirm != null
          && !string.IsNullOrEmpty(expirationDate));
      }
    }

    public string CardNumber
    {
      get { return cardNumber; }
      set
      {
        if (cardNumber != value)
        {
          cardNumber = value;
          Validate("CardNumber", value, Account.IsCardNumberValid);
          string message;
          // A new card number can change the security code rules, so the code is revalidated
          // against the card. This happens only when the card is valid and the code passes its
          // card-independent check.
          if (Account.IsCardNumberValid(value, out message) && Account.IsSecurityCodeValid(securityCode, out message))
          {
            Validate("SecurityCode", securityCode, IsSecurityCodeValid);
          }
          OnPropertyChanged("CardNumber");
          OnPropertyChanged("MaxSecurityCodeLength");
          OnPropertyChanged("TermsOfServiceCard");
        }
      }
    }

    public string CardholdersName
    {
      get { return cardholdersName; }
      set
      {
        if (cardholdersName != value)
        {
          cardholdersName = value;
          Validate("CardholdersName", value, Account.IsCardholdersNameValid);
          OnPropertyChanged("CardholdersName");
        }
      }
    }

    public string ExpirationDate
    {
      get { return expirationDate; }
      set
      {
        if (expirationDate != value)
        {
          expirationDate = value;
          // The type is qualified with Models because this property's own name, ExpirationDate,
          // hides it.
          Validate("ExpirationDate", value, Models.ExpirationDate.IsExpirationDateValid);
          OnPropertyChanged("ExpirationDate");
        }
      }
    }

    public string SecurityCode
    {
      get { return securityCode; }
      set
      {
        if (securityCode != value)
        {
          securityCode = value;
          // Uses the private wrapper, which checks the code against the current CardNumber.
          Validate("SecurityCode", value, IsSecurityCodeValid);
          ValidateSecurityCodes();
          OnPropertyChanged("SecurityCode");
        }
      }
    }

    public string SecurityCodeConfirm
    {
      get { return securityCodeConfirm; }
      set
      {
        if (securityCodeConfirm != value)
        {
          securityCodeConfirm = value;
          Validate("SecurityCodeConfirm", value, IsSecurityCodeValid);
          ValidateSecurityCodes();
          OnPropertyChanged("SecurityCodeConfirm");
        }
      }
    }

    /// <summary>
    /// Mirrors TermsOfServiceBank, using the card number's last four characters and the card terms
    /// texts.
    /// </summary>
    public string TermsOfServiceCard
    {
      get
      {
        string message = null;
        var cardNumberText = string.Empty;
        if (Account.IsCardNumberValid(cardNumber, out message))
          cardNumberText = string.Format(Strings.EndingIn, cardNumber.Substring(cardNumber.Length - 4));
        var settings = Client.Settings;
        if (settings.AddAccountRegistrationRequired || settings.TermsAccepted.HasValue)
        {
          return string.Format(Strings.AddCardAccountTermsOfSevice, cardNumberText);
        }
        return string.Format(Strings.AddCardAccountTermsOfSeviceLong, cardNumberText);
      }
    }

    public int MaxAddress1Length { get { return Account.MaxAddress1Length; } }
    public int MaxAddress2Length { get { return Account.MaxAddress2Length; } }
    public int MaxCityLength { get { return Account.MaxCityLength; } }
    public int MaxZipCodeLength { get { return Account.MaxZipCodeLength; } }

    public string Address1
    {
      get { return address1; }
      set
      {
        if (address1 != value)
        {
          address1 = value;
          Validate("Address1", value, Account.IsAddress1Valid);
          OnPropertyChanged("Address1");
        }
      }
    }

    public string Address2
    {
      get { return address2; }
      set
      {
        if (address2 != value)
        {
          address2 = value;
          Validate("Address2", value, Account.IsAddress2Valid);
          OnPropertyChanged("Address2");
        }
      }
    }

    public string City
    {
      get { return city; }
      set
      {
        if (city != value)
        {
          city = value;
          Validate("City", value, Account.IsCityValid);
          OnPropertyChanged("City");
        }
      }
    }

    /// <summary>
    /// State is not passed through Validate. CanSubmit only requires it to be non-null, and it is
    /// set by the ChooseState picker or by initialization.
    /// </summary>
    public State State
    {
      get { return state; }
      set
      {
        if (state != value)
        {
          state = value;
          OnPropertyChanged("State");
        }
      }
    }

    public string ZipCode
    {
      get { return zipCode; }
      set
      {
        if (zipCode != value)
        {
          zipCode = value;
          Validate("ZipCode", value, Account.IsZipCodeValid);
          OnPropertyChanged("ZipCode");
        }
      }
    }

    /// <summary>
    /// Both ids come from navigation parameters. AddAccountCompleted needs both to be non-empty to
    /// refresh payment options, while GetBiller needs only the biller id.
    /// </summary>
    private string BillId { get { return GetParameter("BillID"); } }
    private string BillerId { get { return GetParameter("ServiceID"); } }

    #endregion

    #region ViewModel Implementation

    /// <summary>
    /// The address prefill is wrapped in Defer, while the form selection below runs directly.
    /// </summary>
    protected override void OnInitialized()
    {
      Defer(() =>
      {
        var settings = Client.Settings;
        var profile = settings.Profile;
        // Prefill order: the profile address if it is specified; else the first account that is
        // not cancelled; else only city, state and zip from settings.
        if (profile.IsSpecified())
        {
          Address1 = profile.Address1;
          Address2 = profile.Address2;
          City = profile.City;
          State = State.FromAbbreviation(profile.State);
          ZipCode = profile.ZipCode;
        }
        else
        {
          // The load error is not inspected; Client.Accounts is read either way.
          Client.LoadAccounts(error =>
            {
              var account = Client.Accounts.FirstOrDefault(a => (a.Status != AccountStatus.Cancelled));
              if (account != null)
              {
                Address1 = account.Address1;
                Address2 = account.Address2;
                City = account.City;
                State = State.FromAbbreviation(account.State);
                ZipCode = account.ZipCode;
              }
              else
              {
                City = settings.City;
                // A null state abbreviation leaves State null instead of calling FromAbbreviation.
                State = (settings.State != null) ? State.FromAbbreviation(settings.State) : null;
                ZipCode = settings.ZipCode;
              }

              // An empty property name tells bindings that every property may have changed,
              // refreshing all derived texts at once.
              OnPropertyChanged(string.Empty);
            });
        }
      });

      if (HasParameter("AccountType"))
      {
        // The integer parameter is cast to AccountType. An unlisted value leaves selectedForm at
        // None, which shows the chooser description and makes CanSubmit false.
        switch ((AccountType)GetParameterAsInt32("AccountType"))
        {
          case AccountType.Bank: selectedForm = AddAccountForms.Bank; break;
          case AccountType.Card: selectedForm = AddAccountForms.Card; break;
          case AccountType.None: selectedForm = AddAccountForms.Choose; break;
          default: break;
        }
      }
      else
      {
        selectedForm = AddAccountForms.Choose;
      }
      // Needed because selectedForm was written directly above, with no notification of its own.
      OnPropertyChanged(string.Empty);
    }

    /// <summary>
    /// When a biller id resolves to a biller, the cancel callback is invoked as the view goes away.
    /// </summary>
    protected override void OnWillBeDisposed()
    {
      if (GetBiller() != null)
      {
        InvokeCancelCallback();
      }
    }

    /// <summary>
    /// Every notification, including each one raised by a setter, also raises both submit flags.
    /// The base method is called directly so this override does not recurse.
    /// </summary>
    protected override void OnPropertyChanged(string propertyName)
    {
      base.OnPropertyChanged(propertyName);
      base.OnPropertyChanged("CanSubmitBank");
      base.OnPropertyChanged("CanSubmitCard");
    }

    #endregion

    #region Private Methods

    /// <summary>
    /// The bank picker returns an owner type and a subtype together. Any form other than Bank goes
    /// to the card picker.
    /// </summary>
    private void ChooseOwnerType()
    {
      if (selectedForm == AddAccountForms.Bank)
      {
        Navigator.ChooseBankAccountOwnerType(accountBankOwnerType, accountSubtype, null, null,
          (ownerType, subtype) =>
          {
            AccountBankOwnerType = ownerType;
            AccountSubtype = subtype;
          });
      }
      else
      {
        Navigator.ChooseCardAccountOwnerType(accountBankOwnerType,
          ownerType => { AccountCardOwnerType = ownerType; });
      }
    }

    private void ChooseState()
    {
      // The lambda parameter shadows the field name. The result goes through the State property so
      // bindings are notified.
      Navigator.ChooseState(state, state => { State = state; });
    }

    /// <summary>
    /// The topic id depends on the form. An unmatched form leaves the id null.
    /// </summary>
    private void Help()
    {
      string helpTopicId = null;
      switch (selectedForm)
      {
        case AddAccountForms.None:
        case AddAccountForms.Choose: helpTopicId = "6257ca8f8c8d43b08016447bfaf9a510"; break;
        case AddAccountForms.Bank: helpTopicId = "df51fdd49dcf43dd9eb47a1a98fef485"; break;
        case AddAccountForms.Card: helpTopicId = "832bca14cf7f4e7f8f4bf5f585e7577d"; break;
      }

      Navigator.ViewHelpTopic(new HelpTopic { Id = helpTopicId });
    }

    private void Security()
    {
      Navigator.ViewSecurity();
    }

    private void TermsOfService()
    {
      Navigator.ViewHelpTopic(new HelpTopic { Id = "2c6c21d01722469fa7d50b6e3356cc5d" });
    }

    /// <summary>
    /// Only toggles between Bank and Card; from None or Choose it does nothing.
    /// </summary>
    private void Switch()
    {
      switch (selectedForm)
      {
        case AddAccountForms.Bank: SelectedForm = AddAccountForms.Card; break;
        case AddAccountForms.Card: SelectedForm = AddAccountForms.Bank; break;
      }
    }

    private void SwitchBank()
    {
      SelectedForm = AddAccountForms.Bank;
    }

    private void SwitchCard()
    {
      SelectedForm = AddAccountForms.Card;
    }

    /// <summary>
    /// Completes first run without reporting whether an account was added.
    /// </summary>
    private void Skip()
    {
      CompleteFirstRun();
    }

    /// <summary>
    /// A pending operation makes the command do nothing. Otherwise the shared validation chain runs
    /// and ends in AddBankSubmit.
    /// </summary>
    private void AddBank()
    {
      if (IsOperationPending) return;
      AddAccountValidateConditions(Strings.AddBankAccountPendingDescription,
        Strings.AddBankAccountRegistrationDescription, AccountType.Bank, AddBankSubmit);
    }

    /// <summary>
    /// state.Abbreviation is read here; CanSubmit requires a chosen state. The result can be an
    /// error, which is shown, a suspicious holder name, which starts the rename prompt, or success.
    /// </summary>
    private void AddBankSubmit()
    {
      Client.AddBankAccount(accountBankOwnerType, accountSubtype, accountHoldersName,
        routingNumber, accountNumber, address1, address2, city, state.Abbreviation, zipCode,
        (account, error) =>
        {
          // The screen may be disposed before the call returns, so the result is dropped in that
          // case.
          if (IsDisposed) return;

          if (error != null)
          {
            DeferActionError(error);
            return;
          }

          if (account.AccountHoldersNameSuspicious)
          {
            AddBankUpdateAccountName(account);
            return;
          }

          AddAccountCompleted(account, Strings.AddBankAccountCompletedDescription);
        });
    }

    /// <summary>
    /// Strips X characters from the masked number before display, e.g. "XXXX6789" becomes "6789".
    /// Then it asks for a new holder name, sends it, and repeats while the account still has a
    /// suspicious name.
    /// </summary>
    private void AddBankUpdateAccountName(Account account)
    {
      var partialAccountNumber = account.AccountNumber.Replace("X", "");
      var message = string.Format(Strings.UpdateBankAccountAccountHoldersNameDescription,
        account.DisplayName, partialAccountNumber);
      ShowTextInputFollowUp(Strings.UpdateBankAccountAccountHoldersNameTitle, message,
        Strings.AccountAccountHoldersNameShort, Strings.CommandSave, null, maxLength: Account.MaxAccountHoldersNameLength,
        validator: Account.IsAccountHoldersNameValid,
        callback: accountHoldersName =>
        {
          // The start time is taken before the request, so the follow-up waits for at least two
          // seconds measured from the request.
          var start = DateTime.UtcNow;
          Client.UpdateBankAccountHoldersName(account, accountHoldersName, error =>
            {
              if (IsDisposed) return;

              DeferAtLeast(TimeSpan.FromSeconds(2), start, () =>
                {
                  // Rechecks the same account object after the update. If it is still flagged, the
                  // prompt opens again.
                  if (account.AccountHoldersNameSuspicious)
                  {
                    AddBankUpdateAccountName(account);
                    return;
                  }
                  AddAccountCompleted(account, Strings.AddBankAccountCompletedDescription);
                });
            });
        });
    }

    private void AddCard()
    {
      if (IsOperationPending) return;
      AddAccountValidateConditions(Strings.AddCardAccountPendingDescription,
        Strings.AddCardAccountRegistrationDescription, AccountType.Card, AddCardSubmit);
    }

    /// <summary>
    /// The expiration text is parsed into a date for the request. Card accounts have no
    /// suspicious-name step.
    /// </summary>
    private void AddCardSubmit()
    {
      var securityCodeDate = Models.ExpirationDate.Parse(expirationDate);

      Client.AddCardAccount(accountCardOwnerType, cardNumber, cardholdersName, securityCodeDate.GetDateTime(),
        securityCode, address1, address2, city, state.Abbreviation, zipCode,
        (account, error) =>
        {
          if (IsDisposed) return;

          if (error != null)
          {
            DeferActionError(error);
            return;
          }

          AddAccountCompleted(account, Strings.AddCardAccountCompletedDescription);
        });
    }

    /// <summary>
    /// Order: registration check, then DeferActionStart with the pending description, then the
    /// validators in the order added, then the submit callback. The terms check applies to both
    /// types; the business and joint-name prompts apply to banks only.
    /// </summary>
    private void AddAccountValidateConditions(string description, string descriptionRegistration,
      AccountType type, Action callback)
    {
      AddAccountValidateRegistered(descriptionRegistration, () =>
          {
            DeferActionStart(description, () =>
              {
                var validator = GetValidator();
                validator.Add(AddAccountValidateTerms);
                if (type == AccountType.Bank)
                {
                  validator.Add(AddAccountValidateBusinessName);
                  validator.Add(AddAccountValidateJointName);
                }
                validator.Validate(callback);
              });
          });
    }

    /// <summary>
    /// If registration is required and the user is not registered, sign-up opens and success
    /// continues the chain. On the other path only first run gets a confirmation, and otherwise the
    /// chain stops.
    /// </summary>
    private void AddAccountValidateRegistered(string descriptionRegistration, Action callback)
    {
      var settings = Client.Settings;
      if (settings.AddAccountRegistrationRequired && (!settings.IsRegistered))
      {
        Navigator.SignUp(descriptionRegistration, IsFirstRun, () => { callback(); },
          () =>
          {
            // Add account registration is optional on first-run.
            if (!IsFirstRun) return;
            AddAccountValidateRegisteredConfirm(descriptionRegistration, callback);
          });
      }
      else
      {
        callback();
      }
    }

    /// <summary>
    /// Sets IsOperationPending while the prompt is open, so the Add commands return early. Register
    /// runs the registration check again; the other choice records the skip and completes first
    /// run.
    /// </summary>
    private void AddAccountValidateRegisteredConfirm(string descriptionRegistration, Action callback)
    {
      IsOperationPending = true;
      ShowConfirmationFollowUp(Strings.HeadsUp, Strings.AddAccountSkipDescription,
        Strings.CommandRegister, Strings.CommandGotIt,
        () =>
        {
          IsOperationPending = false;
          AddAccountValidateRegistered(descriptionRegistration, callback);
        },
        () =>
        {
          IsOperationPending = false;
          Analytics.OnSignUpSkipped();
          Skip();
        });
    }

    /// <summary>
    /// Accepts terms when no acceptance is recorded. A failure shows the error and then reports
    /// false to the validator; success, or terms already accepted, reports true.
    /// </summary>
    private void AddAccountValidateTerms(Action<bool> callback)
    {
      if (!Client.Settings.TermsAccepted.HasValue)
      {
        Client.AcceptTerms(error =>
          {
            if (!IsDisposed)
            {
              if (error != null)
              {
                DeferActionError(error, () => callback(false));
                return;
              }

              callback(true);
            }
          });
      }
      else
      {
        callback(true);
      }
    }

    /// <summary>
    /// A Corporate or Personal owner whose holder name looks like a business gets a prompt. Yes
    /// switches the owner to Business, and both answers continue with true.
    /// </summary>
    private void AddAccountValidateBusinessName(Action<bool> callback)
    {
      if (accountBankOwnerType == AccountOwnerType.Corporate || accountBankOwnerType == AccountOwnerType.Personal)
      {
        if (Account.IsAccountHoldersNameBusiness(accountHoldersName))
        {
          ShowConfirmationFollowUp(Strings.AddAccountVerifyBusinessTitle, Strings.AddAccountVerifyBusinessDescription,
            Strings.CommandYes, Strings.CommandNo,
            () =>
            {
              AccountBankOwnerType = AccountOwnerType.Business;
              callback(true);
            },
            () => callback(true));
          return;
        }
      }
      callback(true);
    }

    /// <summary>
    /// Runs after the business check. A Personal owner switched to Business there no longer
    /// matches, so no joint prompt follows. Yes here switches the owner to Corporate.
    /// </summary>
    private void AddAccountValidateJointName(Action<bool> callback)
    {
      if (accountBankOwnerType == AccountOwnerType.Personal
        && Account.IsAccountHoldersNameJoint(accountHoldersName))
      {
        ShowConfirmationFollowUp(Strings.AddAccountVerifyJointTitle, Strings.AddAccountVerifyJointDescription,
          Strings.CommandYes, Strings.CommandNo,
          () =>
          {
            AccountBankOwnerType = AccountOwnerType.Corporate;
            callback(true);
          },
          () => callback(true));
        return;
      }
      callback(true);
    }


    private void AddAccountCancel()
    {
      IsOperationPending = false;
    }

    /// <summary>
    /// Payment options are refreshed only when both the bill and biller ids are present. A refresh
    /// error is only logged, and completion continues.
    /// </summary>
    private void AddAccountCompleted(Account account, string message)
    {
      Analytics.OnAddAccountCompleted(account);

      var billId = BillId;
      var billerId = BillerId;
      if (!string.IsNullOrEmpty(billId) && !string.IsNullOrEmpty(billerId))
      {
        Client.RefreshPaymentOptions(billerId, billId, error =>
          {
            if (IsDisposed) return;

            if (error != null)
              LogWarning("Error refreshing Payment Options: {0}", error.Message);
            RefreshPaymentOptionsCompleted(account, message);
          });
        return;
      }

      RefreshPaymentOptionsCompleted(account, message);
    }

    /// <summary>
    /// After DeferActionEnd, the first successful add also saves settings, with the single true
    /// argument in the long positional list, and closes only once that save calls back. Later adds
    /// close immediately.
    /// </summary>
    private void RefreshPaymentOptionsCompleted(Account account, string message)
    {
      DeferActionEnd(message, () =>
        {
          var settings = Client.Settings;
          if (!settings.AddAccountViewed)
          {
            Client.UpdateSettings(null, null, null, null, null, null,
              null, null, null, null, null, null, null,
              null, null, null, null, true, null, null, null, null,
              null, null, null, null, null, null, null, null, null,
              null, null, null, null, null, null, null, null, null,
              null, null, null, null, null, null, null, null, null, null,
              null, null, null, null, null, null, null, null, null, e => Close(account));
            return;
          }

          Close(account);
        });
    }

    private void Cancel()
    {
      InvokeCancelCallback();
      Navigator.Back();
    }

    /// <summary>
    /// Completion routes in priority order: first run, then a biller toast, then a subscription
    /// toast, then the sync choice for new accounts, then a plain toast.
    /// </summary>
    private void Close(Account account)
    {
      // Handling completion of first run.
      if (IsFirstRun)
      {
        CompleteFirstRun(true);
        return;
      }

      var biller = GetBiller();
      if (biller != null)
      {
        var title = Strings.AddAccountCompletedTitle;
        string message;
        // The message depends on whether the biller supports the payment type derived from the
        // account's subtype and funding type.
        if (biller.SupportedPaymentTypes.Contains(account.Subtype.ToPaymentType(account.FundingType)))
          message = string.Format(Strings.AddAccountCompletedServiceFormat, biller.DisplayName);
        else
          message = string.Format(Strings.AddAccountCompletedServiceUnsupportedFormat, biller.DisplayName);
        Notifications.ShowNotificationToast(title, message, () =>
          {
            InvokeCallback(account);
            Navigator.Back();
          });
        return;
      }

      if (IsFromSubscription)
      {
        var message = string.Format(Strings.AddAccountCompletedServiceFormat,
          Strings.SubscriptionTitle.ToLower());
        Notifications.ShowNotificationToast(Strings.AddAccountCompletedTitle, message, () =>
        {
          InvokeCallback(account);
          Navigator.Back();
        });
        return;
      }

      // A new account goes to the sync choice screen instead of a toast.
      if (account.SyncStatus == SyncStatus.NewAccount)
      {
        Navigator.AddAccountSyncChoice(account, true);
        return;
      }

      Notifications.ShowNotificationToast(Strings.AddAccountCompletedTitle, Strings.AddAccountCompletedDescription,
        () => Navigator.Back());
    }

    // Complete the first run.
    private void CompleteFirstRun(bool? accountAdded = null)
    {
      // accountAdded is null from Skip and true from Close. IsBusy makes CanSubmit false while
      // settings save, and the entry point opens whether or not the save failed, unless the view
      // was disposed.
      IsBusy = true;

      Client.UpdateSettings(firstRunViewed: true, firstRunProgress: FirstRunProgress.Completed, firstRunAddAccountViewed: accountAdded,
        callback: (error) =>
          {
            IsBusy = false;

            if (IsDisposed) return;

            Navigator.EntryPoint();
          });
    }

    /// <summary>
    /// Returns null when there is no biller id parameter.
    /// </summary>
    private Biller GetBiller()
    {
      var billerId = BillerId;
      if (!string.IsNullOrEmpty(billerId)) return Client.Billers.GetById(billerId);
      return null;
    }

    private bool IsFromSubscription { get { return HasParameter("Subscription"); } }

    /// <summary>
    /// Adapts the card-aware security code check to the (value, out message) shape that Validate
    /// takes.
    /// </summary>
    private bool IsSecurityCodeValid(string value, out string message)
    {
      return Account.IsSecurityCodeValid(value, CardNumber, out message);
    }

    /// <summary>
    /// If the confirmation fails its own check, that error from Validate is left in place.
    /// Otherwise the confirmation's errors are cleared and a mismatch is added. Example:
    /// "123456789" against "123456780" puts AccountNumberMismatch on the confirmation field only.
    /// </summary>
    private void ValidateAccountNumbers()
    {
      if (!Account.IsAccountNumberValid(accountNumberConfirm, out string message)) return;
      ClearErrors(nameof(AccountNumberConfirm));
      if (!string.IsNullOrEmpty(accountNumber)
        && !string.IsNullOrEmpty(accountNumberConfirm)
        && !string.Equals(accountNumber, accountNumberConfirm))
      {
        AddError(nameof(AccountNumberConfirm), Strings.AccountNumberMismatch);
      }
    }

    /// <summary>
    /// Same steps as ValidateAccountNumbers, using the card-independent security code check and
    /// placing the mismatch error on SecurityCodeConfirm.
    /// </summary>
    private void ValidateSecurityCodes()
    {
      if (!Account.IsSecurityCodeValid(securityCodeConfirm, out var message)) return;
      ClearErrors(nameof(SecurityCodeConfirm));
      if (!string.IsNullOrEmpty(securityCode)
        && !string.IsNullOrEmpty(securityCodeConfirm)
        && !string.Equals(securityCode, securityCodeConfirm))
      {
        AddError(nameof(SecurityCodeConfirm), Strings.SecurityCodeMismatch);
      }
    }

    #endregion
  }
}

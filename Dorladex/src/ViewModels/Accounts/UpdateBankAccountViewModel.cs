/*
 * Lets the user update a bank account's holder name, routing and account numbers and owner type,
 * and for an account whose status is Partial also its subtype and address, or link it to another
 * account instead. OnInitialized loads all accounts and then the target account, seeding the
 * editable fields and, for partial accounts, an address and a filtered list of linkable accounts.
 * Submitting runs a chain: registration check, a deferred pending action, business- and joint-name
 * confirmations, the client update, an optional holder-name correction loop, then a settings
 * update and completion message. In the pay-bill flow, closing or disposal reports the resulting
 * account or a cancel through the follow-up callbacks.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;

using Dorladex.Analytics;
using Dorladex.Collections;
using Dorladex.Data;
using Dorladex.Models;
using Dorladex.ViewModels;

namespace Dorladex.ViewModels.Accounts
{
    public class UpdateBankAccountViewModel : FollowUpCapableViewModel
    {
        private readonly ICommand updateCommand;
        private readonly ICommand selectAccountCommand;
        private readonly ICommand helpLinkCommand;

        private readonly ICommand chooseStateCommand;
        private readonly ICommand chooseOwnerTypeCommand;
        private readonly ICommand securityCommand;
        private readonly ICommand cancelCommand;

        private Account account;
        private string accountHoldersName;
        private string accountNumber;
        private string accountNumberConfirm;
        private string routingNumber;
        private string address1;
        private string address2;
        private string city;
        private State state;
        private string zipCode;
        /// <summary>
        /// Starts as Unknown for checking-or-savings accounts, so the user must choose one before
        /// CanSubmit allows a partial update.
        /// </summary>
        private AccountSubtype subtype;
        private AccountOwnerType ownerType;
        /// <summary>
        /// Built only for partial accounts; it holds view models for the device's accounts that can
        /// link to this one and is disposed in OnDisposed.
        /// </summary>
        private FilteredProjectedObservableCollection<Account, AddAccountSyncChoiceAccountViewModel> accounts;

        /// <summary>
        /// Shared by ChooseOwnerType and ChooseState so only one picker opens at a time; each
        /// picker's completion and cancel callbacks clear it.
        /// </summary>
        private bool isPickerVisible;
        /// <summary>
        /// Set in Populate when the loaded account is partial, so OnUpdateCompleted records the
        /// add-account analytics event only for those accounts.
        /// </summary>
        private bool partialUpdate;

        public UpdateBankAccountViewModel()
        {
            cancelCommand = new Command(Cancel);
            chooseStateCommand = new Command(ChooseState);
            chooseOwnerTypeCommand = new Command(ChooseOwnerType);
            helpLinkCommand = new Command(HelpLink);
            securityCommand = new Command(Security);
            selectAccountCommand = new Command<AddAccountSyncChoiceAccountViewModel>(SelectAccount);
            updateCommand = new Command(UpdateAccount);
        }

        public ICommand CancelCommand { get { return cancelCommand; } }
        public ICommand HelpLinkCommand { get { return helpLinkCommand; } }
        public ICommand UpdateCommand { get { return updateCommand; } }
        public ICommand SelectAccountCommand { get { return selectAccountCommand; } }
        public ICommand ChooseStateCommand { get { return chooseStateCommand; } }
        public ICommand ChooseOwnerTypeCommand { get { return chooseOwnerTypeCommand; } }
        /// <summary>
        /// Visible when no owner type is known yet, or when the account is checking-or-savings and
        /// a subtype also has to be picked.
        /// </summary>
        public bool IsChooseOwnerTypeCommandVisible { get { return ownerType == AccountOwnerType.Unknown || (account != null && account.Subtype == AccountSubtype.CheckingOrSavings); } }
        public ICommand SecurityCommand { get { return securityCommand; } }

        public int MaxAccountHoldersNameLength { get { return Account.MaxAccountHoldersNameLength; } }
        public int MaxRoutingNumberLength { get { return Account.MaxRoutingNumberLength; } }
        public int MaxAccountNumberLength { get { return Account.MaxAccountNumberLength; } }
        public int MaxAddress1Length { get { return Account.MaxAddress1Length; } }
        public int MaxAddress2Length { get { return Account.MaxAddress2Length; } }
        public int MaxCityLength { get { return Account.MaxCityLength; } }
        public int MaxZipCodeLength { get { return Account.MaxZipCodeLength; } }

        public string Description
        {
            get
            {
                if (account != null)
                {
                    // The name gains the balance name and nickname in parentheses. For example,
                    // Name Checking, BalanceName Primary and BalanceNickname Bills give Checking
                    // (Primary - Bills); without a BalanceName the nickname is ignored. The
                    // linkable wording is used only for partial accounts with at least one
                    // linkable account, and the pay-bill flow picks its own variant of each.
                    var name = account.Name;
                    if (!string.IsNullOrEmpty(account.BalanceName))
                    {
                        name += " (";
                        name += account.BalanceName;
                        if (!string.IsNullOrEmpty(account.BalanceNickname))
                        {
                            name += " - ";
                            name += account.BalanceNickname;
                        }
                        name += ")";
                    }
                    if ((account.Status == AccountStatus.Partial) && HasLinkableAccounts)
                    {
                        return IsPayBillFlow
                            ? string.Format(Resources.Strings.UpdateBankAccountLinkablePayBillDescription, name)
                            : string.Format(Resources.Strings.UpdateBankAccountLinkableDescription, name);
                    }
                    return IsPayBillFlow
                        ? string.Format(Resources.Strings.UpdateBankAccountPayBillDescription, name)
                        : string.Format(Resources.Strings.UpdateBankAccountDescription, name);
                }
                // Null until the account loads; the all-properties notification after loading
                // refreshes it.
                return null;
            }
        }

        public string AccountHoldersName
        {
            get { return (accountHoldersName); }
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
            get { return (routingNumber); }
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
            get { return (accountNumber); }
            set
            {
                if (accountNumber != value)
                {
                    accountNumber = value;
                    Validate("AccountNumber", value, Account.IsAccountNumberValid);
                    // After the field's own check, the two numbers are compared, so a mismatch
                    // error lands on AccountNumberConfirm whichever of the two fields changed.
                    ValidateAccountNumbers();
                    OnPropertyChanged("AccountNumber");
                    // TermsOfService embeds the ending of this number, so it is raised on every
                    // change.
                    OnPropertyChanged("TermsOfService");
                }
            }
        }

        public string AccountNumberConfirm
        {
            get { return (accountNumberConfirm); }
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

        public string Address1
        {
            get { return (address1); }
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
            get { return (address2); }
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
            get { return (city); }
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

        public State State
        {
            get { return (state); }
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
            get { return (zipCode); }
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

        public AccountSubtype Subtype
        {
            get { return subtype; }
            set
            {
                if (subtype != value)
                {
                    subtype = value;
                    OnPropertyChanged("Subtype");
                }
            }
        }

        public AccountOwnerType OwnerType
        {
            get { return (ownerType); }
            set
            {
                if (ownerType != value)
                {
                    ownerType = value;
                    OnPropertyChanged("OwnerType");
                }
            }
        }

        public bool CanSubmit
        {
            get
            {
                // Checks go from general state to specific fields: loaded and idle first, then the
                // owner type and, for partial checking-or-savings accounts, a chosen subtype, then
                // the four bank fields. Address fields are required only for partial accounts, the
                // only case that sends them. These checks reject empty strings as well as null.
                if (account == null || IsBusy || HasErrors || IsDisposed)
                {
                    return false;
                }

                if (ownerType == AccountOwnerType.Unknown
                    || (IsPartial && IsCheckingOrSavings && subtype == AccountSubtype.Unknown))
                {
                    return false;
                }

                if (string.IsNullOrEmpty(accountHoldersName)
                    || string.IsNullOrEmpty(accountNumber) || string.IsNullOrEmpty(accountNumberConfirm)
                    || string.IsNullOrEmpty(routingNumber))
                {
                    return false;
                }

                if (IsPartial)
                {
                    if (string.IsNullOrEmpty(address1) || string.IsNullOrEmpty(city)
                        || string.IsNullOrEmpty(zipCode) || state == null)
                    {
                        return false;
                    }
                }

                return true;
            }
        }

        public bool IsPartial { get { return account != null && account.Status == AccountStatus.Partial; } }
        public bool IsCheckingOrSavings { get { return account != null && account.Subtype == AccountSubtype.CheckingOrSavings; } }
        /// <summary>
        /// Requires the detailed form of the account, not just a loaded one.
        /// </summary>
        public bool IsReady { get { return account != null && account.Detailed; } }
        public bool HasLinkableAccounts { get { return accounts != null && accounts.Count > 0; } }
        public ObservableCollection<AddAccountSyncChoiceAccountViewModel> Accounts { get { return (accounts); } }
        public string TitleAccounts
        {
            get
            {
                if (accounts != null)
                {
                    // Exactly one linkable account uses the singular title; zero or several use
                    // the plural one.
                    return accounts.Count == 1 ? Resources.Strings.UpdateBankCardAccountExisting : Resources.Strings.UpdateBankCardAccountExistingMultiple;
                }
                return null;
            }
        }
        public string TitleNew { get { return Resources.Strings.UpdateBankCardAccountNew; } }

        /// <summary>
        /// True only when the PayBill parameter exists and reads as true; without it the normal
        /// flow applies.
        /// </summary>
        private bool IsPayBillFlow { get { return HasParameter("PayBill") && GetParameterAsBoolean("PayBill"); } }

        public string TermsOfService
        {
            get
            {
                string errorMessage = null;
                var endingIn = string.Empty;
                // Only a number that passes the account-number rule contributes its last four
                // characters, for example 123456789 gives 6789. Otherwise the ending text is
                // empty, but the terms are still formatted.
                if (Account.IsAccountNumberValid(accountNumber, out errorMessage))
                {
                    endingIn = string.Format(Resources.Strings.EndingIn, accountNumber.Substring(accountNumber.Length - 4));
                }

                return string.Format(Resources.Strings.UpdateBankAccountTermsOfSevice, endingIn);
            }
        }

        protected override void OnInitialized()
        {
            Populate();

            base.OnInitialized();
        }

        protected override void OnWillBeDisposed()
        {
            // Disposal in the pay-bill flow reports a cancel to the waiting caller.
            if (IsPayBillFlow)
            {
                InvokeCancelCallback();
            }
        }

        protected override void OnDisposed()
        {
            account = null;

            if (accounts != null)
            {
                // The linkable-account collection is disposed and cleared, so HasLinkableAccounts
                // reads false afterwards.
                accounts.Dispose();
                accounts = null;
            }

            base.OnDisposed();
        }

        protected override void OnPropertyChanged(string propertyName)
        {
            base.OnPropertyChanged(propertyName);

            // CanSubmit may change as a side effect of deferred validation
            base.OnPropertyChanged("CanSubmit");
        }

        private void Populate()
        {
            var accountId = GetParameter("AccountID");

            IsBusy = true;

            // Loads all accounts first so Client.Accounts is current for the address fallback and
            // the linkable filter, then loads the target account inside that callback.
            Client.LoadAccounts(error =>
            {
                IsBusy = false;

                if (IsDisposed)
                {
                    return;
                }

                if (error != null)
                {
                    MessageBox.ShowError(error, callback: () => Close(null));
                    return;
                }

                Client.LoadAccount(accountId, account =>
                {
                    IsBusy = false;

                    if (IsDisposed)
                    {
                        return;
                    }

                    // A missing account is shown as an internal server error, and dismissing it
                    // closes the screen with no account.
                    if (account == null)
                    {
                        MessageBox.ShowError(ServiceError.ServerInternalError(), callback: () => Close(null));
                        return;
                    }

                    var settings = Client.Settings;

                    this.account = account;
                    // A checking-or-savings subtype is reset to Unknown to force a choice; other
                    // subtypes are kept as they are.
                    subtype = (this.account.Subtype != AccountSubtype.CheckingOrSavings) ? this.account.Subtype : AccountSubtype.Unknown;
                    ownerType = this.account.OwnerType;

                    // Address seeding for partial accounts tries, in order, the profile if it is
                    // specified, then the first account that is not partial, and finally the city,
                    // zip code and state stored in settings, which leaves the address lines unset.
                    if (this.account.Status == AccountStatus.Partial)
                    {
                        partialUpdate = true;
                        var profile = settings.Profile;
                        if (profile.IsSpecified())
                        {
                            address1 = profile.Address1;
                            address2 = profile.Address2;
                            city = profile.City;
                            state = State.FromAbbreviation(profile.State);
                            zipCode = profile.ZipCode;
                        }
                        else
                        {
                            var neighbor = Client.Accounts.FirstOrDefault(a => a.Status != AccountStatus.Partial);
                            if (neighbor != null)
                            {
                                address1 = neighbor.Address1;
                                address2 = neighbor.Address2;
                                city = neighbor.City;
                                state = State.FromAbbreviation(neighbor.State);
                                zipCode = neighbor.ZipCode;
                            }
                            else
                            {
                                // Populate what we can from the user's profile settings
                                city = settings.City;
                                zipCode = settings.ZipCode;
                                if (settings.State != null)
                                {
                                    // Only a non-null stored state is converted; otherwise state
                                    // stays null, and CanSubmit keeps blocking until one is
                                    // chosen.
                                    state = State.FromAbbreviation(settings.State);
                                }
                            }
                        }

                        // Cache the accounts installed on this device. These may be viable for syncing
						accounts = new FilteredProjectedObservableCollection<Account, AddAccountSyncChoiceAccountViewModel>(Client.Accounts, a => a.CanLink(this.account), a => new AddAccountSyncChoiceAccountViewModel(a));
                    }

                    // The fields were written directly, so no validation ran on the seeded values;
                    // the empty-name notification refreshes every binding, including Description
                    // and IsReady.
                    OnPropertyChanged(string.Empty);
                });
            });
        }

        private void Cancel()
        {
            Close(null);
        }

        /// <summary>
        /// In the pay-bill flow a null account reports a cancel and any other account is passed to
        /// the caller; navigation back happens in both flows.
        /// </summary>
        private void Close(Account account)
        {
            if (IsPayBillFlow)
            {
                if (account == null)
                {
                    InvokeCancelCallback();
                }
                else
                {
                    InvokeCallback(account);
                }
            }

            Navigator.Back();
        }

        private void UpdateAccount()
        {
            // Starts the submit chain; UpdateAccountValidateConditions decides when
            // UpdateAccountSubmit finally runs.
            UpdateAccountValidateConditions(UpdateAccountSubmit);
        }

        private void UpdateAccountSubmit()
        {
            // Partial accounts also send subtype and address, so state must be non-null here,
            // which CanSubmit requires for them. Both paths finish in OnUpdateAccountCompleted.
            if (account.Status == AccountStatus.Partial)
            {
                Client.UpdatePartialBankAccount(account, ownerType, subtype, accountHoldersName, accountNumber, routingNumber, address1, address2, city, state.Abbreviation, zipCode, OnUpdateAccountCompleted);
            }
            else
            {
                Client.UpdateBankAccount(account, ownerType, accountHoldersName, accountNumber, routingNumber, OnUpdateAccountCompleted);
            }
        }

        private void UpdateAccountValidateConditions(Action callback)
        {
            // Registration comes first. Only once it passes does the deferred action start with
            // the pending text; inside it the business-name check runs, then the joint-name check,
            // then the update is submitted.
            UpdateAccountValidateRegistered(() => DeferActionStart(Resources.Strings.UpdateBankAccountPendingDescription, () =>
            {
                var validator = GetValidator();
                // Order matters: if the business prompt switches a personal owner to Business, the
                // joint check no longer fires, since it applies only to Personal.
                validator.Add(UpdateAccountValidateBusinessName);
                validator.Add(UpdateAccountValidateJointName);
                validator.Validate(UpdateAccountSubmit);
            }));
        }

        private void UpdateAccountValidateRegistered(Action callback)
        {
            var settings = Client.Settings;
            // When registration is required and missing, sign-up runs first; a completed sign-up
            // continues the chain, and a cancelled one ends it without a message.
            if (settings.AddAccountRegistrationRequired && !settings.IsRegistered)
            {
                Navigator.SignUp(Resources.Strings.UpdateBankAccountRegistrationDescription,
                    false,
                    () => callback(),
                    () => { /* Ignored */ });
                return;
            }
            callback();
        }

        private void UpdateAccountValidateBusinessName(Action<bool> callback)
        {
            // Only personal and joint owners are checked. Either answer lets validation continue;
            // Yes first switches OwnerType to Business through the property so the notifications
            // fire.
            if (ownerType == AccountOwnerType.Joint || ownerType == AccountOwnerType.Personal)
            {
                if (Account.IsAccountHoldersNameBusiness(accountHoldersName))
                {
                    ShowConfirmationFollowUp(
                        Resources.Strings.AddAccountVerifyBusinessTitle,
                        Resources.Strings.AddAccountVerifyBusinessDescription,
                        Resources.Strings.CommandYes,
                        Resources.Strings.CommandNo,
                        () => { OwnerType = AccountOwnerType.Business; callback(true); },
                        () => { callback(true); });
                    return;
                }
            }
            callback(true);
        }

        private void UpdateAccountValidateJointName(Action<bool> callback)
        {
            // A personal owner whose name looks joint is offered Joint; as with the business
            // check, both answers continue.
            if (ownerType == AccountOwnerType.Personal && Account.IsAccountHoldersNameJoint(accountHoldersName))
            {
                ShowConfirmationFollowUp(
                    Resources.Strings.AddAccountVerifyJointTitle,
                    Resources.Strings.AddAccountVerifyJointDescription,
                    Resources.Strings.CommandYes,
                    Resources.Strings.CommandNo,
                    () => { OwnerType = AccountOwnerType.Joint; callback(true); },
                    () => { callback(true); });
                return;
            }

            callback(true);
        }

        private void SelectAccount(AddAccountSyncChoiceAccountViewModel model)
        {
            MessageBox.ConfirmLinkAccounts(account, model.Account, () =>
            {
                // The busy check sits inside the confirmation, so a second link requested while
                // one is running is dropped.
                if (IsBusy)
                {
                    return;
                }

                IsBusy = true;
                // The chosen row is marked busy as well, so its own view can show progress.
                model.IsBusy = true;

                Client.LinkAccounts(model.Account, account, error =>
                {
                    IsBusy = false;

                    // After disposal the row's busy flag is left as it is and nothing more
                    // happens.
                    if (IsDisposed)
                    {
                        return;
                    }

                    model.IsBusy = false;

                    if (error != null)
                    {
                        MessageBox.ShowError(error);
                        return;
                    }

                    // In the pay-bill flow the linked account is returned at once; otherwise the
                    // toast's action closes with it.
                    if (IsPayBillFlow)
                    {
                        Close(model.Account);
                        return;
                    }

                    var message = string.Format(Resources.Strings.AccountUpdatedDescriptionFormat, account.DisplayName);
                    Notifications.ShowNotificationToast(Resources.Strings.AccountUpdated, message,
                        actionCallback: () => this.Close(model.Account));
                });
            });
        }

        private void OnUpdateAccountCompleted(ServiceError error)
        {
            if (IsDisposed)
            {
                return;
            }

            if (error != null)
            {
                // Errors go to the deferred action started during validation rather than to a
                // message box.
                DeferActionError(error);
                return;
            }

            // A holder name the server flags as suspicious leads to a correction prompt before
            // completion.
            if (account.AccountHoldersNameSuspicious)
            {
                OnUpdateAccountHoldersName();
                return;
            }

            OnUpdateCompleted();
        }

        private void OnUpdateAccountHoldersName()
        {
            // Mask characters are removed for the prompt text, for example XXXXX1234 becomes 1234.
            var accountNumber = account.AccountNumber.Replace("X", "");
            var description = string.Format(Resources.Strings.UpdateBankAccountAccountHoldersNameDescription, account.DisplayName, accountNumber);

            ShowTextInputFollowUp(
                Resources.Strings.UpdateBankAccountAccountHoldersNameTitle,
                description,
                Resources.Strings.AccountAccountHoldersNameShort,
                Resources.Strings.CommandSave,
                null,
                Account.MaxAccountHoldersNameLength,
                Account.IsAccountHoldersNameValid,
                (accountHoldersName) =>
                {
                    // The start time lets DeferAtLeast measure two seconds from submission before
                    // deciding what comes next.
                    var start = DateTime.UtcNow;

                    Client.UpdateBankAccountHoldersName(account, accountHoldersName, error =>
                    {
                        if (IsDisposed)
                        {
                            return;
                        }

                        DeferAtLeast(TimeSpan.FromSeconds(2), start, () =>
                        {
                            // The flag is read again after the update, so the prompt repeats until
                            // the name is no longer flagged.
                            if (account.AccountHoldersNameSuspicious)
                            {
                                OnUpdateAccountHoldersName();
                            }
                            else
                            {
                                OnUpdateCompleted();
                            }
                        });
                    });
                });
        }

        private void OnUpdateCompleted()
        {
            Action callback = () =>
            {
                if (IsDisposed)
                {
                    return;
                }

                // Only a partial account being completed counts as an added account for analytics.
                if (partialUpdate)
                {
                    Analytics.OnAddAccountCompleted(account);
                }

                var message = string.Format(Resources.Strings.AccountUpdatedDescriptionFormat, account.DisplayName);
                // DeferActionEnd finishes the action started during validation and closes with the
                // account, which also answers the pay-bill caller.
                DeferActionEnd(message, () => Close(account));
            };

            // The first completed update also marks the add-account screen as viewed; completion
            // continues whatever that settings call returns.
            if (!Client.Settings.AddAccountViewed)
            {
                Client.UpdateSettings(addAccountViewed: true, callback: (e) => callback());
            }
            else
            {
                callback();
            }
        }

        private void HelpLink()
        {
            Navigator.ViewHelpTopic(new HelpTopic { Id = "7bbb762915a842248b31f9013a5b161c" });
        }

        private void ChooseOwnerType()
        {
            // Without a loaded account there are no original values to pass, so the picker is not
            // opened.
            if (account == null || isPickerVisible)
            {
                return;
            }

            isPickerVisible = true;

            // The current choices go first and the account's own owner type and subtype second. On
            // confirmation both are set through properties, so CanSubmit is refreshed.
            Navigator.ChooseBankAccountOwnerType(ownerType, subtype, account.OwnerType, account.Subtype, (ownerType, subtype) =>
            {
                OwnerType = ownerType;
                Subtype = subtype;
                isPickerVisible = false;
            },
            () =>
            {
                isPickerVisible = false;
            });
        }

        private void ChooseState()
        {
            // The shared flag blocks this picker while either picker is open.
            if (isPickerVisible)
            {
                return;
            }

            isPickerVisible = true;

            Navigator.ChooseState(state, delegate(State state)
            {
                State = state;
                isPickerVisible = false;
            }, () =>
            {
                isPickerVisible = false;
            });
        }

        private void Security()
        {
            Navigator.ViewSecurity();
        }

        private void ValidateAccountNumbers()
        {
            string errorMessage;
            // An invalid confirmation keeps the error from its own Validate call; only a valid one
            // has its errors cleared and is then compared.
            if (!Account.IsAccountNumberValid(accountNumberConfirm, out errorMessage))
            {
                return;
            }

            ClearErrors("AccountNumberConfirm");

            // The comparison is ordinal and case-sensitive, for example 1234 against 1243 adds the
            // mismatch error; an empty account number skips the comparison.
            if (!string.IsNullOrEmpty(accountNumber) && !string.IsNullOrEmpty(accountNumberConfirm)
                && !String.Equals(accountNumber, accountNumberConfirm))
            {
                AddError("AccountNumberConfirm", Resources.Strings.AccountNumberMismatch);
            }
        }
    }
}

/*
 * Edits an account's mailing address: it loads the account named by the AccountID parameter,
 * copies its address fields into editable properties, checks each edit against Account's rules and
 * sends the result to the client on Save. Loading starts from OnInitialized and finishes in an
 * asynchronous callback, so IsReady stays false until the account field is set. Every property
 * change also raises CanSubmit, which combines required-field checks with the busy and error
 * state. Both asynchronous callbacks check IsDisposed before touching the view, and success or a
 * missing account navigates back.
 */
using System.Windows.Input;

using Dorladex.Models;
using Dorladex.Resources;
using Dorladex.ViewModels;

namespace Dorladex.ViewModels.Accounts
{
    public class UpdateAddressViewModel : ViewModel
    {
        private readonly ICommand chooseStateCommand;
        private readonly ICommand saveCommand;

        private Account account;
        private string address1;
        private string address2;
        private string city;
        private State state;
        private string zipCode;
        /// <summary>
        /// Passed straight to UpdateAccountAddress on save; it plays no part in validation or
        /// CanSubmit.
        /// </summary>
        private bool updateAll;

        public UpdateAddressViewModel()
        {
            chooseStateCommand = new Command(ChooseState);
            saveCommand = new Command(Save);
        }

        public ICommand ChooseStateCommand { get { return chooseStateCommand; } }
        public ICommand SaveCommand { get { return saveCommand; } }

        public int MaxAddress1Length { get { return Account.MaxAddress1Length; } }
        public int MaxAddress2Length { get { return Account.MaxAddress2Length; } }
        public int MaxCityLength { get { return Account.MaxCityLength; } }
        public int MaxZipCodeLength { get { return Account.MaxZipCodeLength; } }

        public bool UpdateAll
        {
            get { return updateAll; }
            set
            {
                if (updateAll != value)
                {
                    updateAll = value;
                    OnPropertyChanged("UpdateAll");
                }
            }
        }

        public string Address1
        {
            get { return address1; }
            set
            {
                if (address1 != value)
                {
                    address1 = value;
                    // Validation runs before the change notification, so HasErrors already
                    // reflects this value when the override re-raises CanSubmit.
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

        public State State
        {
            get { return state; }
            // State has no validator; it only has to be non-null for CanSubmit and is normally set
            // through ChooseState.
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
        /// Address2 is optional and not checked; the other four fields must be non-null. Only null
        /// is rejected here, so an empty string passes this check and emptiness is left to the
        /// per-field validators.
        /// </summary>
        public bool CanSubmit { get { return address1 != null && city != null && state != null && zipCode != null && !IsBusy && !HasErrors; } }
        public bool IsReady {  get { return account != null; } }

        protected override void OnInitialized()
        {
            Populate();

            base.OnInitialized();
        }

        protected override void OnDisposed()
        {
            account = null;

            base.OnDisposed();
        }

        protected override void OnPropertyChanged(string propertyName)
        {
            // The extra CanSubmit notification goes through base directly, so it does not re-enter
            // this override and recurse.
            base.OnPropertyChanged(propertyName);

            // CanSubmit may change as a side effect of deferred validation
            base.OnPropertyChanged("CanSubmit");
        }

        private void Populate()
        {
            var accountId = GetParameter("AccountID");

            IsBusy = true;

            // The lambda parameter shadows the field; the field is assigned only after the null
            // check, so a failed lookup leaves IsReady false.
            Client.LoadAccount(accountId, account =>
            {
                IsBusy = false;

                if (IsDisposed)
                {
                    return;
                }

                // A missing account is logged with its id, and the screen returns to the previous
                // one instead of showing an empty form.
                if (account == null)
                {
                    LogWarning("Account not found. AccountID={0}", accountId);
                    Close();
                    return;
                }

                this.account = account;

                // Populate initial values
                address1 = this.account.Address1;
                // Writing the fields rather than the properties skips validation and per-field
                // notifications for the loaded values.
                address2 = this.account.Address2;
                city = this.account.City;
                // The account stores the state as an abbreviation; FromAbbreviation turns it into
                // the State object that the picker and Save use.
                state = State.FromAbbreviation(this.account.State);
                zipCode = this.account.ZipCode;

                // An empty property name tells listeners that every property changed, so one raise
                // refreshes the loaded values, IsReady and CanSubmit.
                OnPropertyChanged(string.Empty);
            });
        }

        private void Close()
        {
            Navigator.Back();
        }

        private void Save()
        {
            IsBusy = true;

            // state.Abbreviation is read here, so state must be non-null; CanSubmit is false while
            // it is null.
            Client.UpdateAccountAddress(account, updateAll, address1, address2, city, state.Abbreviation, zipCode, error =>
            {
                IsBusy = false;

                if (IsDisposed)
                {
                    return;
                }

                // On failure the entered values stay in place so the user can retry.
                if (error != null)
                {
                    MessageBox.ShowError(error);
                    return;
                }

                // After success the form stays open until the toast's action runs Close.
                Notifications.ShowNotificationToast(Strings.AccountUpdated, Strings.AccountAddressUpdatedDescription,
                    actionCallback: Close);
            });
        }

        private void ChooseState()
        {
            Navigator.ChooseState(state, delegate(State state)
            {
                // Assigning through the property rather than the field raises the State and
                // CanSubmit notifications.
                State = state;
            });
        }
    }
}

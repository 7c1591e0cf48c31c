/*
 * Shows the client's non-deleted accounts as a picker for the subscription payment account and
 * reports the result through the callback helpers to the screen that opened it. OnInitialized
 * builds the list and the initial selection. Done reports the chosen account and goes back. Cancel
 * reports a cancel and goes back. The add commands open the add-account flow and pass on either
 * the new account or a cancel.
 */
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Dorladex.ViewModels.Services.Bills;
using Dorladex.Models;

namespace Dorladex.ViewModels.Settings
{
    public partial class ChooseSubscriptionAccountViewModel: ViewModel
    {
        public const string PropertyItems = "Items";
        public const string PropertySelectedItem = "SelectedItem";

        private readonly ICommand cancelCommand;
        private readonly ICommand doneCommand;
        private readonly ICommand addBankCommand;
        private readonly ICommand addCardCommand;
        /// <summary>
        /// Null until OnInitialized runs PopulateAccounts, so Items returns null before then.
        /// </summary>
        private ObservableCollection<SubscriptionAccountViewModel> accounts;
        private SubscriptionAccountViewModel selectedItem;

        public ChooseSubscriptionAccountViewModel()
        {
            addBankCommand = new Command(AddBank);
            cancelCommand = new Command(Cancel);
            doneCommand = new Command<SubscriptionAccountViewModel>(Done);
            addCardCommand = new Command(AddCard);
        }

        #region Properties

        public ObservableCollection<SubscriptionAccountViewModel> Items
        {
            get { return accounts; }
        }

        public SubscriptionAccountViewModel SelectedItem
        {
            get { return selectedItem; }
            set
            {
                // Compares by reference, so assigning the item already selected raises no change.
                if (selectedItem != value)
                {
                    selectedItem = value;
                    OnPropertyChanged(PropertyNames.SelectedItem);
                }
            }
        }

        public ICommand CancelCommand
        {
            get { return cancelCommand; }
        }

        public ICommand DoneCommand
        {
            get { return doneCommand; }
        }

        public ICommand AddBankCommand
        {
            get { return addBankCommand; }
        }

        public ICommand AddCardCommand
        {
            get { return addCardCommand; }
        }


        #endregion
        #region ViewModel

        protected override void OnInitialized()
        {
            // Fills Items and the initial selection before base.OnInitialized runs.
            PopulateAccounts();
            base.OnInitialized();
        }

        /// <summary>
        /// Reports a cancel on teardown so the caller's pending flag is cleared even when the
        /// screen closes another way.
        /// </summary>
        protected override void OnWillBeDisposed()
        {
            InvokeCancelCallback();
        }

        #endregion
        #region Private

        private void PopulateAccounts()
        {
            var availableTypes = GetAvailableAccountTypes();
            var settings = Client.Settings;

            // Deleted accounts are dropped and the rest are sorted by title, so accounts titled
            // Savings and Checking are listed as Checking, then Savings.
            var viewModels = Client
                    .Accounts
                    .Where(a => a.Status != AccountStatus.Deleted)
                    .Select(a => new SubscriptionAccountViewModel(a))
                    .OrderBy(a => a.Title)
                    .ToList();

            accounts = new ObservableCollection<SubscriptionAccountViewModel>(viewModels);

            // The initial value is an account id and marks the current choice. The field is set
            // directly, so no change is raised during setup.
            if (HasParameter(Parameters.InitialValue))
            {
                var accountId = GetParameter(Parameters.InitialValue);
                // An id that matches no listed account leaves the selection null.
                selectedItem = accounts.FirstOrDefault(a => a.AccountId == accountId);
            }
        }

        private void Cancel()
        {
            // The caller is told of the cancel before the screen navigates back.
            InvokeCancelCallback();
            Navigator.Back();
        }

        /// <summary>
        /// The item comes in as the command parameter rather than from SelectedItem, so the view
        /// must pass the item the user chose.
        /// </summary>
        private void Done(SubscriptionAccountViewModel selectedItem)
        {
            // An item without an account id cannot be reported, so the picker stays open.
            if (selectedItem.AccountId != null)
            {
                InvokeCallback(selectedItem.Account);
                Navigator.Back();
            }
        }

        private void AddBank()
        {
            // A newly added account is returned straight to the caller as the chosen one, and the
            // picker itself does not navigate back.
            Navigator.AddAccountForSubscription(AccountType.Bank, account =>
            {
                InvokeCallback(account);
            },
            () =>
            {
                InvokeCancelCallback();
            });
        }

        private void AddCard()
        {
            // Works like AddBank but for a card: the new account is returned to the caller as the
            // choice, a cancel in the add flow is reported as a cancel, and the picker stays where
            // it is.
            Navigator.AddAccountForSubscription(AccountType.Card, account =>
            {
                InvokeCallback(account);
            },
            () =>
            {
                InvokeCancelCallback();
            });
        }

        #endregion
    }
}

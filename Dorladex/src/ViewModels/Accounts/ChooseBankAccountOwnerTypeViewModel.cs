/*
 * Offers a fixed list of account owner and subtype pairs to pick from, then reports the choice
 * through a callback and navigates back. OnInitialized builds the list, preselects an entry from
 * navigation parameters and narrows the list with filter parameters. It then raises one change
 * notification for the bound view. Done reports the picked pair, or NotFound and NotDefined when
 * nothing is picked. Cancel and disposal both go through the cancel callback.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using System.Collections.ObjectModel;
using Dorladex.Models;

namespace Dorladex.ViewModels.Accounts
{
    public class ChooseBankAccountOwnerTypeViewModel : ViewModel
    {
        #region Fields

        private readonly ICommand doneCommand;
        private readonly ICommand cancelCommand;
        /// <summary>
        /// Created in OnInitialized, so it is null until then.
        /// </summary>
        private ObservableCollection<AccountOwnerTypeItem> items;
        private AccountOwnerTypeItem selectedItem;

        #endregion

        public ChooseBankAccountOwnerTypeViewModel()
        {
            doneCommand = new Command<AccountOwnerTypeItem>(Done);
            cancelCommand = new Command(Cancel);
        }

        #region ICommand

        public ICommand CancelCommand
        {
            get { return cancelCommand; }
        }

        public ICommand DoneCommand
        {
            get { return doneCommand; }
        }

        #endregion

        public ObservableCollection<AccountOwnerTypeItem> Items
        {
            get { return items; }
        }

        public AccountOwnerTypeItem SelectedItem
        {
            get { return selectedItem; }
            set
            {
                // AccountOwnerTypeItem does not override equality, so this compares references,
                // and an entry from Items matches only itself.
                if (selectedItem != value)
                {
                    selectedItem = value;
                    OnPropertyChanged("SelectedItem");
                }
            }
        }

        #region Overrides

        protected override void OnInitialized()
        {
            items = new ObservableCollection<AccountOwnerTypeItem>(new[] {
                new AccountOwnerTypeItem(AccountOwnerType.BankConsumerChecking, AccountSubtype.Checking),
                new AccountOwnerTypeItem(AccountOwnerType.BankConsumerChecking, AccountSubtype.Savings),
                new AccountOwnerTypeItem(AccountOwnerType.User, AccountSubtype.Checking),
                new AccountOwnerTypeItem(AccountOwnerType.User, AccountSubtype.Savings),
                new AccountOwnerTypeItem(AccountOwnerType.Firm, AccountSubtype.Checking),
                new AccountOwnerTypeItem(AccountOwnerType.Firm, AccountSubtype.Savings),
            });

            if (HasParameter("InitialOwnerType") && HasParameter("InitialSubtype"))
            {
                var ownerType = (AccountOwnerType)GetParameterAsInt32("InitialOwnerType");
                var subtype = (AccountSubtype)GetParameterAsInt32("InitialSubtype");
                // The parameters arrive as integers and are cast to the enums. When no pair
                // matches both values, the selection becomes null.
                selectedItem = items.FirstOrDefault(i => i.OwnerType == ownerType && i.Subtype == subtype);
            }

            if (HasParameter("FilterOwnerType"))
            {
                var filter = (AccountOwnerType)GetParameterAsInt32("FilterOwnerType");
                // NotFound means no owner filter. Firm keeps only the two Firm pairs, and any
                // other value keeps the four non-Firm pairs.
                if (filter != AccountOwnerType.NotFound)
                {
                    if (filter == AccountOwnerType.Firm)
                    {
                        items.Remove(i => i.OwnerType != AccountOwnerType.Firm);
                    }
                    else
                    {
                        items.Remove(i => i.OwnerType == AccountOwnerType.Firm);
                    }
                }
            }

            if (HasParameter("FilterSubtype"))
            {
                int filter = GetParameterAsInt32("FilterSubtype");
                // Any value other than 1 or 2 leaves the subtypes unfiltered. Combined with an
                // owner filter of Firm, a value of 2 leaves only the Firm and Savings pair.
                if (filter == 1 /* checking only */)
                {
                    items.Remove(i => i.Subtype != AccountSubtype.Checking);
                }
                if (filter == 2 /* savings only */)
                {
                    items.Remove(i => i.Subtype != AccountSubtype.Savings);
                }
            }
            
            // Items and SelectedItem were set through their fields without notifications. One
            // notification with an empty name, which INotifyPropertyChanged treats as all
            // properties, is raised instead.
            OnPropertyChanged("");
        }

        protected override void OnWillBeDisposed()
        {
            InvokeCancelCallback();
        }

        #endregion

        #region Privates

        private void Cancel()
        {
            InvokeCancelCallback();
            Navigator.Back();
        }

        private void Done(AccountOwnerTypeItem item)
        {
            // The command parameter, not the bound SelectedItem, decides the result. It overwrites
            // the field without raising a notification.
            selectedItem = item;
            if (selectedItem != null)
            {
                InvokeCallback(selectedItem.OwnerType, selectedItem.Subtype);
            }
            else
            {
                InvokeCallback(AccountOwnerType.NotFound, AccountSubtype.NotDefined);
            }
            Navigator.Back();
        }

        #endregion

        #region Privates

        /// <summary>
        /// An immutable owner type and subtype pair whose two values are fixed in the constructor.
        /// </summary>
        public class AccountOwnerTypeItem
        {
            public AccountOwnerTypeItem(AccountOwnerType ownerType, AccountSubtype subtype)
            {
                OwnerType = ownerType;
                Subtype = subtype;
            }

            public AccountOwnerType OwnerType { get; private set; }
            public AccountSubtype Subtype { get; private set; }
        }

        #endregion
    }
}

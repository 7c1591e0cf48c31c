/*
 * Extends the shared account chooser with a list of previously used accounts, an add-account flow
 * and a notice about accounts hidden from the list. After the base class finishes loading the
 * payable, a filtered view over Accounts is built from the ids that the payable reports as used.
 * That view is disposed along with the view model. Adding an account navigates away and reports
 * the new account, or a cancel, through the chooser's callbacks.
 */
using System;
using System.Linq;
using Dorladex.Collections;
using Dorladex.Models;
using Dorladex.Resources;

namespace Dorladex.ViewModels.Services.Bills
{
    public class PayBillChooseAccountViewModel :
        PayBillChooseAccountBaseViewModel
    {
        readonly ICommand addCommand;
        readonly ICommand viewFilteredAccountsNoticeCommand;
        FilteredObservableCollection<PayBillAccountViewModel> accountsUsed;
        
        
        public PayBillChooseAccountViewModel()
        {
            addCommand = new Command(Add);
            viewFilteredAccountsNoticeCommand = new Command(ViewFilteredAccountsNotice);
        }


        public ICommand AddCommand
        {
            get { return addCommand; }
        }

        public bool HasFilteredAccounts
        {
            get
            {
                // Payable is null until loading finishes, and no notice is offered in that state.
                var payable = Payable;
                return payable != null && (payable.AvailableAccountsFilteredExternal || payable.AvailableAccountsFilteredUnsupported);
            }
        }

        public ICommand ViewFilteredAccountsNoticeCommand
        {
            get { return viewFilteredAccountsNoticeCommand; }
        }

        public System.Collections.ObjectModel.ObservableCollection<PayBillAccountViewModel> UsedAccounts
        {
            get { return accountsUsed; }
        }

        /// <summary>
        /// Stays false until loading completes, because accountsUsed is only created in
        /// OnLoadServicePayableCompleted.
        /// </summary>
        public bool HasUsedAccounts
        {
            get { return accountsUsed != null && accountsUsed.Count > 0; }
        }
        
        DateTime? DueDate
        {
            get
            {
                var payable = Payable;
                if (payable != null)
                {
                    var dt = payable.DueDate;
                    if (dt != null)
                    {
                        // A due date that IsNowOrSoon reports as near is treated as absent, so
                        // only later due dates are returned.
                        if (dt.Value.IsNowOrSoon())
                            return null;
                        return dt;
                    }
                }
                return null;
            }
        }
        
        
        protected override void OnDisposed()
        {
            if(accountsUsed != null)
            {
                accountsUsed.Dispose();
                accountsUsed = null;
            }

            base.OnDisposed();
        }
        

        protected override void OnLoadServicePayableCompleted()
        {
            var usedAccounts = Payable.GetPreviouslyUsedAccounts();
            // A duplicate Id in the used list makes ToDictionary throw; after that the map serves
            // only for key lookups.
            var previouslyUsedMap = usedAccounts.ToDictionary(a => a.Id, a => true);
            // The predicate keeps the accounts in Accounts whose AccountId appears in the used
            // list; accounts without an id are always left out.
            accountsUsed = new FilteredObservableCollection<PayBillAccountViewModel>(Accounts, a =>
                a.AccountId != null && previouslyUsedMap.ContainsKey(a.AccountId));
        }


        void Add()
        {
            Navigator.AddAccountForPayBill(Payable, Amount, OnAddAccountCompleted, OnAddAccountCanceled);
        }

        void OnAddAccountCompleted(PayableAccount account)
        {
            // A null account from the add flow is reported as a cancel instead of being passed on.
            if(account != null)
            {
                InvokeCallback(account);
            }
            else
            {
                InvokeCancelCallback();
            }
        }

        void OnAddAccountCanceled()
        {
            InvokeCancelCallback();
        }

        void ViewFilteredAccountsNotice()
        {
            // The external notice wins when both filter flags are set; the chosen text is
            // formatted with the sub-service display name.
            var format = Payable.AvailableAccountsFilteredExternal ? Strings.PayBillFilteredAccountNoticeExternal : Strings.PayBillFilteredAccountNoticeUnsupported;
            MessageBox.ShowMessage(Strings.PayBillFilteredAccountNoticeTitle, string.Format(format, Payable.SubServiceDisplayName));
        }
    }
}

/*
 * Groups payable accounts for the pay-bill account chooser. An extension maps an account's card
 * funding type onto a group account type. Each group view model holds a fixed set of accounts with
 * the fee, fee description and pricing text it was given at construction. State is set once in the
 * constructor and only read afterwards, so Title and FeeText are rebuilt from the flag values on
 * every read.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Dorladex.Models;
using Dorladex.Resources;

namespace Dorladex.ViewModels.Services.Bills
{
    public static class PayBillGroupAccountTypeExtensions
    {
        /// <summary>
        /// Only Credit, Debit and Prepaid map to a card group type; any other funding value falls
        /// out of the switch into the exception, so callers may pass only those three.
        /// </summary>
        public static PayBillGroupAccountType ToPayBillGroupAccountType(this AccountFundingType fundingType)
        {
            switch (fundingType)
            {
                case AccountFundingType.Credit: { return PayBillGroupAccountType.CardCredit; }
                case AccountFundingType.Debit: { return PayBillGroupAccountType.CardDebit; }
                case AccountFundingType.Prepaid: { return PayBillGroupAccountType.CardPrepaid; }
            }
            throw new ArgumentOutOfRangeException("fundingType");
        }
    }
    
    public class PayBillAccountGroupViewModel :
        ViewModel
    {
        PayBillGroupAccountType typeAccount;
        PayBillGroupFeeType typeFee;
        decimal fee;
        string feeDescription;
        ObservableCollection<PayBillAccountViewModel> accounts;
        string pricing;
        
        public PayBillAccountGroupViewModel(PayBillGroupAccountType typeAccount, PayBillGroupFeeType typeFee, 
                                            decimal fee, string feeDescription, string pricing,
                                            List<PayBillAccountViewModel> accounts)
        {
            // The given list is copied into a new ObservableCollection, so later changes to the
            // caller's list do not reach Accounts; a null list throws here.
            this.accounts = new ObservableCollection<PayBillAccountViewModel>(accounts);
            this.fee = fee;
            this.feeDescription = feeDescription;
            this.pricing = pricing;
            this.typeAccount = typeAccount;
            this.typeFee = typeFee;
        }


        public PayBillGroupAccountType AccountType
        {
            get { return typeAccount; }
        }

        public PayBillGroupFeeType FeeType
        {
            get { return typeFee; }
        }

        public decimal Fee
        {
            get { return fee; }
        }
        
        public string FeeText
        {
            get
            {
                // The fee type is a flag set. With Percentage present, the text carries the
                // description as well as the fee; otherwise it carries only the fee. Both branches
                // format the fee with ToCurrencyUsd.
                if (typeFee.HasFlag(PayBillGroupFeeType.Percentage))
                {
                    return String.Format(Strings.PayBillAccountGroupPercentFee, feeDescription, fee.ToCurrencyUsd());
                }
                else
                {
                    return String.Format(Strings.PayBillAccountGroupFee, fee.ToCurrencyUsd());
                }
            }
        }

        public ObservableCollection<PayBillAccountViewModel> Accounts
        {
            get { return accounts; }
        }
        
        public string Title
        {
            get
            {
                // Each account type flag that is present adds its label in a fixed order: bank,
                // credit, debit, prepaid. The labels are joined with " / ", so Bank together with
                // CardDebit yields the bank label, " / ", then the debit label.
                var parts = new List<string>();
                if (typeAccount.HasFlag(PayBillGroupAccountType.Bank)) { parts.Add(Strings.PayBillAccountGroupBank); }
                if (typeAccount.HasFlag(PayBillGroupAccountType.CardCredit)) { parts.Add(Strings.PayBillAccountGroupCardCredit); }
                if (typeAccount.HasFlag(PayBillGroupAccountType.CardDebit)) { parts.Add(Strings.PayBillAccountGroupCardDebit); }
                if (typeAccount.HasFlag(PayBillGroupAccountType.CardPrepaid)) { parts.Add(Strings.PayBillAccountGroupCardPrepaid); }
                return string.Join(" / ", parts);
            }
        }
        
        public string Pricing
        {
            get { return pricing; }
        }
    }
}

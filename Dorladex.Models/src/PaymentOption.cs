/*
 * Holds one payment option as a bindable model with five fields and no logic of its own. Each
 * setter stores the new value and raises a notification under the property's name, and does
 * nothing when the value is unchanged. Nothing here checks the values or derives others from them.
 */
using System;
using Dorladex.Models.Core;

namespace Dorladex.Models
{
    /// <summary>
    /// One way a bill can be paid: the kind of source (type, account subtype and funding type), its
    /// fees and the largest amount it takes.
    /// </summary>
    public class PaymentOption : Model
    {
        private PaymentOptionType type;
        private AccountSubtype subtype;
        private AccountFundingType fundingType;
        /// <summary>
        /// Arrays compare by reference here, so editing an element in place raises no notification;
        /// only assigning a different array does.
        /// </summary>
        private Fee[] fees;
        /// <summary>
        /// The nullable comparison is lifted, so a change from null to 0 counts as a change and
        /// notifies, while 0 to 0 does not.
        /// </summary>
        private decimal? maximumPaymentAmount;

        public PaymentOption()
        {
        }

        public PaymentOptionType Type
        {
            get { return type; }
            set
            {
                if (type != value)
                {
                    type = value;
                    OnPropertyChanged("Type");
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

        public AccountFundingType FundingType
        {
            get { return fundingType; }
            set
            {
                if (fundingType != value)
                {
                    fundingType = value;
                    OnPropertyChanged("FundingType");
                }
            }
        }

        public Fee[] Fees
        {
            get { return fees; }
            set
            {
                if (fees != value)
                {
                    fees = value;
                    OnPropertyChanged("Fees");
                }
            }
        }

        public decimal? MaximumPaymentAmount
        {
            get { return maximumPaymentAmount; }
            set
            {
                if (maximumPaymentAmount != value)
                {
                    maximumPaymentAmount = value;
                    OnPropertyChanged("MaximumPaymentAmount");
                }
            }
        }
    }
}

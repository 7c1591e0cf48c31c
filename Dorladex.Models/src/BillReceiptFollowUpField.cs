using System;
using Dorladex.Models.Core;

namespace Dorladex.Models
{
    /// <summary>
    /// One field of a payment follow-up. Text is the prompt shown in the empty field; Value holds
    /// what the user entered.
    /// </summary>
    public class BillReceiptFollowUpField : Model
    {
        private string name;
        private BillReceiptFollowUpFieldType type;
        private string text;
        private string value;
        private AccountSubtype? cardNumberType;
        private decimal? minimumAmount;
        private decimal? maximumAmount;

        public BillReceiptFollowUpField()
        {
        }

        public string Name
        {
            get { return name; }
            set
            {
                if (name != value)
                {
                    name = value;
                    OnPropertyChanged("Name");
                }
            }
        }

        public BillReceiptFollowUpFieldType Type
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

        public string Text
        {
            get { return text; }
            set
            {
                if (text != value)
                {
                    text = value;
                    OnPropertyChanged("Text");
                }
            }
        }

        public string Value
        {
            get { return this.value; }
            set
            {
                if (this.value != value)
                {
                    this.value = value;
                    OnPropertyChanged("Value");
                }
            }
        }

        public AccountSubtype? CardNumberType
        {
            get { return cardNumberType; }
            set
            {
                if (cardNumberType != value)
                {
                    cardNumberType = value;
                    OnPropertyChanged("CardNumberType");
                }
            }
        }

        public decimal? MinimumAmount
        {
            get { return minimumAmount; }
            set
            {
                if (minimumAmount != value)
                {
                    minimumAmount = value;
                    OnPropertyChanged("MinimumAmount");
                }
            }
        }

        public decimal? MaximumAmount
        {
            get { return maximumAmount; }
            set
            {
                if (maximumAmount != value)
                {
                    maximumAmount = value;
                    OnPropertyChanged("MaximumAmount");
                }
            }
        }

        /// <summary>
        /// Limit for free-text fields, the same as for support answers.
        /// </summary>
        public static int MaxTextLength
        {
            get { return 1000; }
        }
    }
}

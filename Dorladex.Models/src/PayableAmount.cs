/*
 * Holds a decimal amount and its PayableAmountType as a change-notifying model. Each setter stores
 * the value and raises a notification named after the property, and it skips equal values.
 */
namespace Dorladex.Models
{
    public class PayableAmount : Core.Model
    {
        private PayableAmountType type;
        private decimal amount;

        public PayableAmount()
        {
        }

        public decimal Amount
        {
            get
            {
                return amount;
            }

            set
            {
                // The equality check stops repeat notifications when the same value is set again;
                // a new instance starts at 0 and the enum's default value.
                if (amount != value)
                {
                    amount = value;
                    OnPropertyChanged("Amount");
                }
            }
        }

        public PayableAmountType Type
        {
            get
            {
                return type;
            }

            set
            {
                if (type != value)
                {
                    type = value;
                    OnPropertyChanged("Type");
                }
            }
        }
    }
}

namespace Dorladex.Models
{
    public static class RecordPaymentTypeExtensions
    {
        /// <summary>
        /// The network's own type for its debit and prepaid types (VisaDebit gives Visa); other
        /// types are their own primary type.
        /// </summary>
        public static RecordPaymentType GetPrimaryType(this RecordPaymentType type)
        {
            switch (type)
            {
                case RecordPaymentType.VisaDebit:
                case RecordPaymentType.VisaPrepaid:
                    return RecordPaymentType.Visa;
                case RecordPaymentType.MasterCardDebit:
                case RecordPaymentType.MasterCardPrepaid:
                    return RecordPaymentType.MasterCard;
                case RecordPaymentType.DiscoverDebit:
                case RecordPaymentType.DiscoverPrepaid:
                    return RecordPaymentType.Discover;
                case RecordPaymentType.AmericanExpressDebit:
                case RecordPaymentType.AmericanExpressPrepaid:
                    return RecordPaymentType.AmericanExpress;
                default:
                    return type;
            }
        }
    }
}

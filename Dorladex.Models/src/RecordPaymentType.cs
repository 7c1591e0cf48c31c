namespace Dorladex.Models
{
    /// <summary>
    /// Specifies the types of payments supported by all billers.
    /// </summary>
    public enum RecordPaymentType
    {
        /// <summary>
        /// Values 7 to 9 are unused; debit and prepaid types start at 10.
        /// </summary>
        None,
        Checking,
        Savings,
        Visa,
        MasterCard,
        Discover,
        AmericanExpress,

        // debit
        VisaDebit = 10,
        MasterCardDebit,
        DiscoverDebit,
        AmericanExpressDebit,
        VisaPrepaid,
        MasterCardPrepaid,
        DiscoverPrepaid,
        AmericanExpressPrepaid,
    }
}

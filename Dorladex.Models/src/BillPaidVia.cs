namespace Dorladex.Models
{
    public enum BillPaidVia
    {
        /// <summary>
        /// Zero, so a value the server did not send reads as none.
        /// </summary>
        None,
        AutoPay,
        IvrOneTime,
        IvrRecurring,
        OnlinePayment,
    }
}

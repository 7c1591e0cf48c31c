namespace Dorladex.Models
{
    public enum BillStamp
    {
        None,
        AutoPay,
        Found,
        Paid,
        PaidManuallyOrUnknown,
        PaidWithPrism,
        Scheduled,
    }
}

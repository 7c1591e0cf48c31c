namespace Dorladex.Models
{
    public enum BillStatus
    {
        Unknown,
        BillCanceled,
        BillCompleted,
        CancelProcessed,
        CancelScheduled,
        ConsentApproved,
        ConsentDeclined,
        ConsentRequired,
        CreatedFromPrediction,
        Current,
        Dropped,
        Due,
        Duplicate,
        Fraud,
        Late,
        ManualPayment,
        New,
        NoData,
        Paid,
        Partial,
        PartialSkipped,
        Past,
        Pending,
        Scheduled,
        ScheduledAutomatic,
        // The Service screen's name for a current bill of the biller's UnpaidBills (its upcoming bill).
        Unpaid = Current,
    }
}

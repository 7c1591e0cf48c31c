/*
 * Names payment states; None is 0, Synced through Canceled take 1 to 8 implicitly, and explicit
 * values continue from CheckReturned at 9 to SettlementProcessing at 17.
 */
namespace Dorladex.Models
{
    public enum PaymentStatus
    {
        None = 0,
        Synced,
        Charged,
        ConfirmationPending,
        Forced,
        Processing,
        Pending,
        Reversed,
        Canceled,
        CheckReturned = 9,
        Failed = 10,
        Paid = 11,
        Posted = 12,
        RejectedByPayee = 13,
        Scheduled = 14,
        SettlementComplete = 15,
        SettlementPending = 16,
        SettlementProcessing = 17,
    }
}

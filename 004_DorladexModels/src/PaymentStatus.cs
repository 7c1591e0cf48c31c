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
    }
}

/*
 * IsPaid treats five PaymentStatus values as paid; every other status, including unlisted
 * integers, returns false through the default branch.
 */
namespace Dorladex.Models
{
    public static class PaymentStatusExtensions
    {
        public static bool IsPaid(this PaymentStatus status)
        {
            switch (status)
            {
                case PaymentStatus.Charged:
                case PaymentStatus.ConfirmationPending:
                case PaymentStatus.Forced:
                case PaymentStatus.Processing:
                case PaymentStatus.Synced:
                    return true;
                default:
                    return false;
            }
        }
    }
}

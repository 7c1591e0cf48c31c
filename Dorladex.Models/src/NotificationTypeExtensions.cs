/*
 * IsBill groups NotificationType values into bill notifications. It returns true for the twelve
 * members listed in its switch and false for every other value, including integers cast to the
 * enum that match no member.
 */
namespace Dorladex.Models
{
    public static class NotificationTypeExtensions
    {
        /// <summary>
        /// Case labels fall through to one return, so adding a bill type means adding one more case
        /// label above the return true.
        /// </summary>
        public static bool IsBill(this NotificationType status)
        {
            switch (status)
            {
                case NotificationType.UnpaidBill:
                case NotificationType.ServiceAutomaticBill:
                case NotificationType.SystemScheduledBill:
                case NotificationType.ReminderBill:
                case NotificationType.ServiceScheduledBill:
                case NotificationType.UserScheduledBill:
                case NotificationType.ServicePaidBill:
                case NotificationType.ServicePaidBillPaymentPending:
                case NotificationType.UserPaidBill:
                case NotificationType.BankAutomaticBill:
                case NotificationType.AutoPayScheduledBill:
                case NotificationType.ReminderScheduledBill:
                    return true;
            }
            return false;
        }
    }
}

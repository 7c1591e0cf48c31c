/*
 * Sorts ShardType values into categories using switch statements and equality tests. IsExpense and
 * IsPastAllowed use fixed lists in which one value's answer depends on a flag, and the other
 * methods each match a single type. ShardRange.InRange uses IsPastAllowed to decide what a past
 * month may show.
 */
using Dorladex.Models;
using Dorladex.Models.Resources;

namespace Dorladex.Models
{
    public static class ShardTypeExtensions
    {
        /// <summary>
        /// Billstub counts as an expense unless billstubSkipped is true; every type not listed,
        /// such as Paystub, Suggestion or SkippedBill, is not an expense.
        /// </summary>
        public static bool IsExpense(this ShardType type, bool billstubSkipped = false)
        {
            switch (type)
            {
                case ShardType.UnpaidBill:
                case ShardType.ServiceAutomaticBill:
                case ShardType.ServiceScheduledBill:
                case ShardType.ScheduledBill:
                case ShardType.PaidBill:
                case ShardType.ReminderBill:
                case ShardType.PredictedBill:
                case ShardType.DismissedBill:
                case ShardType.BankAutomaticBill:
                case ShardType.PaidPaymentPending:
                case ShardType.PrismAutoPay:
                case ShardType.ReminderScheduledBill:
                    return true;
                case ShardType.Billstub:
                    return !billstubSkipped;
                default:
                    return false;
            }
        }

        public static bool IsSuggestion(this ShardType type)
        {
            return type == ShardType.Suggestion;
        }

        public static bool IsProofsValid(this ShardType type)
        {
            return type == ShardType.ProofsValid;
        }

        /// <summary>
        /// Only Paystub counts; SkippedPaystub is not income here.
        /// </summary>
        public static bool IsIncome(this ShardType type)
        {
            return type == ShardType.Paystub;
        }

        public static bool IsUnsynced(this ShardType type)
        {
            return type == ShardType.Unsynced;
        }

        public static bool IsSyncing(this ShardType type)
        {
            return type == ShardType.Syncing;
        }

        public static bool IsSynced(this ShardType type)
        {
            return type == ShardType.Synced;
        }

        /// <summary>
        /// PaidPaymentPending is allowed only when confirmPaid is true, which InRange fills from
        /// the shard's BillPaidPaymentPendingConfirmed. Unlisted types such as UnpaidBill or
        /// ReminderBill are never allowed in a past range.
        /// </summary>
        public static bool IsPastAllowed(this ShardType type, bool confirmPaid = false)
        {
            switch (type)
            {
                case ShardType.ServiceAutomaticBill:
                case ShardType.ServiceScheduledBill:
                case ShardType.PaidBill:
                case ShardType.Suggestion:
                case ShardType.Paystub:
                case ShardType.SkippedBill:
                case ShardType.DismissedBill:
                case ShardType.Unsynced:
                case ShardType.Syncing:
                case ShardType.Synced:
                case ShardType.Billstub:
                case ShardType.SkippedPaystub:
                    return true;
                case ShardType.PaidPaymentPending:
                    return confirmPaid;
                default:
                    return false;
            }
        }

    }


}

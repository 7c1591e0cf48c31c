/*
 * Decides whether a subscription counts as active from its status and an optional due date.
 */
using System;

namespace Dorladex.Models
{
    public static class SubscriptionStatusExtensions
    {
        #region Public Methods

        /// <summary>
        /// Enrolled is always active. Canceled and Free are active while a due date is present and
        /// not yet passed. Every other status is inactive.
        /// </summary>
        public static bool IsActive(this SubscriptionStatus status, DateTime? dueDate)
        {
            if (status == SubscriptionStatus.Enrolled)
            {
                return true;
            }

            if (!dueDate.HasValue)
            {
                return false;
            }

            if (status != SubscriptionStatus.Canceled && status != SubscriptionStatus.Free)
            {
                return false;
            }

            // The due date is compared with GetDateOf of the current UTC time, so a due date equal
            // to that value still counts as active.
            if (dueDate >= DateTime.UtcNow.GetDateOf())
            {
                return true;
            }

            return false;
        }

        #endregion
    }
}

using System.Collections.Generic;
using System.Linq;

using Dorladex.Models;

namespace Dorladex.Notifications
{
    /// <summary>
    /// The notifications the user can see in the app: those neither hidden nor dismissed.
    /// </summary>
    internal class VisibleNotificationCollection
    {
        private readonly IEnumerable<Notification> notifications;

        public VisibleNotificationCollection(IEnumerable<Notification> notifications)
        {
            this.notifications = notifications.Where(notification => !notification.Hidden && !notification.Dismissed);
        }

        /// <summary>
        /// The visible notifications not seen yet, as shown on the app's badge.
        /// </summary>
        public int UnseenCount
        {
            get { return this.notifications.Count(notification => !notification.Seen); }
        }

        public static implicit operator VisibleNotificationCollection(NotificationCollection notifications)
        {
            return new VisibleNotificationCollection(notifications);
        }
    }
}

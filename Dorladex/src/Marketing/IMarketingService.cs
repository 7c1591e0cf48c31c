/*
 * Full and mini marketing notifications, each fetched directly and marked as seen through a
 * callback.
 */
using System;
using Dorladex.Models;

namespace Dorladex.Marketing {
    public interface IMarketingService {
        MarketingNotification GetFullNotification();
        MarketingNotification GetMiniNotification();

        void MarkFullNotificationAsSeen(Action callback);
        void MarkMiniNotificationAsSeen(Action callback);
    }
}

/*
 * Bit flags for reminder lead times that combine with |. The short names alias the Before names.
 */
using System;

namespace Dorladex.Models
{
    [Flags]
    public enum NotificationPreferences
    {
        None = 0,
        TwoWeeksBefore = 1,
        OneWeekBefore = 2,
        ThreeDaysBefore = 4,
        OneWeek = OneWeekBefore,
        ThreeDays = ThreeDaysBefore,
        TwoWeeks = TwoWeeksBefore,
    }
}

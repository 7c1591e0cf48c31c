/*
 * Carries a channel URI, two nullable dismissal timestamps and a string of device properties.
 */
using System;

namespace Dorladex.Models.Requests
{
    public class UpdateDeviceRequest
    {
        public string ChannelUri { get; set; }
        public DateTime? NotificationsPromptDismissed { get; set; }
        public DateTime? InlineReviewDismissed { get; set; }
        public string Properties { get; set; }
    }
}

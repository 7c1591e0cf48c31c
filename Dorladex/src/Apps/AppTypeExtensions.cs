/*
 * Maps each of the six handled AppType values to a lowercase channel string; Text maps to "sms"
 * and Picker to "more" rather than to their own names.
 */
using System;

namespace Dorladex.Apps
{
    public static class AppTypeExtensions
    {
        public static string ToBranchChannel(this AppType type)
        {
            switch (type)
            {
                case AppType.Email:
                    return "email";
                case AppType.Facebook:
                    return "facebook";
                case AppType.Text:
                    return "sms";
                case AppType.Twitter:
                    return "twitter";
                case AppType.Url:
                    return "url";
                case AppType.Picker:
                    return "more";
                default:
                    // Any other value, including an integer cast to AppType that names no member,
                    // throws instead of returning a default.
                    throw new ArgumentOutOfRangeException(nameof(type));
            }
        }
    }
}

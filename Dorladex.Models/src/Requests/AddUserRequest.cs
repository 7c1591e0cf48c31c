/*
 * Carries what is sent when creating a user: user type, credentials and zip code, device and app
 * details, an attributed user id, two link data strings, six split-test group values and an
 * advertising id.
 */
using Newtonsoft.Json;

namespace Dorladex.Models.Requests
{
    public class AddUserRequest
    {
        public UserType Type { get; set; }

        public string Username { get; set; }
        public string Password { get; set; }
        public string ZipCode { get; set; }

        public string DeviceType { get; set; }
        public string DeviceName { get; set; }
        public string DeviceUniqueId { get; set; }
        public bool Development { get; set; }
        public string Language { get; set; }
        public bool NotificationsEnabled { get; set; }
        public string AppVersion { get; set; }
        public string TimeZone { get; set; }
        public string CarrierName { get; set; }

        /// <summary>
        /// AttributedUserId is a plain string id, and BranchData and DeepLinkData below are raw
        /// strings, not parsed types.
        /// </summary>
        public string AttributedUserId { get; set; }

        public string BranchData { get; set; }
        public string DeepLinkData { get; set; }

        /// <summary>
        /// The six split-test properties each use a distinct type, SplitTestGroups through
        /// SplitTestGroups6.
        /// </summary>
        public SplitTestGroups SplitTestGroups { get; set; }
        public SplitTestGroups2 SplitTestGroups2 { get; set; }
        public SplitTestGroups3 SplitTestGroups3 { get; set; }
        public SplitTestGroups4 SplitTestGroups4 { get; set; }
        public SplitTestGroups5 SplitTestGroups5 { get; set; }
        public SplitTestGroups6 SplitTestGroups6 { get; set; }

        public string AdvertisingId { get; set; }
    }
}

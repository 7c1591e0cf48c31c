/*
 * Central application contract. It exposes background state, the PIN flag, the navigator, the
 * client and one service per area (apps, message box, analytics, authentication, credentials,
 * marketing, notifications, permissions), plus clipboard copy. PinRequired is the only settable
 * member.
 */
using Dorladex.Analytics;
using Dorladex.Apps;
using Dorladex.Authentication;
using Dorladex.Controls;
using Dorladex.Credentials;
using Dorladex.Data;
using Dorladex.Marketing;
using Dorladex.Navigation;
using Dorladex.Notifications;
using Dorladex.Permissions;

namespace Dorladex {
    public interface IApplication {
        bool IsInBackground { get; }

        bool PinRequired { get; set; }

        INavigator Navigator { get; }

        DorladexClient Client { get; }

        IAppService Apps { get; }

        IMessageBoxService MessageBox { get; }

        IAnalyticsService Analytics { get; }

        IAuthenticationService Authentication { get; }

        ICredentialService Credentials { get; }

        IMarketingService Marketing { get; }

        INotificationService Notifications { get; }

        IPermissionsService Permissions { get; }

        void CopyToClipboard(string text);
    }
}

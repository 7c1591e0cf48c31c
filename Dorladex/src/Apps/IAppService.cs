/*
 * Sharing service: referral URLs arrive through a callback, and shares go straight to an app or
 * through a picker.
 */
using System;

namespace Dorladex.Apps {
    public interface IAppService {
        void GetReferralUrl(AppType app, Action<string> callback);

        AppType[] GetSupportedApps();

        void ShareToApp(AppType type, string message, string url);

        void ShareWithPicker(string message, string url, Action callback);
    }
}

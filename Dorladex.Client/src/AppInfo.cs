using System;
using System.Reflection;

namespace Dorladex
{
    public static class AppInfo
    {
        const int Year = 2019;

        static readonly string version;
        static readonly string versionNum;
        static readonly DateTime date;

        static AppInfo()
        {
            var ver = new AssemblyName(typeof(AppInfo).GetTypeInfo().Assembly.FullName).Version;

            var month = ver.Revision / 100;
            var day = ver.Revision % 100;

            version = ver.ToString();
            versionNum = ver.Major.ToString("d1") + ver.Minor.ToString("d2") + ver.Build.ToString("d3");
            date = new DateTime(Year, month, day);
        }

        public static bool IsDebug
        {
            get
            {
#if DEBUG
                return true;
#else
                return false;
#endif
            }
        }

        public static bool IsDevelopment
        {
            get
            {
#if DEV
                return true;
#else
                return false;
#endif
            }
        }

        public static string FullName => DeviceInfo.IsAmazonFire ? "Prism for Fire" : "Prism for Android";

        public static string AppId => null;

        public static string AppsFlyerKey => "APPSFLYER_KEY_PLACEHOLDER";

        public static string FacebookAppId => "FACEBOOK_APP_ID_PLACEHOLDER";

        public static string BranchAppKey => "BRANCH_APP_KEY_PLACEHOLDER";

        public static string MixpanelProductionToken => "MIXPANEL_PRODUCTION_TOKEN_PLACEHOLDER";

        public static string MixpanelSandboxToken => "MIXPANEL_SANDBOX_TOKEN_PLACEHOLDER";

        public static string AdwordsConversionId => "ADWORDS_CONVERSION_ID_PLACEHOLDER";
        public static string AdwordsInstallLabel => null;
        public static string AdwordsPayBillLabel => "ADWORDS_PAY_BILL_LABEL_PLACEHOLDER";

        public static string PackageId => "com.dorladex.android";

        public static string Version => version;

        public static string VersionNum => versionNum;

        public static string UserAgentName => $"Dorladex-Android/{Version}";

        public static DateTime Date => date;
    }
}

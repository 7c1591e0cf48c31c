/*
 * Wraps the Branch SDK for Android. A shared SDK instance is created from a context, sessions are
 * started per activity, and referral links and user identity are handled through extension methods
 * on BranchAndroid. SDK results arrive on private listener objects, which pass them to one
 * delegate as a (result, error) pair with null in the slot that does not apply.
 */
namespace Dorladex.Apps
{
    using Android.App;
    using Android.Content;
    using BranchXamarinSDK;
    using System.Collections.Generic;

    public static class BranchExtensions
    {
        /// <summary>
        /// Creates the SDK's auto instance from the given context; the instance it returns is not
        /// kept here.
        /// </summary>
        public static void OnCreate(Context appContext)
        {
            BranchAndroid.GetAutoInstance(appContext);
        }

        public static void OnActivated(this Activity activity, string appKey, BranchSessionCallback callback)
        {
            // Debug is set before Init so that the flag is already in place for the session being
            // started.
            Branch.Debug = AppInfo.IsDebug;
            BranchAndroid.Init(activity, appKey, new BranchSessionListener(callback));
        }

        public static void GetShortReferralUrl(this BranchAndroid branch, string channel, Dictionary<string, object> options, BranchUrlCallback callback)
        {
            // Every link built here carries the fixed feature "referral"; only the channel changes
            // from call to call.
            var linkProperties = new BranchLinkProperties()
            {
                channel = channel,
                feature = "referral"
            };
            var branchUniversalObject = new BranchUniversalObject();
            // Each entry of options goes into the universal object's metadata before the short URL
            // is requested.
            branchUniversalObject.metadata.loadFromDictionary(options);

            branch.GetShortURL(new BranchUrlListener(callback), branchUniversalObject, linkProperties);
        }

        public static void ClearIdentity(this BranchAndroid branch)
        {
            // With a null callback, success or failure of the logout is never reported back.
            branch.Logout(null);
        }


        public static void SetIdentity(this BranchAndroid branch, string identity)
        {
            // Null callback again: the identity call's outcome is not reported.
            branch.SetIdentity(identity, null);
        }


        class BranchSessionListener : IBranchSessionInterface
        {
            private BranchSessionCallback callback;

            public BranchSessionListener(BranchSessionCallback callback)
            {
                this.callback = callback;
            }

            public void InitSessionComplete(Dictionary<string, object> data)
            {
                // Only string values are kept, so data {"a": "x", "b": 5} reaches the callback as
                // {"a": "x"}.
                var dict = new Dictionary<string, string>();
                foreach (var pair in data)
                {
                    var value = pair.Value;
                    if (value is string)
                    {
                        dict[pair.Key] = (string)value;
                    }
                }
                callback.Invoke(dict, null);
            }

            public void SessionRequestError(BranchError error)
            {
                callback.Invoke(null, error);
            }
        }

        class BranchUrlListener : IBranchUrlInterface
        {
            private BranchUrlCallback callback;

            public BranchUrlListener(BranchUrlCallback callback)
            {
                this.callback = callback;
            }

            public void ReceivedUrl(string uri)
            {
                callback.Invoke(uri, null);
            }

            public void UrlRequestError(BranchError error)
            {
                callback.Invoke(null, error);
            }
        }
    }
}

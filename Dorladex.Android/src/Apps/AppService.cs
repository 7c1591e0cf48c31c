/*
 * Android side of the sharing and referral service. OnStarted starts a Branch session from an
 * activity and passes any link options to the base class. The base class then stores them, or
 * holds them until sign-in begins. The ShareTo* overrides map each share target to an Android
 * intent, a Facebook dialog or an action sheet. The base class calls these from ShareToApp, and
 * calls OnIdentityChanged when the client signs in or out. Both GetReferralUrl and the Branch
 * identity calls depend on the branch field, which is set only after the session callback
 * succeeds, so before that referral URLs come back as null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Net;
using Android.Telephony;
using BranchXamarinSDK;
using Java.IO;
using Dorladex.Analytics;
using Dorladex.Apps;
using Dorladex.Controls;
using Dorladex.Logging;
using Dorladex.Resources;
using Dorladex.Utilities;
using AndroidUri = Android.Net.Uri;
using Xamarin.Facebook.Share.Model;
using Xamarin.Facebook.Share.Widget;
using Dorladex.Controllers;
using Java.Lang;
using Dorladex.Data;
using Android.OS;
using Java.Nio.FileNio;
using Android.Content.PM;
using Android.Support.V4.Content;

namespace Dorladex.Apps
{
    internal sealed class AppService: AppServiceBase
    {
        #region Constructors

        public AppService(DorladexClient client, IAnalyticsService analytics, DorladexLogger logger)
            :base(client, analytics, logger)
        {}

        #endregion

        #region Public Methods

        /// <summary>
        /// Two fields guard this call. While the session callback is pending, activating blocks a
        /// second start. Once a session exists, a non-null branch blocks it. If the callback
        /// reports an error, branch stays null, so a later call starts the session again.
        /// </summary>
        public void OnStarted(Activity activity)
        {
            if (activating || branch != null)
                return;

            activating = true;

            activity.OnActivated(AppInfo.BranchAppKey, (options, error) =>
            {
                // This is cleared first, so the error return and a caught exception both leave the
                // service able to retry on the next OnStarted.
                activating = false;

                try
                {
                    if (error != null)
                    {
                        Logger.LogWarning("AppService", "Failed to initialize session.\r\n\r\n" +  "{0}", error.ErrorMessage);
                        return;
                    }

                    // The instance is stored only on success, so GetReferralUrl and
                    // OnIdentityChanged treat a null branch as "no session yet".
                    branch = BranchAndroid.getInstance();
                    // These values go to the SDK unchanged: 3 retries, and 1000 for both the
                    // network timeout and the retry interval.
                    branch.SetMaxRetries(3);
                    branch.SetNetworkTimeout(1000);
                    branch.SetRetryInterval(1000);

                    // GetReferralUrl puts the sharing user's id under this same key when it builds
                    // a link. When such a link opens the app, the value comes back here.
                    // OnAttributed then stores it, or holds it until sign-in begins.
                    if (options.ContainsKey(UserIdKey))
                        OnAttributed(options[UserIdKey]);

                    // Every non-empty option set is serialized with JsonUtility and kept as one
                    // string, whether or not it held a user id. An empty set stores nothing.
                    if (options.Count > 0)
                    {
                        var data = JsonUtility.Serialize(options);
                        OnSaveBranchData(data);
                    }
                }
                catch (System.Exception ex)
                {
                    // Exceptions inside the SDK callback are logged and not rethrown, so a failed
                    // attribution never stops activity start-up.
                    Logger.LogException("AppService", ex);
                }
            });
        }

            
        #endregion

        #region AppServiceBase Methods

        /// <summary>
        /// With no session, the callback is invoked synchronously with null. Otherwise it gets
        /// whatever URL the SDK returns, and the error is only logged, so callers must be ready for
        /// a null URL either way.
        /// </summary>
        public override void GetReferralUrl(AppType app, Action<string> callback)
        {
            Logger.LogInfo("AppService", "Getting referral URL. Type=" + app);

            if (branch == null)
            {
                Logger.LogWarning("AppService", "Failed to generate referral URL. No Branch instance.");
                callback(null);
                return;
            }
            // The link carries the current session's user id under UserIdKey. That is what a
            // recipient's OnStarted later reads back for attribution.
            var @params = new Dictionary<string, object>()
            {
                { UserIdKey, Client.Session.UserId }
            };

            branch.GetShortReferralUrl(app.ToBranchChannel(), @params, (url, error) =>
            {
                if (error != null)
                {
                    Logger.LogWarning("AppService", "Failed to generate referral URL.\r\n\r\n" +   "{0}", error.ErrorMessage);
                }

                callback(url);
            });
        }

        /// <summary>
        /// The list order sets the action-sheet order: Text, Email, Facebook, Twitter. Email is
        /// always included. Text needs a telephony radio, so a device whose PhoneType is None, such
        /// as a Wi-Fi-only tablet, gets Email first.
        /// </summary>
        public override AppType[] GetSupportedApps()
        {
            var supported = new List<AppType>();
            if (TelephonyManager.FromContext(global::Android.App.Application.Context).PhoneType != PhoneType.None)
                supported.Add(AppType.Text);

            supported.Add(AppType.Email);

            // Facebook is offered if either share path can work: the installed app, used by the
            // intent fallback, or a share dialog able to show link content.
            if (DeviceInfo.HasFacebookApp || ShareDialog.CanShow(Class.FromType(typeof(ShareLinkContent))))
                supported.Add(AppType.Facebook);

            if (DeviceInfo.HasTwitterApp)
                supported.Add(AppType.Twitter);

            return supported.ToArray();
        }

        /// <summary>
        /// The base class calls this when the client reaches SignedIn (with the user id) or
        /// SignedOut (with null). With no Branch session yet, only analytics is updated, and the
        /// Branch identity is not set later when the session starts.
        /// </summary>
        protected override void OnIdentityChanged(string userId)
        {
            if (branch != null)
            {
                if (string.IsNullOrEmpty(userId))
                    branch.ClearIdentity();
                else
                    branch.SetIdentity(userId, null);
            }

            Analytics.UpdateIdentity();
        }

        /// <summary>
        /// ActionSendto with a bare mailto: URI limits the chooser to email apps. Success means
        /// only that StartActivity returned without throwing, not that a mail was sent. The
        /// callback then passes that result to analytics.
        /// </summary>
        protected override void ShareToEmail(string message, string url, Action<bool> callback)
        {
            var success = false;
            try
            {
                var intent = new Intent(Intent.ActionSendto);
                intent.SetData(AndroidUri.Parse("mailto:"));
                // NewTask is set because the launch goes through the controller rather than
                // directly from a foreground activity.
                intent.SetFlags(ActivityFlags.NewTask);
                intent.PutExtra(Intent.ExtraSubject, Strings.InviteEmailSubject);
                // The body is the message, a blank line, then the URL.
                intent.PutExtra(Intent.ExtraText, message + "\r\n\r\n" + url);

                Logger.LogInfo("AppService", "Launching email activity. Intent={0}", intent.ToString());
                DorladexApplication.Current.Controller.StartActivity(intent);

                success = true;
            }
            catch (System.Exception ex)
            {
                Logger.LogException("AppService", ex, "Failed to launch activity to send e-mail.");
            }

            if (callback != null)
                callback(success);
        }

        /// <summary>
        /// In the dialog path, true is reported as soon as the dialog is shown, not when a post
        /// completes. Otherwise the message and URL are sent as plain text to the Facebook app's
        /// package, where success means a matching activity was found.
        /// </summary>
        protected override void ShareToFacebook(string message, string url, Action<bool> callback)
        {
            if (ShareDialog.CanShow(Class.FromType(typeof(ShareLinkContent))))
            {
                var content = new ShareLinkContent.Builder().SetContentUrl(url).Build();
                new ShareDialog(DorladexApplication.Current.Controller).Show(content);

                if (callback != null)
                    callback(true);
            }
            else
            {
                ShareToSocialMedia(message + " " + url, "com.facebook.katana", callback);
            }
        }

        /// <summary>
        /// The sms: scheme limits the target to messaging apps. The sms_body extra carries the
        /// message with the URL, and ExtraText carries only the message, for apps that read that
        /// key instead.
        /// </summary>
        protected override void ShareToText(string message, string url, Action<bool> callback)
        {
            var success = false;
            try
            {
                var intent = new Intent(Intent.ActionSendto);
                intent.SetData(AndroidUri.Parse("sms:"));
                intent.SetFlags(ActivityFlags.NewTask);
                intent.PutExtra("sms_body", message + " " + url);
                intent.PutExtra(Intent.ExtraText, message);
                    
                Logger.LogInfo("AppService", "Launching text message activity. Intent={0}", intent.ToString());
                DorladexApplication.Current.Controller.StartActivity(intent);

                success = true;
            }
            catch (System.Exception ex)
            {
                Logger.LogException("AppService", ex, "Failed to launch activity to send text message.");
            }

            if (callback != null)
                callback(success);
        }

        /// <summary>
        /// The caller's message is replaced by the fixed Twitter invite string, and only the URL is
        /// kept.
        /// </summary>
        protected override void ShareToTwitter(string message, string url, Action<bool> callback)
        {
            ShareToSocialMedia(Strings.InviteTwitterMessage + " " + url, "com.twitter.android", callback);
        }

        /// <summary>
        /// Picker sharing is not implemented on this platform, so ShareToApp with AppType.Picker
        /// throws from here.
        /// </summary>
        protected override void ShareToPicker(string message, string url, Action<bool> callback)
        {
            throw new NotSupportedException();
        }

        protected override void ShareToPickerAsFile(string message, string url, Action<bool> callback)
        {
            if (DeviceInfo.IsLevelMarshmallow)
            {
                File pdfFile = new Java.IO.File(url);
                if (pdfFile.Exists())
                {
                    DorladexController controller = DorladexApplication.Current.Controller;
                    var items = new List<ActionSheetTextItem>();
                    // Each command captures the file and the arguments and runs only when the user
                    // taps its item. Until then, nothing is granted or launched.
                    items.Add(new ActionSheetTextItem(Strings.ShareSendStatement, new Command(() => ShareStatement(message, url, pdfFile, callback) )){Image = new MBImage("Images/action_item_email")});
                    items.Add(new ActionSheetTextItem(Strings.ShareViewStatementInOtherApp, new Command(() => ViewStatement(message, url, pdfFile, callback))){Image = new MBImage("Images/action_item_biller")});
                   
                    ActionSheet actionSheet = controller.ActionSheet;
                    actionSheet.Image = new MBImage("Images/action_title_web");
                    actionSheet.Title = Strings.ActionSheetShare;
                    actionSheet.Show(items.ToArray());
                }
            }
            else
            {
                File pdfFile = new File(url);
                if (pdfFile.Exists())
                {
                    AndroidUri uri = AndroidUri.FromFile(pdfFile);

                    Intent intent = new Intent(Intent.ActionView);
                    intent.SetDataAndType(uri, "application/pdf");
                    intent.SetFlags(ActivityFlags.ClearTop);
                    intent.AddFlags(ActivityFlags.GrantReadUriPermission);

                    DorladexApplication.Current.Controller.StartActivity(Intent.CreateChooser(intent, message));
                }
            }

        }

        /// <summary>
        /// Attaches the PDF as a stream to an ActionSend chooser. GetUriForFile needs the authority
        /// PackageId + ".provider" to match a FileProvider declared by the app, or it throws.
        /// </summary>
        private void ShareStatement(string message, string url, File pdfFile, Action<bool> callback)
        {
            {
                AndroidUri uri =  FileProvider.GetUriForFile(Android.App.Application.Context, AppInfo.PackageId+".provider" , pdfFile);

                Intent intent = new Intent(Intent.ActionSend);
                intent.SetType("application/pdf");
                intent.SetFlags(ActivityFlags.ClearTop);
                intent.AddFlags(ActivityFlags.GrantReadUriPermission);
                // ExtraStream is where send targets read the attached file. GrantReadUriPermission
                // lets the chosen app open the content URI.
                intent.PutExtra(Intent.ExtraStream, uri);

                global::Android.App.Application.Context.GrantUriPermission(AppInfo.PackageId, uri, ActivityFlags.GrantReadUriPermission);

                DorladexApplication.Current.Controller.StartActivity(Intent.CreateChooser(intent, message));
            }
        }

        /// <summary>
        /// Opens the same content URI in a PDF viewer chooser. The data and type are set together,
        /// so viewers are matched by both the URI and the application/pdf type.
        /// </summary>
        private void ViewStatement(string message, string url, File pdfFile, Action<bool> callback)
        {
            {
                AndroidUri uri =  FileProvider.GetUriForFile(Android.App.Application.Context, AppInfo.PackageId+".provider" , pdfFile);

                Intent intent = new Intent(Intent.ActionView);
                intent.SetDataAndType(uri, "application/pdf");
                intent.SetFlags(ActivityFlags.ClearTop);
                intent.AddFlags(ActivityFlags.GrantReadUriPermission);
                intent.PutExtra(Intent.ExtraStream, uri);

                global::Android.App.Application.Context.GrantUriPermission(AppInfo.PackageId, uri, ActivityFlags.GrantReadUriPermission);

                DorladexApplication.Current.Controller.StartActivity(Intent.CreateChooser(intent, message));
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Queries every activity that accepts a text/plain ActionSend. The first one whose package
        /// name starts with packageName is launched explicitly, so for example
        /// "com.twitter.android" skips the chooser. If no package matches, success stays false and
        /// nothing is shown.
        /// </summary>
        private void ShareToSocialMedia(string message, string packageName, Action<bool> callback)
        {
            var success = false;
            try
            {
                var intent = new Intent(Intent.ActionSend);
                intent.PutExtra(Intent.ExtraText, message);
                intent.SetType("text/plain");

                var packages = Application.Context.PackageManager.QueryIntentActivities(intent, PackageInfoFlags.MatchDefaultOnly);
                foreach (var resolve in packages)
                {
                    var activity = resolve.ActivityInfo;
                    if (activity.PackageName.StartsWith(packageName))
                    {
                        intent.SetClassName(activity.PackageName, activity.Name);
                        DorladexApplication.Current.Controller.StartActivity(intent);

                        success = true;
                        break;
                    }
                }
            }
            catch (System.Exception ex)
            {
                Logger.LogException("AppService", ex, "Failed to launch activity to post to Twitter.");
            }

            if (callback != null)
                callback(success);
        }

        #endregion

        #region Private Fields

        /// <summary>
        /// This is null until OnStarted's callback succeeds. Every Branch call in this class checks
        /// it first.
        /// </summary>
        private BranchAndroid branch;
        /// <summary>
        /// This is true only while OnStarted's session callback is pending.
        /// </summary>
        private bool activating;

        #endregion
    }
}

/*
 * Platform-independent part of the sharing and referral service. ShareToApp routes a chosen app
 * type to the matching abstract ShareTo* method and reports each outcome to analytics.
 * ShareWithPicker builds the share action sheet from GetSupportedApps. Attribution data reported
 * by the subclass is written to local settings at once when the client is not Idle. Otherwise it
 * is held in two fields and flushed when the status becomes SigningIn. SignedIn and SignedOut
 * status changes become OnIdentityChanged calls with the session user id or null.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Text;
using Dorladex.Analytics;
using Dorladex.Controls;
using Dorladex.Data;
using Dorladex.Logging;
using Dorladex.Models;
using BranchXamarinSDK;
using Dorladex.Resources;

namespace Dorladex.Apps
{
    internal abstract class AppServiceBase:IAppService
    {
        #region Constructors

        protected AppServiceBase(DorladexClient client, IAnalyticsService analytics, DorladexLogger logger)
        {
            this.analytics = analytics;
            this.client = client;
            // This subscription drives both the deferred attribution writes and the identity
            // updates, so client must be non-null when the subclass is constructed.
            this.client.PropertyChanged += OnClientPropertyChanged;

            this.logger = logger;
        }

        #endregion

        #region Protected Properties

        protected IAnalyticsService Analytics
        {
            get { return this.analytics; }
        }

        protected DorladexClient Client
        {
            get { return this.client; }
        }

        protected DorladexLogger Logger
        {
            get { return this.logger; }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Shows one action item per supported app. Tapping an item shares through ShareToApp and
        /// then runs the callback, whether or not the share succeeded.
        /// </summary>
        public void ShareWithPicker(string message, string url, Action callback)
        {
            var controller = DorladexApplication.Current.Controller;
            var apps = GetSupportedApps();

            var converterImage = new AppTypeToActionSheetImageConverter();
            var converterName = new AppTypeToNameConverter();

            // Select is lazy, so the converters and commands for each app are built only when
            // ToArray runs on the last line.
            var items = apps.Select(a => new ActionSheetTextItem
            {
                Command = new Command(() =>
                {
                    ShareToApp(a, message, url);

                    if (callback != null)
                        callback();
                }),
                Image = (MBImage)converterImage.Convert(a, typeof(MBImage), null, CultureInfo.CurrentCulture),
                IsImageMaskEnabled = false,
                Text = (string)converterName.Convert(a, typeof(string), null, CultureInfo.CurrentCulture)
            });

            var actionSheet = controller.ActionSheet;
            actionSheet.Image = new MBImage("Images/action_title_web");
            actionSheet.Title = Strings.ActionSheetShare;
            actionSheet.Show(items.ToArray());
        }

        /// <summary>
        /// Every share reports (app, success) to analytics through this callback. An AppType not
        /// listed in the switch does nothing, and analytics is not called for it.
        /// </summary>
        public void ShareToApp(AppType app, string message, string url)
        {
            Action<bool> callback = success =>
            {
                analytics.OnShare(app, success);
            };

            switch(app)
            {
                case AppType.Email:
                    ShareToEmail(message, url, callback);
                    break;

                case AppType.Facebook:
                    ShareToFacebook(message, url, callback);
                    break;

                case AppType.Picker:
                    ShareToPicker(message, url, callback);
                    break;

                    case AppType.FilePicker:
                    ShareToPickerAsFile(message, url, callback);
                    break;

                case AppType.Text:
                    ShareToText(message, url, callback);
                    break;

                case AppType.Twitter:
                    ShareToTwitter(message, url, callback);
                    break;
            }
        }

        #endregion

        #region Public Methods (implemented)

        public abstract void GetReferralUrl(AppType app, Action<string> callback);

        public abstract AppType[] GetSupportedApps();

        #endregion

        #region Protected Methods

        /// <summary>
        /// An empty id is ignored. For example, a link opened while the client is Idle is held
        /// here, then written when sign-in starts and the status becomes SigningIn. A second call
        /// while Idle overwrites the first held value.
        /// </summary>
        protected virtual void OnAttributed(string userId)
        {
            if (string.IsNullOrEmpty(userId))
                return;

            if (client.Status != DorladexClientStatus.Idle)
            {
                logger.LogInfo("AppService", "Storing attributedUserId ({0})", userId);
                client.UpdateLocalSettings(attributedUserId: userId);
                return;
            }
            logger.LogInfo("AppService", "Delayed storing attributedUserId ({0})", userId);
            attributedUserId = userId;
        }

        /// <summary>
        /// The same rule applies, but without an empty check. A null or empty value held while Idle
        /// is never flushed, because the SigningIn handler skips empty values.
        /// </summary>
        protected virtual void OnSaveBranchData(string data)
        {
            if (client.Status != DorladexClientStatus.Idle)
            {
                logger.LogInfo("AppService", "Storing branch data");
                client.UpdateLocalSettings(branchData: data);
                return;
            }
            logger.LogInfo("AppService", "Delayed storing branch data");
            branchData = data;
        }

        protected abstract void OnIdentityChanged(string userId);

        protected abstract void ShareToEmail(string message, string url, Action<bool> callback);
        protected abstract void ShareToFacebook(string message, string url, Action<bool> callback);
        protected abstract void ShareToPicker(string message, string url, Action<bool> callback);
        protected abstract void ShareToPickerAsFile(string message, string url, Action<bool> callback);
        protected abstract void ShareToText(string message, string url, Action<bool> callback);
        protected abstract void ShareToTwitter(string message, string url, Action<bool> callback);
   

        #endregion

        #region Private Methods

        /// <summary>
        /// Only Status changes matter. Each held value is written once at SigningIn and then
        /// cleared, so a later sign-in does not write it again.
        /// </summary>
        private void OnClientPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if(e.PropertyName == "Status")
            {
                switch(client.Status)
                {
                    case DorladexClientStatus.SigningIn:
                        if (!string.IsNullOrEmpty(attributedUserId))
                        {
                            logger.LogInfo("AppService", "Storing attributedUserId ({0})", attributedUserId);
                            client.UpdateLocalSettings(attributedUserId: attributedUserId);
                            attributedUserId = null;
                        }
                        if (!string.IsNullOrEmpty(branchData))
                        {
                            logger.LogInfo("AppService", "Storing branchData");
                            client.UpdateLocalSettings(branchData: branchData);
                            branchData = null;
                        }
                        break;

                    case DorladexClientStatus.SignedIn:
                        logger.LogInfo("AppService", "Client.Status=SignedIn; Setting user identity ({0})", client.Session.UserId);
                        OnIdentityChanged(client.Session.UserId);
                        break;

                    case DorladexClientStatus.SignedOut:
                        logger.LogInfo("AppService", "Client.Status=SignedOut; Clearing user identity");
                        OnIdentityChanged(null);
                        break;
                }
            }
        }

        #endregion

        #region Private Fields

        private DorladexLogger logger; 

        private readonly DorladexClient client;
        /// <summary>
        /// This holds a deferred referrer id while the client is Idle. It is null once flushed.
        /// </summary>
        private string attributedUserId;
        /// <summary>
        /// This holds deferred link data in JSON while the client is Idle. It is null once flushed.
        /// </summary>
        private string branchData;
        private readonly IAnalyticsService analytics; 

        #endregion

        #region Internal Constants

        protected static readonly string CampaignKey = "~campaign";
        protected static readonly string ChannelKey = "~channel";
        /// <summary>
        /// This key is shared by outgoing referral link parameters and incoming link options, so
        /// both sides must use the same string.
        /// </summary>
        protected static readonly string UserIdKey = "user_id";

        #endregion
    }
}

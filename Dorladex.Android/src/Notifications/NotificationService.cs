/*
 * Connects the app's messaging service to Android's notification system. The constructor
 * subscribes to the messaging service's registration and message events, and the base class's
 * abstract hooks are filled in with Android calls. Registration starts in
 * OnRegisterForNotifications, which stores the caller's callback; the Registered event later
 * answers that callback once and then reports success or failure to the base class. Each incoming
 * message is copied into a DeviceNotification and handed to the base class, which decides whether
 * to show an in-app toast or call back into OnAddNotification to post a system notification.
 * Posting, cancelling and badge updates go through NotificationManagerCompat and the BadgeUpdater
 * built in the constructor.
 */
using System;
using System.Collections.Concurrent;

using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Media;
using Android.Net;
using Android.OS;
using Android.Provider;
using Android.Support.V4.App;
using Android.Text;
using Android.Text.Style;

using Dorladex.Analytics;
using Dorladex.Controllers;
using Dorladex.Controllers.Start;
using Dorladex.Controls;
using Dorladex.Messaging;
using Dorladex.Models;
using Dorladex.Navigation;
using Dorladex.Resources;
using Dorladex.Scheduling;
using Dorladex.ViewModels.Billers;

namespace Dorladex.Notifications
{
    /// <summary>
    /// Defines the Android implementation of the notification service.
    /// </summary>
    internal class NotificationService : NotificationServiceBase
    {
        /// <summary>
        /// Built from the application context at construction; it receives every badge count the
        /// base class passes to OnUpdateBadgeCount.
        /// </summary>
        private Dorladex.BadgeUpdater badge;
        private Dorladex.Messaging.MessagingService messaging;
        private INavigator navigator;
        /// <summary>
        /// Callback from the latest OnRegisterForNotifications call. OnMessagingRegistered invokes
        /// it at most once and then clears it. It is null when registration was started internally
        /// with no caller waiting.
        /// </summary>
        private Action<bool> registerCallback;

        internal NotificationService(Dorladex.Messaging.MessagingService messaging, DorladexClient client, Dorladex.Logging.DorladexLogger logger, NavigatorBase navigator, IMessageBoxService messageBox, IAnalyticsService analytics)
            : base(client, logger, navigator, messageBox, analytics)
        {
            DorladexApplication app = DorladexApplication.Current;
            this.badge = new Dorladex.BadgeUpdater(logger, app.ApplicationContext);
            this.messaging = messaging;
            // These subscriptions are the only way registration results and incoming messages
            // reach the base class, so they are wired before any Register call can happen.
            this.messaging.Registered += new EventHandler<Dorladex.Messaging.MessagingRegisteredEventArgs>(OnMessagingRegistered);
            this.messaging.RegistrationRequired += new EventHandler<Dorladex.Messaging.MessagingRegistrationRequiredEventArgs>(OnMessagingRegistrationRequired);
            this.messaging.MessageReceived += new EventHandler<Dorladex.Messaging.MessagingMessageReceivedEventArgs>(OnMessagingMessageReceived);
            this.navigator = navigator;
        }

        /// <summary>
        /// The callback is stored before Register is called, so a Registered event raised during
        /// that call can still find it. A second call made before the first result arrives replaces
        /// the stored callback.
        /// </summary>
        protected override void OnRegisterForNotifications(Action<bool> callback)
        {
            this.registerCallback = callback;
            this.messaging.Register();
        }

        protected override void OnUnregisterForNotifications()
        {
            this.messaging.Unregister();
        }

        /// <summary>
        /// Answers true at once if the OS allows notifications for this app. Otherwise it opens the
        /// app's entry in system settings and answers false without waiting for the user's choice
        /// there. If NotificationManagerCompat.From yields null, the navigator's help page is shown
        /// instead and the callback is not invoked.
        /// </summary>
        protected override void OnEnablePlatformNotifications(Action<bool> callback)
        {
            DorladexApplication app = DorladexApplication.Current;
            var notifications = Android.Support.V4.App.NotificationManagerCompat.From(app.ApplicationContext);
            if (notifications != null)
            {
                if (notifications.AreNotificationsEnabled())
                {
                    callback(true);

                }
                else
                {
                    // The "package:" URI selects this app's own details page in system settings.
                    app.Controller.StartActivity(new Intent("android.settings.APPLICATION_DETAILS_SETTINGS", Android.Net.Uri.Parse("package:" + app.PackageName)));
                    callback(false);
                }
            }
            else
            {
                this.navigator.ViewNotificationsSettingsHelp();
            }
        }

        /// <summary>
        /// Builds and posts one system notification. Tapping it opens DeviceNotificationController
        /// with the notification's fields as extras. The post uses the notification's key as tag
        /// and a fixed id of 0, so posting again with the same key replaces the earlier
        /// notification and OnRemoveNotification can cancel it by the same pair.
        /// </summary>
        protected override void OnAddNotification(DeviceNotification notification)
        {
            var app = DorladexApplication.Current;
            var channelId = "default";

            // A null subtitle becomes empty so the extras, content text, ticker and big-text style
            // all get a string; this also changes the caller's object.
            if (notification.Subtitle == null)
            {
                notification.Subtitle = string.Empty;
            }

            var intent = new Intent(app, typeof(DeviceNotificationController));
            intent.SetFlags(ActivityFlags.SingleTop);
            // Intent equality compares the action but ignores extras. With the shared request code
            // 0 and UpdateCurrent, notifications with different URIs get separate pending intents,
            // while those with the same URI share one whose extras are refreshed by the latest
            // post.
            intent.SetAction(notification.Uri);
            intent.PutExtra("External", notification.External);
            intent.PutExtra("Title", notification.Title);
            intent.PutExtra("Subtitle", notification.Subtitle);
            intent.PutExtra("Uri", notification.Uri);
            intent.PutExtra("UserId", notification.UserId);
            intent.PutExtra("MessageId", notification.MessageId);
            intent.PutExtra("CampaignId", notification.CampaignId);

            // The task stack puts DeviceNotificationController's declared parent activities
            // beneath it, so pressing Back after opening the notification leads into the app.
            var pendingIntentBuilder = Android.Support.V4.App.TaskStackBuilder.Create(app);
            pendingIntentBuilder.AddParentStack(Java.Lang.Class.FromType(typeof(DeviceNotificationController)));
            pendingIntentBuilder.AddNextIntent(intent);

            var pendingIntent = pendingIntentBuilder.GetPendingIntent(0, (int) PendingIntentFlags.UpdateCurrent);
            var image = new MBImage("Images/agents_default");
            // The large icon comes from a bundled image that is cast to BitmapDrawable and then
            // rounded; any other drawable type would throw InvalidCastException here.
            var largeIcon = ((BitmapDrawable) image.Drawable).Bitmap.AddRoundedCorners();

            // The builder targets the "default" channel. On Oreo and later that channel supplies
            // sound, vibration and lights; older versions use the defaults set here and the sound
            // set below.
            var builder = new NotificationCompat.Builder(app, channelId)
                .SetAutoCancel(true)
                .SetContentTitle(notification.Title)
                .SetContentText(notification.Subtitle)
                .SetContentIntent(pendingIntent)
                .SetTicker(notification.Subtitle)
                .SetDefaults((int) NotificationDefaults.Vibrate | (int) NotificationDefaults.Lights)
                .SetSmallIcon(2130838031)
                .SetLargeIcon(largeIcon)
                .SetStyle(new NotificationCompat.BigTextStyle().BigText(notification.Subtitle));

            // The channel is created only when the system has none with this id. An existing
            // channel keeps the settings it already has, and the sound, vibration and lights below
            // are not applied again.
            if (DeviceInfo.IsLevelOreo)
            {
                NotificationManager manager = (NotificationManager) app.GetSystemService(Context.NotificationService);
                NotificationChannel channel = manager.GetNotificationChannel(channelId);

                if (channel == null)
                {
                    AudioAttributes audioAttributes = new AudioAttributes.Builder()
                        .SetContentType(AudioContentType.Sonification)
                        .SetUsage(AudioUsageKind.Notification)
                        .SetLegacyStreamType(Stream.Notification)
                        .Build();

                    // The channel name comes from the localized string resources and is the label
                    // users see in system settings.
                    channel = new NotificationChannel(channelId, Strings.NotificationDefaultChannel, NotificationImportance.Default);
                    channel.SetSound(
                        Android.Net.Uri.Parse(ContentResolver.SchemeAndroidResource + "://" + app.PackageName + "/" + 2131099661),
                        audioAttributes);
                    channel.EnableVibration(true);
                    channel.EnableLights(true);

                    manager.CreateNotificationChannel(channel);
                }
            }
            else
            {
                // Before Oreo there are no channels, so the same resource sound is attached to the
                // notification itself.
                builder.SetSound(Android.Net.Uri.Parse("" + ContentResolver.SchemeAndroidResource + "://" + app.PackageName + "/" + 2131099661));
            }

            // Posts with tag notification.Key and id 0; a later post with the same pair replaces
            // this one.
            NotificationManagerCompat.From(app).Notify(notification.Key, 0, builder.Build());
        }

        protected override void OnRemoveNotification(DeviceNotification notification)
        {
            // Cancels by tag and id 0, the pair used when posting. An empty or null Key falls back
            // to Id as the tag.
            var key = string.IsNullOrEmpty(notification.Key) ? notification.Id : notification.Key;
            var app = DorladexApplication.Current;

            NotificationManagerCompat.From(app).Cancel(key, 0);
        }

        /// <summary>
        /// Clears every notification the app has posted. A Java RuntimeException whose text
        /// contains one of three package or permission messages is swallowed; any other is
        /// rethrown.
        /// </summary>
        protected override void OnRemoveNotifications()
        {
            var app = DorladexApplication.Current;
            var manager = NotificationManagerCompat.From(app);

            try
            {
                manager.CancelAll();
            }
            catch (Java.Lang.RuntimeException ex)
            {
                // ToString includes the Java exception's class and message, so all three checks
                // below search that text.
                var exMessage = ex.ToString();

                // HACK: Resetting NotificationManager seems to occasionally throw an error in some circumstances.
                // Not sure how to verify my guess at the problem, so for now I'm simply suppressing it.

                if (exMessage.Contains("Package android does not belong to") ||
                    exMessage.Contains("nor current process has android.permission.") ||
                    exMessage.Contains("is not allowed to send as package android"))
                {
                    // NOP
                }
                else
                {
                    // A bare throw rethrows the original exception and keeps its stack trace.
                    throw;
                }
            }
        }

        protected override void OnUpdateBadgeCount(int count)
        {
            this.badge.Update(count);
        }

        /// <summary>
        /// The base version does nothing, so a test notification's only visible result here is the
        /// tray entry.
        /// </summary>
        protected override void OnTestNotificationReceived(DeviceNotification notification)
        {
            // Ensure notification goes into Notification Center.
            AddNotification(notification);

            base.OnTestNotificationReceived(notification);
        }

        /// <summary>
        /// Only the code "SUCCESS" counts as success. In both branches the stored callback is
        /// answered and cleared before the base class is told, so it fires at most once per
        /// Register call. Failures with "MB_NOT_READY" reach the base class without analytics; all
        /// other failure codes are reported.
        /// </summary>
        private void OnMessagingRegistered(Object sender, Dorladex.Messaging.MessagingRegisteredEventArgs e)
        {
            if (e.ErrorCode == "SUCCESS")
            {
                if (this.registerCallback != null)
                {
                    this.registerCallback(true);
                    this.registerCallback = null;
                }

                OnRegisterForNotificationsCompleted(e.RegistrationId);
            }
            else
            {
                if (this.registerCallback != null)
                {
                    this.registerCallback(false);
                    this.registerCallback = null;
                }

                var sendAnalytics = (e.ErrorCode != "MB_NOT_READY");
                OnRegisterForNotificationsFailed(e.ErrorCode, sendAnalytics);
            }
        }

        /// <summary>
        /// Re-registers only when the client is signed in and the user setting is on. The null
        /// callback means no caller waits for the result. If the base class still considers itself
        /// registered, the call does nothing.
        /// </summary>
        private void OnMessagingRegistrationRequired(Object sender, Dorladex.Messaging.MessagingRegistrationRequiredEventArgs e)
        {
            var client = DorladexApplication.Current.Client;

            if (client.Status == DorladexClientStatus.Authenticated && client.Settings.NotificationsEnabled)
            {
                // We need to re-register for Notifications since the previous registration has been invalidated
                RegisterForNotifications(null);
            }
        }

        /// <summary>
        /// Every field of the message is copied across; Action and Toast keep their defaults, so
        /// the result is treated as a push rather than an in-app toast.
        /// </summary>
        private void OnMessagingMessageReceived(Object sender, Dorladex.Messaging.MessagingMessageReceivedEventArgs e)
        {
            // Pass along to DorladexClient and others.
            var dto = new DeviceNotification();
            dto.BadgeCount = e.Badge;
            dto.Changes = e.Change;
            dto.External = e.External;
            dto.Id = e.Id;
            dto.Key = e.Key;
            dto.Level = e.Level;
            dto.Type = e.NotificationType;
            dto.Subtitle = e.Subtitle;
            dto.Title = e.Title;
            dto.Uri = e.Uri;
            dto.UserId = e.UserId;
            dto.MessageId = e.MessageId;
            dto.CampaignId = e.CampaignId;

            OnNotificationReceived(dto);                     
        }
    }
}

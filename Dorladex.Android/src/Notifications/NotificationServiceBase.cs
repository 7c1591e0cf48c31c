/*
 * Holds the platform-neutral notification logic that platform services build on: it tracks
 * registration state, decides how each incoming push is handled, and shows in-app toasts one at a
 * time. Registration follows the client's NotificationsEnabled setting and EnableNotifications;
 * the subclass reports back through OnRegisterForNotificationsCompleted or
 * OnRegisterForNotificationsFailed. An incoming push waits for client initialization, with a
 * three-second fallback to the system tray, and is then dropped, posted, suppressed or queued
 * depending on user, type, URI, app state and current screen. Queued toasts are shown after
 * navigation completes, spaced 1.5 seconds apart, and move to the system tray when the app enters
 * the background.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Text.RegularExpressions;

using Dorladex.Analytics;
using Dorladex.Controllers.Billers;
using Dorladex.Controllers.Start;
using Dorladex.Controllers.Support;
using Dorladex.Controls;
using Dorladex.Models;
using Dorladex.Models.Core;
using Dorladex.Navigation;
using Dorladex.Resources;
using Dorladex.Scheduling;
using Dorladex.ViewModels.Billers;

namespace Dorladex.Notifications
{
    /// <summary>
    /// Defines the abstract base class for the notification service.
    /// </summary>
    internal abstract class NotificationServiceBase : INotificationService
    {
        public event EventHandler ReceiptNotificationReceived;
        public event EventHandler SupportNotificationReceived;
        public event EventHandler TestNotificationReceived;

        private DorladexClient client;
        private Dorladex.Logging.DorladexLogger logger;
        private INavigator navigator;
        private IMessageBoxService messageBox;
        private IAnalyticsService analytics;
        /// <summary>
        /// registered means a platform registration has been started and not undone;
        /// registeredSuccess means the platform confirmed it. The pair becomes true/false on start,
        /// true/true on success, and false/false on failure or unregister.
        /// </summary>
        private Boolean registered;
        private Boolean registeredSuccess;
        /// <summary>
        /// Set by OnEnableClientNotifications; once set, it runs on each registration completion or
        /// failure reported afterwards.
        /// </summary>
        private Action registerCallback;
        /// <summary>
        /// Pending toasts. The head is the toast currently being shown or retried, and it is
        /// removed only after it is displayed or suppressed.
        /// </summary>
        private ConcurrentQueue<DeviceNotification> queue;
        /// <summary>
        /// True while a show-and-defer chain is running, so OnShowNotification starts at most one
        /// chain at a time.
        /// </summary>
        private Boolean processing;

        public NotificationServiceBase(DorladexClient client, Dorladex.Logging.DorladexLogger logger, INavigator navigator, IMessageBoxService messageBox, IAnalyticsService analytics)
        {
            this.client = client;
            this.client.Settings.PropertyChanged += OnSettingsPropertyChanged;
            this.analytics = analytics;
            this.logger = logger;
            this.messageBox = messageBox;
            this.navigator = navigator;
            this.queue = new ConcurrentQueue<DeviceNotification>();
        }

        /// <summary>
        /// Reflects only a confirmed platform registration, not the user setting or the OS-level
        /// permission.
        /// </summary>
        public Boolean AreNotificationsEnabled 
        {
            get { return this.registeredSuccess; }
        }

        /// <summary>
        /// The first call starts platform registration and sets the flags. Later calls just answer
        /// with registeredSuccess, so a call made while registration is still pending answers
        /// false. Failure or unregister clears registered, which lets a later call try again.
        /// </summary>
        public void RegisterForNotifications(Action<Boolean> callback)
        {
            if (this.registered == false)
            {
                this.logger.LogInfo("NotificationServiceBase", "Registering for notifications.");

                OnRegisterForNotifications(callback);

                this.registered = true;
                this.registeredSuccess = false;
            }
            else
            {
                if (callback != null) callback(this.registeredSuccess);
            }
        }

        public void UnregisterForNotifications()
        {
            if (this.registered == true)
            {
                this.logger.LogInfo("NotificationServiceBase", "Unregistering for notifications.");

                OnUnregisterForNotifications();

                this.registered = false;
                this.registeredSuccess = false;
            }
        }

        public void OnRegisterForNotificationsCompleted(String token)
        {
            this.logger.LogInfo("NotificationServiceBase", "Registered for notifications.");

            // The device channel is sent to the server only when the token differs from the one
            // the session already holds.
            if (this.client.Session.ChannelUri != token)
            {
                this.client.UpdateDeviceChannel(token);
            }

            this.registeredSuccess = true;

            if (this.registerCallback != null)
            {
                this.registerCallback();
            }
        }

        public void OnRegisterForNotificationsFailed(String error, Boolean sendAnalytics = true)
        {
            this.logger.LogInfo("NotificationServiceBase", "Failed to register for notifications: {0}.", error);

            if (sendAnalytics)
            {
                this.analytics.OnNotificationsRegisterFailed(error);
            }

            this.registered = false;
            this.registeredSuccess = false;

            if (this.registerCallback != null)
            {
                this.registerCallback();
            }
        }

        /// <summary>
        /// Races a three-second timer against client initialization, and the shared local handled
        /// flag lets only the first of the two act. Example: if initialization takes five seconds,
        /// the notification goes to the tray at three seconds, and at five seconds only the
        /// received mark is sent. That mark is sent after initialization whichever path won, but
        /// only on Android and only when the notification has an Id.
        /// </summary>
        public void OnNotificationReceived(DeviceNotification notification)
        {
            this.logger.LogInfo("NotificationServiceBase", "Received notification {0}.", notification.Id);

            var handled = false;

            Scheduler.Defer(TimeSpan.FromSeconds(3), () =>
                {
                    if (handled == false)
                    {
                        handled = true;

                        this.logger.LogWarning("NotificationServiceBase", "Could not initialize client in time. Adding notification to center.");

                        this.analytics.OnNotificationReceivedFallback(notification);
                        AddNotification(notification);
                    }
                });

            this.client.EnsureInitialized(() =>
                {
                    if (handled == false)
                    {
                        handled = true;

                        OnHandleNotification(notification);
                    }

                    if (DeviceInfo.IsAndroid && String.IsNullOrEmpty(notification.Id) == false)
                    {
                        // MARK NOTIFICATION AS RECEIVED

                        this.client.MarkNotificationAsReceived(new Notification() { Id = notification.Id }, error =>
                        {
                            if (error != null)
                            {
                                this.logger.LogWarning("NotificationServiceBase", "Notification not marked as received");
                            }
                        });
                    }
                });
        }

        public void OnNotificationSelected(DeviceNotification notification)
        {
            this.logger.LogInfo("NotificationSeviceBase", "Selected notification {0}.", notification.Id);

            this.navigator.ViewDeviceNotification(notification);
        }

        /// <summary>
        /// Moves every pending toast, including the one being shown or retried, to the system tray.
        /// It then starts a fresh queue and clears processing so the next toast begins a new chain.
        /// </summary>
        public void OnEnteredBackground()
        {
            var queued = this.queue.ToArray();
            this.queue = new ConcurrentQueue<DeviceNotification>();
            this.processing = false;

            foreach (var notification in queued)
            {
                AddNotification(notification);
            }
        }
        
        /// <summary>
        /// Pushes the unseen count to the platform badge. When the count is zero, every
        /// notification is also cleared from the tray.
        /// </summary>
        public void UpdateBadgeCount()
        {
            VisibleNotificationCollection notifications = this.client.Notifications;

            OnUpdateBadgeCount(notifications.UnseenCount);

            if (notifications.UnseenCount == 0)
            {
                RemoveNotifications();
            }
        }

        public void AddNotification(DeviceNotification notification)
        {
            this.logger.LogInfo("NotificationServiceBase", "Adding notification to center. ID={0}", notification.Id);

            OnAddNotification(notification);
        }

        public void RemoveNotification(DeviceNotification notification)
        {
            this.logger.LogInfo("NotificationServiceBase", "Removing notification from center. ID={0}", notification.Id);

            OnRemoveNotification(notification);
        }

        public void RemoveNotifications()
        {
            OnRemoveNotifications();
        }

        public void RemoveNotifications(DeviceNotification[] notifications)
        {
            foreach (var notification in notifications)
            {
                RemoveNotification(notification);
            }
        }

        public void ShowNotification(DeviceNotification notification)
        {
            OnShowNotification(notification);
        }

        /// <summary>
        /// Answers true at once when registration is already confirmed. Otherwise it asks the user
        /// first: No answers false, and Yes continues with the client-side enable step.
        /// </summary>
        public void EnableNotifications(String title, String description, String commandYes, String commandNo, Action<Boolean> callback)
        {
            if (AreNotificationsEnabled)
            {
                callback(true);
            }
            else
            {
                this.messageBox.ShowConfirmation(title, description, commandYes, commandNo, result =>
                {
                    if (result)
                    {
                        OnEnableClientNotifications(callback);
                    }
                    else
                    {
                        callback(false);
                    }
                });
            }
        }

        /// <summary>
        /// Same enable step as EnableNotifications, but with no confirmation dialog and no early
        /// answer when already registered.
        /// </summary>
        public void EnableNotificationsFromPrompt(Action<bool> callback)
        {
            OnEnableClientNotifications(callback);
        }

        public void ShowNotificationToast(String title, String description, Action callback, Action actionCallback = null)
        {
            ShowNotificationToast(title, description, NotificationLevel.Information, callback, actionCallback);
        }

        /// <summary>
        /// The caller's callback runs immediately, before the toast is queued, not when it is
        /// dismissed. Id and Key are fixed at "1" and Uri is left null, so suppression checks are
        /// skipped and tapping runs actionCallback.
        /// </summary>
        public void ShowNotificationToast(String title, String description, NotificationLevel level, Action callback, Action actionCallback = null)
        {
            if (callback != null) callback();

            // Show notification toast.
            var notification = new DeviceNotification()
            {
                Id = "1",
                Key = "1",
                Subtitle = description,
                Title = title,
                Level = level,
                Action = actionCallback,
                Toast = true
            };

            ShowNotification(notification);
        }

        /// <summary>
        /// When the setting is off, it stores a continuation and turns the setting on. That change
        /// triggers registration through OnSettingsPropertyChanged, and the registration result
        /// then runs the platform step. An update error answers false directly. When the setting is
        /// already on, it goes straight to the platform step.
        /// </summary>
        protected virtual void OnEnableClientNotifications(Action<Boolean> callback)
        {
            if (this.client.Settings.NotificationsEnabled == false)
            {
                this.registerCallback = () =>
                {
                    OnEnablePlatformNotifications(callback);
                };

                this.client.UpdateSettings(notificationsEnabled: true, callback: error =>
                    {
                        if (error != null) callback(false);
                    });
            }
            else
            {
                OnEnablePlatformNotifications(callback);
            }
        }

        protected abstract void OnEnablePlatformNotifications(Action<Boolean> callback);

        protected abstract void OnRegisterForNotifications(Action<Boolean> callback);
        protected abstract void OnUnregisterForNotifications();
        protected abstract void OnUpdateBadgeCount(Int32 count);
        protected abstract void OnAddNotification(DeviceNotification notification);
        protected abstract void OnRemoveNotification(DeviceNotification notification);
        protected abstract void OnRemoveNotifications();

        /// <summary>
        /// Every toast is queued. A new chain starts only if none is running; otherwise the running
        /// chain reaches this toast through OnProcessQueuedNotifications.
        /// </summary>
        protected virtual void OnShowNotification(DeviceNotification notification)
        {
            this.queue.Enqueue(notification);

            if (!this.processing)
            {
                this.processing = true;
                OnShowNotificationAfterNavigation(notification);
            }
        }

        protected virtual void OnTestNotificationReceived(DeviceNotification notification) { }

        /// <summary>
        /// Runs after the current navigation finishes. A suppressed toast is dequeued. When there
        /// is no controller, or it refuses a non-toast notification, or it has no page yet, the
        /// toast stays at the head and is retried on the next cycle. Otherwise it is shown and
        /// dequeued. Dequeuing removes this notification because it was taken from the head.
        /// Example: a push arriving while CanShowNotification is false is retried every 1.5 seconds
        /// until it is shown or the app is backgrounded.
        /// </summary>
        private void OnShowNotificationAfterNavigation(DeviceNotification notification)
        {
            this.navigator.OnNavigationCompleted(() =>
            {
                this.logger.LogInfo("NotificationServiceBase", "ShowNotificationAfterNavigation(); ID={0} Uri={1}", notification.Id, notification.Uri);

                DeviceNotification popped;

                if (notification.Uri != null && ShouldSuppressNotification(notification))
                {
                    this.logger.LogInfo("NotificationServiceBase", "Suppressing queued notification {0}.", notification.Id);

                    this.queue.TryDequeue(out popped);
                }
                else
                {
                    var controller = DorladexApplication.Current.Controller;

                    if (controller == null || (controller.CanShowNotification == false && !notification.Toast))
                    {
                        this.logger.LogWarning("NotificationServiceBase", "Controller cannot display notification {0}.", notification.Id);
                    }
                    else
                    {
                        var page = controller.Page;

                        if (page != null)
                        {
                            // Tapping the toast opens the notification's URI when it has one,
                            // otherwise runs its Action.
                            page.ShowNotificationToast(notification.Title, notification.Subtitle, notification.Level, () =>
                            {
                                if (notification.Uri != null)
                                {
                                    this.navigator.ViewDeviceNotification(notification);
                                }
                                else if (notification.Action != null)
                                {
                                    notification.Action();
                                }
                            }, true);

                            this.queue.TryDequeue(out popped);
                        }
                        else
                        {
                            this.logger.LogWarning("NotificationServiceBase", "Controller does not have yet have an associated page.");
                        }
                    }
                }

                OnProcessQueuedNotifications();
            });
        }

        private void OnProcessQueuedNotifications()
        {
            // Waits 1.5 seconds between toasts. In the background this step does nothing and
            // processing stays true until OnEnteredBackground resets it.
            Scheduler.Defer(TimeSpan.FromMilliseconds(1500), () =>
                {
                    if (!DorladexApplication.Current.IsInBackground)
                    {
                        DeviceNotification notification = null;

                        if (this.queue.TryPeek(out notification))
                        {
                            OnShowNotificationAfterNavigation(notification);
                        }
                        else
                        {
                            this.processing = false;
                        }
                    }
                });
        }

        /// <summary>
        /// External notifications go straight to the tray with no user check. Otherwise the app
        /// counts as backgrounded when it is either in the background or inactive, and a
        /// notification for another user is dropped. Events fire before the test check. Non-test
        /// notifications update the badge and client changes first; then a URI is posted to the
        /// tray when backgrounded, suppressed when the current screen already covers it, or queued
        /// as a toast.
        /// </summary>
        private void OnHandleNotification(DeviceNotification notification)
        {
            this.logger.LogInfo("NotificationServiceBase", "Handling notification ID={0} External={1}", notification.Id, notification.External);

            if (notification.External)
            {
                AddNotification(notification);
            }
            else
            {
                var background = DorladexApplication.Current.IsInBackground;

                if (background == false)
                {
                    background = !DorladexApplication.Current.IsActive;
                }

                // A null or empty UserId is accepted for any signed-in user.
                if (notification.UserId != null && notification.UserId != "" && this.client.Session.UserId != notification.UserId)
                {
                    this.analytics.OnNotificationReceivedIncorrectUser(notification);

                    this.logger.LogWarning("NotificationServiceBase", "Dropping notification meant for {0}.", notification.UserId);
                }
                else
                {
                    this.logger.LogInfo("NotificationServiceBase", "Handling notification ID={0} Uri={2} Background={1}", notification.Id, background, notification.Uri);

                    OnHandleNotificationEvents(notification);

                    if (notification.Type == NotificationType.DevelopmentTest)
                    {
                        OnTestNotificationReceived(notification);
                    }
                    else
                    {
                        if (notification.BadgeCount.HasValue)
                        {
                            OnUpdateBadgeCount(notification.BadgeCount.Value);
                        }

                        if (notification.Changes != null)
                        {
                            this.client.OnChangeNotification(notification.Changes, background);
                        }

                        if (notification.Uri != null)
                        {
                            if (background == true)
                            {
                                AddNotification(notification);
                            }
                            else if (ShouldSuppressNotification(notification) == true)
                            {
                                this.analytics.OnNotificationSuppressed(notification);
                                this.logger.LogInfo("NotificationServiceBase", "Suppressing notification {0}.", notification.Id);
                            }
                            else
                            {
                                ShowNotification(notification);
                            }
                        }
                        else
                        {
                            this.logger.LogInfo("NotificationServiceBase", "Ignoring notification that does not have a URI.");
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Exceptions from event subscribers are logged and swallowed, so handling of the
        /// notification continues.
        /// </summary>
        private void OnHandleNotificationEvents(DeviceNotification notification)
        {
            try
            {
                switch (notification.Type)
                {
                    case NotificationType.ReceiptSent:
                        if (this.ReceiptNotificationReceived != null) this.ReceiptNotificationReceived(this, EventArgs.Empty);

                        break;

                    case NotificationType.SupportCallingHome:
                    case NotificationType.SupportOwnerReclassify:
                        if (this.SupportNotificationReceived != null) this.SupportNotificationReceived(this, EventArgs.Empty);

                        break;
                    case NotificationType.DevelopmentTest:
                        if (this.TestNotificationReceived != null) this.TestNotificationReceived(this, EventArgs.Empty);
                        break;
                }
            }
            catch (Exception ex)
            {
                this.logger.LogException("NotificationServiceBase", ex);
            }
        }

        /// <summary>
        /// On the link-billers screen every notification with a URI is suppressed. "/support" or
        /// "/support/abc" is suppressed only on SupportController. "/services/42/bills" yields
        /// service id "42" and is suppressed on the add, update or summary screen whose view model
        /// has that same id. Any other URI is not suppressed.
        /// </summary>
        private Boolean ShouldSuppressNotification(DeviceNotification notification)
        {
            var controller = DorladexApplication.Current.Controller;

            if (controller is LinkBillersController)
            {
                // Linking billers will be feeding updates to the Link Billers controller so don't navigate to other pages.

                return true;
            }

            // "/support/a/b" matches neither pattern, so it falls through to the services check
            // and is not suppressed.
            if (Regex.IsMatch(notification.Uri, @"^/support$") == true ||
                Regex.IsMatch(notification.Uri, @"^/support/(\w*)$") == true)
            {
                return (controller is SupportController);
            }

            var match = Regex.Match(notification.Uri, @"^/services/(\w*)");

            if (match.Success)
            {
                var serviceId = match.Groups[1].Value;

                if (controller is AddBillerController)
                {
                    var viewModel = controller.GetViewModel<AddBillerViewModel>();

                    return ((viewModel != null) && (viewModel.ServiceId == serviceId));
                }
                else if (controller is UpdateBillerController)
                {
                    var viewModel = controller.GetViewModel<UpdateBillerViewModel>();

                    return ((viewModel != null) && (viewModel.ServiceId == serviceId));
                }
                else if (controller is ServiceSummaryController)
                {
                    var viewModel = controller.GetViewModel<ServiceSummaryViewModel>();

                    return viewModel != null && (viewModel.ServiceId == serviceId);
                }
            }

            return false;
        }

        /// <summary>
        /// Only NotificationsEnabled changes matter. Turning it on registers with a null callback,
        /// so any result reaches waiters only through the stored registerCallback; turning it off
        /// unregisters.
        /// </summary>
        private void OnSettingsPropertyChanged(Object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            var settings = this.client.Settings;

            switch (e.PropertyName)
            {
                case "NotificationsEnabled":

                    if (settings.NotificationsEnabled)
                    {
                        RegisterForNotifications(null);
                    }
                    else
                    {
                        UnregisterForNotifications();
                    }

                    break;
            }
        }
    }
}

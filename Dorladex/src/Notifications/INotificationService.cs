/*
 * Declares the device notification service. Enabling and registering report their outcome through
 * Action<bool> callbacks, while received receipt, support and test notifications are raised as
 * events. The On-prefixed members take platform results in, such as a registration token, a
 * failure message or a selected notification.
 */
namespace Dorladex.Notifications
{
    using System;

    using Dorladex.Models;

    public interface INotificationService
    {
        bool AreNotificationsEnabled { get; }

        event EventHandler ReceiptNotificationReceived;
        event EventHandler SupportNotificationReceived;
        event EventHandler TestNotificationReceived;

        void EnableNotifications(string title, string description, string commandYes, string commandNo, Action<bool> callback);
        void EnableNotificationsFromPrompt(Action<bool> callback);
        void AddNotification(DeviceNotification notification);
        void RemoveNotification(DeviceNotification notification);
        void RemoveNotifications();

        void RemoveNotifications(DeviceNotification[] notifications);

        void ShowNotification(DeviceNotification notification);
        void ShowNotificationToast(string title, string description, Action callback = null, Action actionCallback = null);
        /// <summary>
        /// This overload adds a NotificationLevel and makes callback required.
        /// </summary>
        void ShowNotificationToast(string title, string description, NotificationLevel level, Action callback, Action actionCallback = null);
        void UpdateBadgeCount();

        void RegisterForNotifications(Action<bool> callback);
        void UnregisterForNotifications();

        void OnRegisterForNotificationsCompleted(string token);
        /// <summary>
        /// sendAnalytics defaults to true.
        /// </summary>
        void OnRegisterForNotificationsFailed(string error, bool sendAnalytics = true);
        void OnNotificationReceived(DeviceNotification notification);
        void OnNotificationSelected(DeviceNotification notification);
        void OnEnteredBackground();
    }
}

/*
 * Shows one payment notification, loaded using the NotificationID parameter when the view model
 * initializes. Populate asks the client for the notification, stores it, subscribes to its changes
 * and then marks it read. Until that callback runs, the display properties fall back to null, a
 * blank title or false. The single Action command either opens the biller update or shows the
 * bill, depending on why the receipt was aborted, and the same reason picks the command's label.
 * Disposal detaches the change handler and drops the notification.
 */
using System;
using System.ComponentModel;
using System.Windows.Input;
using Dorladex.Models;
using Dorladex.Resources;

namespace Dorladex.ViewModels.Payments
{
    public class ViewPaymentNotificationViewModel : ViewModel
    {
        readonly ICommand commandAction;
        readonly ICommand commandClose;
        readonly ICommand commandHelp;
        Notification notification;
        bool markedAsRead;

        public ViewPaymentNotificationViewModel()
        {
            this.commandClose = new Command(this.Close);
            this.commandHelp = new Command(this.Help);
            this.commandAction = new Command(this.Action);
        }

        public ICommand CloseCommand => this.commandClose;

        public ICommand HelpCommand => this.commandHelp;

        public ICommand ActionCommand => this.commandAction;

        public string Title
        {
            get
            {
                // Before the notification loads, the title is a single space rather than null.
                if (this.notification == null)
                    return " ";

                return this.notification.Title;
            }
        }

        public string Subtitle => this.notification?.Subtitle;

        public string Content => this.notification?.Content;

        public bool HasHelpTopic => !string.IsNullOrEmpty(this.notification?.TopicId);

        public string ActionText
        {
            get
            {
                // Kept in step with Action(): the label reads update-service exactly when Action
                // would go to UpdateBiller.
                if (this.notification != null && this.notification.ReceiptAbortedReason == BillReceiptAbortedReason.NeedsInvoiceDetailsUpdated)
                    return Strings.CommandUpdateService;

                return Strings.CommandViewBill;
            }
        }

        public bool IsReady => this.notification != null;

        protected override void OnInitialized()
        {
            this.Populate();
            base.OnInitialized();
        }

        protected override void OnDisposed()
        {
            // Unsubscribing here stops the notification's change events from reaching this view
            // model after disposal.
            if (this.notification != null)
            {
                this.notification.PropertyChanged -= this.OnNotificationPropertyChanged;
                this.notification = null;
            }

            base.OnDisposed();
        }

        void Close()
        {
            // Close runs the ordinary callback before going back, whereas ViewBill and
            // UpdateBiller run the cancel callback before navigating forward.
            this.InvokeCallback();
            this.Navigator.Back();
        }

        void Action()
        {
            if (this.notification.ReceiptAbortedReason == BillReceiptAbortedReason.NeedsInvoiceDetailsUpdated)
                this.UpdateBiller();
            else
                this.ViewBill();
        }

        void ViewBill()
        {
            this.InvokeCancelCallback();
            // Only the ids are copied onto new Biller and Bill objects; the navigator receives no
            // other fields from the notification.
            this.Navigator.ViewBill(new Biller { Id = this.notification.ServiceId }, new Bill { Id = this.notification.BillId });
        }

        void UpdateBiller()
        {
            this.InvokeCancelCallback();
            this.Navigator.UpdateService(new Biller { Id = this.notification.ServiceId }, false, true);
        }

        void Help()
        {
            this.Navigator.ViewHelpTopic(new HelpTopic { Id = this.notification.TopicId });
        }

        void Populate()
        {
            var notificationId = this.GetParameter("NotificationID");

            this.IsBusy = true;
            this.Client.LoadNotification(notificationId, notification =>
            {
                // IsBusy is cleared before the disposal check, so it is reset even when the result
                // arrives after the view is gone.
                this.IsBusy = false;

                if (this.IsDisposed)
                    return;

                if (notification == null)
                {
                    this.LogWarning("Notification not found. NotificationID={0}", notificationId);
                    // A missing notification closes the view instead of leaving it on a screen
                    // with no content.
                    this.Close();
                    return;
                }

                this.notification = notification;
                this.notification.PropertyChanged += this.OnNotificationPropertyChanged;
                // The getters all read the notification field and none has a setter of its own, so
                // a change notification is raised once the field is stored.
                this.OnPropertyChanged("");

                this.MarkAsRead();
            });
        }

        void MarkAsRead()
        {
            if (this.markedAsRead)
                return;

            // The flag is set before the request, so the notification is marked at most once per
            // instance, even if that request fails.
            this.markedAsRead = true;
            this.Client.MarkNotificationAsRead(this.notification, error =>
            {
                if (this.IsDisposed)
                    return;

                if (error != null)
                    this.LogWarning("Unable to mark notification as read. NotificationID={0}", this.notification.Id);
            });
        }

        void OnNotificationPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            this.OnPropertyChanged("");
        }
    }
}

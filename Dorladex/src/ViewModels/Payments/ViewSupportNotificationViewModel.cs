/*
 * Shows one support notification, loaded using the NotificationID parameter, and offers a single
 * command that opens the related support case. Populate asks the client for the notification when
 * the view model initializes. If none is found, it logs a warning and closes the view. Otherwise
 * it stores the notification and forwards its changes as this view model's own, so Title, Subtitle
 * and Content start returning its values. Disposal detaches that handler.
 */
using System.ComponentModel;
using System.Windows.Input;
using Dorladex.Models;
using Dorladex.Resources;

namespace Dorladex.ViewModels.Payments
{
    public class ViewSupportNotificationViewModel : ViewModel
    {
        readonly ICommand commandViewMessage;
        Notification notification;

        public ViewSupportNotificationViewModel()
        {
            this.commandViewMessage = new Command(this.ViewMessage);
        }

        public ICommand ViewMessageCommand => this.commandViewMessage;

        public string Title => this.notification?.Title;

        public string Subtitle => this.notification?.Subtitle;

        public string Content => this.notification?.Content;

        protected override void OnInitialized()
        {
            this.Populate();
            base.OnInitialized();
        }

        protected override void OnDisposed()
        {
            if (this.notification != null)
            {
                this.notification.PropertyChanged -= this.OnNotificationPropertyChanged;
                this.notification = null;
            }

            base.OnDisposed();
        }

        void Close()
        {
            // Used only when the notification is not found; the callback runs before navigating
            // back.
            this.InvokeCallback();
            this.Navigator.Back();
        }

        void ViewMessage()
        {
            // Does nothing until the notification has loaded; before that, notification is null.
            if (this.notification == null)
                return;

            // The cancel callback runs before navigation to the case, and only the case id is
            // copied onto a new SupportCase.
            this.InvokeCancelCallback();
            this.Navigator.ViewSupportCase(new SupportCase { Id = this.notification.CaseId }, false);
        }

        void Populate()
        {
            var notificationId = this.GetParameter("NotificationID");

            this.IsBusy = true;
            this.Client.LoadNotification(notificationId, notification =>
            {
                this.IsBusy = false;

                // IsBusy is cleared first, so it is reset even if the result arrives after
                // disposal.
                if (this.IsDisposed)
                    return;

                if (notification == null)
                {
                    this.LogWarning("Notification not found. NotificationID={0}", notificationId);
                    this.Close();
                    return;
                }

                this.notification = notification;
                this.notification.PropertyChanged += this.OnNotificationPropertyChanged;
                this.OnPropertyChanged("");
            });
        }

        void OnNotificationPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            this.OnPropertyChanged("");
        }
    }
}

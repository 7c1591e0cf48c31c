/*
 * Backs a notifications prompt with three actions. Remind and Dismiss both write a future date for
 * the current device through Client.UpdateDevice. Once that call returns and the view model is
 * still alive, they log analytics, fire the cancel callback and go back. Enable logs, fires the
 * normal callback and goes back at once. The "ActionUpsell" parameter, read at initialization,
 * picks the title and shortens the dismissal.
 */
using System;
using Dorladex.Models;
using Dorladex.Resources;

namespace Dorladex.ViewModels.Main
{
    public class NotificationsUpsellViewModel : ViewModel
    {
        readonly ICommand dismissCommand;
        readonly ICommand enableCommand;
        readonly ICommand remindCommand;
        bool isActionUpsell;

        public NotificationsUpsellViewModel()
        {
            dismissCommand = new Command(Dismiss);
            enableCommand = new Command(Enable);
            remindCommand = new Command(Remind);
        }

        public ICommand RemindCommand
        {
            get { return remindCommand; }
        }

        public ICommand DismissCommand
        {
            get { return dismissCommand; }
        }

        public ICommand EnableCommand
        {
            get { return enableCommand; }
        }

        public bool IsActionUpsell
        {
            get { return isActionUpsell; }
            set
            {
                if (isActionUpsell != value)
                {
                    isActionUpsell = value;
                    OnPropertyChanged("IsActionUpsell");
                }
            }
        }

        public string Title
        {
            get { return (IsActionUpsell ? Strings.StayUpToDate : Strings.NotificationsUpsellTitle); }
        }

        public string Message
        {
            get { return GetParameter("Message"); }
        }

        protected override void OnInitialized()
        {
            // The field is written directly and then everything is raised, so Title, which depends
            // on it, refreshes too.
            isActionUpsell = HasParameter("ActionUpsell");
            OnPropertyChanged("");
        }

        void Remind()
        {
            // Remind stores a date seven days ahead, and the error passed to the callback is not
            // inspected.
            Client.UpdateDevice(Client.Session.DeviceId, DateTime.UtcNow.AddDays(7), null, null, error =>
            {
                if (IsDisposed)
                {
                    return;
                }
            
                Analytics.OnNotificationsPromptRemind();
            
                InvokeCancelCallback();
                Navigator.Back();
            });
        }

        void Dismiss()
        {
            // If the dismissal was of the action upsell, mark it as dismissed only for the next three hours

            DateTime dismissedDateTime = DateTime.MaxValue;

            // A plain dismissal keeps DateTime.MaxValue, the latest representable date.
            if (IsActionUpsell)
            {
                dismissedDateTime = DateTime.UtcNow.AddHours(3);
            }

            Client.UpdateDevice(Client.Session.DeviceId, dismissedDateTime, null, null, error =>
            {
                if (IsDisposed)
                {
                    return;
                }
            
                Analytics.OnNotificationsPromptDecline();
            
                InvokeCancelCallback();
                Navigator.Back();
            });
        }

        void Enable()
        {
            // Enable does not touch the device record and navigates back immediately.
            Analytics.OnNotificationsPromptEnable();

            InvokeCallback();
            Navigator.Back();
        }
    }
}

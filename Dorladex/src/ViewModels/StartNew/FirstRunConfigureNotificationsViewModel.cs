/*
 * Collects reminder lead times and a push toggle during first run, saves them as notification
 * settings, then moves on to sign-up. OnInitialized writes its defaults straight into the fields
 * and raises one change for all properties. Next packs the checked lead times into one flag set
 * and sends the save without waiting. It logs analytics, then either asks for push registration
 * with Complete as the callback, or calls Complete itself when push is unchecked.
 */
using Dorladex.Models;
using System;
using System.Windows.Input;

namespace Dorladex.ViewModels.StartNew
{
    /// <summary>
    /// Chooses how long before a due date reminders come and whether push is on.
    /// </summary>
    public class FirstRunConfigureNotificationsViewModel : ViewModel
    {
        /// <summary>
        /// Created once in the constructor and bound to Next, so every tap runs the same
        /// save-and-navigate path.
        /// </summary>
        private readonly ICommand commandNext;
        /// <summary>
        /// All flags start false until OnInitialized; two weeks and three days stay off unless the
        /// user checks them.
        /// </summary>
        private bool isTwoWeeksChecked;
        private bool isOneWeekChecked;
        private bool isThreeDaysChecked;
        private bool isPushChecked;

        public FirstRunConfigureNotificationsViewModel()
        {
            this.commandNext = new Command(this.Next);
        }

        public ICommand NextCommand { get { return this.commandNext; } }

        public bool IsTwoWeeksChecked
        {
            get
            {
                return this.isTwoWeeksChecked;
            }
            set
            {
                // Raises a change only when the value actually differs, so setting the same value
                // again notifies nothing.
                if (this.isTwoWeeksChecked != value)
                {
                    this.isTwoWeeksChecked = value;
                    this.OnPropertyChanged("IsTwoWeeksChecked");
                }
            }
        }

        public bool IsOneWeekChecked
        {
            get
            {
                return this.isOneWeekChecked;
            }
            set
            {
                if (this.isOneWeekChecked != value)
                {
                    this.isOneWeekChecked = value;
                    this.OnPropertyChanged("IsOneWeekChecked");
                }
            }
        }

        public bool IsThreeDaysChecked
        {
            get
            {
                return this.isThreeDaysChecked;
            }
            set
            {
                if (this.isThreeDaysChecked != value)
                {
                    this.isThreeDaysChecked = value;
                    this.OnPropertyChanged("IsThreeDaysChecked");
                }
            }
        }

        public bool IsPushChecked
        {
            get
            {
                return this.isPushChecked;
            }
            set
            {
                if (this.isPushChecked != value)
                {
                    this.isPushChecked = value;
                    this.OnPropertyChanged("IsPushChecked");
                }
            }
        }

        protected override void OnInitialized()
        {
            Analytics.OnFirstRunConfigureNotificationsViewed();

            // Defaults: one-week reminder and push on; the empty name refreshes all bindings.
            this.isOneWeekChecked = true;
            this.isPushChecked = true;
            this.OnPropertyChanged("");
        }

        private void Next()
        {
            // Unchecked boxes leave their flags out; all unchecked saves None.
            NotificationPreferences preferences = NotificationPreferences.None;
            // Each checked box adds its own flag; for example, two weeks and three days checked
            // gives TwoWeeks | ThreeDays, without OneWeek.
            if (this.isTwoWeeksChecked)
            {
                preferences |= NotificationPreferences.TwoWeeks;
            }
            if (this.isOneWeekChecked)
            {
                preferences |= NotificationPreferences.OneWeek;
            }
            if (this.isThreeDaysChecked)
            {
                preferences |= NotificationPreferences.ThreeDays;
            }

            // Saved without waiting for the result; errors are ignored.
            this.Client.UpdateSettings(
                notificationsEnabled: this.isPushChecked,
                notifications: preferences,
                firstRunProgress: FirstRunProgress.CompleteNotifications,
                callback: (error) =>
                {
                });

            // Only the three lead-time choices are reported here; the push choice is not passed.
            this.Analytics.OnFirstRunConfigureNotificationsCompleted(this.isTwoWeeksChecked, this.isOneWeekChecked, this.isThreeDaysChecked);

            // The save call above has already sent notificationsEnabled as the checkbox value, so
            // the registration outcome cannot change what was saved.
            if (isPushChecked)
            {
                // Navigation waits for registration to report back, because Complete runs only as
                // its callback.
                this.Notifications.RegisterForNotifications(Complete);
            }
            else
            {
                this.Complete(false);
            }
        }

        /// <summary>
        /// Moves on whether or not push registration succeeded.
        /// </summary>
        private void Complete(bool registered)
        {
            this.Navigator.FirstRunSignUp();
        }
    }
}

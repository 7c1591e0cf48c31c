/*
 * Collects which first-run notification channels the user wants (push, email and text), along with
 * the email address and phone number those channels need. Every property change also raises
 * CanSubmit, which demands a parsable address or number only for the channels that are checked.
 * Next logs the choices and registers for push when it is chosen. Complete then saves the
 * settings, may store the phone number as the username, and ends first run.
 */
using Dorladex.Models;
using System;
using System.Windows.Input;

namespace Dorladex.ViewModels.StartNew
{
    public class FirstRunConfigureNotificationChannelsViewModel : ViewModel
    {
        private readonly ICommand commandNext;
        private bool isPushChecked;
        private bool isEmailChecked;
        private bool isTextChecked;
        private string email;
        private string phone;

        public FirstRunConfigureNotificationChannelsViewModel()
        {
            this.commandNext = new Command(this.Next);
        }

        public ICommand NextCommand { get { return this.commandNext; } }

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

        public bool IsEmailChecked
        {
            get
            {
                return this.isEmailChecked;
            }
            set
            {
                if (this.isEmailChecked != value)
                {
                    this.isEmailChecked = value;
                    this.OnPropertyChanged("IsEmailChecked");
                }
            }
        }

        public bool IsTextChecked { 
            get
            {
                return this.isTextChecked;
            }
            set
            {
                if (this.isTextChecked != value)
                {
                    this.isTextChecked = value;
                    this.OnPropertyChanged("IsTextChecked");
                }
            }
        }

        public string EmailAddress
        {
            get
            {
                return this.email;
            }
            set
            {
                if (this.email != value)
                {
                    this.email = value;
                    this.OnPropertyChanged("EmailAddress");
                    // IsEmailAddressValid is computed from email, so it is raised alongside;
                    // CanSubmit follows through the OnPropertyChanged override.
                    this.OnPropertyChanged("IsEmailAddressValid");
                }
            }
        }

        /// <summary>
        /// Reports whether the address parses even while email is unchecked; CanSubmit applies this
        /// check only when email is checked.
        /// </summary>
        public bool IsEmailAddressValid
        {
            get
            {
                Dorladex.Models.EmailAddress parsed;
                return Dorladex.Models.EmailAddress.TryParse(this.email, out parsed);
            }
        }

        public string PhoneNumber
        {
            get
            {
                return this.phone;
            }
            set
            {
                if (this.phone != value)
                {
                    this.phone = value;
                    this.OnPropertyChanged("PhoneNumber");
                    this.OnPropertyChanged("IsPhoneNumberValid");
                }
            }
        }

        public bool IsPhoneNumberValid
        {
            get
            {
                Dorladex.Models.PhoneNumber parsed;
                return Dorladex.Models.PhoneNumber.TryParse(this.phone, out parsed);
            }
        }

        /// <summary>
        /// Push needs no input; an unparsable address or number blocks submitting only when its
        /// channel is checked, so text unchecked with a bad phone still allows submit.
        /// </summary>
        public bool CanSubmit
        {
            get
            {
                if (this.isEmailChecked)
                {
                    Dorladex.Models.EmailAddress parsed;
                    if (!Dorladex.Models.EmailAddress.TryParse(email, out parsed))
                        return false;
                }

                if (this.isTextChecked)
                {
                    Dorladex.Models.PhoneNumber parsed;
                    if (!Dorladex.Models.PhoneNumber.TryParse(this.phone, out parsed))
                        return false;
                }

                return true;
            }
        }

        protected override void OnInitialized()
        {
            Analytics.OnFirstRunConfigureNotificationChannelsViewed();

            // The fields are set directly, skipping the setters, and an empty property name then
            // signals that all properties changed.
            this.isPushChecked = true;
            this.isEmailChecked = true;
            this.isTextChecked = true;
            this.OnPropertyChanged("");
        }

        /// <summary>
        /// Every notification, including the empty name used at start, is followed by CanSubmit, so
        /// the submit state keeps up with each edit.
        /// </summary>
        protected override void OnPropertyChanged(string propertyName)
        {
            base.OnPropertyChanged(propertyName);
            base.OnPropertyChanged("CanSubmit");
        }

        private void Next()
        {
            // IsBusy is cleared only on a settings error; on success it stays set because the flow
            // navigates away.
            this.IsBusy = true;

            this.Analytics.OnFirstRunConfigureNotificationChannelsCompleted(this.isPushChecked, this.isEmailChecked, this.isTextChecked);
            if (this.isPushChecked)
            {
                // Complete runs as the registration callback, so settings are saved only after
                // registration reports back.
                this.Notifications.RegisterForNotifications(this.Complete);
            }
            else
            {
                this.Complete(false);
            }
        }

        private void Complete(bool success)
        {
            this.Client.UpdateSettings(
                notificationsEnabled: this.isPushChecked,
                emailAddress: this.IsEmailChecked ? this.email : null,
                firstRunProgress: FirstRunProgress.CompleteNotificationChannels,
                callback: (error) =>
                {
                    // Returns without touching state if the view was left while the request ran.
                    if (this.IsDisposed)
                        return;

                    if (error != null)
                    {
                        this.IsBusy = false;
                        // On failure the user stays on this step and can press Next again.
                        MessageBox.ShowError(error, null);
                        return;
                    }

                    if (this.isTextChecked && !string.IsNullOrEmpty(this.phone))
                    {
                        // The phone number is saved as the username only when texts are wanted and
                        // a number was entered; first run then completes whatever error2 holds.
                        this.Client.UpdateUsername(phone, (error2) =>
                        {
                            this.Navigator.CompleteFirstRun();
                        });
                    }
                    else
                    {
                        this.Navigator.CompleteFirstRun();
                    }
                });
        }
    }
}

/*
 * Drives the first step of a password reset: the user enters a username, and Submit asks the
 * service to start a reset. On success the username and an initiated flag are written to local
 * settings, where the code-entry step reads them, and navigation is reset to the entry point. A
 * username passed as a navigation parameter is taken as the starting value only when it parses as
 * a phone number. When the screen is opened with the FirstRun parameter, Submit first tells the
 * service to remove the user from first run and goes on with the reset whatever that call returns.
 */
using System;
using System.Linq;
using System.Windows.Input;
using Dorladex.Data;
using Dorladex.Models;

namespace Dorladex.ViewModels.Passwords
{
    public class PasswordResetViewModel : ViewModel
    {
        #region Private Variables

        private readonly ICommand submitCommand;
        private readonly ICommand signUpCommand;

        private String username;

        #endregion

        #region Constructors

        public PasswordResetViewModel()
        {
            signUpCommand = new Command(SignUp);
            submitCommand = new Command(Submit);
        }

        #endregion

        #region Public Properties

        public ICommand SubmitCommand
        {
            get { return submitCommand; }
        }

        public ICommand SignUpCommand
        {
            get { return signUpCommand; }
        }

        public Int32 MaxUsernameLength
        {
            get
            {
                return User.MaxUsernameLength;
            }
        }

        public String Username
        {
            get
            {
                return username;
            }
            set
            {
                if (username != value)
                {
                    username = value;

                    // Change events, and with them CanSubmit, follow validation, so HasErrors is
                    // current when the button state is read.
                    Validate("Username", value, User.IsUsernameValid);

                    OnPropertyChanged("Username");
                }
            }
        }

        public Boolean CanSubmit
        {
            get
            {
                // Only null is rejected by this check itself; an empty string passes it.
                return (username != null && !IsBusy && !HasErrors && !IsDisposed);
            }
        }

        #endregion

        #region Private Properties

        /// <summary>
        /// Read from the navigation parameters each time Submit checks it.
        /// </summary>
        private Boolean IsFirstRun
        {
            get { return GetParameterAsBoolean("FirstRun"); }
        }

        #endregion

        #region Protected Methods

        protected override void OnInitialized()
        {
            if (HasParameter("Username"))
            {
                String value = GetParameter("Username");

                PhoneNumber number;

                // A parameter that fails PhoneNumber.TryParse is ignored, so the field stays null
                // and CanSubmit stays false until the user types a username.
                if (PhoneNumber.TryParse(value, out number))
                {
                    // Written to the field without validation; the empty-name notification below
                    // refreshes every binding, including Username and CanSubmit.
                    username = value;
                }
            }

            OnPropertyChanged(string.Empty);

            base.OnInitialized();
        }

        protected override void OnPropertyChanged(string propertyName)
        {
            base.OnPropertyChanged(propertyName);
            base.OnPropertyChanged("CanSubmit");
        }

        #endregion

        #region Private Methods

        private void Submit()
        {
            // Busy is cleared only in SubmitCore's callback, so it stays set across both service
            // calls in the first-run case.
            IsBusy = true;

            if (IsFirstRun)
            {
                // The error argument is ignored; SubmitCore runs whether or not the removal
                // succeeded.
                Client.RemoveUserFromFirstRun("[User reset password from first run]", delegate (ServiceError error)
                {
                    // We won't fail if this doesn't work, just want to instruct the service
                    // that there was a mistake.
                    SubmitCore();
                });
            }
            else
            {
                SubmitCore();
            }
        }

        private void SubmitCore()
        {
            Client.ResetPassword(this.Username, delegate (ServiceError error)
            {
                IsBusy = false;

                if (IsDisposed)
                    return;

                if (error != null)
                {
                    // Too many requests: dismissing the error goes to the entry point instead of
                    // leaving the user here.
                    if (error.Code == "RequestTooMany")
                    {
                        MessageBox.ShowError(error, Navigator.EntryPoint);
                        return;
                    }

                    MessageBox.ShowError(error);
                }
                else
                {
                    // PasswordResetCodeViewModel reads these two values in OnInitialized and
                    // clears them in its ResetSettings.
                    Client.UpdateLocalSettings(passwordResetInitiated: true, passwordResetUsername: this.Username);

                    Navigator.Reset();
                    Navigator.EntryPoint();
                }
            });
        }

        private void SignUp()
        {
            // Signing up means going back to the entry point.
            Navigator.BackToEntryPoint();
        }

        #endregion
    }
}

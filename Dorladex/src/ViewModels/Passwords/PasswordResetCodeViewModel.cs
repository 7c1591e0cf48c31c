/*
 * Drives the second step of a password reset: the user types the code they were sent and a new
 * password, and Submit confirms both for the username stored in local settings by the previous
 * step. Too many requests, a successful reset or a confirmed cancel clears the stored reset state;
 * after success a toast is shown, and its callback waits three seconds and then signs in with the
 * new password before going to the entry point. An unauthorized reply clears only the code so it
 * can be retyped. The code can be resent by SMS or by voice call.
 */
using System;
using System.Linq;
using System.Windows.Input;

using Dorladex.Data;
using Dorladex.Models;
using Dorladex.Resources;

namespace Dorladex.ViewModels.Passwords
{
    public class PasswordResetCodeViewModel : ViewModel
    {
        #region Private Variables

        private readonly ICommand submitCommand;
        private readonly ICommand cancelCommand;
        private readonly ICommand resendCodeCommand;
        private readonly ICommand resendCodeViaVoiceCommand;

        private String code;
        /// <summary>
        /// Never typed on this screen: it is loaded in OnInitialized from
        /// LocalSettings.PasswordResetUsername and used by Submit, SignIn and both resend methods.
        /// </summary>
        private String username;
        private String password;

        #endregion

        #region Constructors

        public PasswordResetCodeViewModel()
        {
            submitCommand = new Command(Submit);
            cancelCommand = new Command(Cancel);
            resendCodeCommand = new Command(ResendCode);
            resendCodeViaVoiceCommand = new Command(ResendCodeViaVoice);
        }

        #endregion

        #region Public Properties

        public ICommand SubmitCommand
        {
            get { return submitCommand; }
        }

        public ICommand CancelCommand
        {
            get { return cancelCommand; }
        }

        public ICommand ResendCodeCommand
        {
            get { return resendCodeCommand; }
        }

        public ICommand ResendCodeViaVoiceCommand
        {
            get { return resendCodeViaVoiceCommand; }
        }

        /// <summary>
        /// Lets the view limit code input to the same maximum the User model defines.
        /// </summary>
        public Int32 MaxCodeLength
        {
            get
            {
                return User.MaxResetCodeLength;
            }
        }

        public Int32 MaxPasswordLength
        {
            get
            {
                return User.MaxPasswordLength;
            }
        }

        public String Password
        {
            get
            {
                return password;
            }
            set
            {
                // A value equal to the current one skips validation and the change event.
                if (password != value)
                {
                    password = value;

                    Validate("Password", value, User.IsPasswordValid);

                    OnPropertyChanged("Password");
                }
            }
        }

        public String Code
        {
            get
            {
                return code;
            }
            set
            {
                if (code != value)
                {
                    code = value;

                    // The code uses IsResetCodeValid, while Password uses IsPasswordValid.
                    Validate("Code", value, User.IsResetCodeValid);

                    OnPropertyChanged("Code");
                }
            }
        }

        public Boolean CanSubmit
        {
            get
            {
                // Example: a password and a code entered, no request pending, no validation errors
                // and not disposed gives true; any one of these missing gives false.
                return (!String.IsNullOrEmpty(password) && !String.IsNullOrEmpty(code) && !IsBusy && !HasErrors && !IsDisposed);
            }
        }

        public Boolean CanCancel
        {
            // Depends only on IsBusy, so cancelling is blocked while any request, including the
            // delayed sign-in, is pending.
            get { return !IsBusy; }
        }

        protected override void OnPropertyChanged(string propertyName)
        {
            // Both derived flags are re-raised after every change raised through this method, so
            // buttons bound to them follow IsBusy, Code and Password.
            base.OnPropertyChanged(propertyName);
            base.OnPropertyChanged("CanCancel");
            base.OnPropertyChanged("CanSubmit");
        }

        protected override void OnInitialized()
        {
            // Load from settings
            username = Client.LocalSettings.PasswordResetUsername;

            base.OnInitialized();
        }

        #endregion

        #region Private Methods

        private void Submit()
        {
            IsBusy = true;

            Client.ConfirmPassword(this.username, this.code, this.password, delegate (ServiceError error)
            {
                // Busy is cleared before the disposal check, so the flag is reset even if the
                // screen was left.
                IsBusy = false;

                if (IsDisposed)
                    return;

                if (error != null)
                {
                    // After too many requests the stored reset state is cleared, and dismissing
                    // the error goes to the entry point, so the reset must start again.
                    if (error.Code == "RequestTooMany")
                    {
                        ResetSettings();

                        MessageBox.ShowError(error, Navigator.EntryPoint);
                        return;
                    }

                    if (error.Code == "ResourceNotAuthorized")
                    {
                        // Only the code is cleared; the typed password is kept for the next
                        // attempt.
                        ClearCode();

                        MessageBox.ShowError(error);
                        return;
                    }

                    MessageBox.ShowError(error);
                }
                else
                {
                    // The stored reset state is cleared before the toast, whatever the user does
                    // with it.
                    ResetSettings();

                    Notifications.ShowNotificationToast(Strings.PasswordChanged, Strings.PasswordResetCompleted, delegate
                    {
                        // Busy is set again inside the toast callback, so the buttons stay
                        // disabled through the three-second wait and the sign-in.
                        IsBusy = true;

                        Defer(TimeSpan.FromSeconds(3), SignIn);
                    });
                }
            });
        }

        private void SignIn()
        {
            IsBusy = true;

            // Signs in with the username from settings and the password just confirmed; an error
            // dialog also leads to the entry point once dismissed.
            Client.SignIn(username, password, delegate (ServiceError error)
            {
                IsBusy = false;

                if (error != null)
                {
                    MessageBox.ShowError(error, Navigator.EntryPoint);
                }
                else
                {
                    Navigator.EntryPoint();
                }
            });
        }

        private void ResetSettings()
        {
            // Undoes what PasswordResetViewModel writes on success: the initiated flag becomes
            // false and the username empty.
            Client.UpdateLocalSettings(passwordResetInitiated: false, passwordResetUsername: String.Empty);
        }

        private void Cancel()
        {
            // The callback takes no argument; it clears the reset state and goes to the entry
            // point after the user confirms.
            MessageBox.ShowConfirmation(Strings.AreYouSure,
                Strings.PasswordResetCancel, Strings.CommandYes, Strings.CommandNo, delegate ()
                {
                    ResetSettings();

                    Navigator.EntryPoint();
                });
        }

        private void ClearCode()
        {
            // The field is set directly, so the empty code is not validated; the event still
            // refreshes the binding and the derived flags.
            code = string.Empty;

            OnPropertyChanged("Code");
        }

        private void ResendCode()
        {
            IsBusy = true;

            // Same flow as ResendCodeViaVoice, except that it asks for the SMS mode and shows the
            // SMS toast.
            Client.ResendPasswordResetCode(this.username, ResendCodeMode.SMS, delegate (ServiceError error)
            {
                IsBusy = false;

                if (IsDisposed)
                    return;

                if (error != null)
                {
                    MessageBox.ShowError(error);
                }
                else
                {
                    Notifications.ShowNotificationToast(Strings.PasswordResetResendTitle, Strings.PasswordResetResendDescription);
                }
            });
        }

        private void ResendCodeViaVoice()
        {
            IsBusy = true;

            // Asks for the code by voice call; errors and the disposal check are handled as in
            // ResendCode.
            Client.ResendPasswordResetCode(this.username, ResendCodeMode.Call, delegate (ServiceError error)
            {
                IsBusy = false;

                if (IsDisposed)
                    return;

                if (error != null)
                {
                    MessageBox.ShowError(error);
                }
                else
                {
                    Notifications.ShowNotificationToast(
                        Strings.PasswordResetResendViaVoiceTitle,
                        Strings.PasswordResetResendViaVoiceDescription);
                }
            });
        }

        #endregion
    }
}

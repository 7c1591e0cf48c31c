/*
 * Drives the change-password screen: the user enters the current and a new password, each checked
 * against the User password rule as it is set, and Submit sends both through
 * Client.UpdatePassword. CanSubmit depends on both fields, the busy flag, validation errors and
 * disposal, so the OnPropertyChanged override re-raises it after every change raised through it,
 * keeping a bound submit button in step. An unauthorized reply leads to a prompt that offers the
 * authenticated reset-password flow; success shows a toast whose callback navigates back. AutoFill
 * asks the credential store to fill or generate passwords under the same length and character
 * rules.
 */
using System;
using System.Windows.Input;
using Dorladex.Data;
using Dorladex.Models;
using Dorladex.Resources;

namespace Dorladex.ViewModels.Passwords
{
    public class ChangePasswordViewModel : ViewModel
    {
        #region Private Variables

        /// <summary>
        /// Commands are created once in the constructor and exposed through read-only properties,
        /// so every binding gets the same instance.
        /// </summary>
        private readonly ICommand resetPasswordCommand;
        private readonly ICommand submitCommand;
        private readonly ICommand autoFillCommand;

        private String oldPassword;
        private String newPassword;

        #endregion

        #region Constructors

        public ChangePasswordViewModel()
        {
            autoFillCommand = new Command(AutoFill);
            resetPasswordCommand = new Command(ResetPassword);
            submitCommand = new Command(Submit);
        }

        #endregion

        #region Public Properties

        public ICommand ResetPasswordCommand
        {
            get { return resetPasswordCommand; }
        }

        public ICommand SubmitCommand
        {
            get { return submitCommand; }
        }

        public ICommand AutoFillCommand
        {
            get { return autoFillCommand; }
        }

        /// <summary>
        /// Gives the view the same length limit that AutoFill passes to the credential store as
        /// MaxLength.
        /// </summary>
        public Int32 MaxPasswordLength
        {
            get
            {
                return User.MaxPasswordLength;
            }
        }

        public String OldPassword
        {
            get
            {
                return oldPassword;
            }
            set
            {
                // The equality check stops a binding that writes back the same value from
                // re-running validation and raising change events.
                if (oldPassword != value)
                {
                    oldPassword = value;

                    // Validation runs before the change event, so when CanSubmit is re-raised
                    // through the override, HasErrors already reflects the new value.
                    Validate("OldPassword", value, User.IsPasswordValid);

                    OnPropertyChanged("OldPassword");
                }
            }
        }

        public String NewPassword
        {
            get
            {
                return newPassword;
            }
            set
            {
                if (newPassword != value)
                {
                    newPassword = value;

                    Validate("NewPassword", value, User.IsPasswordValid);

                    OnPropertyChanged("NewPassword");
                }
            }
        }

        public Boolean IsAutoFillEnabled
        {
            get
            {
                return Credentials.IsCredentialManagementEnabled();
            }
        }

        public Boolean CanSubmit
        {
            get
            {
                // Example: old "abc", new "xyz", not busy, no validation errors and not disposed
                // gives true; an empty field, a pending request or any validation error gives
                // false.
                return (!String.IsNullOrEmpty(oldPassword) && !String.IsNullOrEmpty(newPassword) && !IsBusy && !HasErrors && !IsDisposed);
            }
        }

        protected override void OnPropertyChanged(string propertyName)
        {
            base.OnPropertyChanged(propertyName);
            base.OnPropertyChanged("CanSubmit");
        }

        #endregion

        #region Private Methods

        private void Close()
        {
            Navigator.Back();
        }

        private void Submit()
        {
            // Setting busy before the request makes CanSubmit false, so the submit button is
            // disabled while the call is pending.
            IsBusy = true;

            Client.UpdatePassword(this.oldPassword, this.newPassword, delegate (ServiceError error)
            {
                // The busy flag is cleared before the disposal check, so it is reset even when the
                // screen has already gone.
                IsBusy = false;

                // Once the view model is disposed, no dialog or toast is shown for the finished
                // request.
                if (IsDisposed)
                    return;

                if (error != null)
                {
                    // This error code is handled as a forgotten current password: the user is
                    // offered the reset flow instead of a plain error dialog.
                    if (error.Code == "ResourceNotAuthorized")
                    {
                        PromptResetPassword();
                        return;
                    }

                    MessageBox.ShowError(error);
                }
                else
                {
                    // Close is passed as the toast callback, so the screen navigates back from the
                    // toast.
                    Notifications.ShowNotificationToast(Strings.PasswordChanged, Strings.ChangePasswordCompleted, Close);
                }
            });
        }

        private void PromptResetPassword()
        {
            // Handle forgotten password scenario
            MessageBox.ShowConfirmation(Strings.ChangePasswordForgotTitle,
                Strings.ChangePasswordForgotDescription, Strings.ChangePasswordForgotConfirm, Strings.CommandNo, delegate (Boolean value)
                {
                    // Test for Yes
                    if (value)
                    {
                        Navigator.ResetPasswordAuthenticated();
                    }
                    else
                    {
                        // The fields are written directly, bypassing the setters, so no validation
                        // runs on the cleared values; the empty-name notification then refreshes
                        // every binding, CanSubmit included.
                        this.newPassword = null;
                        this.oldPassword = null;

                        // Reset all properties
                        OnPropertyChanged(string.Empty);
                    }
                });
        }

        private void ResetPassword()
        {
            Navigator.ResetPasswordAuthenticated();
        }

        private void AutoFill()
        {
            // The current new password goes in as Password, and the callback receives whatever the
            // store returns, or null if the request failed.
            Credentials.UpdateCredentials(Strings.AutoFillUrl,
                new Dorladex.Credentials.CredentialOptions
                {
                    MaxLength = User.MaxPasswordLength,
                    MinLength = User.MinPasswordLength,
                    Name = Strings.PrismMoney,
                    RequiresDigit = true,
                    RequiresSymbol = true,
                    Password = this.newPassword
                }, delegate (Dorladex.Credentials.Credentials creds)
                {
                    // Verify that the request didn't fail
                    if (creds != null)
                    {
                        // Only non-empty values overwrite, so a reply with just a new password
                        // keeps the typed old one; both assignments go through the setters, so
                        // they are validated and raise change events.
                        if (!String.IsNullOrEmpty(creds.Password))
                        {
                            NewPassword = creds.Password;
                        }

                        if (!String.IsNullOrEmpty(creds.OldPassword))
                        {
                            OldPassword = creds.OldPassword;
                        }
                    }
                });
        }
        #endregion
    }
}

/*
 * Drives entry of a phone verification code. Initialization captures Client.Settings, listens for
 * username changes to refresh the description, and sends an SMS code if none has been sent.
 * Submit, Resend and ResendViaVoice each run through the base class's deferred start, error and
 * end steps while hiding Cancel. Cancel returns once an action fails, or once a resend succeeds.
 * When opened with the Inline parameter, verifying or skipping invokes the success callback, while
 * cancelling or disposal invokes the cancel callback. Cancel, Skip and a successful Submit all
 * navigate back.
 */
using System.ComponentModel;

using Dorladex.Models;
using Dorladex.Resources;

using Dorladex.Data;

namespace Dorladex.ViewModels.Start
{
    public class VerifyCodeViewModel : FollowUpCapableViewModel
    {
        private readonly ICommand cancelCommand;
        private readonly ICommand submitCommand;
        private readonly ICommand resendCommand;
        private readonly ICommand resendViaVoiceCommand;
        private readonly ICommand skipCommand;
        private readonly ICommand changeNumberCommand;
        /// <summary>
        /// Held from initialization until disposal together with its PropertyChanged subscription.
        /// </summary>
        private Models.Settings settings;
        private string code;
        /// <summary>
        /// Hidden while a verify or resend action runs, so the user cannot cancel mid-request.
        /// </summary>
        private bool isCancelCommandVisible = true;

        public VerifyCodeViewModel()
        {
            cancelCommand = new Command(Cancel);
            changeNumberCommand = new Command(ChangeNumber);
            resendCommand = new Command(Resend);
            resendViaVoiceCommand = new Command(ResendViaVoice);
            skipCommand = new Command(Skip);
            submitCommand = new Command(Submit);
        }

        public ICommand CancelCommand
        {
            get { return cancelCommand; }
        }

        public bool IsCancelCommandVisible
        {
            get { return isCancelCommandVisible; }

            private set
            {
                if (isCancelCommandVisible != value)
                {
                    isCancelCommandVisible = value;
                    OnPropertyChanged("IsCancelCommandVisible");
                }
            }
        }

        public ICommand ChangeNumberCommand
        {
            get { return changeNumberCommand; }
        }
    
        public ICommand SubmitCommand
        {
            get { return submitCommand; }
        }

        public ICommand ResendCommand
        {
            get { return resendCommand; }
        }

        public ICommand ResendViaVoiceCommand
        {
            get { return resendViaVoiceCommand; }
        }

        public ICommand SkipCommand
        {
            get { return skipCommand; }
        }

        public int MaxCodeLength
        {
            get { return Models.Settings.MaxVerificationCodeLength; }
        }

        public string Description
        {
            get
            {
                // Empty until the settings report a registered user, then embeds the username
                // formatted as a display phone number.
                if (settings != null && settings.IsRegistered)
                {
                    string number = PhoneNumber.ToDisplay(settings.Username);
                    return string.Format(Strings.VerifyCodeDescription, number);
                }
                else
                {
                    return string.Empty;
                }
            }
        }

        public string Code
        {
            get { return code; }
            set
            {
                if (code != value)
                {
                    code = value;
                    // Passes the value to Validate under the key Code with the settings' code
                    // check. CanSubmit then reads HasErrors, and the override below raises
                    // CanSubmit after the Code change.
                    Validate("Code", value, Models.Settings.IsVerificationCodeValid);
                    OnPropertyChanged("Code");
                }
            }
        }

        public bool CanSubmit
        {
            // Requires a non-empty code, no validation errors, and no busy, pending or disposed
            // state.
            get { return !string.IsNullOrEmpty(code) && !HasErrors && !IsBusy && !IsOperationPending && !IsDisposed; }
        }

        protected override void OnPropertyChanged(string propertyName)
        {
            base.OnPropertyChanged(propertyName);
            base.OnPropertyChanged("CanSubmit");
        }

        protected override void OnInitialized()
        {
            Analytics.OnVerifyPhoneNumberViewed();

            settings = Client.Settings;
            settings.PropertyChanged += OnSettingsPropertyChanged;

            // Only sends automatically when no code has gone out yet. The empty callback means a
            // failure leaves the screen as is, with the resend commands available.
            if (settings.VerificationCodeSent == false)
            {
                Client.ResendCode(ResendCodeMode.ViaSMS, error => { });
            }

            OnPropertyChanged("");
            base.OnInitialized();
        }

        protected override void OnDisposed()
        {
            if (settings != null)
            {
                settings.PropertyChanged -= OnSettingsPropertyChanged;
                settings = null;
            }
            base.OnDisposed();
        }

        protected override void OnWillBeDisposed()
        {
            // An inline caller is told of cancellation when the screen is about to be disposed.
            if (GetParameterAsBoolean("Inline"))
            {
                InvokeCancelCallback();
            }
        }

        private void Cancel()
        {
            if (GetParameterAsBoolean("Inline"))
            {
                InvokeCancelCallback();
            }

            Navigator.Back();
        }

        private void Skip()
        {
            if (GetParameterAsBoolean("Inline"))
            {
                InvokeCallback();
            }

            Navigator.Back();
        }

        private void Submit()
        {
            IsCancelCommandVisible = false;

            DeferActionStart(Strings.VerifyCodePendingDescription, () =>
            {
                Client.VerifyCode(code, error =>
                {
                    // The screen may have been closed while the request was in flight, so the
                    // result is dropped.
                    if (IsDisposed)
                    {
                        return;
                    }

                    if (error != null)
                    {
                        // On this error code the entry is cleared through the field, bypassing
                        // validation, and Code is raised so the field empties.
                        if (error.Code == "ResourceNotAuthorized")
                        {
                            code = string.Empty;
                            OnPropertyChanged("Code");
                        }

                        // The continuation shows Cancel again after the error is handled.
                        DeferActionError(error, () => { IsCancelCommandVisible = true; });
                        return;
                    }

                    Analytics.OnVerifyCodeCompleted();
                    // The inline callback and the navigation back run only after the completion
                    // step finishes.
                    DeferActionEnd(Strings.VerifyCodeCompletedDescription, () =>
                    {
                        if (GetParameterAsBoolean("Inline"))
                        {
                            InvokeCallback();
                        }

                        Navigator.Back();
                    });
                });
            });
        }

        private void Resend()
        {
            IsCancelCommandVisible = false;

            DeferActionStart(Strings.VerifyCodeResendCodePendingDescription, () =>
            {
                Client.ResendCode(ResendCodeMode.ViaSMS, error =>
                {
                    if (error != null)
                    {
                        DeferActionError(error, () => { IsCancelCommandVisible = true;});
                        return;
                    }

                    // After a successful resend, clearing the pending and completed flags returns
                    // the screen to entry mode, which CanSubmit needs because it checks
                    // IsOperationPending.
                    DeferActionEnd(Strings.VerifyCodeResendCodeCompletedDescription, () =>
                    {
                        IsCancelCommandVisible = true;
                        IsOperationPending = false;
                        IsOperationCompleted = false;
                    });
                });
            });
        }

        private void ResendViaVoice()
        {
            IsCancelCommandVisible = false;

            DeferActionStart(Strings.VerifyCodeResendCodeViaVoicePendingDescription, () =>
            {
                Client.ResendCode(ResendCodeMode.ViaVoice, error =>
                {
                    if (error != null)
                    {
                        DeferActionError(error, () => { IsCancelCommandVisible = true;});
                        return;
                    }

                    DeferActionEnd(Strings.VerifyCodeResendCodeViaVoiceCompletedDescription, () =>
                    {
                        IsCancelCommandVisible = true;
                        IsOperationPending = false;
                        IsOperationCompleted = false;
                    });
                });
            });
        }

        private void ChangeNumber()
        {
            // Opens sign-up with true so the user can enter a different number.
            Navigator.SignUp(true);
        }

        private void OnSettingsPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                // Only the username feeds Description, so other settings changes are ignored.
                case "Username":
                    OnPropertyChanged("Description");
                    break;
            }
        }
    }
}

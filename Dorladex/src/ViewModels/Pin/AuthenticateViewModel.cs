/*
 * Shows a platform authentication prompt through the Authentication service and reports the
 * outcome to whoever opened this screen through the base class callbacks. OnInitialized reads the
 * display message and whether a PIN fallback may be offered, then starts authentication with three
 * callbacks: success invokes the callback and navigates back, a failed match shows the service's
 * error and reveals the fallback, and cancellation closes after a short delay. The fallback opens
 * the enter-PIN popup, whose success and cancel callbacks end this authentication. Disposal
 * cancels the running authentication and invokes the cancel callback.
 */
using Dorladex.Models;
using Dorladex.Resources;
using System;
using System.Windows.Input;

namespace Dorladex.ViewModels.Pin
{
    public class AuthenticateViewModel : ViewModel
    {
        #region Private Variables

        private readonly ICommand closeCommand;
        private readonly ICommand authenticateCommand;
        private readonly ICommand fallbackCommand;

        private string message;
        private string errorMessage;
        private bool fallbackVisible;
        /// <summary>
        /// promptFallback is the caller's permission from the parameters; fallbackVisible is set
        /// after a failed match; the button shows only when both are true.
        /// </summary>
        private bool promptFallback;

        #endregion

        #region Constructors

        public AuthenticateViewModel()
        {
            closeCommand = new Command(Close);
            authenticateCommand = new Command(Authenticate);
            fallbackCommand = new Command(Fallback);
        }

        #endregion

        #region Public Properties

        public bool FallbackVisible
        {
            // Example: if the caller passed FallbackVisible as false, the button stays hidden even
            // after a failed match sets fallbackVisible to true.
            get { return promptFallback ? fallbackVisible : false; }
            private set
            {
                if (fallbackVisible != value)
                {
                    fallbackVisible = value;

                    OnPropertyChanged("FallbackVisible");
                }
            }
        }

        public String Message
        {
            // An error, once set, replaces the caller's message in the same text field.
            get { return HasError ? errorMessage : message; }
        }

        public String ErrorMessage
        {
            get { return errorMessage; }
            set
            {
                if (errorMessage != value)
                {
                    errorMessage = value;

                    // Message and HasError are both derived from errorMessage, so both change
                    // events are raised here.
                    OnPropertyChanged("Message");
                    OnPropertyChanged("HasError");
                }
            }
        }

        public Boolean HasError
        {
            get { return !string.IsNullOrEmpty(errorMessage); }
        }

        public ICommand CloseCommand
        {
            get { return closeCommand; }
        }

        public ICommand AuthenticateCommand
        {
            get { return authenticateCommand; }
        }

        public ICommand FallbackCommand
        {
            get { return fallbackCommand; }
        }

        #endregion

        #region Protected Methods

        protected override void OnInitialized()
        {
            // Both values are read and announced before authentication starts, so the prompt text
            // and fallback state are bound right away.
            message = GetParameter("Message");
            promptFallback = GetParameterAsBoolean("FallbackVisible");

            OnPropertyChanged("Message");
            OnPropertyChanged("FallbackVisible");

            Authentication.StartAuthentication(
                successCallback: delegate
                {
                    // The authentication process was successful
                    Authenticate();
                },
                errorCallback: delegate
                {
                    // Authentication was unable to find a verification match,
                    // show the error and the fallback method so the user
                    // can enter the PIN instead.

                    ErrorMessage = Authentication.ErrorMessage;
                    FallbackVisible = true;

                    OnPropertyChanged("FallbackVisible");
                },
                cancelCallback: delegate
                {
                    // Authentication layer canceled the request, lets close with a bit of flair
                    Defer(TimeSpan.FromMilliseconds(250), delegate
                    {
                        Close();
                    });
                }
            );
        }

        protected override void OnWillBeDisposed()
        {
            // Stops the platform prompt before the cancel callback tells the caller that
            // authentication ended.
            Authentication.CancelAuthentication(true);

            InvokeCancelCallback();
        }

        #endregion

        #region Private Methods

        private void Close()
        {
            // The authentication is cancelled and the cancel callback invoked before navigating
            // back.
            OnWillBeDisposed();

            Navigator.Back();
        }

        private void Authenticate()
        {
            // Will invoke existing callbacks to signal that the authentication succeeded.
            InvokeCallback();

            // The caller's success callback runs before this screen leaves the navigation stack.
            Navigator.Back();
        }

        /// <summary>
        /// A successful PIN stops the platform authentication still running, so a later match cannot
        /// report success again, then invokes the caller's callback from here; cancelling the PIN
        /// cancels this whole authentication.
        /// </summary>
        private void Fallback()
        {
            Navigator.ViewEnterPinPopup(Strings.PinPopupTitle, callback: delegate
            {
                Authentication.CancelAuthentication(true);
                InvokeCallback();
            },
            callbackCancel: delegate
            {
                OnWillBeDisposed();
            });
        }

        #endregion
    }
}

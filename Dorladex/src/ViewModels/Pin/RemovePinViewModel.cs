/*
 * Removes the stored PIN once the user retypes it: each change to Pin is compared with the PIN
 * read from local settings as soon as the lengths match. A match writes an empty PIN, a zero
 * failure count and DateTime.MinValue as the last entry time, then navigates back; a mismatch
 * clears the input and flashes IsPinInvalid for 500 ms. Cancel navigates back without touching
 * settings. Mismatches are not counted here, so there is no lockout.
 */
using System;
using System.Windows.Input;
using Dorladex.Data;
using Dorladex.Resources;
using Dorladex.Models;

namespace Dorladex.ViewModels.Pin
{
    public class RemovePinViewModel : ViewModel
    {
        #region Private Variables

        private readonly ICommand cancelCommand;

        private string actual;
        private string pin;
        private bool isPinInvalid;

        #endregion

        #region Constructors

        public RemovePinViewModel()
        {
            cancelCommand = new Command(Cancel);
        }

        #endregion

        #region Public Properties

        public int MaxPinLength
        {
            // A fixed limit for input length, independent of the stored PIN.
            get { return 8; }
        }

        public string Pin
        {
            get
            {
                return pin;
            }
            set
            {
                if (pin != value)
                {
                    pin = value;

                    ValidatePin();

                    OnPropertyChanged("Pin");
                }
            }
        }

        public int PinLength
        {
            get
            {
                // Example: a stored "123456" gives 6; with no stored PIN the view is told 4.
                if (!String.IsNullOrEmpty(actual))
                {
                    return actual.Length;
                }

                return 4;
            }
        }

        public bool IsPinInvalid
        {
            get
            {
                return isPinInvalid;
            }
            private set
            {
                if (isPinInvalid != value)
                {
                    isPinInvalid = value;

                    OnPropertyChanged("IsPinInvalid");
                }
            }
        }

        public ICommand CancelCommand
        {
            get { return cancelCommand; }
        }

        #endregion

        #region Protected Methods

        protected override void OnInitialized()
        {
            // Read once; later changes to the stored PIN are not picked up here.
            actual = Client.LocalSettings.Pin;
            pin = string.Empty;

            // The empty name refreshes every binding, so PinLength reflects the loaded PIN.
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

        private void Cancel()
        {
            Navigator.Back();
        }

        private void ValidatePin()
        {
            // Example with stored "1234": "123" does nothing, "1234" removes the PIN, "4321" is
            // rejected.
            if (pin.Length == actual.Length)
            {
                if (pin == actual)
                {
                    PinValid();
                }
                else
                {
                    PinInvalid();
                }
            }
        }

        private void PinValid()
        {
            // Actually update
            Client.UpdateLocalSettings(pin: String.Empty, pinFailureCount: 0, pinLastEntered: DateTime.MinValue);

            Navigator.Back();
        }

        private void PinInvalid()
        {
            // Goes through the setter, so ValidatePin runs on the empty value and, with a
            // non-empty stored PIN, compares nothing.
            this.Pin = String.Empty;

            IsPinInvalid = true;

            // Configure a deferred executor to toggle changed after 500ms.
            Defer(TimeSpan.FromMilliseconds(500), delegate
            {
                IsPinInvalid = false;
            });
        }

        #endregion
    }
}

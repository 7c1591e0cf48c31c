/*
 * Checks a PIN typed into a popup against the PIN held in local settings and reports the result
 * through the base class callbacks. Each change to Pin is compared once it reaches the stored
 * PIN's length: a match resets the stored failure count, records the entry time and authenticates
 * after 250 ms; a mismatch clears the input and flashes IsPinInvalid for 500 ms, or, at the fifth
 * failure, shows a locked error whose dismissal closes with the cancel callback. The stored PIN
 * stays current through a settings PropertyChanged subscription added in OnInitialized and removed
 * in OnDisposed.
 */
using System;
using System.ComponentModel;
using System.Windows.Input;

using Dorladex.Models;
using Dorladex.Models.Core;
using Dorladex.Resources;

namespace Dorladex.ViewModels.Pin
{
    public class EnterPinPopupViewModel : ViewModel
    {
        #region Private Variables

        private readonly ICommand cancelCommand;
        private const Int32 MaxFailureCount = 5;

        private String actual;
        private String pin;
        private Boolean isPinInvalid;
        /// <summary>
        /// Counted on this instance only; the stored pinFailureCount is written here only as zero,
        /// on success.
        /// </summary>
        private Int32 failures;

        #endregion

        #region Constructors

        public EnterPinPopupViewModel()
        {
            cancelCommand = new Command(Close);
        }

        #endregion

        #region Public Properties

        public ICommand CancelCommand
        {
            get { return cancelCommand; }
        }

        public String Pin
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

        public Int32 PinLength
        {
            get
            {
                // Zero when no PIN is loaded, for example after OnDisposed clears it.
                if (actual == null) return 0;

                return actual.Length;
            }
        }

        public Boolean IsPinInvalid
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

        public Boolean IsBiometricsEnabled
        {
            get
            {
                // Always false in this view model, whatever the settings hold.
                return false;
            }
        }

        #endregion

        #region Protected Methods

        protected override void OnInitialized()
        {
            var settings = Client.LocalSettings;

            settings.PropertyChanged += OnSettingsPropertyChanged;

            actual = settings.Pin;
            // Set through the field, so ValidatePin does not run on the initial empty value.
            pin = string.Empty;

            base.OnInitialized();
        }

        protected override void OnDisposed()
        {
            Client.LocalSettings.PropertyChanged -= OnSettingsPropertyChanged;

            actual = null;

            base.OnDisposed();
        }

        #endregion

        #region Private Methods

        private void ValidatePin()
        {
            // With no stored PIN nothing is compared, so typing has no effect.
            if (actual == null) return;

            // Example with stored "1234": "12" does nothing, "1235" counts a failure, "1234"
            // succeeds; comparison happens only when the lengths are equal.
            if (pin.Length == actual.Length)
            {
                if (pin == actual)
                {
                    PinValid();
                }
                else
                {
                    ++failures;

                    // Example: four earlier mismatches plus this one give five, which reaches
                    // MaxFailureCount and locks instead of allowing another try.
                    if (failures >= MaxFailureCount)
                    {
                        PinLocked();
                    }
                    else
                    {
                        PinInvalid();
                    }
                }
            }
        }

        private void PinValid()
        {
            // Actually update
            Client.UpdateLocalSettings(pinFailureCount: 0, pinLastEntered: DateTime.UtcNow);

            // Authenticate runs 250 ms after the settings update.
            Defer(TimeSpan.FromMilliseconds(250), delegate
            {
                Authenticate();
            });
        }

        private void PinInvalid()
        {
            // Goes through the setter, so ValidatePin runs again; with a non-empty stored PIN the
            // empty length does not match, so no second comparison happens.
            this.Pin = string.Empty;

            IsPinInvalid = true;

            // Configure a deferred executor to toggle changed after 500ms.
            Defer(TimeSpan.FromMilliseconds(500), delegate
            {
                IsPinInvalid = false;
            });
        }

        private void PinLocked()
        {
            // Close is passed as the dismissal callback, so dismissing the error cancels the
            // popup.
            MessageBox.ShowError(Strings.EnterPinLocked, Close);
        }

        private void OnSettingsPropertyChanged(Object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "Pin":
                    // Picks up a PIN changed elsewhere; the empty-name notification refreshes
                    // every binding, including PinLength.
                    actual = Client.LocalSettings.Pin;

                    OnPropertyChanged(string.Empty);
                    break;
            }
        }

        #endregion

        private void Close()
        {
            // Base disposal notice first, then the cancel callback, then navigation back.
            OnWillBeDisposed();

            InvokeCancelCallback();

            Navigator.Back();
        }

        private void Authenticate()
        {
            // The success callback runs before the popup leaves the navigation stack.
            InvokeCallback();

            Navigator.Back();
        }
    }
}

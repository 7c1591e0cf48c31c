/*
 * Drives the PIN and biometrics settings screen, mirroring three switches and the PIN timeout from
 * two sources: the account settings and the local settings. Toggling a switch does not simply
 * store the new value. Each setter starts an external flow (PIN navigation, biometric enrollment
 * or payment authentication), and the displayed value is later re-read from the settings objects
 * when that flow reports back or a change event arrives. Both settings objects are subscribed in
 * OnInitialized and released in OnDisposed, and the authentication and save callbacks check
 * IsDisposed before touching them.
 */
using Android.Hardware.Fingerprints;
using Android.Content;
using Android.OS;
using Dorladex.Models;
using System;
using System.ComponentModel;
using System.Windows.Input;
using Dorladex.Resources;
using Android.Content.PM;
using Android.Net;
using Dorladex.Authentication;
using Dorladex.ViewModels;

namespace Dorladex.ViewModels.Settings
{
	public class PinViewModel : ViewModel
	{
		public const string PropertyBiometricsEnabled = "BiometricsEnabled";
		public const string PropertyBiometricsName = "BiometricsName";
		public const string PropertyBiometricsSupported = "BiometricsSupported";
		public const string PropertyPaymentAuthenticationRequired = "PaymentAuthenticationRequired";
		public const string PropertyPaymentAuthenticationRequiredDisplay = "PaymentAuthenticationRequiredDisplay";
		public const string PropertyPaymentAuthenticationRequiredName = "PaymentAuthenticationRequiredName";
		public const string PropertyPinAvailable = "PinAvailable";
		public const string PropertyPinEnabled = "PinEnabled";
		public const string PropertyPinTimeoutText = "PinTimeoutText";

		private readonly ICommand registerCommand;
		private readonly ICommand choosePinTimeoutCommand;
		private Models.Settings settings;
		private Models.LocalSettings localSettings;
		private bool pinEnabled;
		private bool biometricsEnabled;
		private bool paymentAuthenticationRequired;
		public PinViewModel()
		{
			this.choosePinTimeoutCommand = new Command(ChoosePinTimeout);
			this.registerCommand = new Command(Register);
		}

		public ICommand RegisterCommand
		{
			get
			{
				return this.registerCommand;
			}
		}

		public ICommand ChoosePinTimeoutCommand
		{
			get
			{
				return this.choosePinTimeoutCommand;
			}
		}

		/// <summary>
		/// False while settings is null, which is before initialization and after disposal; it is
		/// re-announced when the account settings report an IsRegistered change.
		/// </summary>
		public bool PinAvailable
		{
			get
			{
				return this.settings != null && this.settings.IsRegistered;
			}
		}

		public bool PinEnabled
		{
			get
			{
				return this.pinEnabled;
			}
			set
			{
				if (this.pinEnabled != value)
				{
					this.pinEnabled = value;

					// UpdatePinSetting puts the field straight back to the stored value and only
					// opens the add or remove PIN flow. Example: stored false, user sets true; the
					// field becomes true, is reset to false, and AddPin opens, so the switch reads
					// on only once local settings report PinEnabled.
					this.UpdatePinSetting();

					this.OnPropertyChanged("PinEnabled");
				}
			}
		}

		public bool BiometricsSupported
		{
			get
			{
				return this.Authentication.BiometricsSupported;
			}
		}

		public bool BiometricsEnabled
		{
			get
			{
				return this.biometricsEnabled;
			}
			set
			{
				if (this.biometricsEnabled != value)
				{
					this.biometricsEnabled = value;

					// The field is set optimistically before the enrollment or removal flow runs;
					// RefreshBiometrics in that flow's callback re-reads the stored value, which
					// undoes the change if the flow did not store it.
					this.UpdateBiometricsSetting();

					this.OnPropertyChanged("BiometricsEnabled");
					// The payment option's label is chosen by whether biometrics is enabled, so it
					// is re-announced along with the switch.
					this.OnPropertyChanged("PaymentAuthenticationRequiredDisplay");
					this.OnPropertyChanged("PaymentAuthenticationRequiredName");
				}
			}
		}

		public bool PaymentAuthenticationRequired
		{
			get
			{
				return this.paymentAuthenticationRequired;
			}
			set
			{
				if (this.paymentAuthenticationRequired != value)
				{
					// Turning payment authentication on needs a PIN. Example: field false, value
					// true, PIN off; the error is shown, value becomes false, the field stays
					// false, and the notifications below still fire, so a bound switch flips back.
					if (value && this.localSettings.PinEnabled == false)
					{
						MessageBox.ShowError(String.Format(Strings.PinRequiredForPaymentAuthorization));
						value = false;
					}

					this.paymentAuthenticationRequired = value;

					this.UpdatePaymentAuthenticationSetting();

					this.OnPropertyChanged("PaymentAuthenticationRequired");
					this.OnPropertyChanged("PaymentAuthenticationRequiredDisplay");
				}
			}
		}

		public bool PaymentAuthenticationRequiredDisplay
		{
			get
			{
				return this.paymentAuthenticationRequired;
			}
		}

		public string BiometricsName
		{
			get
			{
				return String.Format(Strings.BiometricsOptionName, this.Authentication.BiometricsType.ToShortName().ToUpperFirst());
			}
		}

		public string PaymentAuthenticationRequiredName
		{
			get
			{
				if (biometricsEnabled == true)
				{
					return String.Format(Strings.BiometricsPaymentRequiredOptionName, this.Authentication.BiometricsType.ToName());
				}

				return Strings.PinPaymentRequiredOptionName;
			}
		}

		public string PinTimeoutText
		{
			get
			{
				// Read once into a local so the null check and the use see the same object; null
				// is returned before initialization and after disposal.
				var localSettings = this.localSettings;

				if (localSettings != null)
				{
					var pinTimeout = localSettings.PinTimeout;

					switch (pinTimeout)
					{
						case PinTimeout.Immediate:
							return Strings.PinTimeoutImmediate;

						default:
							// Every timeout other than Immediate is shown as a minute count taken
							// from GetMinutes.
							return String.Format(Strings.PinTimeoutMinutes, pinTimeout.GetMinutes());
					}
				}

				return null;
			}
		}

		protected override void OnInitialized()
		{
			settings = Client.Settings;
			settings.PropertyChanged += OnSettingsPropertyChanged;

			localSettings = this.Client.LocalSettings;
			localSettings.PropertyChanged += OnLocalSettingsPropertyChanged;

			this.biometricsEnabled = this.localSettings.BiometricsEnabled;
			this.pinEnabled = this.localSettings.PinEnabled;
			// The payment switch comes from the account settings, while the PIN and biometric
			// switches come from the local settings.
			this.paymentAuthenticationRequired = this.settings.PaymentBiometricsRequired;

			this.OnPropertyChanged("");

			base.OnInitialized();
		}

		protected override void OnDisposed()
		{
			if (this.settings != null)
			{
				this.settings.PropertyChanged -= OnSettingsPropertyChanged;
				this.settings = null;
			}

			if (this.localSettings != null)
			{
				this.localSettings.PropertyChanged -= OnLocalSettingsPropertyChanged;
				this.localSettings = null;
			}

			base.OnDisposed();
		}

		private void Register()
		{
			this.Navigator.SignUp();
		}

		private void ChoosePinTimeout()
		{
			// The chosen value is written to local settings; the displayed text then updates
			// through the PinTimeout case of OnLocalSettingsPropertyChanged.
			this.Navigator.ChoosePinTimeout(this.localSettings.PinTimeout, callback: value => this.Client.UpdateLocalSettings(pinTimeout: value));
		}

		private void UpdatePinSetting()
		{
			if (this.pinEnabled != this.localSettings.PinEnabled)
			{
				// The requested value is kept in a local before the field is reset, because it
				// decides which PIN flow opens.
				var pinEnabled = this.pinEnabled;

				this.pinEnabled = this.localSettings.PinEnabled;
				this.OnPropertyChanged("PinEnabled");

				if (pinEnabled == true)
				{
					this.Navigator.AddPin();
				}
				else
				{
					this.Navigator.RemovePin();
				}
			}
		}

		private void UpdateBiometricsSetting()
		{
			if (this.biometricsEnabled != this.localSettings.BiometricsEnabled)
			{
				if (this.biometricsEnabled == true)
				{
					this.Authentication.AddBiometrics
					(
						callback: () =>
						{
							if (this.IsDisposed == false)
							{
								this.RefreshBiometrics();
							}
						}
					);
				}
				else
				{
					this.Authentication.RemoveBiometrics
					(
						callback: () =>
						{
							if (this.IsDisposed == false)
							{
								this.RefreshBiometrics();
							}
						}
					);
				}
			}
		}

		private void UpdatePaymentAuthenticationSetting()
		{
			// A failed authentication re-reads the stored setting, reverting the switch; a
			// successful one saves the new value to the account settings.
			if (this.paymentAuthenticationRequired != this.settings.PaymentBiometricsRequired)
			{
				if (this.paymentAuthenticationRequired == true)
				{
					this.Authentication.AddPaymentAuthenticationRequired
					(
						successCallback: () =>
						{
							if (this.IsDisposed == false)
							{
								this.UpdatePaymentBiometricsRequiredSetting();
							}
						},

						errorCallback: () =>
						{
							if (this.IsDisposed == false)
							{
								this.RefreshPaymentBiometrics();
							}
						}
					);
				}
				else
				{
					this.Authentication.RemovePaymentAuthenticationRequired
					(
						successCallback: () =>
						{
							if (this.IsDisposed == false)
							{
								this.UpdatePaymentBiometricsRequiredSetting();
							}
						},

						errorCallback: () =>
						{
							if (this.IsDisposed == false)
							{
								this.RefreshPaymentBiometrics();
							}
						}
					);
				}
			}
		}

		private void UpdatePaymentBiometricsRequiredSetting()
		{
			this.Client.UpdateSettings
			(
				paymentBiometricsRequired: this.paymentAuthenticationRequired,

				callback: e =>
				{
					if (this.IsDisposed == true)
					{
						return;
					}

					// This reads the stored setting rather than the field, so the analytics event
					// follows what the account settings hold when the callback runs.
					if (this.settings.PaymentBiometricsRequired == true)
					{
						this.Analytics.OnPaymentBiometricsRequired();
					}

					if (e != null)
					{
						// On failure this refreshes the payment value from the stored setting, then
						// shows a save error.
						this.RefreshPaymentBiometrics();
						MessageBox.ShowError(Strings.CouldNotSave);
					}
				}
			);
		}

		private void RefreshBiometrics()
		{
			// Writes the field directly so the setter's enrollment flow is not started again.
			this.biometricsEnabled = this.localSettings.BiometricsEnabled;

			this.OnPropertyChanged("BiometricsEnabled");
			this.OnPropertyChanged("PaymentAuthenticationRequiredDisplay");
			this.OnPropertyChanged("PaymentAuthenticationRequiredName");
		}

		private void RefreshPaymentBiometrics()
		{
			// The field is assigned directly so UpdatePaymentAuthenticationSetting is not
			// triggered by a refresh.
			this.paymentAuthenticationRequired = settings.PaymentBiometricsRequired;

			this.OnPropertyChanged("PaymentAuthenticationRequired");
			this.OnPropertyChanged("PaymentAuthenticationRequiredDisplay");
			this.OnPropertyChanged("PaymentAuthenticationRequiredName");
		}

		private void OnSettingsPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			switch (e.PropertyName)
			{
				case "IsRegistered":
					this.OnPropertyChanged("PinAvailable");
					break;

				// This listens for the PaymentBiometricsRequired property that is read
				// elsewhere.
				case "PaymentBiometricsRequired":
					this.RefreshPaymentBiometrics();
					break;
			}
		}

		private void OnLocalSettingsPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			switch (e.PropertyName)
			{
				case "PinEnabled":
					// Assigned to the field rather than through the setter, so a stored change
					// does not re-run UpdatePinSetting and open another PIN flow.
					this.pinEnabled = this.localSettings.PinEnabled;

					this.OnPropertyChanged("PinEnabled");
					break;

				case "PinTimeout":
					this.OnPropertyChanged("PinTimeoutText");
					break;

				case "BiometricsEnabled":
					this.RefreshBiometrics();
					break;
			}
		}
	}
}

/*
 * Handles fingerprint setup and checks before sensitive actions, and falls back to a PIN popup
 * where fingerprints cannot be used. The public methods only open navigator popups and pass
 * callbacks along. StartAuthentication and CancelAuthentication run the system fingerprint scan,
 * and its results come back through AuthenticateCallback. That callback writes ErrorMessage and
 * reads UserCanceled on the service, so those two properties are the state the pair shares. The
 * enabled flag itself lives in the client's local settings and is written only by EnableBiometrics
 * and DisableBiometrics.
 */
using System;
using Android.Hardware.Fingerprints;
using Android.Support.V4.Hardware.Fingerprint;
using Android.Support.V4.OS;
using Java.Lang;
using Dorladex.Controls;
using Dorladex.Models;
using Dorladex.Navigation;
using Application = Android.App.Application;

namespace Dorladex.Authentication
{
	internal sealed class AuthenticationService : IAuthenticationService
	{
		private readonly DorladexClient client;
		private readonly IMessageBoxService messageBox;
		private readonly INavigator navigator;

		/// <summary>
		/// Holds the signal for the scan in progress; it is null when no scan is running, and
		/// CancelAuthentication then does nothing.
		/// </summary>
		private CancellationSignal cancellationSignal;

		public AuthenticationService(DorladexClient client, INavigator navigator, IMessageBoxService messageBox)
		{
			this.client = client;
			this.navigator = navigator;
			this.messageBox = messageBox;
		}

		public BiometricsType BiometricsType { get { return BiometricsType.Fingerprint; } }

		public string ErrorMessage { get; set; }

		public bool UserCanceled { get; set; }

		public void AddBiometrics(Action callback)
		{
			// Fingerprint unlock is allowed only on top of a PIN. Without one, the setting is
			// forced off, an error is shown, and callback runs from the message box.
			if (!client.LocalSettings.PinEnabled)
			{
				DisableBiometrics(callback, string.Format(Resources.Strings.BiometricsPinRequired, BiometricsType.ToAuthenticationName()));
				return;
			}

			// A successful scan turns the setting on, and a failed or dismissed one turns it off.
			// Either way, callback runs once the setting is stored.
			navigator.ViewAuthenticationPopup(string.Format(Resources.Strings.BiometricsEnableAuthMessage, BiometricsType.ToAuthenticationName()), () => EnableBiometrics(callback), () => DisableBiometrics(callback), true);
		}

		public void RemoveBiometrics(Action callback)
		{
			// Here success disables the setting, while failure only runs callback and leaves the
			// setting as it was.
			navigator.ViewAuthenticationPopup(string.Format(Resources.Strings.BiometricsDisableAuthMessage, BiometricsType.ToAuthenticationName()), () => DisableBiometrics(callback), () => callback(), true);
		}

		public void AddPaymentAuthenticationRequired(Action successCallback, Action errorCallback)
		{
			// Without usable and enabled fingerprints, the same callbacks go through the PIN popup
			// instead; RemovePaymentAuthenticationRequired and AuthenticateForPayBill use the same
			// fallback.
			if (!BiometricsSupported || !BiometricsEnabled)
			{
				navigator.ViewEnterPinPopup(
					Resources.Strings.PinPopupTitle,
					() => successCallback(),
					() => errorCallback()
				);
				return;
			}

			navigator.ViewAuthenticationPopup(string.Format(Resources.Strings.BiometricsPaymentsRequiredEnableAuthMessage, BiometricsType.ToName()), successCallback, errorCallback, true);
		}

		public void RemovePaymentAuthenticationRequired(Action successCallback, Action errorCallback)
		{
			if (!BiometricsSupported || !BiometricsEnabled)
			{
				navigator.ViewEnterPinPopup(
					Resources.Strings.PinPopupTitle,
					() => successCallback(),
					() => errorCallback()
				);
				return;
			}

			navigator.ViewAuthenticationPopup(string.Format(Resources.Strings.BiometricsPaymentsRequiredDisableAuthMessage, BiometricsType.ToName()), successCallback, errorCallback, true);
		}

		public void AuthenticateWithBiometrics(Action successCallback, Action errorCallback)
		{
			navigator.ViewAuthenticationPopup(string.Format(Resources.Strings.BiometricsEnterMessage, BiometricsType.ToName()), successCallback, errorCallback, false);
		}

		public void AuthenticateForPayBill(Action successCallback, Action errorCallback)
		{
			if (!BiometricsSupported || !BiometricsEnabled)
			{
				navigator.ViewEnterPinPopup(
					Resources.Strings.PinPopupTitle,
					() => successCallback(),
					() => errorCallback()
				);
				return;
			}

			navigator.ViewAuthenticationPopup(string.Format(Resources.Strings.BiometricsPayBillMessage, BiometricsType.ToName()), successCallback, errorCallback, true);
		}

		public void StartAuthentication(Action successCallback, Action errorCallback, Action cancelCallback)
		{
			int flags = 0;
			// Each scan gets a fresh signal and a cleared UserCanceled, so cancelling an earlier
			// scan cannot silence errors from this one.
			this.cancellationSignal = new CancellationSignal();
			this.UserCanceled = false;

			AuthenticateCallback callback = new AuthenticateCallback(this, successCallback, errorCallback, cancelCallback);
			FingerprintManagerCompat manager = FingerprintManagerCompat.From(Application.Context);
			// No crypto object and no handler are passed; the outcome arrives only through
			// callback.
			manager.Authenticate(null, flags, cancellationSignal, callback, null);
		}

		public void CancelAuthentication(bool userCanceled = true)
		{
			// Only a running scan is cancelled. Passing false lets the error reported after the
			// cancel be handled by AuthenticateCallback instead of being ignored.
			if (cancellationSignal != null)
			{
				cancellationSignal.Cancel();
				cancellationSignal = null;
				this.UserCanceled = userCanceled;
			}
		}

		public bool BiometricsSupported
		{
			get
			{
				FingerprintManagerCompat manger = FingerprintManagerCompat.From(Application.Context);

				if (!manger.IsHardwareDetected)
					return false;

				if (!manger.HasEnrolledFingerprints)
					return false;

				return true;
			}
		}

		public bool BiometricsEnabled
		{
			// True only when the stored setting is on and the device still has a sensor and
			// enrolled fingerprints. Deleting every fingerprint makes this false without touching
			// the setting.
			get { return client.LocalSettings.BiometricsEnabled && BiometricsSupported; }
		}

		private void EnableBiometrics(Action callback)
		{
			client.UpdateLocalSettings(biometricsEnabled: true);
			callback();
		}

		private void DisableBiometrics(Action callback, string errorMessage = null)
		{
			client.UpdateLocalSettings(biometricsEnabled: false);

			// When there is a message, callback is deferred until the error box is dismissed.
			if (!string.IsNullOrEmpty(errorMessage))
			{
				messageBox.ShowError(errorMessage, callback);
				return;
			}

			callback();
		}
	}

	/// <summary>
	/// Maps the system's scan outcome onto the three actions given to StartAuthentication, leaving
	/// the text for the error path in service.ErrorMessage.
	/// </summary>
	internal class AuthenticateCallback : FingerprintManagerCompat.AuthenticationCallback
	{
		private Action successCallback;
		private Action errorCallback;
		private Action cancelCallback;
		private AuthenticationService service;

		public AuthenticateCallback(AuthenticationService service, Action successCallback, Action errorCallback, Action cancelCallback)
		{
			this.successCallback = successCallback;
			this.errorCallback = errorCallback;
			this.cancelCallback = cancelCallback;
			this.service = service;
		}

		public override void OnAuthenticationSucceeded(FingerprintManagerCompat.AuthenticationResult result)
		{
			successCallback();
		}

		public override void OnAuthenticationError(int errMsgId, ICharSequence errString)
		{
			// Errors arriving after a user cancel are dropped, so no callback fires for them.
			if (service.UserCanceled)
				return;

			FingerprintState error = (FingerprintState)errMsgId;

			// A cancel not made by the user goes to cancelCallback instead of the error path.
			if (error == FingerprintState.ErrorCanceled)
			{
				cancelCallback();
				return;
			}

			service.ErrorMessage = errString.ToString();
			errorCallback();
		}

		/// <summary>
		/// A finger that was read but not matched counts as an error with a fixed message.
		/// </summary>
		public override void OnAuthenticationFailed()
		{
			service.ErrorMessage = Resources.Strings.BiometricsUnrecognizedFingerprintMessage;
			errorCallback();
		}

		public override void OnAuthenticationHelp(int helpMsgId, ICharSequence helpString)
		{
			// Sensor hints are also reported through errorCallback, with the hint text as the
			// message.
			service.ErrorMessage = helpString.ToString();
			errorCallback();
		}
	}
}

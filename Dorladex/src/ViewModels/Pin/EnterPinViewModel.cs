/*
 * Unlocks with either the stored PIN or biometrics. Initialization copies the stored PIN,
 * subscribes to settings changes, and then either starts biometric authentication or shows PIN
 * input. A biometric failure falls back to PIN input. Each typed value is checked once its length
 * matches the stored PIN: a match updates settings and completes navigation, a mismatch clears the
 * entry, and the fifth mismatch shows an error and signs out.
 */
using System;
using System.ComponentModel;
using Dorladex.Models;
using Object = Java.Lang.Object;
using String = System.String;
using TimeSpan = System.TimeSpan;

namespace Dorladex.ViewModels.Pin
{
	public class EnterPinViewModel : ViewModel
	{
		/// <summary>
		/// failures is only ever incremented in this class, so the fifth full-length mismatch
		/// locks, counting from when this instance was created.
		/// </summary>
		private const int MaxFailureCount = 5;
		private ICommand commandBiometrics;
		/// <summary>
		/// actual is the stored PIN copied from local settings; pin is what the user has typed.
		/// </summary>
		private String actual;
		private String pin;
		private bool isPinInvalid;
		private bool isPinInputVisible;
		private int failures;

		public EnterPinViewModel()
		{
			this.commandBiometrics = new Command(PromptBiometrics);
		}

		public ICommand BiometricsCommand
		{
			get { return this.commandBiometrics; }
		}

		public String Pin
		{
			get { return this.pin; }
			set
			{
				if (this.pin != value)
				{
					this.pin = value;
					// Validation runs before the notification. On a mismatch, PinInvalid clears
					// Pin through this same setter, so the outer notification reports the
					// already-cleared value.
					ValidatePin();

					OnPropertyChanged("Pin");
				}
			}
		}

		public int PinLength
		{
			// This is the stored PIN's length, not the typed text's length. It is zero when no
			// stored PIN is held, as after disposal.
			get { return (this.actual == null) ? 0 : this.actual.Length; }
		}

		public bool IsPinInvalid
		{
			get { return this.isPinInvalid; }
			private set
			{
				if (this.isPinInvalid != value)
				{
					this.isPinInvalid = value;
					OnPropertyChanged("IsPinInvalid");
				}
			}
		}

		public bool IsPinInputVisible
		{
			get { return this.isPinInputVisible; }
			private set
			{
				if (this.isPinInputVisible != value)
				{
					this.isPinInputVisible = value;
					OnPropertyChanged("IsPinInputVisible");
				}
			}
		}

		public bool IsBiometricsEnabled
		{
			get { return this.Authentication.BiometricsEnabled; }
		}
		
		protected override void OnInitialized()
		{
			LocalSettings settings = this.Client.LocalSettings;
			settings.PropertyChanged += OnSettingsPropertyChanged;

			this.actual = settings.Pin;
			this.pin = String.Empty;

			if (this.Authentication.BiometricsEnabled)
			{
				this.Authentication.AuthenticateWithBiometrics(OnAuthenticateWithBiometricsSuccess, OnAuthenticateWithBiometricsError);
			}
			else
			{
				this.IsPinInputVisible = true;
			}
			
			base.OnInitialized();
		}

		protected override void OnDisposed()
		{
			this.Client.LocalSettings.PropertyChanged -= OnSettingsPropertyChanged;
			this.actual = null;

			base.OnDisposed();
		}

		private void ValidatePin()
		{
			// With no stored PIN nothing is compared, so typing neither unlocks nor counts as a
			// failure.
			if (this.actual == null)
				return;

			// Nothing happens until the typed length reaches the stored length. With a 4-character
			// stored PIN, the first three entries are ignored and the fourth decides.
			if (this.pin.Length == this.actual.Length)
			{
				if (this.pin == this.actual)
				{
					PinValid();
				}
				else
				{
					this.failures++;

					if (this.failures >= MaxFailureCount)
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
			this.Client.UpdateLocalSettings(
				null, null, null, null, null, null, null, null, null, null, null, null, null, null,
				null, null, null, null, null, null, null, null, null, null, null, null, null, null,
				null, null, null, null, null, null, 0, DateTime.UtcNow,
				null, null, null, null, null, null, null, null, null, null,
				null, null, null, null, null, null, null, null, null, null, null, null, null, null,
				null, null, null, null, null, null, null, null, null, null, null, null, null, null);

			Defer(TimeSpan.FromMilliseconds(250), () => Navigator.CompletePin(HasParameter("Launch")));
		}

		private void PinInvalid()
		{
			this.Pin = String.Empty;

			this.IsPinInvalid = true;

			// Clears the invalid flag after 500 ms, so it is only a brief signal.
			Defer(TimeSpan.FromMilliseconds(500), () => this.IsPinInvalid = false);
		}

		private void PinLocked()
		{
			MessageBox.ShowError(Resources.Strings.EnterPinLocked, () => Navigator.SignOut(false, null));
		}

		private void PromptBiometrics()
		{
			this.IsPinInputVisible = false;
			this.Authentication.AuthenticateWithBiometrics(OnAuthenticateWithBiometricsSuccess, OnAuthenticateWithBiometricsError);
		}

		private void OnSettingsPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			switch (e.PropertyName)
			{
				case "Pin":
					this.actual = this.Client.LocalSettings.Pin;
					// An empty name refreshes every binding, since PinLength and later comparisons
					// depend on the new stored PIN.
					OnPropertyChanged("");
					break;
			}
		}

		private void OnAuthenticateWithBiometricsSuccess()
		{
			this.LogInfo("Authenticate with biometrics succeeded.");
			PinValid();
		}

		private void OnAuthenticateWithBiometricsError()
		{
			this.LogInfo("Authenticate with biometrics failed.");
			this.IsPinInputVisible = true;
		}
	}
}

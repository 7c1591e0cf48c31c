using Dorladex.Data;
using Dorladex.Models;
using Dorladex.Models.Core;
using Dorladex.Resources;

namespace Dorladex.ViewModels.Usernames
{
	/// <summary>
	///     Represents a screen that accepts the verification code sent to username.
	/// </summary>
	public class ChangeUsernameCodeViewModel : ViewModel
	{
		#region Commands

		private readonly ICommand commandCancel;
		private readonly ICommand commandSubmit;
		private readonly ICommand commandUpdateUsername;
		private readonly ICommand commandResendCode;
		private readonly ICommand commandResendCodeViaVoice;

		/// <summary>
		///     Gets a command that represents the action of canceling the username change.
		/// </summary>
		public ICommand CancelCommand => commandCancel;

		/// <summary>
		///     Gets a command that represents the action of submitting the code to change the username.
		/// </summary>
		public ICommand SubmitCommand => commandSubmit;

		/// <summary>
		///     Gets a command that represents the action of resending the code.
		/// </summary>
		public ICommand ResendCodeCommand => commandResendCode;

		/// <summary>
		///     Gets a command that represents the action of resending the code via voice.
		/// </summary>
		public ICommand ResendCodeViaVoiceCommand => commandResendCodeViaVoice;

		/// <summary>
		///     Gets a command that represents the action of taking the user to the "Username" page, where they will update their
		///     username.
		/// </summary>
		public ICommand UpdateUsernameCommand => commandUpdateUsername;

		#endregion

		#region Constructors

		/// <summary>
		///     Initializes a new instance of the <see cref="ChangeUsernameCodeViewModel" /> class.
		/// </summary>
		public ChangeUsernameCodeViewModel()
		{
			commandCancel = new Command(Cancel);
			commandSubmit = new Command(Submit);
			commandResendCode = new Command(ResendCode);
			commandResendCodeViaVoice = new Command(ResendCodeViaVoice);
			commandUpdateUsername = new Command(UpdateUsername);
		}

		#endregion

		#region Properties

		/// <summary>
		///     Gets the maximum verification code length.
		/// </summary>
		public int MaxCodeLength => Models.Settings.MaxVerificationCodeLength;

		private string code;

		/// <summary>
		///     Gets or sets the verification code.
		/// </summary>
		public string Code
		{
			get { return code; }
			set
			{
				if (code != value)
				{
					code = value;
					// The value is stored before it is validated, so the bound field keeps what
					// the user typed even when it is invalid; HasErrors then blocks submission.
					Validate(nameof(Code), value, Models.Settings.IsVerificationCodeValid);
					OnPropertyChanged(nameof(Code));
				}
			}
		}

		/// <summary>
		///     Gets a value indicating whether user can cancel the update username.
		/// </summary>
		public bool CanCancel => !IsBusy;

		/// <summary>
		///     Gets a value indicating whether current code can be submitted.
		/// </summary>
		public bool CanSubmit => !string.IsNullOrEmpty(code) && !HasErrors && !IsBusy && !IsDisposed;

		/// <summary>
		///     Gets the description.
		/// </summary>
		public string Description
		{
			get
			{
				var settings = Client.Settings;

				if (!string.IsNullOrEmpty(settings.UsernamePending))
				{
					var number = PhoneNumber.ToDisplay(settings.UsernamePending);
					return string.Format(Strings.ChangeUsernameCodeDescription, number);
				}

				// A single space, not null or empty, is returned when no username is pending, so
				// the label keeps a value.
				return " ";
			}
		}

		#endregion

		#region View Model

		/// <summary>
		///     Initializes the instance.
		/// </summary>
		protected override void OnInitialized()
		{
			// An empty property name tells bindings to refresh every property, so Description and
			// the command states are read after the client settings are available.
			OnPropertyChanged("");
		}

		/// <summary>
		///     Called when properties change.
		/// </summary>
		/// <param name="propertyName">Name of the property.</param>
		protected override void OnPropertyChanged(string propertyName)
		{
			// Every change also raises CanCancel and CanSubmit, because both depend on IsBusy,
			// HasErrors and Code, which change without notifying them directly.
			base.OnPropertyChanged(propertyName);
			base.OnPropertyChanged("CanCancel");
			base.OnPropertyChanged("CanSubmit");
		}

		private void Cancel()
		{
			IsBusy = true;

			// Cancelling clears the pending username on the server; navigation happens even when
			// that call returns an error.
			Client.ClearUsername(error =>
			{
				IsBusy = false;

				// IsBusy is reset before the disposal check, so the flag never stays set after a
				// callback.
				if (IsDisposed)
				{
					return;
				}

				Navigator.BackToSettingsAccountOrEntryPoint();
			});
		}

		private void Submit()
		{
			IsBusy = true;

			Client.ConfirmUsername(code, error =>
			{
				IsBusy = false;

				if (IsDisposed)
				{
					return;
				}

				if (error != null)
				{
					MessageBox.ShowError(error);
					return;
				}

				// The screen is left only after the completion toast is dismissed, so the user
				// sees the confirmation first.
				Notifications.ShowNotificationToast(
					Strings.ChangeUsernameCompletedTitle,
					Strings.ChangeUsernameCompletedDescription,
					() => Navigator.BackToSettingsAccountOrEntryPoint());
			});
		}

		private void UpdateUsername()
		{
			IsBusy = true;

			// The pending username is cleared before the user goes back to enter a new one, so a
			// code already sent no longer applies.
			Client.ClearUsername(error =>
			{
				IsBusy = false;

				if (IsDisposed)
				{
					return;
				}

				// Coming from settings opens a fresh username screen; otherwise this screen
				// returns to the one that pushed it.
				if (HasParameter("FromSettings"))
				{
					Navigator.UpdateUsername(false);
				}
				else
				{
					Navigator.Back();
				}
			});
		}

		private void ResendCode()
		{
			IsBusy = true;

			// Text and voice resends differ only in the mode passed and the toast strings shown.
			Client.ResendUsernameResetCode(ResendCodeMode.Text, error =>
			{
				IsBusy = false;

				if (IsDisposed)
				{
					return;
				}

				if (error != null)
				{
					MessageBox.ShowError(error);
					return;
				}

				Notifications.ShowNotificationToast(Strings.ChangeUsernameCodeResendTitle, Strings.ChangeUsernameCodeResendDescription);
			});
		}

		private void ResendCodeViaVoice()
		{
			IsBusy = true;

			Client.ResendUsernameResetCode(ResendCodeMode.Voice, error =>
			{
				IsBusy = false;

				if (IsDisposed)
				{
					return;
				}

				if (error != null)
				{
					MessageBox.ShowError(error);
					return;
				}

				Notifications.ShowNotificationToast(
					Strings.ChangeUsernameCodeResendViaVoiceTitle,
					Strings.ChangeUsernameCodeResendViaVoiceDescription);
			});
		}

		#endregion
	}
}

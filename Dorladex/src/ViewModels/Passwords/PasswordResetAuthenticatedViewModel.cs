using System;
using System.Windows.Input;
#if WINDOWS
#endif
using Dorladex.Models;
using Dorladex.Resources;

namespace Dorladex.ViewModels.Passwords
{
	public class PasswordResetAuthenticatedViewModel : ViewModel
	{
		private readonly ICommand submitCommand;
		private readonly ICommand cancelCommand;
		private readonly ICommand resendCodeCommand;
		private readonly ICommand resendCodeViaVoiceCommand;
		private bool isReady;
		private string code;
		private string password;

		public PasswordResetAuthenticatedViewModel()
		{
			submitCommand = new Command(Submit);
			cancelCommand = new Command(Cancel);
			resendCodeCommand = new Command(ResendCode);
			resendCodeViaVoiceCommand = new Command(ResendCodeViaVoice);
		}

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

		public int MaxCodeLength
		{
			get { return User.MaxResetCodeLength; }
		}

		public int MaxPasswordLength
		{
			get { return User.MaxPasswordLength; }
		}

		public string Password
		{
			get { return password; }
			set
			{
				if (password != value)
				{
					password = value;
					Validate(nameof(Password), value, User.IsPasswordValid);
					OnPropertyChanged(nameof(Password));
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
					Validate(nameof(Code), value, User.IsResetCodeValid);
					OnPropertyChanged(nameof(Code));
				}
			}
		}

		public bool IsReady
		{
			get { return isReady; }
		}

		public bool CanSubmit
		{
			get { return !String.IsNullOrEmpty(password) && !String.IsNullOrEmpty(code) && !HasErrors && !IsBusy && !IsDisposed; }
		}

		public bool CanCancel
		{
			get { return !IsBusy; }
		}

		protected override void OnPropertyChanged(string propertyName)
		{
			base.OnPropertyChanged(propertyName);

			base.OnPropertyChanged(nameof(CanCancel));
			base.OnPropertyChanged(nameof(CanSubmit));
		}

		protected override void OnInitialized()
		{
			IsBusy = true;

			Client.ResetPasswordAuthenticated(error =>
			{
				IsBusy = false;

				if (IsDisposed)
					return;

				if (error != null)
				{
					MessageBox.ShowError(error, Close);
					return;
				}

				isReady = true;
				OnPropertyChanged(String.Empty);
			});

			base.OnInitialized();
		}

		private void Submit()
		{
			IsBusy = true;

			Client.ConfirmPasswordAuthenticated(code, password, error =>
			{
				IsBusy = false;

				if (IsDisposed)
					return;

				if (error != null)
				{
					if (error.Code == "RequestTooMany")
					{
						MessageBox.ShowError(error, Close);
					}
					else if (error.Code == "ResourceNotAuthorized")
					{
						code = String.Empty;
						OnPropertyChanged(String.Empty);
						MessageBox.ShowError(error);
					}
					else
					{
						MessageBox.ShowError(error);
					}

					return;
				}

				Notifications.ShowNotificationToast(Strings.PasswordChanged, Strings.PasswordResetAuthenticatedCompleted, Close);
			});
		}

		private void Cancel()
		{
			Navigator.Back();
		}

		private void Close()
		{
			Navigator.BackToSettingsAccountOrEntryPoint();
		}

		private void ResendCode()
		{
			IsBusy = true;

			Client.ResendPasswordResetCodeAuthenticated(ResendCodeMode.Standard, error =>
			{
				IsBusy = false;

				if (IsDisposed)
					return;

				if (error != null)
				{
					MessageBox.ShowError(error);
					return;
				}

				Notifications.ShowNotificationToast(Strings.PasswordResetResendTitle, Strings.PasswordResetResendDescription);
			});
		}

		private void ResendCodeViaVoice()
		{
			IsBusy = true;

			Client.ResendPasswordResetCodeAuthenticated(ResendCodeMode.Voice, error =>
			{
				IsBusy = false;

				if (IsDisposed)
					return;

				if (error != null)
				{
					MessageBox.ShowError(error);
					return;
				}

				Notifications.ShowNotificationToast(Strings.PasswordResetResendViaVoiceTitle, Strings.PasswordResetResendViaVoiceDescription);
			});
		}
	}
}

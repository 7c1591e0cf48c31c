using System.Windows.Input;
using Dorladex.Credentials;
using Dorladex.Models;
using Dorladex.Resources;

namespace Dorladex.ViewModels.Start
{
	/// <summary>
	///   Represents the view model for the sign-in password view.
	/// </summary>
	public class SignInViewModel : ViewModel
	{
		/// <summary>
		/// After this many "ResourceNotAuthorized" failures in a row, the user is offered a
		/// password reset.
		/// </summary>
		const int MaxInvalidPasswordCount = 3;

		readonly ICommand resetPasswordCommand;
		readonly ICommand signInCommand;
		readonly ICommand helpCommand;
		readonly ICommand autoFillCommand;

		string username;
		string password;
		int invalidPasswordCount;

		/// <summary>
		///   Initializes a new instance of the <see cref="SignInViewModel" /> class.
		/// </summary>
		public SignInViewModel()
		{
			autoFillCommand = new Command(AutoFill);
			helpCommand = new Command(Help);
			resetPasswordCommand = new Command(ResetPassword);
			signInCommand = new Command(SignIn);
		}

		/// <summary>
		///   Gets the command for auto-filling with the device.
		/// </summary>
		/// <value>
		///   The command.
		/// </value>
		public ICommand AutoFillCommand
		{
			get { return autoFillCommand; }
		}

		/// <summary>
		///   Gets the command to view reset password.
		/// </summary>
		/// 
		/// <value>
		///   The command.
		/// </value>
		public ICommand ResetPasswordCommand
		{
			get { return resetPasswordCommand; }
		}

		/// <summary>
		///   Gets the command to sign in.
		/// </summary>
		/// 
		/// <value>
		///   The command.
		/// </value>
		public ICommand SignInCommand
		{
			get { return signInCommand; }
		}

		/// <summary>
		///   Gets the command to view help.
		/// </summary>
		/// 
		/// <value>
		///   The command.
		/// </value>
		public ICommand HelpCommand
		{
			get { return helpCommand; }
		}

		/// <summary>
		///   Gets or sets the username.
		/// </summary>
		///
		/// <value>
		///   The username as a <see cref="String" />.
		/// </value>
		public string Username
		{
			get { return username; }
			set
			{
				if (username == value)
				{
					return;
				}

				username = value;
				Validate("Username", value, User.IsUsernameValid);
				OnPropertyChanged("Username");
			}
		}

		/// <summary>
		///   Gets the maximum length allowed for the username.
		/// </summary>
		/// 
		/// <value>
		///   The maximum length allowed for the username.
		/// </value>
		public int MaxUsernameLength
		{
			get { return User.MaxUsernameLength; }
		}

		/// <summary>
		///   Gets the password.
		/// </summary>
		///
		/// <value>
		///   The password as a <see cref="String" />.
		/// </value>
		public string Password
		{
			get { return password; }
			set
			{
				if (password == value)
				{
					return;
				}

				password = value;
				Validate("Password", value, User.IsPasswordValid);
				OnPropertyChanged("Password");
			}
		}

		/// <summary>
		///   Gets the maximum length allowed for the password.
		/// </summary>
		/// 
		/// <value>
		///   The maximum length allowed for the password.
		/// </value>
		public int MaxPasswordLength
		{
			get { return User.MaxPasswordLength; }
		}

		/// <summary>
		///   Gets a value whether the view or request can be submitted.
		/// </summary>
		/// 
		/// <value>
		///   <b>true</b> if it can be submitted; otherwise, <b>false</b>.
		/// </value>
		public bool CanSubmit
		{
			get
			{
				// Empty strings also block submit, as do validation errors or a request in flight.
				return !string.IsNullOrEmpty(username)
					&& !string.IsNullOrEmpty(password)
					&& !IsBusy
					&& !HasErrors
					&& !IsDisposed;
			}
		}

		/// <summary>
		///   Gets a value indicating whether auto-fill is enabled.
		/// </summary>
		/// <value>
		///   <c>true</c> if auto-fill is enabled; otherwise, <c>false</c>.
		/// </value>
		public bool IsAutoFillEnabled
		{
			get { return Credentials.IsCredentialManagementEnabled(); }
		}

		/// <summary>
		///   Gets whether this is the first run.
		/// </summary>
		bool IsFirstRun
		{
			get { return GetParameterAsBoolean("FirstRun"); }
		}

		/// <summary>
		///   Executed when a property has changed.
		/// </summary>
		/// 
		/// <param name="propertyName">The name of the property.</param>
		protected override void OnPropertyChanged(string propertyName)
		{
			base.OnPropertyChanged(propertyName);

			// Every property change also raises CanSubmit, since it depends on fields, IsBusy and
			// errors.
			base.OnPropertyChanged("CanSubmit");
		}

		/// <summary>
		///   Executed when the view model has been disposed.
		/// </summary>
		protected override void OnDisposed()
		{
			invalidPasswordCount = 0;
		}

		/// <summary>
		///   Attempts to sign the user in.
		/// </summary>
		void SignIn()
		{
			IsBusy = true;

			if (IsFirstRun)
			{
				// The first-run record is removed before signing in; sign-in goes ahead even if
				// the removal reports an error.
				Client.RemoveUserFromFirstRun("[User signing in from first run]", (error) =>
				{
					SignInCore();
				});
			}
			else
			{
				SignInCore();
			}
		}

		void SignInCore()
		{
			Client.SignIn(Username, Password, error =>
			{
				if (IsDisposed)
				{
					return;
				}

				if (error != null)
				{
					IsBusy = false;

					// Only this error code counts toward the retry limit; any other error just
					// shows a message.
					if (error.Code == "ResourceNotAuthorized")
					{
						// Password is invalid
						ClearPassword();
						invalidPasswordCount += 1;
						// The counter resets to zero when the prompt appears, so the next offer
						// comes after three more failures.
						if (invalidPasswordCount == MaxInvalidPasswordCount)
						{
							// Offer to reset after 3 tries
							invalidPasswordCount = 0;
							MessageBox.ShowConfirmation(
								Strings.SignInResetPasswordTitle,
								Strings.SignInResetPasswordDescription,
								Strings.SignInResetPasswordConfirm,
								Strings.CommandNo,
								ResetPassword,
								null);
							return;
						}
					}
					// Also reached for invalid passwords below the limit, after the password box
					// is cleared.
					MessageBox.ShowError(error);
					return;
				}
				Navigator.EntryPoint();
			});
		}

		/// <summary>
		///   Views the help topic.
		/// </summary>
		void Help()
		{
			Navigator.ViewHelpTopic(new HelpTopic { Id = "81fb995a8a14471a8384cb49bb68d356" });
		}

		/// <summary>
		///   View reset password.
		/// </summary>
		void ResetPassword()
		{
			Navigator.ResetPassword(username, IsFirstRun);
		}

		/// <summary>
		///   Clears the password.
		/// </summary>
		void ClearPassword()
		{
			// The field is written directly to skip validation on an empty value; the change is
			// still raised.
			password = string.Empty;
			OnPropertyChanged("Password");
		}

		/// <summary>
		///   Auto-fills with the device.
		/// </summary>
		void AutoFill()
		{
			// Only non-empty fields from the stored credentials replace what the user typed, and
			// go through the normal setters so they are validated.
			Credentials.GetCredentials(Strings.AutoFillUrl, new CredentialOptions { Name = Strings.PrismMoney }, creds =>
			{
				if (IsDisposed)
				{
					return;
				}

				if (creds != null)
				{
					if (!string.IsNullOrEmpty(creds.Username))
					{
						Username = creds.Username;
					}

					if (!string.IsNullOrEmpty(creds.Password))
					{
						Password = creds.Password;
					}
				}
			});
		}
	}
}

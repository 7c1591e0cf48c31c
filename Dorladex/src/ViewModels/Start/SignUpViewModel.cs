using System;
using System.Collections.ObjectModel;
using System.Windows.Input;
using Dorladex.Collections;
using Dorladex.Credentials;
using Dorladex.Models;
using Dorladex.Resources;

namespace Dorladex.ViewModels.Start
{
	/// <summary>
	///   Represents the view model of a sign up view.
	/// </summary>
	public class SignUpViewModel : FollowUpCapableViewModel
	{
		readonly ICommand cancelCommand;
		readonly ICommand termsCommand;
		readonly ICommand privacyCommand;
		readonly ICommand signUpCommand;
		readonly ICommand autoFillCommand;

		string username;
		string password;
		string emailAddress;
		string socialSecurityNumber;
		FilteredObservableCollection<string> suggestedPhoneItems;
		FilteredObservableCollection<string> suggestedEmailItems;

		/// <summary>
		///   Initializes a new instance of the <see cref="SignUpViewModel" /> class.
		/// </summary>
		public SignUpViewModel()
		{
			autoFillCommand = new Command(AutoFill);
			cancelCommand = new Command(Cancel);
			privacyCommand = new Command(ViewPrivacy);
			signUpCommand = new Command(SignUp);
			termsCommand = new Command(ViewTerms);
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
		///   Gets or sets the password.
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
		///   Gets or sets the email address.
		/// </summary>
		///
		/// <value>
		///   The email address as a <see cref="String" />.
		/// </value>
		public string EmailAddress
		{
			get { return emailAddress; }
			set
			{
				if (emailAddress == value)
				{
					return;
				}

				// Spaces are trimmed before validation and storage; null or empty is stored as it
				// is.
				emailAddress = String.IsNullOrEmpty(value) ? value : value.Trim();
				Validate("EmailAddress", emailAddress, User.IsEmailAddressValid);
				OnPropertyChanged("EmailAddress");
			}
		}

		/// <summary>
		///   Gets the placeholder text in the email address text box.
		/// </summary>
		/// <value>
		///   The placeholder text.
		/// </value>
		public string EmailAddressPlaceholderText
		{
			get { return Strings.EmailPlaceholderRequired; }
		}

		/// <summary>
		///   Gets a value indicating if the email box is visible.
		/// </summary>
		/// <value>
		///   Whether the email box is visible.
		/// </value>
		public bool IsEmailAddressVisible
		{
			// The box is shown only when settings hold no email yet; CanSubmit then needs a value.
			get { return String.IsNullOrEmpty(Client.Settings.EmailAddress); }
		}

		/// <summary>
		///   Gets the maximum length of the email address.
		/// </summary>
		public int MaxEmailAddressLength
		{
			get { return User.MaxEmailAddressLength; }
		}

		/// <summary>
		///   Gets the maximum length of the SSN.
		/// </summary>
		public int MaxSocialSecurityNumberLength
		{
			get { return User.MaxSocialSecurityNumberLength; }
		}

		/// <summary>
		///   Gets or sets the social security number.
		/// </summary>
		/// <value>
		///   The social security number.
		/// </value>
		public string SocialSecurityNumber
		{
			get { return socialSecurityNumber; }
			set
			{
				if(socialSecurityNumber == value)
				{
					return;
				}

				socialSecurityNumber = value;
				Validate("SocialSecurityNumber", value, User.IsSocialSecurityNumberValid);
				OnPropertyChanged("SocialSecurityNumber");
			}
		}

		/// <summary>
		///   Shows an input for social security number.
		/// </summary>
		public bool SocialSecurityInputVisible
		{
			// The SSN input depends only on the user being in this split-test group.
			get { return HasSplitTestGroup(SplitTestGroups5.SsnPrompt); }
		}

		/// <summary>
		///   Gets the command to hide this view.
		/// </summary>
		/// 
		/// <value>
		///   The command to hide this view.
		/// </value>
		public ICommand CancelCommand
		{
			get { return cancelCommand; }
		}

		/// <summary>
		///   Gets the command to go to the terms of service.
		/// </summary>
		/// 
		/// <value>
		///   The command as a <see cref="ICommand" />.
		/// </value>
		public ICommand TermsCommand
		{
			get { return termsCommand; }
		}

		/// <summary>
		///   Gets the command to go to the terms of privacy.
		/// </summary>
		/// 
		/// <value>
		///   The command as a <see cref="ICommand" />.
		/// </value>
		public ICommand PrivacyCommand
		{
			get { return privacyCommand; }
		}

		/// <summary>
		///   Gets the command to sign up.
		/// </summary>
		/// 
		/// <value>
		///   The command as a <see cref="ICommand" />.
		/// </value>
		public ICommand SignUpCommand
		{
			get { return signUpCommand; }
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
		///   Gets a value indicating whether auto-fill is enabled.
		/// </summary>
		/// <value>
		///   <c>true</c> if auto-fill is enabled; otherwise, <c>false</c>.
		/// </value>
		public bool IsAutoFillEnabled
		{
			// Device auto-fill is not offered when updating existing details.
			get { return !IsUpdate && Credentials.IsCredentialManagementEnabled(); }
		}

		/// <summary>
		///   Gets a value indicating wheter the Cancel command is visible.
		/// </summary>
		/// 
		/// <value>
		///   <b>true</b> if the Cancel command is visible; otherwise, <b>false</b>.
		/// </value>
		public bool IsCancelCommandVisible
		{
			get
			{
				// Cancel is hidden while sign-up is in progress.
				if(IsOperationPending)
				{
					return false;
				}

				// Shown for inline use, or when registration is not mandatory.
				return GetParameterAsBoolean("Inline") || !Client.Settings.RegistrationRequired;
			}
		}

		/// <summary>
		///   Gets whether the skip button is visible.
		/// </summary>
		public bool IsSkipCommandVisible
		{
			get { return true; }
		}

		/// <summary>
		///   Gets a value indicating whether it possible to sign up.
		/// </summary>
		/// 
		/// <value>
		///   <b>true</b> if it possible to sign up; otherwise, <b>false</b>.
		/// </value>
		public bool CanSubmit
		{
			get
			{
				// An email is required only when the email box is shown.
				if (IsEmailAddressVisible && String.IsNullOrEmpty(emailAddress))
				{
					return false;
				}

				// Null checks only; empty username or password is left to the validation errors in
				// HasErrors.
				return username != null
					&& password != null
					&& !HasErrors
					&& !IsBusy
					&& !IsOperationCompleted
					&& !IsOperationPending
					&& !IsDisposed;
			}
		}

		/// <summary>
		///   Gets the title of the view.
		/// </summary>
		/// 
		/// <value>
		///   The title as a <see cref="String" />.
		/// </value>
		public string Title
		{
			get { return IsUpdate ? Strings.SignUpTitleUpdate : Strings.SignUpTitle; }
		}

		/// <summary>
		///   Gets or sets the description of the view.
		/// </summary>
		/// 
		/// <value>
		///   The description as a <see cref="String" />.
		/// </value>
		public string Description
		{
			get
			{
				// A caller-supplied description overrides every built-in text, in the order
				// update, prompt, anonymous, default.
				var description = GetParameter("Description");
				if(!String.IsNullOrEmpty(description))
				{
					return description;
				}

				if(IsUpdate)
				{
					return Strings.SignUpDescriptionUpdate;
				}

				if (IsPrompt)
				{
					return Strings.SignUpDescriptionPrompt;
				}

				if(IsNotRegistered)
				{
					return Strings.SignUpDescriptionAnonymous;
				}

				return Strings.SignUpDescription;
			}
		}

		/// <summary>
		///   Gets a value whether the view is to update existing information.
		/// </summary>
		/// 
		/// <value>
		///   <b>true</b> if the view is to update existing information; otherwise, <b>false</b>.
		/// </value>
		public bool IsUpdate
		{
			get { return HasParameter("Update"); }
		}
		
		/// <summary>
		///   Gets a value whether this is coming from a sign up prompt.
		/// </summary>
		public bool IsPrompt
		{
			get { return HasParameter("Prompt"); }
		}

		/// <summary>
		///   Gets a value indicating whether this sign up view is for registering a previously unregistered user.
		/// </summary>
		public bool IsNotRegistered
		{
			get { return !Client.Settings.IsRegistered; }
		}

		/// <summary>
		///   Gets a value indicating whether this sign up view is for registering a previously unregistered user (or updating a registered user).
		/// </summary>
		public bool IsNotRegisteredOrUpdate
		{
			get { return IsNotRegistered || IsUpdate; }
		}

		/// <summary>
		///   Gets a value whether the view serves as part of the first-run experience.
		/// </summary>
		/// 
		/// <value>
		///   <b>true</b> if the view serves as part of the first-run experience; otherwise, <b>false</b>.
		/// </value>
		public bool IsFirstRun
		{
			get { return HasParameter("FirstRun"); }
		}

		/// <summary>
		///   Gets the suggested phone items.
		/// </summary>
		public ObservableCollection<string> SuggestedPhoneItems
		{
			get { return suggestedPhoneItems; }
		}

		/// <summary>
		///   Gets the suggested email items.
		/// </summary>
		public ObservableCollection<string> SuggestedEmailItems
		{
			get { return suggestedEmailItems; }
		}

		/// <summary>
		///   Executed when the view model is initialized.
		/// </summary>
		protected override void OnInitialized()
		{
			if(IsUpdate)
			{
				Analytics.OnUpdatePhoneNumberViewed();
			}
			else
			{
				Analytics.OnAddPhoneNumberViewed();
			}

			// Initialize suggestions
			var phoneSuggestions = Client.GetProofSuggestions(ProofType.PhoneNumber);
			// The password suggestions it returns are not used here.
			Client.GetProofSuggestions(ProofType.Password);

			// Both lists wrap the phone-number suggestions; each filters to the entries valid as
			// an email or as a username.
			suggestedEmailItems = new FilteredObservableCollection<string>(new ObservableCollection<string>(phoneSuggestions), s => {
				string reason;
				return User.IsEmailAddressValid(s, out reason);
			});
			suggestedPhoneItems = new FilteredObservableCollection<string>(new ObservableCollection<string>(phoneSuggestions), s => {
				string reason;
				return User.IsUsernameValid(s, out reason);
			});

			// Pre-populate username
			username = Client.Settings.UsernamePending;
			// The empty name refreshes every binding, including the newly built suggestion lists.
			OnPropertyChanged("");
		}

		/// <summary>
		///   Executed when the view is about to become disposed.
		/// </summary>
		protected override void OnWillBeDisposed()
		{
			if(GetParameterAsBoolean("Inline"))
			{
				// An inline caller gets its cancel callback when the view closes, even if the user
				// did not press Cancel.
				InvokeCancelCallback();
			}
		}

		/// <summary>
		///   Executed when a property has changed.
		/// </summary>
		/// 
		/// <param name="propertyName">The name of the property.</param>
		protected override void OnPropertyChanged(string propertyName)
		{
			base.OnPropertyChanged(propertyName);

			base.OnPropertyChanged("IsCancelCommandVisible");
			base.OnPropertyChanged("CanSubmit");
		}

		/// <summary>
		///   Launches the specified URL.
		/// </summary>
		/// 
		/// <param name="url">The URL.</param>
		void Launch(String url)
		{
			Navigator.Launch(url);
		}

		/// <summary>
		///   Sign up.
		/// </summary>
		void SignUp()
		{
			DeferActionStart(Strings.SignUpPendingDescription, () =>
			{
				// SocialSecurityNumber may be null when the input is hidden.
				Client.RegisterUser(Username, Password, EmailAddress, socialSecurityNumber, true, error =>
				{
					if(IsDisposed)
					{
						return;
					}

					if(error != null)
					{
						DeferActionError(error);
						return;
					}

					// Because the user entered this manually, we can save this for future auto-fill variations now.
					if(IsFirstRun)
					{
						var client = Client;
						
						client.AddProofSuggestion(ProofType.PhoneNumber, Username);
						client.AddProofSuggestion(ProofType.PhoneNumber, EmailAddress);
						client.AddProofSuggestion(ProofType.Password, Password);
					}

					// Check whether phone verification is necessary.
					if (Client.Settings.IsVerified)
					{
						if(GetParameterAsBoolean("Inline"))
						{
							InvokeCallback();
						}

						Navigator.Back();
					}
					else
					{
						Navigator.VerifyPhoneNumber(
							GetParameterAsBoolean("Inline"),
							() =>
							{
								if(GetParameterAsBoolean("Inline"))
								{
									InvokeCallback();
								}
							});
					}
				});
			});
		}

		/// <summary>
		///   Cancels the edit.
		/// </summary>
		void Cancel()
		{
			if(GetParameterAsBoolean("Inline"))
			{
				InvokeCancelCallback();
			}

			Navigator.Back();
		}

		/// <summary>
		///   Views the terms of service.
		/// </summary>
		void ViewTerms()
		{
			Navigator.ViewTerms();
		}

		/// <summary>
		///   Views the privacy policy.
		/// </summary>
		void ViewPrivacy()
		{
			Navigator.ViewPrivacy();
		}

		/// <summary>
		///   Auto-fills with the device.
		/// </summary>
		void AutoFill()
		{
			// The device may generate a password within these length rules, needing a digit and a
			// symbol; current values are passed so it can keep or replace them.
			Credentials.SetCredentials(Strings.AutoFillUrl, new CredentialOptions
			{
				MaxLength = User.MaxPasswordLength,
				MinLength = User.MinPasswordLength,
				Name = Strings.PrismMoney,
				RequiresDigit = true,
				RequiresSymbol = true,
				Password = password,
				Username = username
			}, creds =>
			{
				// No IsDisposed check here, unlike the sign-in auto-fill; non-empty results go
				// through the validating setters.
				if (creds != null)
				{
					// New password has been generated
					if (!String.IsNullOrEmpty(creds.Username))
					{
						Username = creds.Username;
					}

					if (!String.IsNullOrEmpty(creds.Password))
					{
						Password = creds.Password;
					}
				}
			});
		}
	}
}

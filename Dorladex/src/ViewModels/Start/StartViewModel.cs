using System;
using System.Windows.Input;
using Dorladex.Models;

namespace Dorladex.ViewModels.Start
{
	/// <summary>
	///   Represents the view model for the start view.
	/// </summary>
	public class StartViewModel : ViewModel
	{
		readonly ICommand signUpCommand;
		readonly ICommand signInCommand;

		string zipCode;
		/// <summary>
		/// Backs IsOperationPending and is raised only on change, so bindings are not notified
		/// twice.
		/// </summary>
		bool operationPending;

		/// <summary>
		///   Initializes a new instance of the <see cref="StartViewModel" /> class.
		/// </summary>
		public StartViewModel()
		{
			signUpCommand = new Command(SignUp);
			signInCommand = new Command(SignIn);
		}

		/// <summary>
		///   Gets the maximum length allowed for the zip code field.
		/// </summary>
		/// 
		/// <value>
		///   The maximum length allowed for the zip code field.
		/// </value>
		public int ZipCodeMaxLength
		{
			get { return User.MaxZipCodeLength; }
		}

		/// <summary>
		///   Gets the command to sign up.
		/// </summary>
		/// 
		/// <value>
		///   The command.
		/// </value>
		public ICommand SignUpCommand
		{
			get { return signUpCommand; }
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
		///   Gets or sets the ZIP Code.
		/// </summary>
		///
		/// <value>
		///   The ZIP Code as a <see cref="String" />.
		/// </value>
		public string ZipCode
		{
			get { return zipCode; }
			set
			{
				if (zipCode == value)
				{
					return;
				}

				zipCode = value;
				Validate("ZipCode", value, User.IsZipCodeValid);
				OnPropertyChanged("ZipCode");
			}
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
				string message;
				// Validity is checked again here instead of relying on HasErrors, so an unset ZIP
				// Code (no setter call yet) also blocks submit.
				return !IsDisposed && !IsBusy && User.IsZipCodeValid(zipCode, out message);
			}
		}

		/// <summary>
		///   Gets a value whether an operation is pending or not.
		/// </summary>
		/// 
		/// <value>
		/// <b>true</b> if an operation is pending; otherwise, <b>false</b>.
		/// </value>
		public bool IsOperationPending
		{
			get { return operationPending; }
			private set
			{
				if(operationPending == value)
				{
					return;
				}

				operationPending = value;
				OnPropertyChanged("IsOperationPending");
			}
		}

		/// <summary>
		/// Gets a value whether the view was navigated to from the Logged Out page.
		/// </summary>
		public bool IsFromSignOut
		{
			get { return GetParameterAsBoolean("FromSignOut"); }
		}

		protected override void OnInitialized()
		{
			Analytics.OnStartViewed();		

			base.OnInitialized();
		}
		
		/// <summary>
		///   Executed when a property has changed.
		/// </summary>
		/// 
		/// <param name="propertyName">The name of the property.</param>
		protected override void OnPropertyChanged(string propertyName)
		{
			base.OnPropertyChanged(propertyName);

			base.OnPropertyChanged("CanSubmit");
		}

		/// <summary>
		///   Signs up a new user.
		/// </summary>
		void SignUp()
		{
			IsBusy = true;
			// IsOperationPending stays true after success, keeping the view in its waiting state
			// during navigation; only an error clears it.
			IsOperationPending = true;

			// The start time sets the one-second minimum below, counted from before the request.
			var start = DateTime.UtcNow;
			// The user is registered with no split-test group.
			Client.AddUser(zipCode, SplitTestGroups4.None, error =>
			{
				// Make sure the "please wait" graphic is visible long enough so the user doesn't think it's broken
				DeferAtLeast(TimeSpan.FromSeconds(1), start, () =>
				{
					IsBusy = false;

					if(error != null)
					{
						IsOperationPending = false;

						MessageBox.ShowError(error);
						return;
					}

					Analytics.OnStartSignUp();
					Analytics.OnTutorialCompleted();
					Navigator.EntryPoint();
				});
			});
		}

		void SignIn()
		{
			Analytics.OnStartSignIn();
			// Passes false, so the sign-in view does not get a first-run flag.
			Navigator.SignIn(false);
		}
	}
}

using Dorladex.Data;
using Dorladex.Models;
using Dorladex.Resources;

namespace Dorladex.ViewModels.Usernames
{
	/// <summary>
	///     Represents a screen that accepts a new username and sends a verification code for username change.
	/// </summary>
	public class ChangeUsernameViewModel : ViewModel
	{
		#region Commands

		private readonly ICommand commandCancel;
		private readonly ICommand commandSubmit;

		/// <summary>
		///     Gets a command that represents the action of canceling the username change.
		/// </summary>
		public ICommand CancelCommand => commandCancel;

		/// <summary>
		///     Gets a command that represents the action of submitting the new user.
		/// </summary>
		public ICommand SubmitCommand => commandSubmit;

		#endregion

		#region Constructors

		/// <summary>
		///     Initializes a new instance of the <see cref="ChangeUsernameViewModel" /> class.
		/// </summary>
		public ChangeUsernameViewModel()
		{
			commandCancel = new Command(Cancel);
			commandSubmit = new Command(Submit);
		}

		#endregion

		#region Properties

		/// <summary>
		///     Gets the maximum username length.
		/// </summary>
		public int MaxUsernameLength => User.MaxUsernameLength;

		private string username;

		/// <summary>
		///     Gets or sets the username.
		/// </summary>
		public string Username
		{
			get { return username; }
			set
			{
				if (username != value)
				{
					username = value;
					// The value is stored before validation, so an invalid username stays in the
					// field and HasErrors disables submit.
					Validate(nameof(Username), value, User.IsUsernameValid);
					OnPropertyChanged(nameof(Username));
				}
			}
		}

		/// <summary>
		///     Gets a value indicating whether user can cancel the username change.
		/// </summary>
		public bool CanCancel => !IsBusy;

		/// <summary>
		///     Gets a value indicating whether current username can be submitted.
		/// </summary>
		public bool CanSubmit => !string.IsNullOrEmpty(username) && !HasErrors && !IsBusy && !IsDisposed;

		#endregion

		#region View Model

		/// <summary>
		///     Initializes the instance.
		/// </summary>
		protected override void OnInitialized()
		{
			OnPropertyChanged("");
		}

		/// <summary>
		///     Called when properties change.
		/// </summary>
		/// <param name="propertyName">Name of the property.</param>
		protected override void OnPropertyChanged(string propertyName)
		{
			// CanSubmit is raised on every change because it depends on Username, HasErrors and
			// IsBusy together.
			base.OnPropertyChanged(propertyName);
			base.OnPropertyChanged("CanSubmit");
		}

		private void Submit()
		{
			IsBusy = true;

			Client.UpdateUsername(username, error =>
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

				// The field is cleared directly, so no validation runs and no change notification
				// is raised.
				username = null;

				// From settings, the flow continues to the code screen; otherwise it returns to
				// the screen that opened this one.
				if (HasParameter("FromSettings"))
				{
					Navigator.UpdateUsernameCode(false);
				}
				else
				{
					Navigator.Back();
				}
			});
		}

		private void Cancel() => Navigator.Back();

		#endregion
	}
}

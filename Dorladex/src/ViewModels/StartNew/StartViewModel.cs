/*
 * Entry screen offering sign-up or sign-in. Sign-up creates a user with the Tutorial split-test
 * group and keeps the view busy until the call returns; success logs sign-up and tutorial
 * completion and opens the first-run flow.
 */
using System.Windows.Input;
using Dorladex.Models;

namespace Dorladex.ViewModels.StartNew
{
	public class StartViewModel : ViewModel
	{
		private readonly ICommand signUpCommand;
		private readonly ICommand signInCommand;

		public StartViewModel()
		{
			signUpCommand = new Command(SignUp);
			signInCommand = new Command(SignIn);
		}

		public ICommand SignUpCommand
		{
			get { return signUpCommand; }
		}

		public ICommand SignInCommand
		{
			get { return signInCommand; }
		}

		protected override void OnInitialized()
		{
			Analytics.OnStartNewViewed();
		}

		private void SignUp()
		{
			IsBusy = true;

			Client.AddUser(null, SplitTestGroups4.Tutorial, (error) =>
			{
				if (IsDisposed)
				{
					return;
				}
				// Only the failure path clears IsBusy and shows the error; success navigates away
				// with busy still set.
				if (error != null)
				{
					IsBusy = false;
					MessageBox.ShowError(error);
					return;
				}

				Analytics.OnStartNewSignUp();
				Analytics.OnTutorialCompleted();
				Navigator.FirstRunGetOrganized();
			});
		}

		private void SignIn()
		{
			Analytics.OnStartNewSignIn();
			Navigator.SignIn(false);
		}
	}
}

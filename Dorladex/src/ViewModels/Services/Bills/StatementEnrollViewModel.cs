/*
 * Backs a screen that enrolls the user in statements. It sends one enrollment request, tracks its
 * progress in IsEnrolling, and goes back on success or shows the error.
 */
using Dorladex.Models;

using System.Windows.Input;

namespace Dorladex.ViewModels.Services.Bills
{
	public class StatementEnrollViewModel : ViewModel
	{
		private ICommand enrollCommand;

		private bool canSubmit;
		private bool isEnrolling;

		public StatementEnrollViewModel()
		{
			this.enrollCommand = new Command(Enroll);
		}

		public ICommand EnrollCommand
		{
			get { return this.enrollCommand; }
		}

		public bool CanSubmit
		{
			get
			{
				return this.canSubmit;
			}
			private set
			{
				if (this.canSubmit != value)
				{
					this.canSubmit = value;
					OnPropertyChanged("CanSubmit");
				}
			}
		}

		public bool IsEnrolling
		{
			get
			{
				return this.isEnrolling;
			}
			private set
			{
				if (this.isEnrolling != value)
				{
					this.isEnrolling = value;
					OnPropertyChanged("IsEnrolling");
				}
			}
		}

		protected override void OnInitialized()
		{
			// CanSubmit starts false and is turned on once the screen is initialized.
			this.CanSubmit = true;
		}

		private void Enroll()
		{
			this.IsEnrolling = true;
			Client.EnrollInStatements(
				(response) =>
					{
						// The progress flag is cleared before the disposal check, so it resets
						// even if the screen has closed.
						this.IsEnrolling = false;

						if (IsDisposed)
						{
							return;
						}

						if (response.Error != null)
						{
							MessageBox.ShowError(response.Error);
						}
						else
						{
							Navigator.Back();
						}
					});
		}
	}
}

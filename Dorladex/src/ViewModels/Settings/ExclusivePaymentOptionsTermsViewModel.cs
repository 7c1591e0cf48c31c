/*
 * Shows the exclusive payment options terms and records whether the user accepts or rejects them.
 * Accepting calls Client.AcceptExclusivePaymentOptionsTerms. On success the accept callback runs
 * and the screen goes back. On failure the error is stored for IsError and ErrorMessage.
 * Rejecting, the error command and disposal all call InvokeCancelCallback.
 */
using Dorladex.Models;

namespace Dorladex.ViewModels.Settings
{
	public class ExclusivePaymentOptionsTermsViewModel : ViewModel
	{
		public ExclusivePaymentOptionsTermsViewModel()
		{
			acceptTermsCommand = new Command(AcceptTerms);
			rejectTermsCommand = new Command(RejectTerms);

			errorCommand = new Command(Error);

			viewTermsCommand = new Command(ViewTerms);
		}

		public ICommand AcceptTermsCommand
		{
			get
			{
				return acceptTermsCommand;
			}
		}

		public ICommand RejectTermsCommand
		{
			get
			{
				return rejectTermsCommand;
			}
		}

		public ICommand ErrorCommand
		{
			get
			{
				return errorCommand;
			}
		}

		public ICommand ViewTermsCommand
		{
			get
			{
				return viewTermsCommand;
			}
		}

		public bool IsError
		{
			get
			{
				return (error != null);
			}
		}

		public string ErrorMessage
		{
			get
			{
				return (error != null) ? error.Message : null;
			}
		}

		protected override void OnInitialized()
		{
			Analytics.OnExclusivePaymentTermsViewed();
			base.OnInitialized();
		}

		/// <summary>
		/// Runs the cancel callback when the screen is about to be disposed, so closing it by a
		/// route other than these commands still reaches that callback.
		/// </summary>
		protected override void OnWillBeDisposed()
		{
			InvokeCancelCallback();
		}

		private void AcceptTerms()
		{
			IsBusy = true;

			Analytics.OnExclusivePaymentTermsViewed();

			Client.AcceptExclusivePaymentOptionsTerms((error) =>
			{
				IsBusy = false;

				if (IsDisposed)
					return;

				if (error != null)
				{
					// The stored error drives IsError and ErrorMessage, and the empty name
					// refreshes every binding at once.
					this.error = error;
					OnPropertyChanged("");
				}
				else
				{
					// The accept callback runs before navigating back.
					InvokeCallback();
					Navigator.Back();
				}
			});
		}


		private void RejectTerms()
		{
			Analytics.OnExclusivePaymentTermsRejected();

			InvokeCancelCallback();
			Navigator.Back();
		}

		private void Error()
		{
			InvokeCancelCallback();
			Navigator.Back();
		}

		private void ViewTerms()
		{
			// Opens a fixed help topic by its Id.
			Navigator.ViewHelpTopic(new HelpTopic { Id = "02e72ed0f16c430c95c46a82fe7bcbce" });
		}

		private readonly ICommand acceptTermsCommand;
		private readonly ICommand rejectTermsCommand;

		private readonly ICommand errorCommand;

		private readonly ICommand viewTermsCommand;

		private ServiceError error;
	}
}

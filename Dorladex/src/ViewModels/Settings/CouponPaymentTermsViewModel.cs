/*
 * Backs a screen where the user accepts or rejects coupon payment terms, with four commands bound
 * to private handlers. Accepting marks the view busy and asks the client to record acceptance. On
 * success it invokes the callback and navigates back. On failure it stores the error, which
 * IsError and ErrorMessage expose. Rejecting, dismissing the error and disposal of the view model
 * each invoke the cancel callback.
 */
using System.Windows.Input;
using Dorladex.Models;
using Dorladex.Resources;

namespace Dorladex.ViewModels.Settings
{
	public class CouponPaymentTermsViewModel : ViewModel
	{
		private readonly ICommand acceptTermsCommand;
		private readonly ICommand rejectTermsCommand;
		private readonly ICommand errorCommand;
		private readonly ICommand viewTermsCommand;

		/// <summary>
		/// Set only when accepting fails; while null, IsError is false and ErrorMessage is null.
		/// </summary>
		private ServiceError error;

		public CouponPaymentTermsViewModel()
		{
			this.acceptTermsCommand = new Command(AcceptTerms);
			this.rejectTermsCommand = new Command(RejectTerms);
			this.errorCommand = new Command(Error);
			this.viewTermsCommand = new Command(ViewTerms);
		}

		public ICommand AcceptTermsCommand
		{
			get { return this.acceptTermsCommand; }
		}

		public ICommand RejectTermsCommand
		{
			get { return this.rejectTermsCommand; }
		}

		public ICommand ErrorCommand
		{
			get { return this.errorCommand; }
		}

		public ICommand ViewTermsCommand
		{
			get { return this.viewTermsCommand; }
		}

		public bool IsError
		{
			get { return (this.error != null); }
		}

		public string ErrorMessage
		{
			get { return this.error?.Message; }
		}

		protected override void OnInitialized()
		{
			this.Analytics.OnCouponPaymentTermsViewed();

			base.OnInitialized();
		}

		protected override void OnWillBeDisposed()
		{
			InvokeCancelCallback();
		}

		private void AcceptTerms()
		{
			this.IsBusy = true;

			this.Analytics.OnCouponPaymentTermsAccepted();

			// The client reports the outcome through this callback, with a null error meaning the
			// terms were accepted.
			this.Client.AcceptCouponPaymentTerms(error =>
			                                     {
				                                     this.IsBusy = false;

				                                     // The reply may arrive after the screen has closed;
				                                     // busy is still cleared first, but nothing else
				                                     // touches a disposed view model.
				                                     if (this.IsDisposed)
					                                     return;

				                                     if (error != null)
				                                     {
					                                     this.error = error;

					                                     // An empty name signals that every property changed,
					                                     // so IsError and ErrorMessage refresh together.
					                                     OnPropertyChanged("");
				                                     }
				                                     else
				                                     {
					                                     // The callback runs before navigating back, so the
					                                     // caller learns of acceptance before the screen
					                                     // closes.
					                                     InvokeCallback();

					                                     this.Navigator.Back();
				                                     }
			                                     });
		}

		private void RejectTerms()
		{
			this.Analytics.OnCouponPaymentTermsRejected();

			InvokeCancelCallback();

			this.Navigator.Back();
		}

		private void Error()
		{
			InvokeCancelCallback();

			this.Navigator.Back();
		}

		private void ViewTerms()
		{
			// Opens a fixed help topic by its id.
			this.Navigator.ViewHelpTopic(new HelpTopic { Id = "a51ab7e3e5ce449ea640c01ad44430c8" });
		}
	}
}

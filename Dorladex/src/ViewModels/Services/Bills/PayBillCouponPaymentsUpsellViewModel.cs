/*
 * Shows a coupon payment upsell with the description of the first coupon the client loads.
 * Choosing an account and closing both record the current UTC time as the prompt's dismissal in
 * settings. Choosing an account then invokes the callback, while closing runs the disposal path,
 * which invokes the cancel callback.
 */
using System;
using System.Linq;
using System.Windows.Input;
using Dorladex.Models;

namespace Dorladex.ViewModels.Services.Bills
{
	public class PayBillCouponPaymentsUpsellViewModel
		: ViewModel
	{
		private readonly ICommand accountCommand;
		private readonly ICommand closeCommand;

		Coupon coupon;

		public PayBillCouponPaymentsUpsellViewModel()
		{
			accountCommand = new Command (ChooseAccount);
			closeCommand = new Command (Close);
		}

		public ICommand ChooseAccountCommand
		{
			get { return accountCommand; }
		}
		public ICommand CloseCommand
		{
			get { return closeCommand; }
		}

		public string Description
		{
			get { return coupon?.Description; }
		}

		protected override void OnInitialized ()
		{
			Client.LoadCoupons (error => {
				coupon = Client.Coupons.FirstOrDefault ();
				// The empty property name refreshes every binding; with no coupons loaded,
				// Description stays null.
				OnPropertyChanged ("");
			});
		}

		protected override void OnWillBeDisposed()
		{
			// Coupon upsell not required, don't show it anymore
			Client.UpdateSettings (
				couponPaymentPromptDismissed: DateTime.UtcNow);
			InvokeCancelCallback ();
		}

		void ChooseAccount ()
		{
			// Coupon upsell not required, don't show it anymore
			Client.UpdateSettings (
				couponPaymentPromptDismissed: DateTime.UtcNow);
			InvokeCallback();

			Navigator.Back ();
		}

		void Close ()
		{
			OnWillBeDisposed ();
			Navigator.Back ();
		}
	}
}

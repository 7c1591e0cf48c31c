/*
 * Backs the bill payment review popup. It loads the payable, picks the chosen coupon or account,
 * and formats the account, amount, date, terms and submit label from parameters. Amount and date
 * live in the navigation parameters. The change callbacks rewrite those parameters, or swap the
 * account, and then refresh every property. Submitting may first accept account terms, then closes
 * the popup and runs the caller's callback.
 */
using Dorladex.Models;
using Dorladex.Resources;

using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Input;

namespace Dorladex.ViewModels.Services.Bills
{
	public class PayBillReviewViewModel : ViewModel
	{
		private readonly ICommand submitCommand;
		private readonly ICommand cancelCommand;
		private readonly ICommand changeAccountCommand;
		private readonly ICommand changeAmountCommand;
		private readonly ICommand changeDateCommand;

		public PayBillReviewViewModel()
		{
			this.cancelCommand = new Command(Cancel);
			this.changeAccountCommand = new Command(ChangeAccount);
			this.changeAmountCommand = new Command(ChangeAmount);
			this.changeDateCommand = new Command(ChangeDate);
			this.submitCommand = new Command(Submit);
		}

		public ICommand CancelCommand
		{
			get { return cancelCommand; }
		}

		public ICommand ChangeAccountCommand
		{
			get { return changeAccountCommand; }
		}

		public ICommand ChangeAmountCommand
		{
			get { return changeAmountCommand; }
		}

		public ICommand ChangeDateCommand
		{
			get { return changeDateCommand; }
		}

		public ICommand SubmitCommand
		{
			get { return submitCommand; }
		}

		/// <summary>
		/// The label depends on the date: today, tomorrow, under four days ahead, or later. For a
		/// date three days out, the difference of 3 is below 4, so the relative form is used. A
		/// past date that isn't today also lands there, because its difference is negative.
		/// </summary>
		public string SubmitCommandText
		{
			get
			{
				decimal amount = this.GetParameterAsDecimal("Amount");
				DateTime? date = this.GetParameterAsDateTime("Date");
				if (date.HasValue)
				{
					// Note: Ordering of checks is important as multiple could be true.
					if (date.Value.IsToday())
					{
						return string.Format(Strings.CommandPayBillReviewNow, amount.ToCurrencyUsd());
					}
					else if (date.Value.IsTomorrow())
					{
						return string.Format(Strings.CommandPayBillReviewTomorrow, amount.ToCurrencyUsd());
					}
					else if ((date.Value - DateTime.Today).TotalDays < 4)
					{
						return string.Format(Strings.CommandPayBillReviewRelative, amount.ToCurrencyUsd(), date.Value.ToDateString());
					}
					else
					{
						return string.Format(Strings.CommandPayBillReviewAbsolute, amount.ToCurrencyUsd(), date.Value.ToShortMonthDateOrdinalNoYearString());
					}
				}
				else
				{
					return string.Format(Strings.CommandPayBillReviewNow, amount.ToCurrencyUsd());
				}
			}
		}

		/// <summary>
		/// For a coupon, the coupon name is shown. Otherwise a leading run of two or more x's in
		/// the number is shortened, so "xxxxxx1234" becomes "XX1234".
		/// </summary>
		public string Account
		{
			get
			{
				if (this.account != null)
				{
					if (this.account.Type == PayableAccountType.Coupon)
					{
						return string.Format(Strings.PayBillReviewCouponFormat, this.account.CouponName);
					}

					string number = this.account.Number;
					number = RegexUtility.Replace(number, "^x{2,}", "XX", RegexOptions.IgnoreCase);
					return string.Format(Strings.PayBillReviewAccountFormat, this.account.AccountName, number);
				}
				return null;
			}
		}

		public string Amount
		{
			get
			{
				return this.GetParameterAsDecimal("Amount").ToCurrencyUsd();
			}
		}

		public string Date
		{
			get
			{
				DateTime? date = this.GetParameterAsDateTime("Date");
				if (date.HasValue)
				{
					if (date.Value.IsToday())
					{
						return Strings.PayBillDateNow;
					}
					else
					{
						return date.Value.ToMonthDateOrdinalString();
					}
				}
				else
				{
					return Strings.PayBillDateNow;
				}
			}
		}

		/// <summary>
		/// The terms apply only to loaded, non-coupon accounts. The bank or card wording depends on
		/// AccountType, and the entity wording depends on the company name from settings.
		/// </summary>
		public string Terms
		{
			get
			{
				if (this.payable != null && this.account != null && this.account.Type != PayableAccountType.Coupon)
				{
					string entities = string.Format(
						Client.Settings.CompanyName == "Contoso Payments, Inc. " ? Strings.PayBillAcceptTermsEntitiesMVB : Strings.PayBillAcceptTermsEntities,
						this.payable.BillerDisplayName);

					return string.Format(
						this.account.AccountType == AccountType.Checking ? Strings.PayBillAcceptTermsBankDescription : Strings.PayBillAcceptTermsCardDescription,
						RegexUtility.Replace(this.account.Number, @"[^\d]", ""), // Strip non-digit characters
						entities,
						Amount);
				}
				else
				{
					return null;
				}
			}
		}

		private Payable payable;
		private PayableAccount account;

		/// <summary>
		/// With no BillID an empty payable is loaded for the service. Otherwise the specific bill
		/// is loaded. Both paths end in OnLoadServicePayableCompleted.
		/// </summary>
		protected override void OnInitialized()
		{
			string billID = GetParameter("BillID");
			string billerID = GetParameter("BillerID");
			if (string.IsNullOrEmpty(billID))
			{
				string serviceID = GetParameter("SubServiceID");
				this.Client.LoadEmptyServicePayable(false, null, billerID, serviceID, null, OnLoadServicePayableCompleted);
			}
			else
			{
				this.Client.LoadServicePayable(false, billerID, billID, null, OnLoadServicePayableCompleted);
			}
		}

		private void OnLoadServicePayableCompleted(ServiceError error, Payable payable)
		{
			if (error != null)
			{
				MessageBox.ShowError(error, () => { Navigator.Back(); });
				return;
			}

			this.payable = payable;

			var accounts = this.payable.AvailableAccounts;
			// A CouponID parameter takes priority over AccountID. The first available account with
			// a matching ID is used.
			if (HasParameter("CouponID"))
			{
				string couponId = GetParameter("CouponID");
				this.account = accounts.FirstOrDefault(a => a.CouponId == couponId);
			}
			else
			{
				string accountId = GetParameter("AccountID");
				this.account = accounts.FirstOrDefault(a => a.AccountId == accountId);
			}

			// A missing account is treated like a load failure: an error is shown and the popup
			// closes.
			if (this.account == null)
			{
				MessageBox.ShowError(ServiceError.AccountNotFound(), Navigator.Back);
				return;
			}

			OnPropertyChanged("");
		}

		private void Cancel()
		{
			InvokeCancelCallback();
			Navigator.Back();
		}

		private void Submit()
		{
			// Linked bank billers always go through terms acceptance; other accounts only do when no
			// terms acceptance is recorded yet, and a coupon, which has no account, never does.
			if (this.account.Type == PayableAccountType.Biller || (this.account.Type != PayableAccountType.Coupon && !this.account.TermsAccepted.HasValue))
			{
				// IsBusy is cleared only on error. On success the popup closes.
				IsBusy = true;
				this.Client.AcceptAccountTerms(
					this.account,
					(error) =>
						{
							if (IsDisposed)
							{
								return;
							}

							if (error != null)
							{
								IsBusy = false;
								MessageBox.ShowError(error);
							}
							else
							{
								// Back closes the top popup, so it runs before the caller's
								// callback, which may open a popup of its own (the payment's
								// fingerprint or PIN check); the parameters still hold the
								// reviewed values.
								Navigator.Back();
								InvokeCallback();
							}
						});
			}
			else
			{
				// Same order as the accepted-terms path, just without the service call.
				Navigator.Back();
				InvokeCallback();
			}
		}

		private void ChangeAccount()
		{
			// The caller supplies the new account. A null reply keeps the current one.
			InvokeCustomCallback("ChangeAccount", new Action<PayableAccount>(account =>
			{
				if (account != null)
				{
					this.account = account;
					OnPropertyChanged("");
				}
			}));
		}

		private void ChangeAmount()
		{
			InvokeCustomCallback("ChangeAmount", new Action<PayableAmount>(amount =>
			{
				if (amount != null)
				{
					// The amount is written with the invariant culture, so its decimal separator
					// is "." whatever the device culture.
					AddParameter("Amount", amount.Amount.ToString(System.Globalization.CultureInfo.InvariantCulture));
					OnPropertyChanged("");
				}
			}));
		}

		private void ChangeDate()
		{
			InvokeCustomCallback("ChangeDate", new Action<PayableDate>(date =>
			{
				if (date != null)
				{
					if (date.Date.HasValue)
					{
						// The "o" round-trip format keeps the full date and time in the parameter.
						AddParameter("Date", date.Date.Value.ToString("o"));
					}
					else
					{
						// Removing Date makes Date and SubmitCommandText fall back to the "now"
						// wording.
						RemoveParameter("Date");
					}
					OnPropertyChanged("");
				}
			}));
		}
	}
}

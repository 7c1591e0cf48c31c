using System;
using System.Collections.ObjectModel;
using System.Linq;
using Dorladex.Models;
using Dorladex.Resources;

namespace Dorladex.ViewModels.Services.Bills
{
	/// <summary>
	/// Lists the amounts the payable offers. A preset amount reports back at once; "Other" opens
	/// the amount picker within the payable's limits first.
	/// </summary>
	public class PayBillChooseAmountViewModel :
		ViewModel
	{
		readonly ICommand cancelCommand;
		readonly ICommand selectCommand;
		readonly ICommand amountRestrictedCommand;
		ObservableCollection<PayBillAmountViewModel> amounts;
		Payable payable;


		public PayBillChooseAmountViewModel()
		{
			cancelCommand = new Command(() => Cancel(false));
			selectCommand = new Command<PayBillAmountViewModel>(Select);
			amountRestrictedCommand = new Command(AmountRestricted);
		}


		public ObservableCollection<PayBillAmountViewModel> Items
		{
			get { return amounts; }
		}

		public ICommand CancelCommand
		{
			get { return cancelCommand; }
		}

		public ICommand SelectCommand
		{
			get { return selectCommand; }
		}

		public ICommand AmountRestrictedCommand
		{
			get { return amountRestrictedCommand; }
		}

		/// <summary>
		/// Names the largest amount that can be paid, when the payable has one.
		/// </summary>
		public string FooterText
		{
			get
			{
				var max = payable?.HardMaximumPaymentAmount;
				if (max != null)
				{
					return string.Format(Strings.PayBillAmountMaximumNotice, max.Value.ToCurrencyUsd());
				}
				return null;
			}
		}

		/// <summary>
		/// The topic that explains the limits differs for a payable without a bill.
		/// </summary>
		string HelpTopicId
		{
			get
			{
				if (payable != null && payable.Empty)
				{
					return HelpTopics.PayBillAmountRestrictedPayAnytime;
				}
				return HelpTopics.PayBillAmountRestricted;
			}
		}

		/// <summary>
		/// The caller's minimum, when one is passed, takes the place of the payable's own.
		/// </summary>
		decimal? MinAmount
		{
			get
			{
				var min = GetParameter("MinAmount");
				if (!string.IsNullOrEmpty(min))
				{
					return decimal.Parse(min, System.Globalization.CultureInfo.InvariantCulture);
				}
				return payable?.MinimumPaymentAmount;
			}
		}


		protected override void OnInitialized()
		{
			IsBusy = true;
			var billId = GetParameter("BillID");
			var billerId = GetParameter("BillerID");
			// Without a bill id the amounts come from an empty payable for the sub-service.
			if (string.IsNullOrEmpty(billId))
			{
				var subServiceId = GetParameter("SubServiceID");
				Client.LoadEmptyServicePayable(false, null, billerId, subServiceId, null, OnLoadServicePayableCompleted);
			}
			else
			{
				Client.LoadServicePayable(false, billerId, billId, null, OnLoadServicePayableCompleted);
			}
		}

		protected override void OnDisposed()
		{
			if (payable != null)
			{
				payable.Dispose();
				payable = null;
			}

			base.OnDisposed();
		}

		protected override void OnWillBeDisposed()
		{
			InvokeCancelCallback();
		}


		void OnLoadServicePayableCompleted(ServiceError error, Payable payable)
		{
			IsBusy = false;
			if (IsDisposed)
				return;

			if (error != null)
			{
				MessageBox.ShowError(error, () => Cancel(true));
				return;
			}

			this.payable = payable;
			var min = MinAmount;
			// Preset amounts below the caller's minimum are left out; "Other" always stays.
			var newAmounts = this.payable.AvailableAmounts
				.Where(a => a.Type == PayableAmountType.Other || min == null || a.Amount >= min.Value)
				.Select(a => new PayBillAmountViewModel(this.payable, a));
			amounts = new ObservableCollection<PayBillAmountViewModel>(newAmounts);

			OnPropertyChanged("");
		}


		void Cancel(bool backToEntryPoint)
		{
			OnWillBeDisposed();

			if (backToEntryPoint)
			{
				Navigator.BackToBillersOrEntryPoint();
			}
			else
			{
				Navigator.Back();
			}
		}


		void Select(PayBillAmountViewModel model)
		{
			if (model.Type != PayableAmountType.Other)
			{
				LogInfo("Type={0}, Selected={1}", model.Type, model.Amount);

				InvokeCallback(model.PayableAmount);
				Navigator.Back();
				return;
			}

			// Less than the minimum due or more than the amount due needs a confirmation in the
			// picker, and only where the biller accepts such amounts at all.
			var amountDue = payable.AmountDue;
			var softMin = payable.MinimumDue ?? amountDue;
			var initial = model.Amount != 0 ? model.Amount : (decimal?)null;

			Navigator.ChooseAmount(
				null,
				initial,
				softMin,
				amountDue,
				MinAmount,
				payable.HardMaximumPaymentAmount,
				!payable.LessThanDuePaymentAmountDisabled,
				!payable.MoreThanDuePaymentAmountDisabled,
				Strings.CommandWhyCantIPayMore,
				HelpTopicId,
				(decimal amount) =>
				{
					LogInfo("Type={0}, Selected={1}", model.Type, amount);

					// The chosen amount is written into the listed "Other" entry, which is then
					// returned; the amount screen's own Back closes this list with it.
					model.Amount = amount;
					InvokeCallback(model.PayableAmount);
				},
				null);
		}

		void AmountRestricted()
		{
			Navigator.ViewHelpTopicPopup(HelpTopicId);
		}
	}
}

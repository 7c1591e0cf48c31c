/*
 * Presents one payment-amount choice for a bill. The constructor maps the amount type to a fixed
 * label and throws for unknown types. Title shows the amount as currency when it is nonzero and
 * the label otherwise. For balance amounts, Details appends when the balance was synced, plus a
 * marker if a payment was made recently. Only Other amounts can be edited.
 */
using System;
using System.Linq;
using Dorladex.Models;
using Dorladex.Models.Core;
using Dorladex.Resources;

namespace Dorladex.ViewModels.Services.Bills
{
	public class PayBillAmountViewModel : ViewModel
	{
		/// <summary>
		/// Window used by HasRecentPayment.
		/// </summary>
		static readonly TimeSpan RecentPayment = TimeSpan.FromDays(5);

		readonly Payable payable;
		readonly PayableAmount amount;
		readonly string name;

		public PayBillAmountViewModel(Payable payable, PayableAmount amount)
		{
			this.amount = amount;
			this.payable = payable;

			switch (this.amount.Type)
			{
				case PayableAmountType.AmountDue:
					name = Strings.ChooseAmountAmountDue;
					break;
				case PayableAmountType.MinimumDue:
					name = Strings.ChooseAmountMinimumDue;
					break;
				case PayableAmountType.PastDue:
					name = Strings.ChooseAmountPastDue;
					break;
				case PayableAmountType.RemainingAmountDue:
					name = Strings.ChooseAmountRemainingAmountDue;
					break;
				case PayableAmountType.RemainingMinimumDue:
					name = Strings.ChooseAmountRemainingMinimumDue;
					break;
				case PayableAmountType.Balance:
					name = Strings.ChooseAmountBalance;
					break;
				case PayableAmountType.Maximum:
					name = Strings.ChooseAmountMaximum;
					break;
				case PayableAmountType.Coupon:
					name = Strings.ChooseAmountCoupon;
					break;
				case PayableAmountType.Other:
					name = Strings.ChooseAmountOther;
					break;
				default:
					throw new ArgumentOutOfRangeException("type");
			}
		}

		public PayableAmount PayableAmount { get { return amount; } }
		public PayableAmountType Type { get { return amount.Type; } }

		public decimal Amount
		{
			get { return amount.Amount; }
			set
			{
				// Any type but Other throws here, even when the value is unchanged.
				if (amount.Type != PayableAmountType.Other)
				{
					throw new InvalidOperationException();
				}
				if (amount.Amount != value)
				{
					amount.Amount = value;
					// Title and Details both derive from the amount, so every property is
					// refreshed.
					OnPropertyChanged("");
				}
			}
		}

		public string Name
		{
			get { return name; }
		}

		public string Title
		{
			get
			{
				var amount = Amount;
				// An amount of 25 shows its currency text; 0 falls back to the label, such as the
				// Other label before any entry.
				if (amount != 0)
				{
					return amount.ToCurrencyUsd();
				}
				return name;
			}
		}

		public string Details
		{
			get
			{
				// An Other amount with nothing entered shows a prompt instead of the label.
				if (amount.Amount == 0 && amount.Type == PayableAmountType.Other)
				{
					return Strings.ChooseAmountOtherSubtitle;
				}
				var picker = name;
				if (HasSyncedBalance)
				{
					var date = payable.BalanceSynced;
					// " *" is passed into the sync text when HasRecentPayment holds.
					var notation = HasRecentPayment ? " *" : string.Empty;
					picker += string.Format(
						Strings.ChooseAmountBalanceSynced,
						((DateTime)date).ToMinutesHoursDatePastString(), notation);
				}
				return picker;
			}
		}

		public bool HasSyncedBalance
		{
			get
			{
				if (amount.Type == PayableAmountType.Balance)
				{
					return payable.BalanceSynced != null;
				}
				return false;
			}
		}

		public bool HasRecentPayment
		{
			get
			{
				if (amount.Type == PayableAmountType.Balance)
				{
					// True when any payment's PaidDate is within five days by IsWithin; false for
					// an empty list.
					return payable.Payments.Any(p => p.PaidDate.IsWithin(RecentPayment));
				}
				return false;
			}
		}

		public bool IsCoupon
		{
			get { return amount.Type == PayableAmountType.Coupon; }
		}
	}
}

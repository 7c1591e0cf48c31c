/*
 * Wraps one Payment for display. The paid date is converted with ToDisplayTime and formatted as
 * the full month name, day and four-digit year. The amount including fees is exposed both raw and
 * as a US-dollar string, and the payment status is mapped to a localized subtitle.
 */
using Dorladex.Models;
using Dorladex.Resources;

namespace Dorladex.ViewModels.Services.SubServices {
	public class SubServicePaymentViewModel : ViewModel {
		private readonly Payment payment;

		public SubServicePaymentViewModel(Payment payment) {
			this.payment = payment;
		}

		public Payment Payment {
			get { return this.payment; }
		}

		public string PaidDate {
			get { return this.payment.PaidDate.ToDisplayTime().ToString("MMMM d, yyyy"); }
		}

		public string AmountPaidCurrency {
			get { return this.payment.AmountPaidIncludingFees.ToCurrencyUsd(); }
		}

		public decimal AmountPaid {
			get { return this.payment.AmountPaidIncludingFees; }
		}

		public string Status {
			get {
				switch (this.payment.Status) {
					case PaymentStatus.Processing:
						return Strings.PaymentSubtitleProcessing;

					case PaymentStatus.Pending:
						return Strings.PaymentSubtitlePending;

					case PaymentStatus.Reversed:
						return Strings.PaymentSubtitleReversed;

					// The three settlement states and Paid all show the same paid subtitle; any
					// status not listed returns a single space rather than null or an empty
					// string.
					case PaymentStatus.SettlementProcessing:
					case PaymentStatus.SettlementPending:
					case PaymentStatus.SettlementComplete:
					case PaymentStatus.Paid:
						return Strings.PaymentSubtitlePaid;

					default:
						return " ";
				}
			}
		}
	}
}

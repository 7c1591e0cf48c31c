/*
 * Formats one row of a biller's bill history, wrapping either a Bill or a Billstub. Each
 * constructor sets one of them and leaves the other null, and every getter checks the billstub
 * first before falling back to the bill.
 */
using Dorladex.Models;

namespace Dorladex.ViewModels.Reminders
{
	public class BillViewModel : ViewModel
	{
		#region Fields

		private readonly Bill bill;
		private readonly Billstub billstub;

		#endregion

		#region Constructor

		public BillViewModel(Bill bill)
		{
			this.bill = bill;
		}

		public BillViewModel(Billstub billstub)
		{
			this.billstub = billstub;
		}

		#endregion

		#region Properties

		public Bill Bill
		{
			get { return this.bill; }
		}

		public Billstub Billstub
		{
			get { return this.billstub; }
		}

		public string DueDate
		{
			get
			{
				if (this.billstub != null)
				{
					// A billstub shows the full day, while a bill shows only month and year.
					return this.billstub.DueDate.ToDisplayTime().ToString("MMMM d, yyyy");
				}
				return this.bill.DueDate.ToDisplayTime().ToString("MMMM yyyy");
			}
		}

		public string PaidDate
		{
			get
			{
				if (this.billstub != null)
				{
					switch (this.billstub.Status)
					{
						case BillstubStatus.Dismissed:
							return string.Format(Resources.Strings.DismissedFormat, this.billstub.DismissedDate.ToDateString());
						case BillstubStatus.Skipped:
							return Resources.Strings.Skipped;
						default:
							return string.Format(Resources.Strings.BillstubUnpaidSubtitle, this.billstub.DueDate.ToDaysString());
					}
				}
				else
				{
					// Dismissed is checked before skipped and before an unknown status; only when
					// none applies is the paid date shown.
					if (this.bill.Dismissed) return string.Format(Resources.Strings.DismissedFormat, this.bill.DismissedDate.ToDateString());
					if (this.bill.Skipped) return Resources.Strings.Skipped;
					if (this.bill.Status == BillStatus.Unknown) return Resources.Strings.Unknown;
					return string.Format(Resources.Strings.PaidOnFormat, this.bill.PaidDate.ToDateString());
				}
			}
		}

		public string Amount
		{
			get { return AmountDecimal.ToCurrencyUsd(); }
		}

		public decimal AmountDecimal
		{
			get
			{
				if (this.billstub != null)
				{
					if (this.billstub.PlannedAmount.HasValue)
					{
						return this.billstub.PlannedAmount.Value;
					}
					return this.billstub.AmountDue;
				}
				// For a bill, the amount paid is used when known. Otherwise the minimum due is
				// used while the AmountDueDisplayed setting is off, and the amount due after that.
				// For example, with AmountPaid null, MinimumDue 25 and AmountDue 100, the result
				// is 25 with the setting off and 100 with it on.
				if (this.bill.AmountPaid.HasValue)
				{
					return this.bill.AmountPaid.Value;
				}
				if (this.bill.MinimumDue.HasValue && !Client.Settings.AmountDueDisplayed)
				{
					return this.bill.MinimumDue.Value;
				}
				return this.bill.AmountDue;
			}
		}

		#endregion
	}
}

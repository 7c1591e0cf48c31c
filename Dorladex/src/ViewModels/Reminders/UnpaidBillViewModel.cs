/*
 * Supplies the display line for one unpaid bill of a biller. Text chooses among six formats: with
 * or without an amount, crossed with a due date that is now or soon, already past, or later. The
 * constructor subscribes to both the biller and the bill, and OnDisposed removes those
 * subscriptions, so Text is re-raised while the row is alive.
 */
using System;
using System.ComponentModel;
using Dorladex.Models;
using Dorladex.Resources;

namespace Dorladex.ViewModels.Reminders
{
	public class UnpaidBillViewModel : ViewModel
	{
		#region Constructors

		/// <summary>
		/// Both arguments must be non-null, because they are subscribed to immediately.
		/// </summary>
		public UnpaidBillViewModel(Biller biller, Bill bill)
		{
			viewBillCommand = new Command(ViewBill);

			this.biller = biller;
			this.biller.PropertyChanged += OnBillerPropertyChanged;

			this.bill = bill;
			this.bill.PropertyChanged += OnBillPropertyChanged;
		}

		#endregion

		#region Commands

		private readonly ICommand viewBillCommand;

		public ICommand ViewBillCommand
		{
			get { return viewBillCommand; }
		}

		#endregion

		#region Properties

		private readonly Biller biller;
		private readonly Bill bill;

		public Bill Bill
		{
			get { return bill; }
		}

		public DateTime? Date
		{
			get { return bill != null ? bill.DueDate : (DateTime?)null; }
		}

		public string Text
		{
			get
			{
				if (bill != null)
				{
                    // A zero amount selects the formats that omit the amount.
                    if (bill.AmountDue == 0.0M)
                    {
                        // The now-or-soon test runs first, so a date that passes it gets the short
                        // format even if it is before today.
                        if (bill.DueDate.IsNow() || bill.DueDate.IsSoon())
                        {
                            return string.Format(Strings.SummaryUpcomingBillNoAmountShortFormat, biller.DisplayName, bill.DueDate.ToDaysString());
                        }

                        if (bill.DueDate < DateTime.Today)
                        {
                            // The past and later formats also receive the DueDate value itself as
                            // an extra argument; the short formats do not.
                            return string.Format(Strings.SummaryUpcomingBillPastNoAmountFormat, biller.DisplayName,
                                bill.DueDate.ToDaysString(), bill.DueDate);
                        }

                        return string.Format(Strings.SummaryUpcomingBillNoAmountFormat, biller.DisplayName, bill.DueDate.ToDaysString(), bill.DueDate);
                    }

					if (bill.DueDate.IsNow() || bill.DueDate.IsSoon())
					{
						return string.Format(Strings.SummaryUpcomingBillShortFormat, biller.DisplayName, bill.AmountDue.ToCurrencyUsdShort(), bill.DueDate.ToDaysString());
					}

					if (bill.DueDate < DateTime.Today)
					{
                        return string.Format(Strings.SummaryUpcomingBillPastFormat, biller.DisplayName,
                            bill.AmountDue.ToCurrencyUsdShort(), bill.DueDate.ToDaysString(), bill.DueDate);
					}

					return string.Format(Strings.SummaryUpcomingBillFormat, biller.DisplayName, bill.AmountDue.ToCurrencyUsdShort(), bill.DueDate.ToDaysString(), bill.DueDate);
				}

				return string.Empty;
			}
		}

		#endregion

		#region Overrides

		protected override void OnDisposed()
		{
			// Removes both subscriptions; otherwise the longer-lived biller and bill would keep
			// raising Text on a disposed row.
			bill.PropertyChanged -= OnBillPropertyChanged;
			biller.PropertyChanged -= OnBillerPropertyChanged;

			base.OnDisposed();
		}

		#endregion

		#region Actions

		private void ViewBill()
		{
			Navigator.ViewReminderBill(biller, bill);
		}

		#endregion

		#region Handlers

		private void OnBillerPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			switch (e.PropertyName)
			{
				case "DisplayName":
					OnPropertyChanged("Text");
					break;
			}
		}

		private void OnBillPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			switch (e.PropertyName)
			{
				case "AmountDue":
				case "DueDate":
				case "Status":
					// Changes to the amount, the due date or the status each re-raise Text.
					OnPropertyChanged("Text");
					break;
			}
		}

		#endregion
	}
}

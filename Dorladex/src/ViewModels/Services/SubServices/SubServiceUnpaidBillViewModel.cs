/*
 * Describes one unpaid or upcoming bill of a sub-service as a date and a sentence. The constructor
 * stores the biller, the sub-service and the bill and subscribes to all three; OnDisposed removes
 * those handlers. Date returns the due date for unpaid bills and the scheduled date for consent
 * and scheduled-automatic bills. Text picks a localized format from the bill's status, its amount
 * and how near the due date is. Any bill change, or a DisplayName change on the biller or the
 * sub-service, raises Text again, and ViewBill opens the bill page.
 */
using Dorladex.Models;
using Dorladex.Resources;
using System;
using System.ComponentModel;
using System.Windows.Input;

namespace Dorladex.ViewModels.Services.SubServices
{
    public class SubServiceUnpaidBillViewModel : ViewModel
    {
        #region Fields 

        private readonly ICommand viewBillCommand;
        private readonly Biller? biller;
        private readonly SubService? sub;
        private readonly Bill? bill;

        #endregion 

        #region Constructors 

        /// <summary>
        /// Each argument is dereferenced immediately, so all three must be non-null.
        /// </summary>
        public SubServiceUnpaidBillViewModel(Biller? biller, SubService? sub, Bill? bill)
        {
            viewBillCommand = new Command(ViewBill);

            this.biller = biller;
            this.biller!.PropertyChanged += OnBillerPropertyChanged;

            this.bill = bill;
            this.bill!.PropertyChanged += OnBillPropertyChanged;

            this.sub = sub;
            this.sub!.PropertyChanged += OnSubServicePropertyChanged;
        }

        #endregion

        #region Properties 
        
        public ICommand ViewBillCommand
        {
            get { return viewBillCommand; }
        }

        public Bill? Bill
        {
            get { return bill; }
        }

        public DateTime? Date
        {
            get
            {
                if (bill is not null)
                {
                    // Other statuses, such as ManualPayment and ConsentDeclined, have no date.
                    if (bill.Status == BillStatus.Unpaid)
                        return bill.DueDate;

                    if (bill.Status == BillStatus.ConsentRequired ||
                        bill.Status == BillStatus.ConsentApproved ||
                        bill.Status == BillStatus.ScheduledAutomatic)
                        return bill.ScheduledDate;
                }

                return null;
            }
        }

        public string Text
        {
            get
            {
                if (bill is not null)
                {
                    switch (bill.Status)
                    {
                        // These statuses produce no text; the break leads to the empty string at
                        // the end.
                        case BillStatus.ManualPayment:
                        case BillStatus.ConsentDeclined:
                            break;

                        case BillStatus.Unpaid:
                            // Without bank automatic payment, the text uses the minimum due when
                            // it is positive and otherwise the amount due. With bank automatic
                            // payment, control skips to the planned-payment text below.
                            if (!bill.BankAutomaticPaymentEnabled)
                            {
                                // The remaining minimum due is preferred over the original one.
                                // For example, RemainingMinimumDue null and MinimumDue 25 gives
                                // 25; a zero or null result moves on to the amount due.
                                var minDue = bill.RemainingMinimumDue ?? bill.MinimumDue;
                                if (minDue is not null && minDue.Value > 0)
                                {
                                    // Each amount case tests in the same order. If IsNow or IsSoon
                                    // is true, the short format without the full date is used;
                                    // otherwise a due date before today selects the past format,
                                    // and any other date selects the regular format, which also
                                    // receives the date.
                                    if (bill.DueDate.IsNow() || bill.DueDate.IsSoon())
                                    {
                                        return string.Format(Strings.SummaryUpcomingBillMinimumShortFormat, sub!.DisplayName, minDue.Value.ToCurrencyUsdShort(), bill.DueDate.ToDaysString());
                                    }

                                    if (bill.DueDate < DateTime.Today)
                                    {
                                        return string.Format(Strings.SummaryUpcomingBillMinimumPastFormat, sub!.DisplayName, minDue.Value.ToCurrencyUsdShort(), bill.DueDate.ToDaysString(), bill.DueDate);
                                    }

                                    return string.Format(Strings.SummaryUpcomingBillMinimumFormat, sub!.DisplayName, minDue.Value.ToCurrencyUsdShort(), bill.DueDate.ToDaysString(), bill.DueDate);
                                }
                                else
                                {
                                    // RemainingAmountDue is used only when it is present and not
                                    // negative. With AmountDue 40, a remaining 12 gives 12, and a
                                    // remaining -5 or null gives 40.
                                    var amountDue = bill.RemainingAmountDue is not null && bill.RemainingAmountDue.Value >= 0 ? bill.RemainingAmountDue.Value : bill.AmountDue;
                                    // A zero amount switches to the no-amount formats, which leave
                                    // out the currency value.
                                    if (amountDue == 0)
                                    {
                                        if (bill.DueDate.IsNow() || bill.DueDate.IsSoon())
                                        {
                                            return string.Format(Strings.SummaryUpcomingBillNoAmountShortFormat, sub!.DisplayName, bill.DueDate.ToDaysString());
                                        }

                                        if (bill.DueDate < DateTime.Today)
                                        {
                                            return string.Format(Strings.SummaryUpcomingBillPastNoAmountFormat, sub!.DisplayName, bill.DueDate.ToDaysString(), bill.DueDate);
                                        }

                                        return string.Format(Strings.SummaryUpcomingBillNoAmountFormat, sub!.DisplayName, bill.DueDate.ToDaysString(), bill.DueDate);
                                    }
                                    
                                    if (bill.DueDate.IsNow() || bill.DueDate.IsSoon())
                                    {
                                        return string.Format(Strings.SummaryUpcomingBillShortFormat, sub!.DisplayName, amountDue.ToCurrencyUsdShort(), bill.DueDate.ToDaysString());
                                    }

                                    if (bill.DueDate < DateTime.Today)
                                    {
                                        return string.Format(Strings.SummaryUpcomingBillPastFormat, sub!.DisplayName, amountDue.ToCurrencyUsdShort(), bill.DueDate.ToDaysString(), bill.DueDate);
                                    }

                                    return string.Format(Strings.SummaryUpcomingBillFormat, sub!.DisplayName, amountDue.ToCurrencyUsdShort(), bill.DueDate.ToDaysString(), bill.DueDate);
                                }
                            }

                            // Reached only when bank automatic payment is on. If the planned date
                            // and amount are not set, they fall back to the due date and the
                            // amount due.
                            var plannedDate = bill.PlannedDate ?? bill.DueDate;
                            var plannedAmount = bill.PlannedAmount ?? bill.AmountDue;
                            return string.Format(Strings.SummaryUpcomingBillBankAutomaticFormat, plannedAmount.ToCurrencyUsdShort(), plannedDate.ToDaysString(), plannedDate);

                        case BillStatus.ScheduledAutomatic:
                        case BillStatus.ConsentApproved:
                            {
                                // ScheduledDate is read with .Value, so these statuses require a
                                // scheduled date; a missing one throws InvalidOperationException.
                                // A missing AmountPaid counts as zero and selects the no-amount
                                // format.
                                var amount = bill.AmountPaid.GetValueOrDefault();
                                if (amount == 0)
                                {
                                    return string.Format(Strings.SummaryUpcomingBillAutomaticNoAmountFormat, sub!.DisplayName, bill.ScheduledDate.Value.ToDaysString(), bill.ScheduledDate);
                                }
                                return string.Format(Strings.SummaryUpcomingBillAutomaticFormat, sub!.DisplayName, amount.ToCurrencyUsdShort(), bill.ScheduledDate.Value.ToDaysString(), bill.ScheduledDate);
                            }

                        case BillStatus.ConsentRequired:
                            {
                                var amount = bill.AmountPaid.GetValueOrDefault();
                                // A planned amount overrides the paid amount. AmountPaid 10 with
                                // PlannedAmount 25 shows 25; with neither set, the amount is 0 and
                                // the no-amount format is used.
                                if (bill.PlannedAmount is not null) amount = bill.PlannedAmount.Value;
                                if (amount == 0)
                                {
                                    return string.Format(Strings.SummaryUpcomingBillScheduledNoAmountFormat, sub!.DisplayName, bill.ScheduledDate.Value.ToDaysString(), bill.ScheduledDate);
                                }
                                return string.Format(Strings.SummaryUpcomingBillScheduledFormat, sub!.DisplayName, amount.ToCurrencyUsdShort(), bill.ScheduledDate.Value.ToDaysString(), bill.ScheduledDate);
                            }
                    }
                }

                // A null bill, or a status that has no text, yields an empty string rather than
                // null.
                return string.Empty;
            }
        }

        #endregion

        #region Methods

        protected override void OnDisposed()
        {
            // Detaches the three handlers attached in the constructor, again dereferencing the
            // same fields.
            bill!.PropertyChanged -= OnBillPropertyChanged;
            biller!.PropertyChanged -= OnBillerPropertyChanged;
            sub!.PropertyChanged -= OnSubServicePropertyChanged;
            
            base.OnDisposed();
        }

        #endregion
        
        #region Actions 
        
        private void ViewBill()
        {
            Navigator.ViewBill(biller!, bill!);
        }

        private void OnBillerPropertyChanged(object? sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(Biller.DisplayName):
                    OnPropertyChanged(nameof(Text));
                    break;
            }
        }

        private void OnSubServicePropertyChanged(object? sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(SubService.DisplayName):
                    OnPropertyChanged(nameof(Text));
                    break;
            }
        }

        private void OnBillPropertyChanged(object? sender, PropertyChangedEventArgs e)
        {
            // Any bill property can affect Date or Text, so every property is refreshed.
            OnPropertyChanged(string.Empty);
        }
        #endregion 
    }
}

/*
 * Presents one bill receipt as a recent payment, turning its names, date, hold flag, status and
 * amount into display values. Any change on the receipt is re-announced as a change to every
 * property. The logo loads lazily through the inherited Client the first time Logo is read, and
 * changes to the logo's Data are re-raised as Logo changes. Disposing detaches both event
 * handlers.
 */
namespace Dorladex.ViewModels.Payments
{
    using Dorladex.Models;
    using System;
    using System.ComponentModel;
    using Resource = Dorladex.Resources.Strings;

    public class ViewRecentPaymentViewModel : ViewModel
    {
        private readonly BillReceipt receipt;
        private Logo logo;
        /// <summary>
        /// Set while a load is outstanding, so repeated reads of Logo before the callback arrives
        /// don't start more loads.
        /// </summary>
        private bool logoLoading;

        public ViewRecentPaymentViewModel(BillReceipt receipt)
        {
            this.receipt = receipt;
            // The receipt now holds a reference to this object through the handler until
            // OnDisposed removes it.
            this.receipt.PropertyChanged += OnReceiptPropertyChanged;
        }

        public BillReceipt Receipt
        {
            get { return this.receipt; }
        }

        public bool Deleted
        {
            get { return this.receipt.Deleted; }
        }

        public string Title
        {
            // Falls back to the bill's name when the biller name is null or empty.
            get { return string.IsNullOrEmpty(this.receipt.BillerDisplayName) ? this.receipt.BillDisplayName : this.receipt.BillerDisplayName; }
        }

        public string Details
        {
            get
            {
                // The date forms the first line and the state text the second.
                var details = this.receipt.DisplayDate.ToDayMonthDateOrdinalString() + "\r\n";

                // Hold outranks status, so a held receipt with status Completed shows the on-hold
                // text.
                if (receipt.Hold)
                {
                    details += Resource.RecentPaymentOnHold;
                }
                else
                {
                    switch (receipt.Status)
                    {
                        case BillReceiptStatus.Aborted:
                            details += Resource.RecentPaymentAborted;
                            break;
                        case BillReceiptStatus.Canceled:
                            details += Resource.RecentPaymentCanceled;
                            break;
                        case BillReceiptStatus.Completed:
                            details += Resource.RecentPaymentCompleted;
                            break;
                        case BillReceiptStatus.Processing:
                            details += Resource.RecentPaymentProcessing;
                            break;
                        case BillReceiptStatus.Scheduled:
                            details += Resource.RecentPaymentScheduled;
                            break;
                        default:
                            // Reading Details with any status outside these five throws.
                            throw new ArgumentOutOfRangeException("status");
                    }
                }

                return details;
            }
        }

        public BillReceiptStatus Status
        {
            get { return this.receipt.Status; }
        }

        public Logo Logo
        {
            get
            {
                // A load starts only when there is no logo, no load is pending, the object isn't
                // disposed and the receipt has a logo id, so a receipt without one always yields
                // null.
                if (this.logo == null && !this.logoLoading && !this.IsDisposed && !string.IsNullOrEmpty(this.receipt.LogoId))
                {
                    this.logoLoading = true;
                    this.Client.LoadLogo(this.receipt, logo =>
                    {
                        this.logoLoading = false;
                        // Going through the setter hooks the new logo and raises a Logo change, so
                        // bindings read the loaded value.
                        this.Logo = logo;
                    });
                }
                return logo;
            }
            private set
            {
                // Assigning the same instance does nothing, and the handler moves from the old
                // logo to the new one so only the current logo's changes are forwarded.
                if (this.logo != value)
                {
                    if (this.logo != null)
                    {
                        this.logo.PropertyChanged -= OnLogoPropertyChanged;
                    }
                    this.logo = value;
                    if (this.logo != null)
                    {
                        this.logo.PropertyChanged += OnLogoPropertyChanged;
                    }
                    this.OnPropertyChanged("Logo");
                }
            }
        }

        public decimal? Amount
        {
            get
            {
                switch (this.receipt.Status)
                {
                    // Canceled and aborted payments show no amount, and AmountText below follows
                    // the same rule.
                    case BillReceiptStatus.Canceled:
                    case BillReceiptStatus.Aborted:
                        return null;
                    default:
                        return this.receipt?.AmountPaidIncludingFees;
                }
            }
        }

        public string AmountText
        {
            get
            {
                switch (this.receipt.Status)
                {
                    case BillReceiptStatus.Canceled:
                    case BillReceiptStatus.Aborted:
                        return null;
                    default:
                        return this.receipt.AmountPaidIncludingFees?.ToCurrencyUsd();
                }
            }
        }

        protected override void OnDisposed()
        {
            this.receipt.PropertyChanged -= OnReceiptPropertyChanged;
            // The setter detaches the logo handler and raises a last Logo change.
            this.Logo = null;
            base.OnDisposed();
        }

        private void OnReceiptPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // An empty property name tells listeners every property may have changed, because all
            // of them derive from the receipt.
            this.OnPropertyChanged("");
        }

        private void OnLogoPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                // Only Data changes are forwarded, and other logo properties are ignored.
                case "Data":
                    this.OnPropertyChanged("Logo");
                    break;
            }
        }
    }
}

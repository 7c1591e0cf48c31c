/*
 * Holds what the service allows for paying one bill, as observable state. Each setter stores a new
 * value only when it differs from the current one, then calls OnPropertyChanged with the
 * property's name. Merge copies every property from an update through those setters inside a
 * tracker scope and reports whether the tracker counted any change. Clone merges this instance
 * into a blank one. Equality looks only at the two identifiers, so instances holding different
 * option arrays still match when they describe the same bill.
 */
using System;
using System.Linq;
using Dorladex.Models.Core;

namespace Dorladex.Models
{
    /// <summary>
    /// What the service allows for paying one bill: the payment options (kinds of source with their
    /// fees), the amounts and dates to choose from and the hard limits. The client keeps one per
    /// biller and bill, so equality uses ServiceId and BillId.
    /// </summary>
    public class BillPaymentOptions : Model, IEquatable<BillPaymentOptions>, IMergeable<BillPaymentOptions>, ICloneable<BillPaymentOptions>
    {
        /// <summary>
        /// Backing fields are written only by the property setters, so every change passes the
        /// inequality check and raises its notice.
        /// </summary>
        private string serviceId;
        private string billId;
        private PaymentOption[] paymentOptions;
        private PayableAmount[] availableAmounts;
        private PayableDate[] availableDates;
        private decimal? hardMaximumPaymentAmount;
        private DateTime? hardMaximumPaymentDate;
        private bool availableAccountsFilteredExternal;

        public BillPaymentOptions()
        {
        }

        public string ServiceId
        {
            get { return serviceId; }
            set
            {
                // String inequality compares text, so assigning an equal string held in a
                // different instance raises no notice.
                if (serviceId != value)
                {
                    serviceId = value;
                    OnPropertyChanged("ServiceId");
                }
            }
        }

        public string BillId
        {
            get { return billId; }
            set
            {
                if (billId != value)
                {
                    billId = value;
                    OnPropertyChanged("BillId");
                }
            }
        }

        public PaymentOption[] PaymentOptions
        {
            get { return paymentOptions; }
            set
            {
                // Array inequality compares references: a newly built array with the same elements
                // still counts as a change and raises PaymentOptions, while editing an element in
                // place raises nothing.
                if (paymentOptions != value)
                {
                    paymentOptions = value;
                    OnPropertyChanged("PaymentOptions");
                }
            }
        }

        public PayableAmount[] AvailableAmounts
        {
            get { return availableAmounts; }
            set
            {
                if (availableAmounts != value)
                {
                    availableAmounts = value;
                    OnPropertyChanged("AvailableAmounts");
                }
            }
        }

        public PayableDate[] AvailableDates
        {
            get { return availableDates; }
            set
            {
                if (availableDates != value)
                {
                    availableDates = value;
                    OnPropertyChanged("AvailableDates");
                }
            }
        }

        public decimal? HardMaximumPaymentAmount
        {
            get { return hardMaximumPaymentAmount; }
            set
            {
                // Lifted nullable comparison treats null and 0 as different, so going from no
                // limit sent to a limit of zero raises a notice.
                if (hardMaximumPaymentAmount != value)
                {
                    hardMaximumPaymentAmount = value;
                    OnPropertyChanged("HardMaximumPaymentAmount");
                }
            }
        }

        public DateTime? HardMaximumPaymentDate
        {
            get { return hardMaximumPaymentDate; }
            set
            {
                if (hardMaximumPaymentDate != value)
                {
                    hardMaximumPaymentDate = value;
                    OnPropertyChanged("HardMaximumPaymentDate");
                }
            }
        }

        /// <summary>
        /// True when the service left out accounts it cannot pay this biller from, such as accounts
        /// held at another provider.
        /// </summary>
        public bool AvailableAccountsFilteredExternal
        {
            get { return availableAccountsFilteredExternal; }
            set
            {
                if (availableAccountsFilteredExternal != value)
                {
                    availableAccountsFilteredExternal = value;
                    OnPropertyChanged("AvailableAccountsFilteredExternal");
                }
            }
        }

        public bool Equals(BillPaymentOptions other)
        {
            // The static string.Equals treats two nulls as equal, so two instances whose ServiceId
            // and BillId are both null compare equal.
            if (other == null)
                return false;
            return string.Equals(ServiceId, other.ServiceId) && string.Equals(BillId, other.BillId);
        }

        /// <summary>
        /// The clone is built by merging into a fresh instance, so the three arrays are shared by
        /// reference rather than copied, and changing an element through the clone also changes the
        /// original. Merge's return value is ignored here.
        /// </summary>
        public BillPaymentOptions Clone()
        {
            var clone = new BillPaymentOptions();
            clone.Merge(this);
            return clone;
        }

        /// <summary>
        /// The options are replaced as a whole, since the service always sends the full set.
        /// </summary>
        public bool Merge(BillPaymentOptions update)
        {
            // The check runs before the tracker is opened, so a null update leaves every property
            // untouched.
            if (update == null)
                throw new ArgumentNullException("update");
            // The using block disposes the tracker even if a setter's change handler throws. The
            // result is true only when ChangeCount is above zero, so merging an identical update
            // returns false.
            using (var tracker = GetTracker())
            {
                ServiceId = update.ServiceId;
                BillId = update.BillId;
                PaymentOptions = update.PaymentOptions;
                AvailableAmounts = update.AvailableAmounts;
                AvailableDates = update.AvailableDates;
                HardMaximumPaymentAmount = update.HardMaximumPaymentAmount;
                HardMaximumPaymentDate = update.HardMaximumPaymentDate;
                AvailableAccountsFilteredExternal = update.AvailableAccountsFilteredExternal;
                return tracker.ChangeCount > 0;
            }
        }
    }
}

/*
 * Holds one biller's payment and paperless options as a change-notifying model. Each property
 * setter stores a new value and calls OnPropertyChanged with the property's own name only when the
 * value actually differs. Merge copies all twelve settings from another instance inside a scope
 * obtained from GetTracker and reports whether anything changed. Clone builds a blank instance and
 * merges this one into it, so both rely on one copy path. A new setting must also be assigned in
 * Merge, or Merge and Clone will both leave it at its default.
 */
using System;
using Dorladex.Models.Core;

namespace Dorladex.Models
{
    /// <summary>
    /// A new instance starts with every flag false, MinimumPaymentAmount at zero and
    /// PaymentDeadline at its type's default value; the empty constructor sets nothing else.
    /// </summary>
    public class BillerSettings : Model, IMergeable<BillerSettings>, ICloneable<BillerSettings>
    {
        #region Private Fields

        /// <summary>
        /// The backing fields are meant to be written through their properties; assigning a field
        /// directly stores the value without calling OnPropertyChanged.
        /// </summary>
        private bool paperlessEnabled;
        private bool paperlessRequired;
        private bool customPaymentAmountDisabled;
        private bool lessThanDuePaymentAmountDisabled;
        private bool moreThanDuePaymentAmountDisabled;
        private bool outOfBandPaymentsDisabled;
        private bool paymentHistoryDisabled;
        /// <summary>
        /// The setter uses decimal equality, which ignores scale, so 5.0m and 5.00m count as equal:
        /// assigning 5.00m over 5.0m raises nothing and keeps 5.0m stored.
        /// </summary>
        private decimal minimumPaymentAmount;
        private bool externalPaymentDisabled;
        private bool virtualCardPaymentAllowed;
        /// <summary>
        /// The setter compares with the != defined for PaymentDeadline, so whether a new but equal
        /// value raises a notification depends on that type.
        /// </summary>
        private PaymentDeadline paymentDeadline;
        private bool documentsSupported;

        #endregion

        #region Constructors

        public BillerSettings()
        {
        }
        #endregion

        #region Public Properties

        public bool PaperlessEnabled
        {
            get { return paperlessEnabled; }
            set
            {
                // The guard keeps repeated assignments silent: setting true twice in a row raises
                // one PaperlessEnabled notification, not two.
                if (this.paperlessEnabled != value)
                {
                    this.paperlessEnabled = value;
                    // The string passed must stay identical to the property name, so renaming the
                    // property means changing this literal too; the same holds for every setter in
                    // this class.
                    this.OnPropertyChanged("PaperlessEnabled");
                }
            }
        }

        public bool PaperlessRequired
        {
            get { return paperlessRequired; }
            set
            {
                if (this.paperlessRequired != value)
                {
                    this.paperlessRequired = value;
                    this.OnPropertyChanged("PaperlessRequired");
                }
            }
        }

        public bool CustomPaymentAmountDisabled
        {
            get { return customPaymentAmountDisabled; }
            set
            {
                if (this.customPaymentAmountDisabled != value)
                {
                    this.customPaymentAmountDisabled = value;
                    this.OnPropertyChanged("CustomPaymentAmountDisabled");
                }
            }
        }

        public bool LessThanDuePaymentAmountDisabled
        {
            get { return lessThanDuePaymentAmountDisabled; }
            set
            {
                if (this.lessThanDuePaymentAmountDisabled != value)
                {
                    this.lessThanDuePaymentAmountDisabled = value;
                    this.OnPropertyChanged("LessThanDuePaymentAmountDisabled");
                }
            }
        }

        public bool MoreThanDuePaymentAmountDisabled
        {
            get { return moreThanDuePaymentAmountDisabled; }
            set
            {
                if (this.moreThanDuePaymentAmountDisabled != value)
                {
                    this.moreThanDuePaymentAmountDisabled = value;
                    this.OnPropertyChanged("MoreThanDuePaymentAmountDisabled");
                }
            }
        }
        
        public bool OutOfBandPaymentsDisabled
        {
            get { return outOfBandPaymentsDisabled; }
            set
            {
                if (this.outOfBandPaymentsDisabled != value)
                {
                    this.outOfBandPaymentsDisabled = value;
                    this.OnPropertyChanged("OutOfBandPaymentsDisabled");
                }
            }
        }

        public bool PaymentHistoryDisabled
        {
            get { return paymentHistoryDisabled; }
            set
            {
                if (this.paymentHistoryDisabled != value)
                {
                    this.paymentHistoryDisabled = value;
                    this.OnPropertyChanged("PaymentHistoryDisabled");
                }
            }
        }

        public bool ExternalPaymentDisabled
        {
            get { return externalPaymentDisabled; }
            set
            {
                if (this.externalPaymentDisabled != value)
                {
                    this.externalPaymentDisabled = value;
                    this.OnPropertyChanged("ExternalPaymentDisabled");
                }
            }
        }

        /// <summary>
        /// Merge copies this value as is; nothing here rejects a negative or zero minimum.
        /// </summary>
        public decimal MinimumPaymentAmount
        {
            get { return minimumPaymentAmount; }
            set
            {
                if (this.minimumPaymentAmount != value)
                {
                    this.minimumPaymentAmount = value;
                    this.OnPropertyChanged("MinimumPaymentAmount");
                }
            }
        }

        public bool VirtualCardPaymentAllowed
        {
            get { return virtualCardPaymentAllowed; }
            set
            {
                if (this.virtualCardPaymentAllowed != value)
                {
                    this.virtualCardPaymentAllowed = value;
                    this.OnPropertyChanged("VirtualCardPaymentAllowed");
                }
            }
        }

        public PaymentDeadline PaymentDeadline
        {
            get { return paymentDeadline; }
            set
            {
                if (this.paymentDeadline != value)
                {
                    this.paymentDeadline = value;
                    this.OnPropertyChanged("PaymentDeadline");
                }
            }
        }

        public bool DocumentsSupported
        {
            get { return documentsSupported; }
            set
            {
                if (this.documentsSupported != value)
                {
                    this.documentsSupported = value;
                    this.OnPropertyChanged("DocumentsSupported");
                }
            }
        }

        #endregion
        #region ICloneable implementation

        /// <summary>
        /// Because the copy is made by merging into a blank instance, the clone gets exactly the
        /// fields Merge assigns. The Boolean that Merge returns is not used, since only the new
        /// instance matters.
        /// </summary>
        public BillerSettings Clone()
        {
            var newValue = new BillerSettings();
            newValue.Merge(this);
            return newValue;
        }

        #endregion
        #region IMergeable implementation

        /// <summary>
        /// Overwrites every setting with update's value, even when that value is false or zero, so
        /// merging a partly filled instance resets the rest. A null update throws
        /// ArgumentNullException before anything changes.
        /// </summary>
        public bool Merge(BillerSettings update)
        {
            if (update == null)
                throw new ArgumentNullException("update");

            // All assignments run inside the tracker's using block, and ChangeCount is read before
            // the tracker is disposed.
            using (var tracker = this.GetTracker())
            {
                this.PaperlessEnabled = update.PaperlessEnabled;
                this.PaperlessRequired = update.PaperlessRequired;
                this.CustomPaymentAmountDisabled = update.CustomPaymentAmountDisabled;
                this.LessThanDuePaymentAmountDisabled = update.LessThanDuePaymentAmountDisabled;
                this.MoreThanDuePaymentAmountDisabled = update.MoreThanDuePaymentAmountDisabled;
                this.OutOfBandPaymentsDisabled = update.OutOfBandPaymentsDisabled;
                this.PaymentHistoryDisabled = update.PaymentHistoryDisabled;
                this.MinimumPaymentAmount = update.MinimumPaymentAmount;
                this.ExternalPaymentDisabled = update.ExternalPaymentDisabled;
                this.VirtualCardPaymentAllowed = update.VirtualCardPaymentAllowed;
                this.PaymentDeadline = update.PaymentDeadline;
                this.DocumentsSupported = update.DocumentsSupported;

                // The result is true only when the tracker's ChangeCount is above zero after the
                // twelve assignments. Merging an identical copy leaves every field unchanged,
                // because each setter does nothing for an equal value.
                return tracker.ChangeCount > 0;
            }
        }

        #endregion
    }
}

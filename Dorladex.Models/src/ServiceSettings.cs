/*
 * Holds a service's payment and paperless switches plus a minimum payment amount as an observable
 * model. Each setter stores a new value and raises a change notification named after its property,
 * but does nothing when the value is unchanged. Merge copies every value from another instance
 * through those setters inside a tracker from GetTracker and reports whether anything changed.
 * Clone runs Merge on a fresh instance, so it carries exactly the properties Merge assigns.
 */
using System;
using Dorladex.Models.Core;

namespace Dorladex.Models
{
    public class ServiceSettings : Model, IMergeable<ServiceSettings>, ICloneable<ServiceSettings>
    {
        private bool paperlessEnabled;
        private bool paperlessRequired;
        private bool customPaymentAmountDisabled;
        private bool lessThanDuePaymentAmountDisabled;
        private bool paymentHistoryDisabled;
        private decimal minimumPaymentAmount;
        private bool externalPaymentDisabled;

        public ServiceSettings()
        {
        }

        public bool PaperlessEnabled
        {
            get { return this.paperlessEnabled; }
            set
            {
                // The equality guard means assigning the current value raises no notification; the
                // same guard repeats in every setter below.
                if (this.paperlessEnabled != value)
                {
                    this.paperlessEnabled = value;
                    base.OnPropertyChanged ("PaperlessEnabled");
                }
            }
        }

        public bool PaperlessRequired
        {
            get { return this.paperlessRequired; }
            set
            {
                if (this.paperlessRequired != value)
                {
                    this.paperlessRequired = value;
                    base.OnPropertyChanged ("PaperlessRequired");
                }
            }
        }

        public bool CustomPaymentAmountDisabled
        {
            get { return this.customPaymentAmountDisabled; }
            set
            {
                if (this.customPaymentAmountDisabled != value)
                {
                    this.customPaymentAmountDisabled = value;
                    base.OnPropertyChanged ("CustomPaymentAmountDisabled");
                }
            }
        }

        public bool LessThanDuePaymentAmountDisabled
        {
            get { return this.lessThanDuePaymentAmountDisabled; }
            set
            {
                if (this.lessThanDuePaymentAmountDisabled != value)
                {
                    this.lessThanDuePaymentAmountDisabled = value;
                    base.OnPropertyChanged ("LessThanDuePaymentAmountDisabled");
                }
            }
        }

        public bool PaymentHistoryDisabled
        {
            get { return this.paymentHistoryDisabled; }
            set
            {
                if (this.paymentHistoryDisabled != value)
                {
                    this.paymentHistoryDisabled = value;
                    base.OnPropertyChanged ("PaymentHistoryDisabled");
                }
            }
        }

        public bool ExternalPaymentDisabled
        {
            get { return this.externalPaymentDisabled; }
            set
            {
                if (this.externalPaymentDisabled != value)
                {
                    this.externalPaymentDisabled = value;
                    base.OnPropertyChanged ("ExternalPaymentDisabled");
                }
            }
        }

        public decimal MinimumPaymentAmount
        {
            get { return this.minimumPaymentAmount; }
            set
            {
                // Decimal equality ignores trailing zeros, so assigning 5.00 over a stored 5.0
                // counts as no change: the stored value keeps its 5.0 scale and nothing is raised.
                if (this.minimumPaymentAmount != value)
                {
                    this.minimumPaymentAmount = value;
                    base.OnPropertyChanged ("MinimumPaymentAmount");
                }
            }
        }

        public ServiceSettings Clone()
        {
            // The new instance starts with every flag false and a zero minimum, so Merge only
            // changes what differs from those defaults; its return value is not needed here and is
            // dropped.
            ServiceSettings clone = new ServiceSettings ();
            clone.Merge (this);
            return clone;
        }

        public bool Merge(ServiceSettings update)
        {
            // A null update throws before the tracker is opened, leaving this instance untouched.
            if (update == null)
            {
                throw new ArgumentNullException ("update");
            }

            // The tracker is disposed only after the return expression is evaluated, so
            // ChangeCount is read while all seven assignments are still inside the tracked block.
            using (var tracker = this.GetTracker ())
            {
                this.PaperlessEnabled = update.PaperlessEnabled;
                this.PaperlessRequired = update.PaperlessRequired;
                this.CustomPaymentAmountDisabled = update.CustomPaymentAmountDisabled;
                this.LessThanDuePaymentAmountDisabled = update.LessThanDuePaymentAmountDisabled;
                this.PaymentHistoryDisabled = update.PaymentHistoryDisabled;
                this.MinimumPaymentAmount = update.MinimumPaymentAmount;
                this.ExternalPaymentDisabled = update.ExternalPaymentDisabled;
                return tracker.ChangeCount > 0;
            }
        }
    }
}

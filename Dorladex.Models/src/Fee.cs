using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using TinyJson;
using Dorladex.Models.Resources;
using Dorladex.Models.Core;

namespace Dorladex.Models {
    /// <summary>
    /// Represents a service or convenience fee.
    /// </summary>
    public class Fee : Model, IEquatable<Fee> {
        private FeeType type;
        private string name;
        private decimal value;
        private decimal? percent;
        private int? delay;
        private ObservableCollection<RecordPaymentType> applicablePaymentTypes;
        private decimal? minimumApplicableAmount;
        private decimal? maximumApplicableAmount;
        private bool ceiling;

        /// <summary>
        /// Creates a new instance of a Fee.
        /// </summary>
        public Fee() {
        }

        /// <summary>
        /// The type of fee this is.
        /// </summary>
        public FeeType Type {
            get {
                return this.type;
            }
            set {
                if (this.type != value) {
                    this.type = value;
                    OnPropertyChanged("Type");
                }
            }
        }

        /// <summary>
        /// The name of the fee.
        /// </summary>
        public string Name {
            get {
                return this.name;
            }
            set {
                if (this.name != value) {
                    this.name = value;
                    OnPropertyChanged("Name");
                }
            }
        }

        /// <summary>
        /// The additional value to the existing flat rate for the fee,
        /// or zero if only the percentage charge is applicable.
        /// </summary>
        public decimal Value {
            get {
                return this.value;
            }
            set {
                if (this.value != value) {
                    this.value = value;
                    OnPropertyChanged("Value");
                }
            }
        }

        /// <summary>
        /// The additional percentage to the existing percentage rate for the fee,
        /// or zero if only the flat charge is applicable.
        /// </summary>
        public decimal? Percent {
            get {
                return this.percent;
            }
            set {
                if (this.percent != value) {
                    this.percent = value;
                    OnPropertyChanged("Percent");
                }
            }
        }

        public int? Delay {
            get {
                return this.delay;
            }
            set {
                if (this.delay != value) {
                    this.delay = value;
                    OnPropertyChanged("Delay");
                }
            }
        }

        /// <summary>
        /// Indicates whether to ceil (round up) the value of the fee.
        /// </summary>
        public bool Ceiling {
            get {
                return this.ceiling;
            }
            set {
                if (this.ceiling != value) {
                    this.ceiling = value;
                    OnPropertyChanged("Ceiling");
                }
            }
        }

        /// <summary>
        /// The minimum amount necessary to be charged this fee.
        /// </summary>
        public decimal? MinimumApplicableAmount {
            get {
                return this.minimumApplicableAmount;
            }
            set {
                if (this.minimumApplicableAmount != value) {
                    this.minimumApplicableAmount = value;
                    OnPropertyChanged("MinimumApplicableAmount");
                }
            }
        }

        /// <summary>
        /// The maximum amount that can be charged this fee.
        /// </summary>
        public decimal? MaximumApplicableAmount {
            get {
                return this.maximumApplicableAmount;
            }
            set {
                if (this.maximumApplicableAmount != value) {
                    this.maximumApplicableAmount = value;
                    OnPropertyChanged("MaximumApplicableAmount");
                }
            }
        }

        /// <summary>
        /// A collection of specific record payment types (i.e. debit card,
        /// credit cards, etc.) that this fee is specifically applicable to,
        /// or an empty collection if it is applicable to all record payment
        /// types.
        /// </summary>
        [JsonPropertyAttribute(PropertyName = "ApplicableAccounts")]
        public ObservableCollection<RecordPaymentType> ApplicablePaymentTypes {
            get {
                // Created lazily so callers never see null; the setter can still store null, and
                // the next get replaces it with an empty collection.
                if (this.applicablePaymentTypes == null)
                    this.applicablePaymentTypes = new ObservableCollection<RecordPaymentType>();
                return this.applicablePaymentTypes;
            }
            set {
                this.applicablePaymentTypes = value;
            }
        }

        /// <summary>
        /// Gets whether the fee is a percentage.
        /// </summary>
        /// <returns>True if the fee is a percentage; otherwise, false.</returns>
        public bool IsPercentage() {
            return (this.percent != null);
        }

        /// <summary>
        /// Determines whether a record payment type could be applicable for the fee.
        /// </summary>
        /// <param name="paymentType">The payment type to be tested.</param>
        /// <returns>True if the fee applies to all payment types or the payment type
        /// is within the list of applicable payment types; otherwise, false.</returns>
        public bool IsPotentiallyApplicable(RecordPaymentType paymentType) {
            // If ApplicablePaymentTypes is empty, then it is applicable to all payment types
            if (this.ApplicablePaymentTypes.Any()) {
                // An empty collection means every payment type qualifies, as the comment above
                // says.
                if (!this.ApplicablePaymentTypes.Contains(paymentType))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Determines whether the Fee is applicable for the given amount paid and the
        /// payment type used.
        /// </summary>
        /// <param name="amountPaid">The amount paid.</param>
        /// <param name="paymentType">The type of account used for payment.</param>
        /// <returns>True if the fee applies; false otherwise.</returns>
        public bool IsApplicable(decimal amountPaid, RecordPaymentType paymentType) {
            // If ApplicablePaymentTypes is empty, then it is applicable to all payment types
            if (this.ApplicablePaymentTypes.Any()) {
                if (!this.ApplicablePaymentTypes.Contains(paymentType))
                    return false;
            }

            // If the minimum applicable amount is set, then check that they paid enough
            if (this.MinimumApplicableAmount != null) {
                // Both bounds are inclusive: an amount equal to either limit still applies.
                if (this.MinimumApplicableAmount.Value > amountPaid)
                    return false;
            }

            // If the maximum applicable amount is set, then check the they paid less
            if (this.MaximumApplicableAmount != null) {
                if (this.MaximumApplicableAmount.Value < amountPaid)
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Gets the amount that is being paid in fees.
        /// </summary>
        /// <param name="amountPaid">The total amount paid, not including fees.</param>
        /// <returns>The amount of fees being paid.</returns>
        public decimal GetFeesPaid(decimal amountPaid) {
            // The fees paid is the flat value plus the total amount times the percentage
            decimal feesPaid = this.Value;
            // Percent is a fraction, not a whole percentage. Example: Value 1.00, Percent 0.025
            // and amount 100 give 3.50.
            if (this.Percent != null)
                feesPaid += amountPaid * this.Percent.Value;

            // Ceiling rounds up to a whole unit, so 3.01 gives 4; otherwise Math.Round uses
            // banker's rounding, so 2.345 gives 2.34.
            if (this.Ceiling)
                feesPaid = Math.Ceiling(feesPaid);
            else
                feesPaid = Math.Round(feesPaid, 2);

            // Return the total fees paid
            return feesPaid;
        }

        /// <summary>
        /// Gets the amount paid, not including fees, if you know the total amount paid
        /// and that it's within the bounds of the fee.
        /// </summary>
        /// <param name="totalPaid">The total amount paid.</param>
        /// <param name="feesPaid">The total amount paid as fees.</param>
        /// <returns>The amount paid, not including fees.</returns>
        public decimal GetAmountPaidFromTotalPaid(decimal totalPaid, out decimal feesPaid) {
            // This reverses total = amount + Value + amount × Percent. Example: total 103.50,
            // Value 1, Percent 0.025 give an amount of 100.
            decimal amountPaid = totalPaid - this.Value;
            if (this.Percent != null)
                amountPaid /= decimal.One + this.Percent.Value;

            // The fees paid is the total amount less the amount paid
            feesPaid = totalPaid - amountPaid;

            // Set to the minimum if it falls below it
            if (this.MinimumApplicableAmount != null)
                if (amountPaid < this.MinimumApplicableAmount && this.MinimumApplicableAmount.HasValue)
                    feesPaid = totalPaid - this.MinimumApplicableAmount.Value;
            
            // Set to the maximum if it exceeds it
            if (this.MaximumApplicableAmount != null)
                if (amountPaid > this.MaximumApplicableAmount && this.MaximumApplicableAmount.HasValue)
                    feesPaid = totalPaid - this.MaximumApplicableAmount.Value;

            // Rounding after the clamp can move the amount paid off the bound it was set to;
            // the amount paid is then derived from the rounded fee, so the two always add up to
            // totalPaid.
            if (this.Ceiling)
                feesPaid = Math.Ceiling(feesPaid);
            else
                feesPaid = Math.Round(feesPaid, 2);

            // Return the amount paid (without fees)
            amountPaid = totalPaid - feesPaid;
            return amountPaid;
        }

        /// <summary>
        /// Gets the description for this fee, given an amount paid.
        /// </summary>
        /// <param name="amountPaid">The amount paid, or null to omit information about ceiling fees.</param>
        /// <returns>A string representation of the fee.</returns>
        public string GetDescription(decimal? amountPaid) {
            StringBuilder sb = new StringBuilder();

            // If the fee is a ceiling fee and an amount paid is given, then
            // display the result of GetFeesPaid
            if ((this.Ceiling) && (amountPaid != null)) {
                decimal feesPaid = this.GetFeesPaid(amountPaid.Value);
                sb.Append(feesPaid.ToCurrencyUsdShort());
            }

            // Otherwise, use the flat/percent values to render the fees
            else {
                if (this.Percent != null) {
                    decimal fee = this.Percent.Value;
                    sb.Append(fee.ToPercentage());
                }

                // A negative or zero flat value is left out; if Percent is also null, the result
                // is an empty string.
                if (this.Value > 0) {
                    // Prepend the space for the value
                    if (this.Percent != null)
                        sb.Append(" + ");

                    // Append the number
                    sb.Append(this.Value.ToCurrencyUsdShort());
                }
            }

            return sb.ToString();
        }

        /// <summary>
        /// Creates a clone of the Fee.
        /// </summary>
        /// <returns>The clone.</returns>
        public Fee Clone() {
            return new Fee {
                ApplicablePaymentTypes = new ObservableCollection<RecordPaymentType>(this.ApplicablePaymentTypes),
                Ceiling = this.Ceiling,
                Delay = this.Delay,
                MaximumApplicableAmount = this.MaximumApplicableAmount,
                MinimumApplicableAmount = this.MinimumApplicableAmount,
                Name = this.Name,
                Percent = this.Percent,
                Type = this.Type,
                Value = this.Value
            };
        }

        /// <summary>
        /// Determines whether two specified Fee objects have the same value.
        /// </summary>
        /// <param name="other">The other Fee object.</param>
        /// <returns>True if they both are equal.</returns>
        public bool Equals(Fee other) {
            if (other == null)
                return false;

            // Check each property
            if (this.Type != other.Type)
                return false;

            // The fields checked here must match the properties copied in Clone, so a clone always
            // compares equal.
            if (this.Name != other.Name)
                return false;

            if (this.Value != other.Value)
                return false;

            if (this.Delay != other.Delay)
                return false;

            if (this.Percent != other.Percent)
                return false;

            if (this.Ceiling != other.Ceiling)
                return false;

            if (this.MinimumApplicableAmount != other.MinimumApplicableAmount)
                return false;

            if (this.MaximumApplicableAmount != other.MaximumApplicableAmount)
                return false;

            var p = this.ApplicablePaymentTypes;
            var o = other.ApplicablePaymentTypes;
            // The payment-type lists are compared in order, so the same types in a different order
            // count as unequal.
            if (p.Count != o.Count)
                return false;
            for (int i = 0; i < p.Count; i++) {
                // Equals does not override object.Equals or GetHashCode, so hashing collections
                // will not use it.
                if (p[i] != o[i])
                    return false;
            }

            return true;
        }
    }
}

/*
 * Holds the ids and display names of one bill that a coupon can pay, as bindable properties. Each
 * setter stores the new value and raises OnPropertyChanged with its own property name only when
 * the value differs from the stored one, so assigning the same value again sends no notification.
 */
using System;
using Dorladex.Models.Core;

namespace Dorladex.Models
{
    /// <summary>
    /// A bill that a coupon can pay, with the names to show for it.
    /// </summary>
    public class CouponEligibleBill : Model
    {
        /// <summary>
        /// All five fields start null until set, and the setters accept null like any other value.
        /// </summary>
        private string serviceId;
        private string billId;
        private string logoId;
        private string billerDisplayName;
        private string billDisplayName;

        public CouponEligibleBill()
        {
        }

        public string ServiceId
        {
            get { return serviceId; }
            set
            {
                // String != compares contents, not references, so an equal string built elsewhere
                // counts as no change, while null and the empty string are different values and do
                // notify.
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

        public string LogoId
        {
            get { return logoId; }
            set
            {
                if (logoId != value)
                {
                    logoId = value;
                    OnPropertyChanged("LogoId");
                }
            }
        }

        public string BillerDisplayName
        {
            get { return billerDisplayName; }
            set
            {
                if (billerDisplayName != value)
                {
                    billerDisplayName = value;
                    OnPropertyChanged("BillerDisplayName");
                }
            }
        }

        public string BillDisplayName
        {
            get { return billDisplayName; }
            set
            {
                if (billDisplayName != value)
                {
                    billDisplayName = value;
                    OnPropertyChanged("BillDisplayName");
                }
            }
        }
    }
}

/*
 * Wraps one coupon-eligible bill for display, passing its names and ids straight through and
 * loading its logo lazily. The first read of Logo starts one asynchronous Client.LoadLogo call,
 * and its callback stores the result through the private setter. The setter moves the
 * PropertyChanged subscription from the old logo to the new one and raises "Logo". Later "Data"
 * changes on the logo raise "Logo" again, so bindings refresh when the image content arrives.
 */
using System.ComponentModel;
using Dorladex.Models;

namespace Dorladex.ViewModels.Main
{
    public class CouponBillViewModel : ViewModel
    {
        CouponEligibleBill bill;
        Logo logo;
        bool logoLoading;
        
        public CouponBillViewModel(CouponEligibleBill bill)
        {
            this.bill = bill;
        }
        
        public string BillDisplayName
        {
            get { return bill.BillDisplayName; }
        }

        public string BillerDisplayName
        {
            get { return bill.BillerDisplayName; }
        }

        public string BillId
        {
            get { return bill.BillId; }
        }

        public string ServiceId
        {
            get { return bill.ServiceId; }
        }

        public Logo Logo
        {
            get
            {
                // No load starts while one is pending, after disposal, or when the bill has no
                // LogoId, and in those cases the getter returns the current field.
                if (logo == null && !logoLoading && !IsDisposed && !string.IsNullOrEmpty(bill.LogoId))
                {
                    logoLoading = true;
        
                    Client.LoadLogo(bill.LogoId, logo =>
                    {
                        logoLoading = false;
                        Logo = logo;
                    });
                }
        
                return logo;
            }
            private set
            {
                if (logo != value)
                {
                    if (logo != null)
                    {
                        logo.PropertyChanged -= OnLogoPropertyChanged;
                    }
        
                    logo = value;
        
                    if (logo != null)
                    {
                        logo.PropertyChanged += OnLogoPropertyChanged;
                    }
        
                    OnPropertyChanged("Logo");
                }
            }
        }

        protected override void OnDisposed()
        {
            // Clearing through the setter detaches OnLogoPropertyChanged from the logo before the
            // base disposal runs.
            Logo = null;
            base.OnDisposed();
        }

        void OnLogoPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            string n = e.PropertyName;

            if (n == "Data")
            {
                OnPropertyChanged("Logo");
            }
        }
    }
}

/*
 * Wraps one biller for the first-run configuration screen. It exposes the biller's id, a day the
 * user can change, and a logo fetched lazily through Client.LoadLogo on first read. Changes to the
 * loaded logo are forwarded as a Logo property change until disposal detaches it.
 */
namespace Dorladex.ViewModels.StartNew
{
    using System;
    using System.ComponentModel;
    using Dorladex.Models;

    public class FirstRunConfigureBillerViewModel : ViewModel
    {
        private readonly Biller biller;
        private Logo logo;
        private bool logoLoading;
        private int day;

        public FirstRunConfigureBillerViewModel(Biller biller)
        {
            this.biller = biller;
            // The day defaults to today's day of the month until the user changes it.
            this.day = DateTime.Today.Day;
        }

        internal Biller Biller
        {
            get
            {
                return this.biller;
            }
        }

        public int Day
        {
            get
            {
                return this.day;
            }

            set
            {
                if (this.day != value)
                {
                    this.day = value;
                    this.OnPropertyChanged("Day");
                }
            }
        }

        public string Id
        {
            get
            {
                return this.biller.Id;
            }
        }

        public Logo Logo
        {
            get
            {
                // The first read starts a single load; the loading flag blocks repeat requests
                // while it is pending, and a disposed instance starts none. Until the callback
                // assigns the result through the private setter, reads return null.
                if (this.logo == null && !this.logoLoading && !this.IsDisposed)
                {
                    this.logoLoading = true;
                    this.Client.LoadLogo(this.biller.LogoId, (logo) =>
                    {
                        this.logoLoading = false;
                        this.Logo = logo;
                    });
                }

                return this.logo;
            }

            // Moves the PropertyChanged subscription from the old logo to the new one. This keeps
            // the handler from staying attached to a replaced logo, and any change inside the logo
            // reaches bindings as a Logo change.
            private set
            {
                if (this.logo != value)
                {
                    if (this.logo != null)
                    {
                        this.logo.PropertyChanged -= this.OnLogoPropertyChanged;
                    }

                    this.logo = value;
                    if (this.logo != null)
                    {
                        this.logo.PropertyChanged += this.OnLogoPropertyChanged;
                    }

                    this.OnPropertyChanged("Logo");
                }
            }
        }

        protected override void OnDisposed()
        {
            // Assigning null through the setter unsubscribes from the current logo before the base
            // class finishes disposal.
            this.Logo = null;

            base.OnDisposed();
        }

        private void OnLogoPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            this.OnPropertyChanged("Logo");
        }
    }
}

/*
 * Wraps an Account for display in bill subscription lists, exposing its name, number details and
 * balance, and loads its logo on first request. The constructor subscribes to the account's change
 * events and re-raises each one as a change of every property. OnDisposed removes that
 * subscription and releases the logo subscription, so the view model detaches from the account
 * only through disposal.
 */
using System;
using Dorladex.Models;
using Logo = Dorladex.Models.Logo;

namespace Dorladex.ViewModels.Services.Bills
{
    public class SubscriptionAccountViewModel :
        ViewModel
    {
        readonly Account account;
        Logo logo;
        bool logoLoading;


        public SubscriptionAccountViewModel(Account account)
        {
            this.account = account;
            // A null account throws here when the handler is attached.
            this.account.PropertyChanged += OnAccountPropertyChanged;
        }


        public Account Account
        {
            get { return account; }
        }

        public string AccountId
        {
            get { return account?.Id; }
        }

        public Logo Logo
        {
            get
            {
                // Only a read with no logo held starts a load. logoLoading blocks repeat requests
                // until the callback stores the result through the setter, which raises a Logo
                // change so that bindings read again.
                if (logo == null && !logoLoading && !IsDisposed)
                {
                    logoLoading = true;
                    Client.LoadLogo(account.LogoId, logo =>
                    {
                        logoLoading = false;
                        Logo = logo;
                    });
                }

                return logo;
            }
            private set
            {
                // Swapping logos moves the change subscription from the old logo to the new one,
                // so only the current logo can raise Logo changes.
                if (logo != value)
                {
                    var oldLogo = logo;
                    if (oldLogo != null)
                        oldLogo.PropertyChanged -= OnLogoPropertyChanged;

                    logo = value;

                    var newLogo = logo;
                    if (newLogo != null)
                        newLogo.PropertyChanged += OnLogoPropertyChanged;

                    OnPropertyChanged("Logo");
                }
            }
        }

        public AccountSubtype Subtype
        {
            get { return account.Subtype; }
        }

        public string Title
        {
            get { return account.DisplayName; }
        }

        public string Details
        {
            get
            {
                // With a nickname, the details run over two lines: the nickname, CR LF, then the
                // number; without one, they are just the number.
                var details = string.Empty;
                if(!string.IsNullOrEmpty(account.BalanceNickname))
                {
                    details += account.BalanceNickname;
                    details += "\r\n";
                    details += account.Number;
                }
                else
                {
                    details += account.Number;
                }
                return details;
            }
        }

        public string Balance
        {
            get
            {
                // The available balance is preferred, and Credit is used only when Available is
                // null; with neither value the text is null.
                var balance = account?.Available ?? account?.Credit;
                return balance?.ToCurrencyUsdDollars();
            }
        }

        public DateTime? BalanceSynced
        {
            get { return account?.BalanceSynced; }
        }

        public SyncStatusCode BalanceSyncStatusCode
        {
            get { return account?.BalanceSyncStatusCode ?? SyncStatusCode.None; }
        }

        public BalanceAge BalanceAge
        {
            get { return account?.GetBalanceAge() ?? BalanceAge.None; }
        }


        protected override void OnDisposed()
        {
            if (account != null)
                account.PropertyChanged -= OnAccountPropertyChanged;

            // Setting Logo to null detaches from the current logo and raises a final Logo change.
            Logo = null;
            base.OnDisposed();
        }


        void OnAccountPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            OnPropertyChanged("");
        }

        void OnBillerPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            OnPropertyChanged("");
        }
        
        void OnLogoPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            var propertyName = e.PropertyName;
            // Only a change to the logo's Data is forwarded, as a Logo change.
            if (propertyName == "Data")
            {
                OnPropertyChanged("Logo");
            }
        }
    }
}

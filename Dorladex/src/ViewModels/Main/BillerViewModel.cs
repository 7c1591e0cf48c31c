/*
 * Wraps one Biller for display, exposing its title, category, state flags and a status line chosen
 * by biller type and sync status. The constructor subscribes to the biller's PropertyChanged, and
 * every change there is re-raised as a change of all properties, so bound views re-read
 * everything; OnDisposed removes that subscription. The logo is fetched lazily on the first read
 * of Logo, and the loaded logo's own Data changes are forwarded as a Logo change. Details
 * dispatches to GetReminderStatus, GetServiceStatus or GetSuggestionStatus. GetServiceStatus falls
 * back to GetServiceLastPaidStatus, which adds any fees to the paid amount.
 */
using System;
using System.ComponentModel;
using Dorladex.Models;

namespace Dorladex.ViewModels.Main
{
    public class BillerViewModel : ViewModel
    {
        /// <summary>
        /// Held for the view model's whole lifetime; its handler is attached in the constructor and
        /// detached in OnDisposed, so a disposed instance no longer reacts to biller changes.
        /// </summary>
        private readonly Biller biller;
        /// <summary>
        /// Null until the client's load callback assigns it. Assignment goes through the private
        /// setter so that the Data handler moves to the new instance.
        /// </summary>
        private Logo logo;
        /// <summary>
        /// Stops a second load from starting while one is pending; it is set before the load call
        /// and cleared in the callback.
        /// </summary>
        private bool logoLoading;

        /// <summary>
        /// The biller must not be null, because it is dereferenced here to subscribe.
        /// </summary>
        public BillerViewModel(Biller biller)
        {
            this.biller = biller;
            this.biller.PropertyChanged += OnBillerPropertyChanged;
        }

        //--------------------------------------------------------------------------------
        // Properties
        //--------------------------------------------------------------------------------

        public Biller Biller
        {
            get { return biller; }
        }

        public BillerCategory BillerCategory
        {
            get { return biller.Category; }
        }

        public string Title
        {
            get { return biller.DisplayName; }
        }

        public string Details
        {
            get
            {
                // Reminder, service and the four suggestion types each get their own status text;
                // any other type yields null.
                switch (biller.Type)
                {
                    case BillerType.Reminder:
                        return GetReminderStatus();

                    case BillerType.Service:
                        return GetServiceStatus();

                    case BillerType.ServiceSuggestionCategory:
                    case BillerType.ServiceSuggestionCorporate:
                    case BillerType.ServiceSuggestionLocal:
                    case BillerType.ServiceSuggestionUser:
                        return GetSuggestionStatus();

                    default:
                        return null;
                }
            }
        }

        public bool IsArchived
        {
            get { return biller.Archived; }
        }

        public bool IsProofsValid
        {
            // True only for ServiceProofsValid and, unlike IsError and IsWarning, not suppressed
            // for archived billers.
            get { return (biller.SyncStatus == SyncStatus.ServiceProofsValid); }
        }

        public bool IsSuggestion
        {
            get { return biller.Type.IsSuggestion(); }
        }
        
        public bool IsError
        {
            get
            {
                // An archived biller never shows an error, whatever its sync status.
                if (biller.Archived)
                {
                    return false;
                }

                // These four statuses are the error states; GetServiceStatus maps the same four to
                // their own messages, with the last two sharing one text.
                switch (biller.SyncStatus)
                {
                    case SyncStatus.ServiceLocked:
                    case SyncStatus.ServiceProofsNeeded:
                    case SyncStatus.ServiceSuggestionConfirmedFailed:
                    case SyncStatus.ServiceOutage:
                        return true;

                    default:
                        return false;
                }
            }
        }

        public bool IsWarning
        {
            get
            {
                // Archived billers never show a warning either.
                if (biller.Archived)
                {
                    return false;
                }

                return (biller.SyncStatus == SyncStatus.ServiceDeprecated);
            }
        }

        public bool IsSyncing
        {
            get { return biller.GetIsSyncInProgress(); }
        }

        public Logo Logo
        {
            get
            {
                // The load starts at most once while a request is pending, and never after
                // disposal. The first read returns null, and the loaded logo arrives later through
                // the setter's Logo change notification.
                if ((logo == null) && (logoLoading == false) && !IsDisposed)
                {
                    logoLoading = true;
                    // The lambda parameter shadows the field, so the callback's assignment goes
                    // through the private setter, which re-subscribes and raises Logo.
                    Client.LoadLogo(biller, logo =>
                    {
                        // Cleared before the assignment so that, if the load yields null, a later
                        // read of Logo starts a new load.
                        logoLoading = false;
                        Logo = logo;
                    });
                }

                return this.logo;
            }

            private set
            {
                // Only a real change swaps subscriptions, so assigning the same instance neither
                // subscribes twice nor raises an event.
                if (logo != value)
                {
                    if (logo != null)
                    {
                        // Unhooking the old logo stops it from forwarding Data changes after it
                        // has been replaced.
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

        //--------------------------------------------------------------------------------
        // Overrides
        //--------------------------------------------------------------------------------

        protected override void OnDisposed()
        {
            biller.PropertyChanged -= OnBillerPropertyChanged;
            // Assigning null through the setter also unhooks the current logo's Data handler.
            Logo = null;
            base.OnDisposed();
        }

        //--------------------------------------------------------------------------------
        // Private Methods
        //--------------------------------------------------------------------------------

        private string GetReminderStatus()
        {
            // With both a paid date and an amount, the text shows the amount (without fees) and
            // the date. A date alone gives the no-amount text, and no date gives NotPaid even when
            // an amount is stored.
            if (biller.LastPaidDate.HasValue)
            {
                if (biller.LastPaidAmount.HasValue)
                {
                    return string.Format(Resources.Strings.LastPaid, biller.LastPaidAmount.Value.ToCurrencyUsdShort(), biller.LastPaidDate.Value.ToDateString());
                }
            }
            
            if (biller.LastPaidDate.HasValue)
            {
                return string.Format(Resources.Strings.LastPaidNoAmount, biller.LastPaidDate.Value.ToDateString());
            }

            return Resources.Strings.NotPaid;
        }

        private string GetSuggestionStatus()
        {
            // Only a ConfirmedSetup status has text. User suggestions and corporate or local
            // suggestions get fixed strings. Since Details sends only the four suggestion types
            // here, the last line is reached by category suggestions, which name the category, in
            // a shorter form on narrow devices.
            if (biller.SyncStatus == SyncStatus.ServiceSuggestionConfirmedSetup)
            {
                if (biller.Type == BillerType.ServiceSuggestionUser)
                {
                    return Resources.Strings.ServiceStatusConfirmedUserSuggestion;
                }

                if ((biller.Type == BillerType.ServiceSuggestionCorporate) || (biller.Type == BillerType.ServiceSuggestionLocal))
                {
                    return Resources.Strings.ServiceStatusConfirmedCategorySuggestion;
                }

                return DeviceInfo.IsNarrow ? string.Format(Resources.Strings.ServiceStatusConfirmedSetupShort, biller.Category.ToName()) : string.Format(Resources.Strings.ServiceStatusConfirmedSetup, biller.Category.ToName());
            }

            // Any other suggestion status yields null.
            return null;
        }

        private string GetServiceStatus()
        {
            // Archived services skip the sync status: they show the last payment when one is
            // dated, and the archived text otherwise.
            if (biller.Archived)
            {
                return biller.LastPaidDate.HasValue ? GetServiceLastPaidStatus() : Resources.Strings.ServiceStatusArchived;
            }

            switch (biller.SyncStatus)
            {
                // These five healthy statuses share the payment-based text built below.
                case SyncStatus.ServiceIdle:
                case SyncStatus.ServiceRefreshed:
                case SyncStatus.ServicePaymentSucceeded:
                case SyncStatus.ServiceUpdated:
                case SyncStatus.ServiceSetupCompleted:
                    
                    // A service that has never synced reads as pending, even in a healthy status.
                    if (biller.LastSynced.IsEmpty())
                    {
                        return Resources.Strings.ServiceStatusPending;
                    }

                    // A scheduled payment is shown only when it falls today or later and differs
                    // from the last paid date. Example: today the 10th, scheduled the 12th, last
                    // paid the 1st shows the scheduled text. The paid date is compared as stored,
                    // without stripping the time, and a missing paid date becomes
                    // DateTime.MinValue, which never matches.
                    if (biller.LastScheduledDate.HasValue)
                    {
                        DateTime today = DateTime.Now.GetDateOf();
                        DateTime scheduledDate = biller.LastScheduledDate.Value.Date;
                        DateTime paidDate = biller.LastPaidDate.GetValueOrDefault();
                        if ((scheduledDate >= today) && (scheduledDate != paidDate))
                        {
                            if (biller.LastScheduledAmount.HasValue)
                            {
                                return string.Format(Resources.Strings.LastScheduled, biller.LastScheduledAmount.Value.ToCurrencyUsdShort(), biller.LastScheduledDate.Value.ToDateString());
                            }

                            return string.Format(Resources.Strings.LastScheduledNoAmount, biller.LastScheduledDate.Value.ToDateString());
                        }
                    }

                    // If no upcoming scheduled payment qualified, the last payment is shown, and
                    // NotPaid when there is none.
                    if (biller.LastPaidDate.HasValue)
                    {
                        return GetServiceLastPaidStatus();
                    }

                    return Resources.Strings.NotPaid;

                // A refresh in progress from idle also reads as pending.
                case SyncStatus.ServiceIdleRefreshing:
                    return Resources.Strings.ServiceStatusPending;
                
                case SyncStatus.ServiceProofsValid:
                    return Resources.Strings.ServiceStatusProofsValid;

                case SyncStatus.ServiceLocked:
                    return Resources.Strings.ServiceStatusLocked;

                case SyncStatus.ServiceOutage:
                    return Resources.Strings.ServiceStatusOutage;

                case SyncStatus.ServiceProofsNeeded:
                // A failed confirmed suggestion shares the proofs-needed message, just as IsError
                // counts both as errors.
                case SyncStatus.ServiceSuggestionConfirmedFailed:
                    return Resources.Strings.ServiceStatusProofsNeeded;

                case SyncStatus.ServiceDeprecated:
                    return Resources.Strings.ServiceStatusDeprecated;

                default:
                    return null;
            }
        }

        /// <summary>
        /// Both callers check LastPaidDate.HasValue first, so the Value reads below have a date.
        /// </summary>
        private string GetServiceLastPaidStatus()
        {
            if (biller.LastPaidAmount.HasValue)
            {
                decimal amount = biller.LastPaidAmount.Value;

                // Fees are added to the shown amount: 50.00 paid with 1.50 in fees displays 51.50,
                // and a null fee adds nothing.
                decimal? feeAmount = biller.LastPaidFees;
                if (feeAmount != null)
                {
                    amount += feeAmount.Value;
                }

                return string.Format(Resources.Strings.LastPaid, amount.ToCurrencyUsdShort(), biller.LastPaidDate.Value.ToDateString());
            }

            return string.Format(Resources.Strings.LastPaidNoAmount, biller.LastPaidDate.Value.ToDateString());
        }

        //--------------------------------------------------------------------------------
        // Event Handlers
        //--------------------------------------------------------------------------------

        private void OnBillerPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // An empty property name signals that all properties changed; one biller field can
            // feed several derived values here, such as Details, IsError and IsWarning.
            OnPropertyChanged("");
        }

        private void OnLogoPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only a change to the logo's Data is forwarded, as a Logo change so that bindings
            // re-read the image; other logo properties are ignored.
            switch (e.PropertyName)
            {
                case "Data":
                    OnPropertyChanged("Logo");
                    break;
            }
        }
    }
}

/*
 * Drives the paydays list and, through PaydayViewModel, each row in it. On initialization it loads
 * paydays through the client, then builds a filtered projection of Client.Paydays that wraps each
 * payday in a PaydayViewModel and hides archived ones unless the toggle is on, and then starts a
 * refresh. Refresh outcomes set refreshErrored and refreshCompleted, which, together with isReady
 * and the local PaydaysLastRefreshed setting, drive IsReady, IsEmpty, IsError and Description.
 * Most state changes raise a change of all properties. OnDisposed disposes the projection and
 * resets the flags.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using Dorladex.Collections;
using Dorladex.Models;

namespace Dorladex.ViewModels.Main
{
    public class PaydaysViewModel : ViewModel
    {
        private readonly ICommand refreshCommand;
        private readonly ICommand selectCommand;
        private readonly ICommand addCommand;
        private readonly ICommand togglePaydaysHiddenCommand;
        /// <summary>
        /// Null until the load callback runs and again after disposal; Items exposes it directly,
        /// so bindings see null before loading finishes.
        /// </summary>
        private FilteredProjectedObservableCollection<Payday, PaydayViewModel> paydays;
        /// <summary>
        /// Set by each refresh callback, always the opposite of refreshCompleted after one
        /// finishes; both are false before any refresh finishes and after disposal.
        /// </summary>
        private bool refreshErrored;
        private bool refreshCompleted;
        /// <summary>
        /// Set once the load callback has built the list; IsReady also needs a recorded
        /// last-refresh time.
        /// </summary>
        private bool isReady;
        /// <summary>
        /// Read by the projection's filter lambda, so TogglePaydaysHidden repopulates the
        /// collection after flipping it.
        /// </summary>
        private bool areHiddenPaydaysVisible;

        public PaydaysViewModel()
        {
            addCommand = new Command(AddPayday);
            refreshCommand = new Command(RefreshPaydays);
            selectCommand = new Command<PaydayViewModel>(SelectPayday);
            togglePaydaysHiddenCommand = new Command(TogglePaydaysHidden);
        }

        //--------------------------------------------------------------------------------
        // Properties
        //--------------------------------------------------------------------------------

        public ICommand TogglePaydaysHiddenCommand
        {
            get { return togglePaydaysHiddenCommand; }
        }

        public string TogglePaydaysHiddenText
        {
            get { return areHiddenPaydaysVisible ? Resources.Strings.CommandHideHiddenPaydays : Resources.Strings.CommandShowHiddenPaydays; }
        }

        public bool IsTogglePaydaysHiddenCommandVisible
        {
            // Checks the client's full list rather than the filtered items, so the toggle stays
            // visible while archived paydays are hidden.
            get { return Client.Paydays.Any(p => p.Archived); }
        }

        public ICommand SelectCommand
        {
            get { return selectCommand; }
        }

        public ICommand RefreshCommand
        {
            get { return refreshCommand; }
        }

        public ICommand AddCommand
        {
            get { return addCommand; }
        }

        public string Description
        {
            get
            {
                // Text appears only for a built, empty list: the error text after a failed
                // refresh, and the none text after a successful one. It is null while no refresh
                // has finished, and null whenever items exist.
                if ((paydays != null) && paydays.Count == 0)
                {
                    if (refreshErrored)
                    {
                        return Resources.Strings.PaydaysError;
                    }
                    else if (refreshCompleted)
                    {
                        return Resources.Strings.PaydaysNone;
                    }
                }

                return null;
            }
        }

        public bool IsReady
        {
            get
            {
                // A failed refresh counts as ready, so the error state can show even if no refresh
                // time was ever recorded.
                if (refreshErrored)
                {
                    return true;
                }

                return isReady && !Client.LocalSettings.PaydaysLastRefreshed.IsEmpty();
            }
        }

        public bool IsEmpty
        {
            // A null collection counts as empty, but only once ready.
            get { return IsReady && ((paydays == null) || (paydays.Count == 0)); }
        }

        public bool IsError
        {
            // A failed refresh while paydays are still listed does not count as an error here.
            get { return IsEmpty && refreshErrored; }
        }

        public ObservableCollection<PaydayViewModel> Items
        {
            get { return paydays; }
        }

        //--------------------------------------------------------------------------------
        // Overrides
        //--------------------------------------------------------------------------------

        protected override void OnInitialized()
        {
            Analytics.OnPaydaysViewed();

            // Subscribed so that a new last-refresh time re-evaluates IsReady; it is removed in
            // OnDisposed.
            Client.LocalSettings.PropertyChanged += OnLocalSettingsPropertyChanged;

            IsBusy = true;
            Client.LoadPaydays(error =>
            {
                IsBusy = false;

                // If disposal happened while loading, OnDisposed has already run, so returning
                // here avoids building a collection that would never be disposed.
                if (IsDisposed)
                {
                    return;
                }
                
                // A payday passes the filter when hidden ones are shown or it is not archived;
                // each payday that passes is wrapped in a new PaydayViewModel.
                paydays = new FilteredProjectedObservableCollection<Payday, PaydayViewModel>(Client.Paydays, p => areHiddenPaydaysVisible || !p.Archived, p => new PaydayViewModel(p), null);

                // A failed load makes the refresh forced, so any refresh error is then shown in a
                // message box.
                Refresh(error != null);

                // Set right after the refresh starts rather than when it ends, so IsReady can
                // already be true if an earlier refresh time is stored.
                isReady = true;
                OnPropertyChanged("");
            });
        }

        protected override void OnDisposed()
        {
            Client.LocalSettings.PropertyChanged -= OnLocalSettingsPropertyChanged;

            if (paydays != null)
            {
                // This view model created the projection, so it disposes it here.
                paydays.Dispose();
                paydays = null;
            }

            // Reset so that nothing reads as ready, completed or errored after disposal.
            isReady = false;
            refreshCompleted = false;
            refreshErrored = false;
            
            base.OnDisposed();
        }

        //--------------------------------------------------------------------------------
        // Private Methods
        //--------------------------------------------------------------------------------

        private void RefreshPaydays()
        {
            // The refresh command always forces, so user-started refreshes report errors in a
            // message box.
            Refresh(true);
        }

        private void Refresh(bool force)
        {
            IsBusy = true;
            Client.RefreshPaydays(force, error =>
            {
                IsBusy = false;
                if (IsDisposed)
                {
                    return;
                }

                if (error != null)
                {
                    // Only forced refreshes show the error; an unforced refresh just records it
                    // for Description and IsError.
                    if (force)
                    {
                        MessageBox.ShowError(error, null);
                    }
                    
                    // Kept mutually exclusive so Description picks exactly one of its two texts.
                    refreshErrored = true;
                    refreshCompleted = false;
                }
                else
                {
                    refreshErrored = false;
                    refreshCompleted = true;
                }

                // Busy and result flags feed several properties, so all are re-raised.
                OnPropertyChanged("");
            });
        }
        
        private void SelectPayday(PaydayViewModel model)
        {
            Payday payday = model.Payday;
            
            Analytics.OnPaydaysViewPayday(payday);
            
            Navigator.ViewPayday(payday);
        }

        private void AddPayday()
        {
            Analytics.OnPaydaysAddPayday();
            Navigator.AddPayday();
        }

        private void TogglePaydaysHidden()
        {
            // Flipping the flag alone leaves the current items unchanged until the collection is
            // repopulated; the change of all properties also updates TogglePaydaysHiddenText.
            areHiddenPaydaysVisible = !areHiddenPaydaysVisible;
            if (paydays != null)
            {
                paydays.Repopulate();
            }

            OnPropertyChanged("");
        }

        //--------------------------------------------------------------------------------
        // Event Handlers
        //--------------------------------------------------------------------------------

        private void OnLocalSettingsPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                // Only the last-refresh time matters here, because it feeds IsReady and, through
                // it, IsEmpty and IsError.
                case "PaydaysLastRefreshed":
                    OnPropertyChanged("");
                    break;
            }
        }
    }
    
    /// <summary>
    /// Row view model for one payday. It subscribes in the constructor, re-raises every payday
    /// change as a change of all properties, and unsubscribes in OnDisposed.
    /// </summary>
    public class PaydayViewModel : ViewModel
    {
        private readonly Payday payday;

        public PaydayViewModel(Payday payday)
        {
            this.payday = payday;
            this.payday.PropertyChanged += OnPaydayPropertyChanged;
        }

        //--------------------------------------------------------------------------------
        // Properties
        //--------------------------------------------------------------------------------

        public Payday Payday
        {
            get { return payday; }
        }

        public string Title
        {
            get { return payday.DisplayName; }
        }

        public string Details
        {
            get
            {
                // Archived paydays show only the archived text, whatever their frequency.
                if (payday.Archived)
                {
                    return Resources.Strings.PaydayArchived;
                }

                switch (payday.Frequency)
                {
                    case PaydayFrequency.Biweekly:
                        return string.Format(Resources.Strings.PaydayDetailsBiweekly, payday.DayOfWeek.ToDayOfWeek());
                    
                    case PaydayFrequency.Monthly:
                        // When DayOfMonth holds the invalid marker, the first numeric day is shown
                        // as an ordinal, and DayOfMonth1 must then have a value because .Value is
                        // read. Otherwise the description of the DayOfMonth value is used.
                        if (payday.DayOfMonth == PaydayDayOfMonth.InvalidValue)
                        {
                            return string.Format(Resources.Strings.PaydayDetailsMonthly, (payday.DayOfMonth1.Value.ToOrdinal()));
                        }

                        return string.Format(Resources.Strings.PaydayDetailsMonthly, (payday.DayOfMonth.GetDescription()));

                    case PaydayFrequency.Semimonthly:
                        // Semimonthly reads both numeric days through .Value, so both must be set.
                        return string.Format(Resources.Strings.PaydayDetailsSemimonthly, payday.DayOfMonth1.Value.ToOrdinal(), payday.DayOfMonth2.Value.ToOrdinal());

                    case PaydayFrequency.Weekly:
                        return string.Format(Resources.Strings.PaydayDetailsWeekly, payday.DayOfWeek.ToDayOfWeek());
                    
                    case PaydayFrequency.OneTime:
                        return Resources.Strings.PaydayDetailsOneTime;

                    default:
                        return null;
                }
            }
        }
        
        public string Amount
        {
            // Null when no amount is set.
            get { return payday.Amount.HasValue ? (payday.Amount.Value.ToCurrencyUsd()) : null; }
        }

        public bool IsArchived
        {
            get { return payday.Archived; }
        }

        //--------------------------------------------------------------------------------
        // Overrides
        //--------------------------------------------------------------------------------

        protected override void OnDisposed()
        {
            payday.PropertyChanged -= OnPaydayPropertyChanged;
            base.OnDisposed();
        }

        //--------------------------------------------------------------------------------
        // Event Handlers
        //--------------------------------------------------------------------------------

        private void OnPaydayPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            OnPropertyChanged("");
        }
    }
}

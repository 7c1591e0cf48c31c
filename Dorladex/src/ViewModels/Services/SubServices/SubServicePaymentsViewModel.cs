/*
 * Builds the payments section for one sub-service. Populate reads ServiceID, SubServiceID and an
 * optional Payments id list from the parameters, then loads the biller asynchronously. It wraps
 * the biller's payments in a filtered, projected collection of row view models. Changes to the
 * biller, the sub-service or that collection raise a blanket property-changed notification, so
 * Description, visibility and Items are all re-read. Disposal unhooks every handler and disposes
 * the collection, and the load callback checks IsDisposed so a result arriving after disposal is
 * dropped.
 */
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using Dorladex.Collections;
using Dorladex.Models;
using Dorladex.Resources;

namespace Dorladex.ViewModels.Services.SubServices
{
    public class SubServicePaymentsViewModel : ViewModel
    {
        private readonly ICommand selectCommand;
        private readonly ICommand viewAllCommand;

        private Biller biller;
        private SubService sub;
        private FilteredProjectedObservableCollection<Payment, SubServicePaymentViewModel> payments;

        public SubServicePaymentsViewModel()
        {
            // Unwraps the row view model to its Payment before navigating.
            selectCommand = new Command<SubServicePaymentViewModel>(model => ViewPayment(model.Payment));
            viewAllCommand = new Command(ViewAll);
        }

        public string Description
        {
            get
            {
                // Text appears only when the biller is detailed and the filtered list is empty;
                // any SyncStatus not listed below falls through to null.
                if (biller != null && payments != null && biller.Detailed && payments.Count == 0)
                {
                    switch (biller.SyncStatus)
                    {
                        case SyncStatus.Delayed:
                            return string.Format(Strings.PendingPaymentsFormat, sub.DisplayName);
                        case SyncStatus.Verifying:
                            return string.Format(Strings.ProofsValidPaymentsFormat, sub.DisplayName);
                        case SyncStatus.Query:
                        case SyncStatus.Syncing:
                            return string.Format(Strings.SyncingPaymentsFormat, sub.DisplayName);
                        case SyncStatus.Closed:
                            return string.Format(Strings.ClosedBillsFormat, sub.DisplayName);
                        case SyncStatus.Ready:
                        case SyncStatus.Completed:
                        case SyncStatus.Synced:
                            // For settled sync states, the message tells apart disabled payment
                            // history from simply having no payments.
                            return biller.Settings.PaymentHistoryDisabled
                                       ? string.Format(Strings.PaymentsPaymentHistoryDisabledFormat, sub.DisplayName)
                                       : string.Format(Strings.PaymentsNoPaymentsFormat, sub.DisplayName);
                    }
                }
                return null;
            }
        }

        public bool IsSectionVisible
        {
            get
            {
                // sub is null until the load callback finds the sub-service, so the section stays
                // hidden while loading or if the id is not found.
                if (sub != null)
                {
                    // NOTE: If this sub-service is hidden, force the section to be hidden as well.
                    if (sub.Hidden)
                        return false;

                    // NOTE: Hide the entire section if there are no payments to show.
                    if (!HasItems)
                        return false;

                    // NOTE: Hide the payments section for previous services.
                    if (sub.Type == SubServiceType.Previous)
                        return false;

                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Null until the load callback builds the collection, and again after disposal.
        /// </summary>
        public ObservableCollection<SubServicePaymentViewModel> Items
        {
            get { return payments; }
        }

        public bool HasItems
        {
            get { return payments != null && payments.Count > 0; } 
        }

        public ICommand SelectCommand
        {
            get { return selectCommand; }
        }

        public ICommand ViewAllCommand
        {
            get { return viewAllCommand; }
        }

        protected override void OnInitialized()
        {
            Populate();
            base.OnInitialized();
        }

        protected override void OnDisposed()
        {
            // Each source is detached and nulled, so later notifications stop and Description,
            // IsSectionVisible and HasItems fall back to their empty results.
            if (biller != null)
            {
                biller.PropertyChanged -= OnBillerPropertyChanged;
                biller = null;
            }
            if (sub != null)
            {
                sub.PropertyChanged -= OnSubServicePropertyChanged;
                sub = null;
            }
            if (payments != null)
            {
                payments.CollectionChanged -= OnPaymentsCollectionChanged;
                payments.Dispose();
                payments = null;
            }
            base.OnDisposed();
        }

        private void Populate()
        {
            var serviceId = GetParameter("ServiceID");
            var subServiceId = GetParameter("SubServiceID");

            // The lambda parameter shadows the field; this.biller refers to the field.
            Client.LoadService(serviceId, biller =>
            {
                // Checking IsDisposed keeps handlers from being attached after OnDisposed has
                // already run its cleanup.
                if (biller != null && !IsDisposed)
                {
                    this.biller = biller;
                    sub = this.biller.GetSubServiceById(subServiceId);

                    if (sub != null)
                    {
                        // NOTE: Register event handlers.
                        this.biller.PropertyChanged += OnBillerPropertyChanged;
                        sub.PropertyChanged += OnSubServicePropertyChanged;

                        // A null id list means no restriction, so every payment of this
                        // sub-service passes; with ids ["a"], only payment "a" passes, and only if
                        // it also belongs to this sub-service.
                        var ids = GetParameterAsStringArray("Payments");

                        // NOTE: Filtering out only the relevant payments for the selected sub-service.
                        payments = new FilteredProjectedObservableCollection<Payment, SubServicePaymentViewModel>(
                            this.biller.Payments,
                            p => p.SubServiceId == sub.Id && (ids == null || ids.Contains(p.Id)), p => new SubServicePaymentViewModel(p), null);
                        payments.CollectionChanged += OnPaymentsCollectionChanged;

                        // An empty property name signals that every property changed, since
                        // loading affects all of them at once.
                        OnPropertyChanged("");
                    }
                }
            });
        }

        private void ViewPayment(Payment payment)
        {
            Navigator.ViewPayment(biller, payment);
        }

        private void ViewAll()
        {
            Navigator.ViewPayments(biller, sub);
        }

        private void OnBillerPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Description reads Detailed, SyncStatus and Settings from the biller, so any biller
            // change refreshes everything.
            OnPropertyChanged("");
        }

        private void OnSubServicePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The sub-service's Hidden, Type and DisplayName feed IsSectionVisible and
            // Description.
            OnPropertyChanged("");
        }

        private void OnPaymentsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Adding or removing payments changes Count, which HasItems, IsSectionVisible and
            // Description depend on.
            OnPropertyChanged("");
        }
    }
}

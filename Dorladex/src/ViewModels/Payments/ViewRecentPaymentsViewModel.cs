/*
 * Lists recent bill receipts as row view models and lets the user open a receipt or start the
 * Prism upsell. On initialization it wraps the client's receipts in a projected collection that
 * builds a ViewRecentPaymentViewModel for each receipt. It then listens for changes to that
 * collection and asks the client to refresh the receipts, keeping IsBusy set until the refresh
 * callback runs.
 */
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Windows.Input;
using Dorladex.Collections;
using Dorladex.Models;

namespace Dorladex.ViewModels.Payments
{
    public class ViewRecentPaymentsViewModel : ViewModel
    {
        readonly ICommand selectCommand;
        readonly ICommand payWithPrismCommand;
        ProjectedObservableCollection<BillReceipt, ViewRecentPaymentViewModel> items;

        public ViewRecentPaymentsViewModel()
        {
            this.payWithPrismCommand = new Command(this.PayWithPrism);
            this.selectCommand = new Command<ViewRecentPaymentViewModel>(this.Select);
        }

        public ICommand SelectCommand => this.selectCommand;

        public ICommand PayWithPrismCommand => this.payWithPrismCommand;

        public ObservableCollection<ViewRecentPaymentViewModel> Items => this.items;

        /// <summary>
        /// Also true before OnInitialized has created the collection.
        /// </summary>
        public bool IsEmpty => this.items == null || this.items.Count == 0;

        protected override void OnInitialized()
        {
            this.IsBusy = true;

            this.items = new ProjectedObservableCollection<BillReceipt, ViewRecentPaymentViewModel>(this.Client.Receipts, r => new ViewRecentPaymentViewModel(r));
            this.items.CollectionChanged += this.OnReceiptsCollectionChanged;

            this.Client.RefreshReceipts(error =>
            {
                // Busy state is cleared whether or not the refresh reported an error.
                this.IsBusy = false;
                // Reevaluate the IsEmpty property
                this.OnPropertyChanged("");
            });

            base.OnInitialized();
        }

        protected override void OnDisposed()
        {
            base.OnDisposed();
        }

        void Select(ViewRecentPaymentViewModel model)
        {
            this.Navigator.ViewReceipt(model.Receipt);
        }

        void PayWithPrism()
        {
            this.Navigator.ViewBillPrismUpsell(false);
        }

        void OnReceiptsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Any add, remove or reset in the projection can flip IsEmpty, so each one raises a
            // change notification.
            this.OnPropertyChanged("");
        }
    }
}

/*
 * Loads the client's billers, flattens them into a list of entries to choose for auto-pay setup,
 * and exposes commands that navigate onward. OnInitialized marks the view busy and starts an
 * asynchronous load. Its callback filters billers and their sub-services into a new collection,
 * sets the ready flag and raises a change notification so bindings reread Items, IsReady and
 * IsEmpty. Until that callback runs, and again after disposal, Items is null and IsReady is false.
 * Selecting an entry opens its auto-pay settings, while the add command opens the service chooser.
 */
using System;
using System.Collections.ObjectModel;

namespace Dorladex.ViewModels.Main
{
    //--------------------------------------------------------------------------------------

    public class AutoPayAddSubServiceViewModel : ViewModel
    {
        private readonly ICommand selectCommand;
        private readonly ICommand addServiceCommand;

        /// <summary>
        /// Null until the load callback runs and again after OnDisposed; IsEmpty checks IsReady
        /// first, so it never reads this field while it is null.
        /// </summary>
        private ObservableCollection<AutoPaySubServiceViewModel> subServices;
        private bool isReady;

        //----------------------------------------------------------------------------------

        public AutoPayAddSubServiceViewModel()
        {
            selectCommand = new Command<AutoPaySubServiceViewModel>(Select);
            addServiceCommand = new Command(AddService);
        }

        //----------------------------------------------------------------------------------

        public ObservableCollection<AutoPaySubServiceViewModel> Items => subServices;

        //----------------------------------------------------------------------------------

        public ICommand SelectCommand => selectCommand;

        //----------------------------------------------------------------------------------

        public ICommand AddServiceCommand => addServiceCommand;

        //----------------------------------------------------------------------------------

        public bool IsReady => isReady;

        //----------------------------------------------------------------------------------

        public bool IsEmpty => IsReady && subServices.Count == 0;

        //----------------------------------------------------------------------------------

        protected override void OnInitialized()
        {
            Analytics.OnBillersViewed();

            IsBusy = true;

            Client.LoadBillers((error) =>
            {
                // Cleared before the disposal check so the busy state is reset even when the
                // loaded result is dropped.
                IsBusy = false;

                // The view model can be disposed while the load is pending; in that case no list
                // is built and no change is raised.
                if (IsDisposed)
                {
                    return;
                }

                subServices = new ObservableCollection<AutoPaySubServiceViewModel>();

                foreach (var biller in Client.Billers)
                {
                    if (biller.Archived)
                    {
                        continue;
                    }

                    // A biller of the mark-as-paid type becomes one entry for the whole biller,
                    // passed with a null sub-service, unless its auto-pay type is already
                    // mark-as-paid.
                    if (biller.Type == Models.BillerType.MarkAsPaid && biller.AutoPayType != Models.AutoPayType.MarkAsPaid)
                    {
                        subServices.Add(new AutoPaySubServiceViewModel(biller, null));
                    }
                    else if (biller.SyncStatus == Models.SyncStatus.Success || biller.SyncStatus == Models.SyncStatus.PartialError || biller.SyncStatus == Models.SyncStatus.Warning || biller.SyncStatus == Models.SyncStatus.Error)
                    {
                        // Reached only for billers whose sync status is one of the four listed;
                        // billers in any other sync state add no entries.
                        foreach (var subService in biller.SubServices)
                        {
                            // Sub-services of the merchant-service type, or already set to one of
                            // the listed auto-pay types, are left out; each remaining one becomes
                            // its own entry.
                            if (subService.Type == Models.SubServiceType.MerchantService || subService.AutoPayType == Models.AutoPayType.Prism || subService.AutoPayType == Models.AutoPayType.MarkAsPaid || subService.AutoPayType == Models.AutoPayType.LinkedAccount)
                            {
                                continue;
                            }

                            subServices.Add(new AutoPaySubServiceViewModel(biller, subService));
                        }
                    }
                }

                isReady = true;

                OnPropertyChanged("");
            });
        }

        //----------------------------------------------------------------------------------

        protected override void OnDisposed()
        {
            subServices = null;
            // Resetting the flag keeps IsEmpty false after the list is dropped.
            isReady = false;

            base.OnDisposed();
        }

        //----------------------------------------------------------------------------------

        private void AddService()
        {
            Navigator.ChooseService(Models.RecordType.Undefined, false);
        }

        //----------------------------------------------------------------------------------

        private void Select(AutoPaySubServiceViewModel model)
        {
            // The biller and sub-service come straight from the selected entry, so the sub-service
            // is null for the biller-level entries built during loading.
            Navigator.ViewAutoPaySettings(model.Biller, model.SubService);
        }

        //----------------------------------------------------------------------------------
    }

    //--------------------------------------------------------------------------------------
}

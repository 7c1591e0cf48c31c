/*
 * Edits two options of one sub-service, the paid-bill notification switch and the bank automatic
 * payment switch, and saves them through Client. OnInitialized loads the biller by the ServiceID
 * parameter, finds the sub-service by SubServiceID, copies its two flags into local fields and
 * listens for changes on the model; if either lookup fails the page closes. The editable
 * properties change only the local copies, so nothing reaches the model until Submit sends both
 * values together. Turning bank automatic payment on asks for confirmation and reverts the switch
 * if the user declines. The OnPropertyChanged override raises CanSubmit again after every change,
 * so a bound submit button follows IsBusy and the loading state.
 */
using Dorladex.Models;
using Dorladex.Resources;
using System.ComponentModel;
using System.Windows.Input;

namespace Dorladex.ViewModels.Services.SubServices
{
    public class SubServiceAdvancedSettingsViewModel : ViewModel
    {
        #region Fields 

        private readonly ICommand submitCommand;
        private readonly ICommand bankAutomaticHelpCommand;

        // navigation
        private Biller? biller;
        /// <summary>
        /// Both are set by the OnInitialized callback. While either is null, CanSubmit and IsReady
        /// are false, and Submit dereferences both.
        /// </summary>
        private SubService? sub;

        // editable properties
        private bool paidBillNotificationsDisabled;
        /// <summary>
        /// Local copies of the sub-service flags. The UI edits these, and
        /// OnSubServicePropertyChanged refreshes them when the model changes.
        /// </summary>
        private bool bankAutomaticPaymentEnabled;
        #endregion 

        #region Constructors 

        public SubServiceAdvancedSettingsViewModel()
        {
            bankAutomaticHelpCommand = new Command(BankAutomaticHelp);
            submitCommand = new Command(Submit);
        }

        #endregion

        #region Properties 
        
        public bool CanSubmit
        {
            get
            {
                // Blocks a second submit while a save is pending, and any submit before the load
                // callback has supplied biller and sub.
                return !IsBusy && biller is not null && sub is not null;
            }
        }

        public ICommand SubmitCommand
        {
            get { return submitCommand; }
        }

        public ICommand BankAutomaticHelpCommand
        {
            get { return bankAutomaticHelpCommand; }
        }

        public bool IsReady
        {
            get { return biller is not null && sub is not null; }
        }

        public bool IsBankAutomaticVisible
        {
            // The bank automatic option is hidden for users in the named split-test group.
            get { return !Client.Settings.HasSplitTestGroup(SplitTestGroups5.SplitFiftyEighteenToTwentyFive); }
        }

        public bool PaidBillNotificationsDisabled
        {
            get { return paidBillNotificationsDisabled; }
            set
            {
                // The equality check stops repeated bindings from raising redundant change
                // notifications.
                if (paidBillNotificationsDisabled != value)
                {
                    paidBillNotificationsDisabled = value;
                    OnPropertyChanged(nameof(PaidBillNotificationsDisabled));
                }
            }
        }

        public bool BankAutomaticPaymentEnabled
        {
            get { return bankAutomaticPaymentEnabled; }
            set
            {
                if (bankAutomaticPaymentEnabled != value)
                {
                    bankAutomaticPaymentEnabled = value;
                    // The confirmation is requested before the change notification is raised. The
                    // declined handler later sets the field back to false and raises the
                    // notification again.
                    UpdateBankAutomaticPayment();
                    OnPropertyChanged(nameof(BankAutomaticPaymentEnabled));
                }
            }
        }

        private bool FromPayBill
        {
            get { return HasParameter("FromPayBill"); }
        }
        #endregion
        
        #region Methods 
        
        protected override void OnInitialized()
        {
            Analytics.OnSubServiceAdvancedSettingsViewed();

            var serviceId = GetParameter("ServiceID");
            var subServiceId = GetParameter("SubServiceID");

            Client.LoadService(serviceId!, biller =>
            {
                // The load finishes later through a callback, so the view model may already be
                // disposed by then; in that case the callback does nothing.
                if (IsDisposed) return;

                if (biller is null)
                {
                    LogWarning("Service not found. ServiceID={0}", serviceId);
                    Close();
                    return;
                }

                this.biller = biller;

                sub = this.biller.GetSubServiceById(subServiceId);

                if (sub is null)
                {
                    LogWarning("SubService not found. ServiceID={0}, SubServiceID={1}", serviceId, subServiceId);
                    Close();
                    return;
                }

                // The subscription is made only after both lookups succeed, which matches the null
                // check in OnDisposed.
                sub.PropertyChanged += OnSubServicePropertyChanged;

                // The fields are written directly instead of through the setters, so loading a
                // sub-service that already has bank automatic payment on never shows the
                // confirmation prompt.
                bankAutomaticPaymentEnabled = sub.BankAutomaticPaymentEnabled;
                paidBillNotificationsDisabled = sub.PaidBillNotificationsDisabled;
                // An empty property name signals that every property changed, so IsReady,
                // CanSubmit and both switches refresh at once.
                OnPropertyChanged(string.Empty);
            });
        }

        protected override void OnDisposed()
        {
            // Detaches from the sub-service so that its later changes no longer reach this
            // disposed view model.
            if (sub is not null)
            {
                sub.PropertyChanged -= OnSubServicePropertyChanged;
                sub = null;
            }

            biller = null;

            base.OnDisposed();
        }

        protected override void OnPropertyChanged(string? propertyName)
        {
            base.OnPropertyChanged(propertyName);
            base.OnPropertyChanged(nameof(CanSubmit));
        }

        #endregion 
        
        #region Actions 
        
        private void Submit()
        {
            // CanSubmit stays false until the callback clears IsBusy. The callback clears it
            // before the disposed check, so the busy state ends even when the page is gone.
            IsBusy = true;

            Client.UpdateSubServiceAdvancedSettings(biller!, sub!,
                paidBillNotificationsDisabled,
                bankAutomaticPaymentEnabled,
                error =>
                {
                    IsBusy = false;
                    if (IsDisposed) return;

                    // On failure the error is shown and the page stays open with the user's edits
                    // intact.
                    if (error is not null)
                    {
                        MessageBox.ShowError(error);
                        return;
                    }

                    if (FromPayBill) // this is the last step of the Pay a Bill funnel - close it back to the Pay a Bill page
                    {
                        Close();
                        return;
                    }

                    // Otherwise a toast confirms the save. Close is passed to the toast as its
                    // callback instead of being called here.
                    Notifications.ShowNotificationToast(Strings.SubServiceAdvancedSettingsUpdatedTitle, Strings.SubServiceAdvancedSettingsUpdated, Close);
                });
        }

        private void BankAutomaticHelp()
        {
            // Opens the help popup for the topic identifier given here.
            Navigator.ViewHelpTopicPopup("2a3b2b9e00704ee9b90d5c2d616ae1b4");
        }

        private void Close()
        {
            Navigator.Back();
        }

        private void UpdateBankAutomaticPayment()
        {
            // Only enabling asks for confirmation; switching the option off needs none.
            if (bankAutomaticPaymentEnabled)
            {
                MessageBox.ShowConfirmation(Strings.AreYouSure, Strings.SubServiceBankAutomaticPaymentConfirm, Strings.CommandYes, Strings.CommandNo,
                    () =>
                    {
                        // yes was clicked. no need to actually do anything.
                        return;
                    }, () =>
                    {
                        // no was clicked. undo user's change.
                        bankAutomaticPaymentEnabled = false;
                        // The field is reset directly, so the setter path is not entered again.
                        // The notification moves the bound switch back to off.
                        OnPropertyChanged(nameof(BankAutomaticPaymentEnabled));
                    });
            }
        }

        private void OnSubServicePropertyChanged(object? sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                // Changes on the model are copied into the fields, not the properties, so a model
                // change that turns bank automatic payment on shows no confirmation prompt. This
                // also overwrites any unsaved local edit of the same flag.
                case nameof(SubService.PaidBillNotificationsDisabled):
                    paidBillNotificationsDisabled = sub!.PaidBillNotificationsDisabled;
                    OnPropertyChanged(nameof(PaidBillNotificationsDisabled));
                    break;

                case nameof(SubService.BankAutomaticPaymentEnabled):
                    bankAutomaticPaymentEnabled = sub!.BankAutomaticPaymentEnabled;
                    OnPropertyChanged(nameof(BankAutomaticPaymentEnabled));
                    break;
            }
        }
        #endregion 
    }
}

namespace Dorladex.ViewModels.StartNew
{
    using System;
    using System.Collections.ObjectModel;
    using System.Linq;
    using Collections;
    using Models;

    /// <summary>
    /// Represents the content view model associated with the pick billers local content for the
    /// start new view.
    /// </summary>
    public class FirstRunPickBillersLocalViewModel : ViewModel
    {
        #region Fields
        private readonly ICommand nextCommand;
        private readonly ICommand updateZipCodeCommand;

        /// <summary>
        /// Built only once a zip code is known, and rebuilt on every zip code update; stays null
        /// until then, so Items is null before suggestions load.
        /// </summary>
        private FilteredProjectedObservableCollection<Biller, FirstRunPickBillersCategoryViewModel> categories;
        private string zipCode;
        private BillerCategory category;
        private bool isZipCodeVisible;
        #endregion

        #region Initialization
        /// <summary>
        /// Initializes a new instance of the <see cref="FirstRunPickBillersLocalViewModel"/> class.
        /// </summary>
        public FirstRunPickBillersLocalViewModel()
        {
            // Plain commands with no can-execute check; UpdateZipCode guards itself against an
            // invalid zip code.
            this.nextCommand = new Command(this.Next);
            this.updateZipCodeCommand = new Command(this.UpdateZipCode);
        }
        #endregion

        #region Bindings
        /// <summary>
        /// Gets the command object that is invoked when the user wants to advance to the next view.
        /// </summary>
        /// <value>The next command.</value>
        public ICommand NextCommand
        {
            get { return this.nextCommand; }
        }

        /// <summary>
        /// Gets the collection of pick billers categories to display.
        /// </summary>
        /// <value>An object representing the collection of pick billers categories.</value>
        public ObservableCollection<FirstRunPickBillersCategoryViewModel> Items
        {
            // Exposes the filtered collection as an ObservableCollection; the view rebinds when a
            // bare OnPropertyChanged() fires after the collection is replaced.
            get { return this.categories; }
        }

        /// <summary>
        /// Gets the maximum allowed length for the zip code, in characters.
        /// </summary>
        /// <value>An integer representing the maximum allowed zip code length.</value>
        public Int32 MaxZipCodeLength
        {
            get { return User.MaxZipCodeLength; }
        }

        /// <summary>
        /// Gets or sets the zip code.
        /// </summary>
        /// <value>A string representing the zip code being entered by the user.</value>
        public String ZipCode
        {
            get { return this.zipCode; }
            set
            {
                if (this.zipCode != value)
                {
                    this.zipCode = value;
                    this.OnPropertyChanged("ZipCode");
                    // The update command's visibility depends on the zip code's validity, so both
                    // derived properties are raised with the value.
                    this.OnPropertyChanged("IsUpdateZipCodeCommandVisible");
                    this.OnPropertyChanged("IsZipCodeValid");
                }
            }
        }

        /// <summary>
        /// Gets whether or not the submitted zip code is valid.
        /// </summary>
        /// <value>A boolean; true if the submitted zip code is a valid zip code, false otherwise.</value>
        public Boolean IsZipCodeValid
        {
            get
            {
                String message;
                return User.IsZipCodeValid(this.zipCode, out message);
            }
        }

        /// <summary>
        /// Gets whether or not the zip code field is visible.
        /// </summary>
        /// <value>A boolean; true if the zip code picker and update command are to be visible, false otherwise.</value>
        public Boolean IsZipCodeVisible
        {
            get { return this.isZipCodeVisible; }
        }

        /// <summary>
        /// Gets whether or not the update zip code command is visible.
        /// </summary>
        /// <value>A boolean; true if the update zip code command is to be visible, false otherwise.</value>
        public Boolean IsUpdateZipCodeCommandVisible
        {
            // Hidden while a zip code update or suggestion load is in flight, so the user cannot
            // start a second one.
            get { return !this.IsBusy && this.IsZipCodeValid; }
        }

        /// <summary>
        /// Gets the command object that is invoked when the update zip code command is selected.
        /// </summary>
        /// <value>The update zip code command.</value>
        public ICommand UpdateZipCodeCommand
        {
            get { return this.updateZipCodeCommand; }
        }

        /// <summary>
        /// Gets whether or not the form can be submitted.
        /// </summary>
        /// <value>A boolean; true if the form can be submitted, false otherwise.</value>
        public Boolean CanSubmit
        {
            get
            {
                // Counts only billers the user has added, not suggestions, across the three local
                // categories the pager walks through.
                return this.Client.Billers.Count(b => b.Type != BillerType.Suggested && (b.Category == BillerCategory.UtilityBill || b.Category == BillerCategory.UtilityMaintenance || b.Category == BillerCategory.TelecomSection)) > 0;
            }
        }
        #endregion

        #region Event handlers
        /// <summary>
        /// Called when the view model has been initialized.
        /// </summary>
        protected override void OnInitialized()
        {
            this.Analytics.OnFirstRunPickBillersLocalViewed();

            // The pager always starts at utility bills; Next then steps to maintenance and telecom
            // before leaving.
            this.category = BillerCategory.UtilityBill;
            this.Client.LoadBillers(error1 =>
            {
                // The load completes asynchronously and the view may be gone by then.
                if (this.IsDisposed) { return; }

                // With a saved zip code suggestions load straight away; otherwise the zip code
                // field is shown so the user can enter one.
                if (!String.IsNullOrEmpty(this.Client.Settings.ZipCode))
                {
                    this.InitializeSuggestedRecords();
                }
                else
                {
                    this.isZipCodeVisible = true;
                    this.OnPropertyChanged("IsZipCodeVisible");
                }
            });
        }

        /// <summary>
        /// Called when the view model has been disposed.
        /// </summary>
        protected override void OnDisposed()
        {
            if (this.categories != null)
            {
                this.categories.Dispose();
                this.categories = null;
            }

            base.OnDisposed();
        }

        private void InitializeSuggestedRecords()
        {
            this.Client.LoadSuggestedRecords((records, error) =>
            {
                // Cleared before the disposed check so a stale busy flag never outlives the
                // request, even when the result is discarded.
                this.IsBusy = false;
                if (this.IsDisposed) { return; }

                if (error != null)
                {
                    // After a failure the update command must reappear so the user can retry with
                    // the same or another zip code.
                    this.OnPropertyChanged("IsUpdateZipCodeCommandVisible");
                    MessageBox.ShowError(error);
                }
                else
                {
                    // A null result is treated as an empty set so the category view models always
                    // get a collection.
                    records = records ?? new SuggestedRecordCollection();

                    // The old collection is kept until the new one is published, then disposed, so
                    // the bound view never sees a disposed collection.
                    var ocategories = this.categories;
                    this.categories = new FilteredProjectedObservableCollection<Biller, FirstRunPickBillersCategoryViewModel>(
                                    this.Client.Suggestions,
                                    b => b.Type == BillerType.Suggested && b.Category == this.category,
                                    b => new FirstRunPickBillersCategoryViewModel(b, records, true));

                    this.isZipCodeVisible = false;
                    // A bare property change notifies every binding, covering Items and
                    // IsZipCodeVisible together.
                    this.OnPropertyChanged();

                    if (ocategories != null)
                    {
                        ocategories.Dispose();
                    }
                }
            });
        }

        private void Next()
        {
            // Without loaded suggestions there are no pages to step through, so Next finishes the
            // step directly.
            if (this.categories != null)
            {
                // Order is utility bill, then maintenance, then telecom; only after the telecom
                // page does Next complete the step.
                if (this.category == BillerCategory.UtilityBill)
                {
                    this.category = BillerCategory.UtilityMaintenance;
                    this.categories.Repopulate();
                    return;
                }
                else if (this.category == BillerCategory.UtilityMaintenance)
                {
                    this.category = BillerCategory.TelecomSection;
                    this.categories.Repopulate();
                    return;
                }
            }

            // Progress and suggestion cleanup are fire-and-forget; their errors are ignored and
            // navigation does not wait for them.
            this.Client.UpdateSettings(firstRunProgress: FirstRunProgress.Finished, callback: error => { });
            this.Client.ClearSuggestions(e => { });

            var pickedUtilities = this.Client.Billers.Count(b => b.Type != BillerType.Suggested && (b.Category == BillerCategory.UtilityBill || b.Category == BillerCategory.UtilityMaintenance || b.Category == BillerCategory.TelecomSection));
            // Counts every biller the user has added, in any category, for the analytics event.
            var suggestedUtilities = this.Client.Billers.Count(b => b.Type != BillerType.Suggested);
            this.Analytics.OnFirstRunPickBillersLocalCompleted(pickedUtilities, suggestedUtilities);

            this.Navigator.FirstRunAddPayday();
        }

        private void UpdateZipCode()
        {
            // Also guards against the command being invoked while the button is hidden.
            if (!this.IsZipCodeValid) { return; }

            // Busy must be set before the async call so the update command hides immediately.
            this.IsBusy = true;
            this.OnPropertyChanged("IsUpdateZipCodeCommandVisible");
            this.Analytics.OnFirstRunPickBillersZipEntered();
            this.Client.UpdateSettings(zipCode: this.zipCode, callback: error =>
            {
                if (this.IsDisposed) { return; }

                if (error != null)
                {
                    this.IsBusy = false;
                    MessageBox.ShowError(error);
                }
                else
                {
                    // Suggested records depend on the saved zip code, so they reload only after
                    // the settings update succeeds; busy is cleared in that callback.
                    this.InitializeSuggestedRecords();
                }
            });
        }
        #endregion
    }
}

/*
 * Runs the first-run step where the user picks billers from suggestions. On start it loads
 * billers, then loads suggested records at once when a zip code is already saved, or otherwise
 * shows the zip code entry first. A valid zip code is saved through the settings and then leads to
 * the same suggested-record load, which rebuilds the category collection behind Items and
 * refreshes every binding. IsUpdateZipCodeCommandVisible reads IsBusy, so the zip code and error
 * paths raise it themselves after changing IsBusy. Next records analytics, starts the progress
 * update and suggestion cleanup without waiting for them, and moves on to the payday step.
 */
namespace Dorladex.ViewModels.StartNew
{
    using System;
    using System.Collections.ObjectModel;
    using System.Linq;
    using Collections;
    using Models;

    /// <summary>
    /// First-run step that shows every suggested category on one page: the everyday bills and,
    /// once a zip code is known, the local utilities. Search adds a biller that is not suggested.
    /// </summary>
    public class FirstRunPickBillersAllViewModel : ViewModel
    {
        #region Fields
        private readonly ICommand nextCommand;
        private readonly ICommand searchCommand;
        private readonly ICommand updateZipCodeCommand;

        /// <summary>
        /// Built once a zip code is known and rebuilt on every zip code update; null until then.
        /// </summary>
        private FilteredProjectedObservableCollection<Biller, FirstRunPickBillersCategoryViewModel> categories;
        /// <summary>
        /// Holds what the user typed; the saved zip code is read from Client.Settings.ZipCode
        /// instead.
        /// </summary>
        private string zipCode;
        /// <summary>
        /// Set only when billers have loaded and no zip code is saved; cleared once suggestions are
        /// built.
        /// </summary>
        private bool isZipCodeVisible;
        #endregion

        #region Initialization
        public FirstRunPickBillersAllViewModel()
        {
            this.nextCommand = new Command(this.Next);
            this.searchCommand = new Command(this.Search);
            this.updateZipCodeCommand = new Command(this.UpdateZipCode);
        }
        #endregion

        #region Bindings
        public ICommand NextCommand
        {
            get { return this.nextCommand; }
        }

        public ICommand SearchCommand
        {
            get { return this.searchCommand; }
        }

        public ICommand UpdateZipCodeCommand
        {
            get { return this.updateZipCodeCommand; }
        }

        /// <summary>
        /// Null until the first successful suggested-record load, so a bound list starts with
        /// nothing to show.
        /// </summary>
        public ObservableCollection<FirstRunPickBillersCategoryViewModel> Items
        {
            get { return this.categories; }
        }

        public Int32 MaxZipCodeLength
        {
            get { return User.MaxZipCodeLength; }
        }

        public String ZipCode
        {
            get { return this.zipCode; }
            set
            {
                // The three properties raised after ZipCode all derive from zipCode, so they
                // change together; assigning an equal value raises nothing.
                if (this.zipCode != value)
                {
                    this.zipCode = value;
                    this.OnPropertyChanged("ZipCode");
                    this.OnPropertyChanged("IsZipCodeEntered");
                    this.OnPropertyChanged("IsUpdateZipCodeCommandVisible");
                    this.OnPropertyChanged("IsZipCodeValid");
                }
            }
        }

        /// <summary>
        /// Something has been typed, valid or not; Next then submits it instead of moving on.
        /// </summary>
        public Boolean IsZipCodeEntered
        {
            get { return !String.IsNullOrEmpty(this.zipCode); }
        }

        public Boolean IsZipCodeValid
        {
            get
            {
                String message;
                // The validation message is dropped; only the true or false result is bound.
                return User.IsZipCodeValid(this.zipCode, out message);
            }
        }

        public Boolean IsZipCodeVisible
        {
            get { return this.isZipCodeVisible; }
        }

        public Boolean IsUpdateZipCodeCommandVisible
        {
            get { return !this.IsBusy && this.IsZipCodeValid; }
        }
        #endregion

        #region Event handlers
        protected override void OnInitialized()
        {
            this.Analytics.OnFirstRunPickBillersAllViewed();

            this.IsBusy = true;
            // The error passed to this callback is not inspected, so both branches run even when
            // loading fails.
            this.Client.LoadBillers(error =>
            {
                if (this.IsDisposed) { return; }

                // Without a saved zip code the zip code entry comes first.
                if (!String.IsNullOrEmpty(this.Client.Settings.ZipCode))
                {
                    // IsBusy stays true here; InitializeSuggestedRecords clears it when its load
                    // returns.
                    this.InitializeSuggestedRecords();
                }
                else
                {
                    this.IsBusy = false;
                    this.isZipCodeVisible = true;
                    this.OnPropertyChanged("IsZipCodeVisible");
                }
            });
        }

        protected override void OnDisposed()
        {
            // Still null when the suggestions never loaded.
            if (this.categories != null)
            {
                this.categories.Dispose();
                this.categories = null;
            }

            base.OnDisposed();
        }

        private void InitializeSuggestedRecords()
        {
            this.IsBusy = true;
            this.Client.LoadSuggestedRecords((records, error) =>
            {
                this.IsBusy = false;
                if (this.IsDisposed) { return; }

                if (error != null)
                {
                    // IsBusy has just been cleared, so the update button can show again and the
                    // user can retry; the old categories stay.
                    this.OnPropertyChanged("IsUpdateZipCodeCommandVisible");
                    MessageBox.ShowError(error);
                    return;
                }

                // A null result becomes an empty collection, so every category view model receives
                // a non-null collection.
                records = records ?? new SuggestedRecordCollection();

                // The everyday bills of the first page and the local utilities of the second,
                // with the search entry at the end of each row.
                var ocategories = this.categories;
                this.categories = new FilteredProjectedObservableCollection<Biller, FirstRunPickBillersCategoryViewModel>(
                    this.Client.Suggestions,
                    b => b.Type == BillerType.Suggested || (b.Type == BillerType.Manual && (b.Category == BillerCategory.Bills ||
                        b.Category == BillerCategory.BillsFinance || b.Category == BillerCategory.Loans)),
                    b => new FirstRunPickBillersCategoryViewModel(b, records, true));

                this.isZipCodeVisible = false;
                // The empty name refreshes every binding at once, including Items,
                // IsZipCodeVisible and IsUpdateZipCodeCommandVisible.
                this.OnPropertyChanged("");

                if (ocategories != null)
                {
                    ocategories.Dispose();
                }
            });
        }

        private void Next()
        {
            // Counts only the billers the user actually added, leaving out suggested and manual
            // entries.
            var count = this.Client.Billers.Count(b => b.Type != BillerType.Suggested && b.Type != BillerType.Manual);
            // True when the user leaves before any suggestions were shown.
            this.Analytics.OnFirstRunPickBillersAllNext(this.categories == null);
            this.Analytics.OnFirstRunPickBillersAllCompleted(count);

            // Progress and the suggestion cleanup are not waited for.
            this.Client.UpdateSettings(firstRunProgress: FirstRunProgress.AddPayday, callback: error => { });
            this.Client.ClearSuggestions(e => { });

            // Navigation happens at once, so a failure of either call above never reaches the
            // user.
            this.Navigator.FirstRunAddPayday();
        }

        /// <summary>
        /// Search goes through the first category's search entry, which adds the picked biller to
        /// that row.
        /// </summary>
        private void Search()
        {
            // Search does nothing before the categories load or when the filter leaves no
            // category.
            if (this.categories == null || this.categories.Count == 0)
            {
                return;
            }

            var category = this.categories[0];
            var search = category.Items.FirstOrDefault(i => i.IsSearch);
            if (search != null)
            {
                this.Analytics.OnFirstRunPickBillersSearchViewed();
                category.SelectCommand.Execute(search);
            }
        }

        private void UpdateZipCode()
        {
            // An invalid zip code is ignored without a message.
            if (!this.IsZipCodeValid) { return; }

            this.IsBusy = true;
            // Hides the update button while the zip code is being saved.
            this.OnPropertyChanged("IsUpdateZipCodeCommandVisible");
            this.Analytics.OnFirstRunPickBillersZipEntered();
            this.Client.UpdateSettings(zipCode: this.zipCode, callback: error =>
            {
                if (this.IsDisposed) { return; }

                if (error != null)
                {
                    this.IsBusy = false;
                    this.OnPropertyChanged("IsUpdateZipCodeCommandVisible");
                    MessageBox.ShowError(error);
                }
                else
                {
                    // The suggestions load again for the new zip code and replace the categories
                    // built for the old one.
                    this.InitializeSuggestedRecords();
                }
            });
        }
        #endregion
    }
}

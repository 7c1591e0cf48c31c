/*
 * Runs one category on the biller picking screen. It takes a biller whose Category picks the rows
 * shown, whose SyncStatus sets the starting state and whose LogoId gives the logo. It builds
 * filtered, projected row lists from the passed suggestions and from Client.Billers, and loads the
 * logo lazily on first read. Next completes the category when billers exist and skips it
 * otherwise, both through DismissSuggestion; Confirm goes through ConfirmSuggestion. Typing into
 * SearchQuery schedules a deferred search whose callback drops stale responses and rebuilds
 * SearchResults. Disposal detaches the handlers and disposes all three owned collections.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Collections.Specialized;
using System.ComponentModel;
using Dorladex.Collections;
using Dorladex.Models;
using Dorladex.Resources;

namespace Dorladex.ViewModels.Start
{
    /// <summary>
    /// One category on the biller picking screen: its billers, suggestions, optional search and a
    /// completed or skipped state.
    /// </summary>
    public class PickBillersCategoryViewModel : ViewModel
    {
        private readonly ICommand commandNext;
        private readonly ICommand commandSuggest;
        private readonly ICommand commandConfirm;
        /// <summary>
        /// The category's own biller entry. Its Category filters every list and its SyncStatus
        /// decides the initial completed and skipped flags.
        /// </summary>
        private Biller biller;
        private bool completed; 
        private bool skipped;
        private bool selected;
        /// <summary>
        /// These three wrappers are owned by this view model. They are disposed and set to null in
        /// OnDisposed, so code that reads them checks for null first.
        /// </summary>
        private FilteredProjectedObservableCollection<SuggestedRecord, PickBillersBillerViewModel> suggestions;
        private FilteredProjectedObservableCollection<Biller, PickBillersBillerViewModel> billers;
        /// <summary>
        /// Stays null until a search succeeds. A failed search disposes the previous results and
        /// leaves this null.
        /// </summary>
        private FilteredProjectedObservableCollection<Record, PickBillersRecordViewModel> searchResults;
        private string searchQuery;
        /// <summary>
        /// Handle returned by Defer for the scheduled search. The next change to the query passes
        /// it to CancelDefer.
        /// </summary>
        private object searchToken;
        private bool searchErrored;
        private bool searchLoading;
        private bool searchVisible;
        private Logo logo;
        /// <summary>
        /// Set while a logo request is in flight, so repeated reads of Logo don't start duplicate
        /// loads.
        /// </summary>
        private bool logoLoading;

        /// <summary>
        /// The suggestions argument is a source collection. The wrapper built from it only projects
        /// the entries whose SuggestedCategories include this category.
        /// </summary>
        public PickBillersCategoryViewModel(Biller biller, SuggestedRecordCollection suggestions)
        {
            this.biller = biller;

            commandNext = new Command(Next);
            commandConfirm = new Command(Confirm);
            commandSuggest = new Command(Suggest);

            // Both collections filter by this category. DirectConnect billers and the category's own
            // Insurance entry are excluded from the list, and so never make the category count as
            // having billers.
            this.suggestions = new FilteredProjectedObservableCollection<SuggestedRecord, PickBillersBillerViewModel>(suggestions, s => s.SuggestedCategories.Contains(this.biller.Category), s => new PickBillersBillerViewModel(this.biller.Category, s));
            billers = new FilteredProjectedObservableCollection<Biller, PickBillersBillerViewModel>(Client.Billers, b => b.Category == this.biller.Category && b.Type != BillerType.DirectConnect && b.Type != BillerType.Insurance, b => new PickBillersBillerViewModel(this.biller.Category, b));
            // The Next button label depends on whether any billers remain, so it must refresh
            // whenever the filtered list changes.
            billers.CollectionChanged += OnBillersCollectionChanged;

            // A released category starts as skipped when it has no billers and as completed when
            // it has some; never both.
            skipped = this.biller.SyncStatus == SyncStatus.Released && !HasBillers;
            // For example, a Released category with two matching billers starts completed and not
            // skipped. A category that is not Released starts with both flags false, whatever its
            // billers.
            completed = this.biller.SyncStatus == SyncStatus.Released && HasBillers;
        }

        public Biller Biller
        {
            get { return biller; }
        }

        public Logo Logo
        {
            get
            {
                // If the callback delivers null, logo stays null and logoLoading is false again,
                // so the next read starts another load.
                if (logo == null && !logoLoading && !IsDisposed)
                {
                    // No null check on the logo id here, unlike the row view models, so the
                    // category biller always gets a load attempt.
                    logoLoading = true;
                    Client.LoadLogo(biller.LogoId, logo =>
                    {
                        logoLoading = false;
                        Logo = logo;
                    });
                }

                return logo;
            }
            // Moves the PropertyChanged handler from the old logo to the new one. This way, image
            // data that arrives later on the current logo still refreshes the binding, and a
            // replaced logo no longer does.
            private set
            {
                if (logo != value)
                {
                    if (logo != null)
                        logo.PropertyChanged -= OnLogoPropertyChanged;

                    logo = value;

                    if (logo != null)
                        logo.PropertyChanged += OnLogoPropertyChanged;

                    OnPropertyChanged("Logo");
                }
            }
        }

        public ICommand SuggestCommand
        {
            get { return commandSuggest; }
        }

        public bool IsSuggestCommandVisible
        {
            get 
            {
                // Suggest appears only after a search finished with no results and no error; null
                // results mean no search has completed.
                return searchResults != null &&
                       searchResults.Count == 0 && 
                       !searchErrored;
            }
        }

        public ICommand ConfirmCommand
        {
            get { return commandConfirm; }
        }

        public string ConfirmCommandText
        {
            // Every category that shows Confirm gets the same label.
            get { return Strings.CommandConfirmBillerMortgageRent; }
        }

        /// <summary>
        /// Confirm is offered only for the Mortgage, RealEstateInvestment and Rent categories.
        /// </summary>
        public bool IsConfirmCommandVisible
        {
            get
            {
                switch (biller.Category)
                {
                    case BillerCategory.Mortgage:
                    case BillerCategory.RealEstateInvestment:
                    case BillerCategory.Rent:
                        return true;

                    default:
                        return false;
                }
            }
        }

        public bool IsBackCommandVisible
        {
            get
            {
                // Back shows only when the client settings put the user in this split test group.
                if (Client.Settings.HasSplitTestGroup(SplitTestGroups3.SpreadTheBillersAcrossMoreScreensForNewUsers))
                    return true;

                return false;
            }
        }

        public ICommand NextCommand
        {
            get { return commandNext; }
        }

        /// <summary>
        /// With an empty filtered biller list the label offers the "don't have one" choice, and
        /// Next then skips the category instead of completing it.
        /// </summary>
        public string NextCommandText
        {
            get
            {
                return HasBillers ?
                    Strings.CommandNext :
                    Strings.CommandDontHaveOne;
            }
        }

        public string SearchUpsellCommandText
        {
            get { return String.Format(Strings.FirstRunSearchUpsellTitle, biller.Category.ToName()); }
        }

        public BillerCategory Category
        {
            get { return biller.Category; }
        }

        public bool IsSelected
        {
            get { return selected; }
            set
            {
                // Change notification is raised only when the value actually differs.
                if (selected != value)
                {
                    selected = value;
                    OnPropertyChanged("IsSelected");
                }
            }
        }

        /// <summary>
        /// For example, a category that is not Released and has no billers can't be selected until
        /// it is skipped or gains a biller.
        /// </summary>
        public bool IsSelectable
        {
            get { return IsSkipped || HasBillers; }
        }

        public bool IsCompleted
        {
            get { return completed; }
            // Complete and Skip write the backing fields directly and raise one all-properties
            // notification, so this setter is used only from elsewhere in the assembly.
            internal set
            {
                if (completed != value)
                {
                    completed = value;
                    OnPropertyChanged("IsCompleted");
                }
            }
        }

        public bool IsSkipped
        {
            get { return skipped; }
            internal set
            {
                if (skipped != value)
                {
                    skipped = value;
                    OnPropertyChanged("IsSkipped");
                }
            }
        }

        public string Title
        {
            get { return biller.Category.ToTitle(); }
        }

        public string Details
        {
            get 
            {
                var category = biller.Category.ToName();
                // The category name is pluralised before it is put into the description format.
                return String.Format(Strings.FirstRunCategoryDescriptionFormat, category.ToPlural());
            }
        }

        public ObservableCollection<PickBillersBillerViewModel> Suggestions
        {
            get { return suggestions; }
        }

        public ObservableCollection<PickBillersBillerViewModel> Billers
        {
            get { return billers; }
        }

        public bool HasBillers
        {
            get 
            {
                // The null check matters after disposal, when billers is null and this returns
                // false.
                return billers != null && billers.Count > 0;
            }
        }

        public ObservableCollection<PickBillersRecordViewModel> SearchResults
        {
            get { return searchResults; }
        }

        public string SearchQuery
        {
            get { return searchQuery; }
            // For example, after "el" no request is scheduled and loading is cleared. After "ele"
            // loading is set and Search runs one second later. Setting null or empty clears the
            // search entirely.
            set
            {
                if (searchQuery != value)
                {
                    searchQuery = value;

                    // Any pending deferred search is cancelled on every keystroke, so only the
                    // last query typed in a quiet second is sent.
                    if (searchToken != null)
                    {
                        CancelDefer(searchToken);
                        searchToken = null;
                    }

                    if (String.IsNullOrEmpty(value))
                    {
                        // ClearSearch stores string.Empty in the field, so a null assignment reads
                        // back as an empty string.
                        ClearSearch();
                    }
                    else if (value.Length >= 3)
                    {
                        IsSearchLoading = true;
                        searchToken = Defer(TimeSpan.FromSeconds(1), Search);
                    }
                    else
                    {
                        IsSearchLoading = false;
                    }

                    // Raised even after ClearSearch has already sent an all-properties
                    // notification.
                    OnPropertyChanged("SearchQuery");
                }
            }
        }

        public string SearchDescription
        {
            get 
            {
                // Text appears only when a results collection exists and is empty. Before any
                // successful search, or when results exist, this returns null.
                if (searchResults != null && 
                    searchResults.Count == 0)
                {
                    if (searchErrored)
                        return Strings.FirstRunSearchError;

                    return Strings.FirstRunSearchEmpty;
                }

                return null; 
            }
        }

        public bool IsSearchLoading
        {
            get { return searchLoading; }
            private set
            {
                if (searchLoading != value)
                {
                    searchLoading = value;
                    OnPropertyChanged("IsSearchLoading");
                }
            }
        }

        public bool IsSearchVisible
        {
            get { return searchVisible; }
            set
            {
                if (searchVisible != value)
                {
                    searchVisible = value;

                    // Hiding the panel discards the query and results. Showing it changes nothing
                    // else.
                    if (!searchVisible)
                    {
                        ClearSearch();
                    }

                    OnPropertyChanged("IsSearchVisible");
                }
            }
        }

        protected override void OnDisposed()
        {
            // Assigning through the setter also raises a final Logo notification.
            Logo = null;

            if (suggestions != null)
            {
                suggestions.Dispose();
                suggestions = null;
            }

            if (billers != null)
            {
                // The handler is removed before disposal so the dying collection can't trigger a
                // NextCommandText notification.
                billers.CollectionChanged -= OnBillersCollectionChanged;
                billers.Dispose();
                billers = null;
            }

            if (searchResults != null)
            {
                searchResults.Dispose();
                searchResults = null;
            }

            base.OnDisposed();
        }

        private void Next()
        {
            // The choice uses HasBillers at the moment of the tap.
            if (HasBillers)
                Complete();
            else
                Skip();
        }

        /// <summary>
        /// Complete and Skip make the same DismissSuggestion call. They differ only in which flag
        /// they set when it succeeds.
        /// </summary>
        private void Complete()
        {
            IsBusy = true;

            Client.DismissSuggestion(biller, error =>
            {
                // IsBusy is cleared before the disposed check, so the busy state ends even if the
                // view model is gone.
                IsBusy = false;
                if (IsDisposed) return;

                if (error != null)
                {
                    // This path shows only the error message text, while the other paths pass the
                    // error object itself.
                    MessageBox.ShowError(error.Message, null);
                }
                else
                {
                    // Fields are set directly and then refreshed with a single all-properties
                    // notification.
                    completed = true;
                    skipped = false;

                    // An empty property name tells bindings that every property changed, covering
                    // IsCompleted, IsSkipped and IsSelectable together.
                    OnPropertyChanged(String.Empty);
                }
            });
        }

        private void Skip()
        {
            IsBusy = true;

            Client.DismissSuggestion(biller, error =>
            {
                IsBusy = false;
                if (IsDisposed) return;

                if (error != null)
                {
                    MessageBox.ShowError(error, null);
                }
                else
                {
                    completed = false;
                    skipped = true;

                    OnPropertyChanged(String.Empty);
                }
            });
        }

        private void Confirm()
        {
            IsBusy = true;

            // The second argument is passed as null.
            Client.ConfirmSuggestion(biller, null, error =>
            {
                IsBusy = false;
                if (IsDisposed) return;

                if (error != null)
                {
                    MessageBox.ShowError(error, null);
                }
                else
                {
                    // Confirm marks the category completed but leaves skipped unchanged.
                    completed = true;

                    OnPropertyChanged("IsCompleted");
                }
            });
        }

        private void Suggest()
        {
            // Opens the suggest-a-service flow for this category. The callback runs when that flow
            // returns.
            Navigator.SuggestService(biller.Category, null, true, () =>
            {
                // Once the suggest flow returns, the search panel is hidden, which also clears the
                // query and results.
                IsSearchVisible = false;
            });
        }

        /// <summary>
        /// Called by the timer scheduled in the SearchQuery setter, one second after the last
        /// qualifying keystroke.
        /// </summary>
        private void Search()
        {
            // The query may have been cleared during the one-second delay; an empty query sends no
            // request.
            if (String.IsNullOrEmpty(searchQuery))
                return;

            IsBusy = true;
            // The query is captured so the callback can tell whether the user has typed something
            // newer since the request went out.
            var query = searchQuery;

            Client.SearchRecords(query, biller.Category, (records, error) =>
            {
                IsBusy = false;
                // Loading flags are cleared before the disposed check so they never remain set
                // after the view model goes away.
                IsSearchLoading = false;

                // A response for an older query is dropped.
                if (IsDisposed || query != searchQuery)
                    return;

                // Earlier results are disposed before being replaced, whether or not the new
                // search succeeded. On error, results stay null, so SearchDescription and Suggest
                // treat it as no completed search.
                if (searchResults != null)
                {
                    searchResults.Dispose();
                    searchResults = null;
                }

                if (error != null)
                {
                    searchErrored = true;
                }
                else
                {
                    searchErrored = false;
                    // Records already shown as billers in this category are hidden. For example,
                    // if a biller row has RecordId equal to a record's Id, that record does not
                    // appear in the results.
                    searchResults = new FilteredProjectedObservableCollection<Record, PickBillersRecordViewModel>(
                        records, 
                        r => !billers.Contains(b => b.RecordId == r.Id), 
                        r => new PickBillersRecordViewModel(biller.Category, r));
                }

                // These three properties all derive from searchResults and searchErrored, so each
                // is raised after both fields are settled.
                OnPropertyChanged("IsSuggestCommandVisible");
                OnPropertyChanged("SearchDescription");
                OnPropertyChanged("SearchResults");
            });
        }

        /// <summary>
        /// Called on an empty query, on hiding the search panel, and indirectly after the suggest
        /// flow returns.
        /// </summary>
        private void ClearSearch()
        {
            if (searchResults != null)
            {
                searchResults.Dispose();
                searchResults = null;
            }

            // Fields are written directly to avoid re-entering the SearchQuery setter, which would
            // call ClearSearch again.
            searchQuery = string.Empty;
            searchLoading = false;

            // A single all-properties notification refreshes SearchQuery, SearchResults,
            // IsSearchLoading and the derived search texts together.
            OnPropertyChanged(string.Empty);
        }

        private void OnBillersCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // HasBillers depends on the filtered count, and it decides both the Next label and
            // what Next does.
            OnPropertyChanged("NextCommandText");
        }

        private void OnLogoPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                // Only a change to the logo's Data re-raises Logo, so an image binding reloads
                // when the bytes arrive. Other logo property changes are ignored.
                case "Data":
                    OnPropertyChanged("Logo");
                    break;
            }
        }
    }
}

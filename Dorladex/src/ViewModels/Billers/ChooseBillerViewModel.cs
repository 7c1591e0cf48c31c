/*
 * Drives the entry screen of the biller chooser. On initialization it builds the fixed category
 * list on the calling thread, then asks the client for high-priority suggestions, and the screen
 * becomes ready only when that reply succeeds. Editing Query schedules a one-second deferred
 * search across all categories, and each reply is checked against the current text so that only
 * the latest query replaces the results. Search mode is marked by Results being non-null, and a
 * failed search appears as an empty result set together with the resultsErrored flag. Category,
 * search-result and suggestion selections all hand off to the navigator.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Dorladex.Collections;
using Dorladex.Models;
using Dorladex.Resources;
using System.Collections.ObjectModel;

namespace Dorladex.ViewModels.Billers
{
    /// <summary>
    /// Entry screen for finding billers: fixed categories, suggested billers and a delayed search
    /// across all categories.
    /// </summary>
    public class ChooseBillerViewModel : ViewModel
    {
        private readonly ICommand selectCategoryCommand;
        private readonly ICommand selectRecordCommand;
        private readonly ICommand selectSuggestionCommand;
        private readonly ICommand viewSuggestionsCommand;
        private readonly ICommand newCommand;

        /// <summary>
        /// Built once in PopulateCategories, before the suggestion request is answered.
        /// </summary>
        private ObservableCollection<CategoryViewModel> categories;
        /// <summary>
        /// Null outside search mode; replaced by each successful search reply and set back to null
        /// when the query text is cleared.
        /// </summary>
        private FilteredProjectedObservableCollection<Record, RecordViewModel> results;
        /// <summary>
        /// Null until the suggestion load succeeds, which keeps HasSuggestions and the see-all text
        /// false and null until then.
        /// </summary>
        private ProjectedObservableCollection<SuggestedRecord, RecordViewModel> suggestions;
        /// <summary>
        /// Has meaning only while results is empty; IsSearchError and IsNewCommandVisible split on
        /// it.
        /// </summary>
        private bool resultsErrored;
        private string query;
        /// <summary>
        /// Handle returned by Defer for the pending search, kept so the next text change can cancel
        /// it; null when no search is pending.
        /// </summary>
        private object queryToken;
        private bool isReady;
        /// <summary>
        /// Stays RecordType.None when no Filter parameter is given, which means no type
        /// restriction.
        /// </summary>
        private RecordType filter;

        public ChooseBillerViewModel()
        {
            newCommand = new Command(NewService);
            selectCategoryCommand = new Command<CategoryViewModel>(SelectCategory);
            selectRecordCommand = new Command<RecordViewModel>(SelectSearchResult);
            selectSuggestionCommand = new Command<RecordViewModel>(SelectSuggestion);
            viewSuggestionsCommand = new Command(ViewSuggestions);
        }

        /// <summary>
        /// Suggestions beyond this count are reached through the "see all" command.
        /// </summary>
        public int MaxSuggestionCount
        {
            get { return 4; }
        }
        
        public ICommand SelectCategoryCommand
        {
            get { return selectCategoryCommand; }
        }

        public ICommand SelectRecordCommand
        {
            get { return selectRecordCommand; }
        }

        public ICommand SelectSuggestionCommand
        {
            get { return selectSuggestionCommand; }
        }

        public ICommand NewCommand
        {
            get { return newCommand; }
        }

        public ICommand ViewSuggestionsCommand
        {
            get { return viewSuggestionsCommand; }
        }

        /// <summary>
        /// Formats the full suggestion count into the resource text, so six loaded suggestions
        /// produce the text with 6, even though only four are shown inline.
        /// </summary>
        public string ViewSuggestionsCommandText
        {
            get
            {
                if (suggestions != null)
                    return string.Format(Strings.CommandSeeAllSuggestions, suggestions.Count);

                return null;
            }
        }
        
        /// <summary>
        /// Same test as HasMoreSuggestions: with the limit of 4, five or more suggestions show the
        /// command and exactly four hide it.
        /// </summary>
        public bool IsViewSuggestionsCommandVisible
        {
            get { return suggestions != null && suggestions.Count > MaxSuggestionCount; }
        }

        public ObservableCollection<CategoryViewModel> Categories
        {
            get { return categories; }
        }

        public ObservableCollection<RecordViewModel> Results
        {
            get { return results; }
        }

        public string Query
        {
            get { return query; }
            set
            {
                // Same text does nothing; every change cancels the pending search.
                if (value != query)
                {
                    // Example: typing "ab" starts nothing; "abc" schedules a search; adding "d"
                    // within the second cancels it and schedules "abcd", so only one request is
                    // sent.
                    query = value;

                    if (queryToken != null)
                    {
                        CancelDefer(queryToken);
                        queryToken = null;
                    }

                    // Empty text leaves search mode; fewer than three characters starts no search
                    // and keeps the old results.
                    if (string.IsNullOrEmpty(value) == true)
                    {
                        results = null;
                        // An empty property name raises a change for every property, so
                        // IsSearching and the empty-search states update together.
                        OnPropertyChanged("");
                    }
                    else if (value.Length >= 3)
                        queryToken = Defer(TimeSpan.FromSeconds(1), Search);

                    OnPropertyChanged("Query");
                }
            }
        }

        public bool IsReady
        {
            get { return isReady; }
        }

        /// <summary>
        /// True whenever a result set exists, so shortening the text to one or two characters keeps
        /// the screen in search mode with the old hits.
        /// </summary>
        public bool IsSearching
        {
            get { return results != null; }
        }

        public bool IsSearchEmpty
        {
            get { return results != null && results.Count == 0; }
        }

        /// <summary>
        /// IsSearchError and IsNewCommandVisible both require an empty result set and are never
        /// true together.
        /// </summary>
        public bool IsSearchError
        {
            get { return IsSearchEmpty && resultsErrored == true; }
        }

        public bool IsNewCommandVisible
        {
            get { return IsSearchEmpty && resultsErrored == false; }
        }

        public bool IsFirstRun
        {
            get { return HasParameter("FirstRun"); }
        }
        
        public ObservableCollection<RecordViewModel> Suggestions
        {
            get { return suggestions; }
        }

        public bool HasSuggestions
        {
            get { return suggestions != null && suggestions.Count > 0; }
        }

        public bool HasMoreSuggestions
        {
            get { return suggestions != null && suggestions.Count > MaxSuggestionCount; }
        }

        /// <summary>
        /// Null whenever the screen is not searching or the search returned hits.
        /// </summary>
        public string EmptySearchDescription
        {
            get
            {
                if (IsSearchEmpty == true)
                {
                    if (resultsErrored == false)
                        return Strings.ChooseServiceNoResults;

                    return Strings.ChooseServiceNoResultsError;
                }

                return null;
            }
        }

        protected override void OnInitialized()
        {
            base.OnInitialized();

            // Analytics are recorded only outside the first-run flow; the same rule applies to
            // every handler below.
            if (IsFirstRun == false)
                Analytics.OnFindMoreBillersViewed();
            
            // IsBusy covers only the suggestion request; categories are built on this thread.
            IsBusy = true;
            PopulateCategories();

            Client.LoadHighPrioritySuggestedRecords((SuggestedRecordCollection records, ServiceError error) =>
            {
                // Busy state ends before the disposal check, so it is cleared even for a reply
                // that arrives after closing.
                IsBusy = false;

                // Ignore replies that arrive after the screen has closed.
                if (IsDisposed == true)
                    return;

                // A failed suggestion load shows the error and then navigates back.
                if (error != null)
                {
                    MessageBox.ShowError(error, Navigator.Back);
                    return;
                }

                // Readiness depends only on suggestions, since categories are already built.
                isReady = true;
                // Each suggested record is projected into a RecordViewModel for binding.
                suggestions = new ProjectedObservableCollection<SuggestedRecord, RecordViewModel>(records, r => new RecordViewModel(r));

                // Refreshes every binding at once, including IsReady, HasSuggestions and the
                // see-all command state.
                OnPropertyChanged("");
            });
        }

        /// <summary>
        /// Releases the suggestion projection and clears the field; later suggestion replies stop
        /// at their IsDisposed check.
        /// </summary>
        protected override void OnDisposed()
        {
            if (suggestions != null)
            {
                suggestions.Dispose();
                suggestions = null;
            }

            base.OnDisposed();
        }

        private void PopulateCategories()
        {
            // The filter is read here, during initialization, so it is in place before any
            // selection or search reply uses it.
            if (HasParameter("Filter"))
                filter = (RecordType)GetParameterAsUInt32("Filter");

            // The order of this list is the order in which categories are offered.
            var items = new List<CategoryViewModel>
            {
                new CategoryViewModel(BillerCategory.Pets),
                new CategoryViewModel(BillerCategory.Utility),
                new CategoryViewModel(BillerCategory.HomeMaintenance),
                new CategoryViewModel(BillerCategory.CellPhone),
                new CategoryViewModel(BillerCategory.Banking),
                new CategoryViewModel(BillerCategory.Entertainment),
                new CategoryViewModel(BillerCategory.Subscription),
                new CategoryViewModel(BillerCategory.Gym),
                new CategoryViewModel(BillerCategory.Automobile),
                new CategoryViewModel(BillerCategory.Insurance_auto),
                new CategoryViewModel(BillerCategory.Residence),
                new CategoryViewModel(BillerCategory.Insurance_home),
                new CategoryViewModel(BillerCategory.Tax),
                new CategoryViewModel(BillerCategory.Domain),
                new CategoryViewModel(BillerCategory.ParkingFines),
                new CategoryViewModel(BillerCategory.Internet),
                new CategoryViewModel(BillerCategory.Brokerage),
                new CategoryViewModel(BillerCategory.Lessons),
                new CategoryViewModel(BillerCategory.Driving),
                new CategoryViewModel(BillerCategory.Loan),
                new CategoryViewModel(BillerCategory.Credit),
                new CategoryViewModel(BillerCategory.WaterBill),
                new CategoryViewModel(BillerCategory.ReadingSchool),
                new CategoryViewModel(BillerCategory.TeachingSchool),
                new CategoryViewModel(BillerCategory.Charity),
                new CategoryViewModel(BillerCategory.Other),
            };

            // This category is added only for test sessions.
            if (Client.Session.IsTestUser == true)
                items.Add(new CategoryViewModel(BillerCategory.WebBank)); // Hide web bank

            // The observable collection is assigned only after the list is complete.
            categories = new ObservableCollection<CategoryViewModel>(items);
        }

        private void SelectCategory(CategoryViewModel category)
        {
            if (!IsFirstRun)
                Analytics.OnFindMoreBillersViewCategory(category.BillerCategory);
            // The screen filter is passed unchanged, including None; the category screen applies
            // it to its own records.
            Navigator.ChooseServiceFromCategory(category.BillerCategory, filter, IsFirstRun);
        }

        private void SelectSearchResult(RecordViewModel model)
        {
            if (!IsFirstRun)
                Analytics.OnFindMoreBillersViewSearchResult();
            SelectRecord(model.Record);
        }

        /// <summary>
        /// A suggestion item may wrap either a Record or a SuggestedRecord; the Record is tried
        /// first, and if neither is set only the analytics call takes effect.
        /// </summary>
        private void SelectSuggestion(RecordViewModel model)
        {
            if (!IsFirstRun)
                Analytics.OnFindMoreBillersViewSuggestion();

            var record = model.Record;
            if (record != null)
            {
                SelectRecord(record);
                return;
            }

            var suggestedRecord = model.SuggestedRecord;
            if (suggestedRecord != null)
            {
                SelectRecord(suggestedRecord);
            }
        }
        
        private void SelectRecord(Record record)
        {
            // The category is taken from the record because search results are not tied to one
            // category.
            var recordCategory = record.ToBillerCategory();
            // A screen filter takes precedence over the record's own type; without one, the
            // record's type is passed on.
            var recordFilter = filter == RecordType.None ? record.Type : filter;
            Navigator.AddService(record, recordCategory, recordFilter, false);
        }

        /// <summary>
        /// Same category and filter rule as the Record overload, for suggestion entries.
        /// </summary>
        private void SelectRecord(SuggestedRecord record)
        {
            var recordCategory = record.ToBillerCategory();
            var recordFilter = filter == RecordType.None ? record.Type : filter;
            Navigator.AddService(record, recordCategory, recordFilter, false);
        }

        private void NewService()
        {
            // This path has no category context, so the suggestion flow starts in Other with no
            // suggestion ID.
            Navigator.SuggestService(BillerCategory.Other, null, IsFirstRun);
        }

        private void ViewSuggestions()
        {
            if (!IsFirstRun)
                Analytics.OnFindMoreBillersViewSuggestions();

            Navigator.ViewSuggestions(IsFirstRun);
        }

        /// <summary>
        /// Example: with a filter of bits A and B, a record of type B passes and a record of type C
        /// fails; with no filter, every record passes.
        /// </summary>
        private bool FilterRecord(Record record)
        {
            if (filter != RecordType.None && (record.Type & filter) == RecordType.None)
                return false;

            return true;
        }

        /// <summary>
        /// Runs when the one-second delay ends, so disposal and the text are checked again, since
        /// either may have changed while waiting.
        /// </summary>
        private void Search()
        {
            if (IsDisposed == true)
                return;

            if (string.IsNullOrEmpty(query) == true)
                return;

            IsBusy = true;
            // The text sent is captured so the reply can be compared with whatever Query holds
            // when it arrives.
            var q = query;
            // A null category searches across all categories.
            Client.SearchRecords(q, null, (Record[] records, ServiceError error) =>
            {
                // Busy state is cleared even for stale replies that are dropped below.
                IsBusy = false;

                // A response for an older query is dropped.
                if (IsDisposed == true || q != query)
                    return;

                if (error != null)
                {
                    // On error the result set is kept but emptied, so the error state reads as an
                    // empty search.
                    if (results == null)
                        results = new FilteredProjectedObservableCollection<Record, RecordViewModel>(new Record[0], r => true, r => new RecordViewModel(r));

                    // Clearing an existing collection in place removes earlier hits from bindings
                    // that already hold it.
                    results.Clear();
                    resultsErrored = true;

                    OnPropertyChanged("");
                    return;
                }

                resultsErrored = false;

                var oldResults = results;
                // Each returned record passes through FilterRecord, so only records sharing a type
                // bit with the screen filter become view models.
                results = new FilteredProjectedObservableCollection<Record, RecordViewModel>(records, r => FilterRecord(r), r => new RecordViewModel(r));

                // Bindings move to the new collection before the old one is disposed.
                OnPropertyChanged("");

                if (oldResults != null)
                    oldResults.Dispose();
            });
        }
    }
}

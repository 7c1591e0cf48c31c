/*
 * Drives a screen that lists billers for one category and lets the user search, pick one, or
 * suggest a new one. On initialization it reads the category and an optional type filter from
 * navigation parameters, loads the category's records and then its suggested records, and builds
 * Items with suggestions first, followed by active records that match the category masks and the
 * filter. Typing three or more characters into Query schedules a search one second later and
 * cancels any pending one, and each response replaces Results unless the query has changed since.
 * Most state changes raise a property change with an empty name, so every bound property is
 * re-read.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using Dorladex.Collections;
using Dorladex.Models;
using Dorladex.Resources;
using Dorladex.Utilities;

namespace Dorladex.ViewModels.Billers
{
    public class ChooseBillerFromCategoryViewModel : ViewModel
    {
        private readonly ICommand selectCommand;
        private readonly ICommand selectSearchRecordCommand;
        private readonly ICommand newCommand;
        private readonly ICommand cancelCommand;

        private ObservableCollection<RecordViewModel> items;
        private FilteredProjectedObservableCollection<Record, RecordViewModel> results;
        /// <summary>
        /// Set when the last completed search failed; combined with an empty Results it picks the
        /// error text over the plain no-results text and hides the new-service command.
        /// </summary>
        private bool resultsErrored;
        private bool isError;
        private bool isReady;
        /// <summary>
        /// Blocks a second load while one is in flight; it is cleared only inside the suggestions
        /// callback.
        /// </summary>
        private bool isPopulating;
        private string query;
        /// <summary>
        /// Handle returned by Defer for the pending search, kept so a newer query can cancel it.
        /// </summary>
        private object queryToken;
        private BillerCategory category;
        private RecordType filter;

        public ChooseBillerFromCategoryViewModel()
        {
            selectCommand = new Command<RecordViewModel>(SelectRecord);
            selectSearchRecordCommand = new Command<RecordViewModel>(SelectRecord);
            newCommand = new Command(NewService);
            cancelCommand = new Command(Cancel);
        }

        public bool IsFirstRun
        {
            get { return HasParameter("FirstRun"); }
        }

        public ICommand SelectCommand
        {
            get { return selectCommand; }
        }

        public ICommand SelectSearchRecordCommand
        {
            get { return selectSearchRecordCommand; }
        }

        public ICommand NewCommand
        {
            get { return newCommand; }
        }

        public ICommand CancelCommand
        {
            get { return cancelCommand; }
        }

        public ObservableCollection<RecordViewModel> Items
        {
            get { return items; }
        }

        /// <summary>
        /// An error takes precedence over the no-services text; while items is still null (not
        /// loaded yet) the result is null.
        /// </summary>
        public string Empty
        {
            get
            {
                if (isError)
                    return Strings.ChooseServiceError;

                if (items != null && items.Count == 0)
                    return Strings.ChooseServiceNone;

                return null;
            }
        }

        /// <summary>
        /// Same precedence as Empty, but an empty list shows the no-results text.
        /// </summary>
        public string Description
        {
            get
            {
                if (isError)
                    return Strings.ChooseServiceError;

                if (items != null && items.Count == 0)
                    return Strings.ChooseServiceNoResults;

                return null;
            }
        }

        public bool IsReady
        {
            get { return isReady; }
        }

        public bool IsError
        {
            get { return isError; }
        }

        /// <summary>
        /// A null items list counts as empty once ready, which is the state left by a failed
        /// records load.
        /// </summary>
        public bool IsEmpty
        {
            get { return isReady == true && (items == null || items.Count == 0); }
        }

        public bool IsNotEmpty
        {
            get { return isReady == true && (items != null && items.Count > 0); }
        }

        public BillerCategory BillerCategory
        {
            get { return category; }
        }

        public string Title
        {
            get { return category.ToTitle(); }
        }

        public ObservableCollection<RecordViewModel> Results
        {
            get { return results; }
        }

        public string Query
        {
            get { return query; }
            // Only a real change does anything. Clearing the text drops Results and notifies all
            // properties, so the search flags reset. One or two characters cancel any pending
            // search but keep the old Results. Three or more schedule Search after one second, so
            // quick typing sends only the last query.
            set
            {
                if (value != query)
                {
                    query = value;

                    if (queryToken != null)
                    {
                        CancelDefer(queryToken);
                        queryToken = null;
                    }

                    if (string.IsNullOrEmpty(value) == true)
                    {
                        results = null;
                        OnPropertyChanged("");
                    }
                    else if (value.Length >= 3)
                        queryToken = Defer(TimeSpan.FromSeconds(1), Search);

                    OnPropertyChanged("Query");
                }
            }
        }

        /// <summary>
        /// Search mode means Results is non-null, which holds from the first search response until
        /// the query is cleared.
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
        /// An empty search splits on resultsErrored: an error shows the error text, otherwise the
        /// new-service command is offered.
        /// </summary>
        public bool IsSearchError
        {
            get { return IsSearchEmpty && resultsErrored == true; }
        }

        public bool IsNewCommandVisible
        {
            get { return IsSearchEmpty && resultsErrored == false; }
        }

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

        /// <summary>
        /// The category defaults to Other when the parameter is absent, and the filter then stays
        /// RecordType.None, which FilterRecord treats as no type restriction. Loading starts before
        /// the base call.
        /// </summary>
        protected override void OnInitialized()
        {
            if (HasParameter("BillerCategory"))
                category = (BillerCategory)GetParameterAsInt32("BillerCategory");
            else
                category = BillerCategory.Other;

            if (HasParameter("Filter"))
                filter = (RecordType)GetParameterAsUInt32("Filter");

            PopulateRecords();

            base.OnInitialized();
        }

        /// <summary>
        /// Disposes every item view model and resets the ready and error flags; pending service
        /// callbacks check IsDisposed and return early.
        /// </summary>
        protected override void OnDisposed()
        {
            if (items != null)
            {
                foreach (var b in items)
                    b.Dispose();
                items = null;
            }

            isError = false;
            isReady = false;

            base.OnDisposed();
        }

        /// <summary>
        /// First stage of a two-step load that fetches records for the category, then suggestions.
        /// A null collection marks the screen ready and errored and stops without requesting
        /// suggestions.
        /// </summary>
        private void PopulateRecords()
        {
            if (isPopulating == true)
                return;

            isPopulating = true;
            OnPropertyChanged("");

            IsBusy = true;
            Client.LoadRecordsByCategory(BillerCategory, (RecordCollection records) =>
            {
                IsBusy = false;

                // IsBusy is cleared before the disposal check, so the busy flag is reset even if
                // the view model was disposed meanwhile.
                if (IsDisposed == true)
                    return;

                if (records == null)
                {
                    isReady = true;
                    isError = true;

                    OnPropertyChanged("");
                    return;
                }

                PopulateSuggestions(records);
            });
        }

        /// <summary>
        /// Second stage; on a service error it shows the error with Navigator.Back as the message
        /// box callback instead of showing a partial list.
        /// </summary>
        private void PopulateSuggestions(RecordCollection records)
        {
            IsBusy = true;
            Client.LoadSuggestedRecords(category, (SuggestedRecordCollection suggestions, ServiceError error) =>
            {
                isPopulating = false;
                IsBusy = false;

                if (IsDisposed == true)
                    return;

                if (error != null)
                {
                    MessageBox.ShowError(error, Navigator.Back);
                    return;
                }

                PopulateRecords(records, suggestions);
            });
        }

        /// <summary>
        /// Builds the list in a local collection and assigns the field only at the end, so bindings
        /// never see a half-filled list. Suggestions are added unfiltered. A record is kept when it
        /// is not inactive, shares at least one flag with the category mask in either Categories or
        /// Categories2, and passes FilterRecord. For example, a record whose Categories misses the
        /// mask but whose Categories2 overlaps it is kept.
        /// </summary>
        private void PopulateRecords(RecordCollection records, SuggestedRecordCollection suggestedRecords)
        {
            var categories = category.ToRecordCategories();
            var categories2 = category.ToRecordCategories2();
            var items = new ObservableCollection<RecordViewModel>();

            items.AddRange(suggestedRecords.Select(s => new RecordViewModel(s)));
            foreach (var record in records)
            {
                if (record.Status.HasFlag(RecordStatus.Inactive) == true)
                    continue;

                if ((record.Categories & categories) == RecordCategories.None && (record.Categories2 & categories2) == RecordCategories2.None)
                    continue;

                if (FilterRecord(record) == false)
                    continue;

                items.Add(new RecordViewModel(record));
            }

            this.items = items;

            isReady = true;
            OnPropertyChanged("");
        }

        /// <summary>
        /// With no filter, every record passes; otherwise the record's Type must share at least one
        /// flag with the filter, so a filter of A|B accepts a record of type B.
        /// </summary>
        private bool FilterRecord(Record record)
        {
            if (filter != RecordType.None && (record.Type & filter) == RecordType.None)
                return false;

            return true;
        }

        /// <summary>
        /// A view model wraps either a record or a suggestion, and the record is checked first. The
        /// type passed on is the screen filter when one is set, otherwise the chosen item's own
        /// type. If neither is present, nothing happens.
        /// </summary>
        private void SelectRecord(RecordViewModel model)
        {
            var record = model.Record;
            if (record != null)
            {
                var recordFilter = filter == RecordType.None ? record.Type : filter;
                Navigator.AddService(record, category, recordFilter, false);
                return;
            }

            var suggestedRecord = model.SuggestedRecord;
            if (suggestedRecord != null)
            {
                var recordFilter = filter == RecordType.None ? suggestedRecord.Type : filter;
                Navigator.AddService(suggestedRecord, category, recordFilter, false);
                return;
            }
        }

        /// <summary>
        /// Forwards the raw SuggestionID parameter and whether the FirstRun parameter was present.
        /// </summary>
        private void NewService()
        {
            var suggestionID = GetParameter("SuggestionID");
            Navigator.SuggestService(category, suggestionID, IsFirstRun);
        }

        /// <summary>
        /// The first callback starts a new-service suggestion; the second goes back.
        /// </summary>
        private void Cancel()
        {
            MessageBox.ShowConfirmation(Strings.CantFindSomethingTitle, Strings.CantFindSomethingDescription, Strings.CantFindSomethingConfirm, Strings.CantFindSomethingCancel,
                NewService, () => Navigator.Back());
        }

        /// <summary>
        /// Runs when the one-second delay expires, so it re-checks disposal and the query, since
        /// either may have changed meanwhile. The query is captured in q so the response can be
        /// matched against the current one.
        /// </summary>
        private void Search()
        {
            if (IsDisposed == true)
                return;

            if (string.IsNullOrEmpty(query) == true)
                return;

            IsBusy = true;
            var q = query;
            Client.SearchRecords(q, category, (Record[] records, ServiceError error) =>
            {
                IsBusy = false;

                // A response for an older query is dropped.
                if (IsDisposed == true || q != query)
                    return;

                if (error != null)
                {
                    // On error, Results becomes an empty collection, created if needed, rather
                    // than null, so the screen stays in search mode and shows the error text.
                    if (results == null)
                        results = new FilteredProjectedObservableCollection<Record, RecordViewModel>(new Record[0], r => true, r => null);

                    results.Clear();
                    resultsErrored = true;
                }
                else
                {
                    resultsErrored = false;

                    // Matches are filtered through FilterRecord and projected into view models;
                    // the new collection is published before the previous one is disposed.
                    var oldResults = results;
                    results = new FilteredProjectedObservableCollection<Record, RecordViewModel>(records, r => FilterRecord(r), r => new RecordViewModel(r));

                    if (oldResults != null)
                        oldResults.Dispose();
                }

                OnPropertyChanged("");
            });
        }
    }
}

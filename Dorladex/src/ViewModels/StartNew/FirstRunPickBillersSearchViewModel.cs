namespace Dorladex.ViewModels.StartNew
{
    using System;
    using System.Collections.ObjectModel;
    using Collections;
    using Models;

    /// <summary>
    /// Represents the content view model associated with the pick billers search content for the
    /// start new view.
    /// </summary>
    public class FirstRunPickBillersSearchViewModel : ViewModel
    {
        #region Fields
        private readonly ICommand closeCommand;
        private readonly ICommand selectCommand;

        private String error;
        private String query;
        /// <summary>
        /// Handle of the pending deferred search; passing it back to Defer lets a newer keystroke
        /// supersede the previous search.
        /// </summary>
        private Object queryToken;

        /// <summary>
        /// Null means no search has produced results yet, which the visibility properties treat
        /// differently from an empty result.
        /// </summary>
        private ProjectedObservableCollection<Record, FirstRunPickBillersSuggestionViewModel> items;
        #endregion

        #region Initialization
        /// <summary>
        /// Initializes a new instance of the <see cref="FirstRunPickBillersSearchViewModel"/>
        /// class.
        /// </summary>
        public FirstRunPickBillersSearchViewModel()
        {
            this.closeCommand = new Command(this.Close);
            this.selectCommand = new Command<FirstRunPickBillersSuggestionViewModel>(this.Select);
        }
        #endregion

        #region Bindings
        /// <summary>
        /// Gets the command object that is invoked when the user cancels the search.
        /// </summary>
        /// <value>The close command.</value>
        public ICommand CloseCommand
        {
            get { return this.closeCommand; }
        }

        /// <summary>
        /// Gets the command object that is invoked when the user selects a search suggestion.
        /// </summary>
        /// <value>The select command.</value>
        public ICommand SelectCommand
        {
            get { return this.selectCommand; }
        }

        /// <summary>
        /// Gets the message to display when a search returns no results.
        /// </summary>
        /// <value>A string representing the message to display when a search returns no results.</value>
        public String EmptyMessage
        {
            get
            {
                // No message for an empty query, since the instructions are shown instead.
                return String.IsNullOrEmpty(this.query) ? null : String.Format("Sorry! We couldn't find anything for '{0}'.", this.query);
            }
        }

        /// <summary>
        /// Gets the message to display when a search error occurs.
        /// </summary>
        /// <value>A string representing the search error message.</value>
        public String ErrorMessage
        {
            get { return this.error; }
            private set
            {
                if (this.error != value)
                {
                    this.error = value;
                    this.OnPropertyChanged("Error");
                }
            }
        }

        /// <summary>
        /// Gets whether or not the error visual is visible.
        /// </summary>
        /// <value>A boolean; true if the error visual is visible, false otherwise.</value>
        public Boolean IsErrorVisible
        {
            // Hidden while a search is pending so a previous error does not flash during a new
            // request.
            get { return !this.IsBusy && this.error != null; }
        }

        /// <summary>
        /// Gets the collection of search suggestions to display.
        /// </summary>
        /// <value>An object representing the collection of search suggestions.</value>
        public ObservableCollection<FirstRunPickBillersSuggestionViewModel> Items
        {
            get { return this.items; }
        }

        /// <summary>
        /// Gets whether or not the search instructions visual is visible.
        /// </summary>
        /// <value>
        /// A boolean; true if the search instructions visual is visible, false otherwise.
        /// </value>
        public Boolean IsInstructionsVisible
        {
            // Instructions show only before any results exist and while the query is empty;
            // clearing the query disposes items so they come back.
            get { return !this.IsBusy && this.items == null && String.IsNullOrEmpty(this.query); }
        }

        /// <summary>
        /// Gets whether or not the items empty visual is visible.
        /// </summary>
        /// <value>
        /// A boolean; true if the items empty visual is visible, false otherwise.
        /// </value>
        public Boolean IsItemsEmptyVisible
        {
            get { return !this.IsBusy && this.items != null && this.items.Count == 0; }
        }

        /// <summary>
        /// Gets whether or not the items visual is visible.
        /// </summary>
        /// <value>A boolean; true if the items visual is visible, false otherwise.</value>
        public Boolean IsItemsVisible
        {
            get { return !this.IsBusy && this.items != null && this.items.Count > 0; }
        }

        /// <summary>
        /// Gets or sets the search query.
        /// </summary>
        /// <value>A string representing the search query.</value>
        public String Query
        {
            get
            {
                return this.query;
            }
            set
            {
                if (this.query != value)
                {
                    this.query = value;

                    // Scheduled before the Query notification so busy and visibility states are
                    // already updated when bindings refresh.
                    this.ScheduleSearch();

                    this.OnPropertyChanged("Query");
                }
            }
        }
        #endregion

        #region Properties
        private BillerCategory Category
        {
            // The category is passed in as an integer navigation parameter and cast back to the
            // enum.
            get { return (BillerCategory)this.GetParameterAsInt32("Category"); }
        }
        #endregion

        #region Event handlers
        /// <summary>
        /// Called when the view model has been initialized.
        /// </summary>
        protected override void OnInitialized()
        {
            this.Analytics.OnFirstRunPickBillersSearchViewed();
            
            base.OnInitialized();
        }

        private void Close()
        {
            this.Navigator.Back();
        }

        private void Select(FirstRunPickBillersSuggestionViewModel item)
        {
            this.Analytics.OnFirstRunPickBillersSearchSelected();
            // The chosen record is returned to the screen that opened the search before navigating
            // back.
            this.InvokeCallback(item.Record);
            this.Navigator.Back();
        }
        #endregion

        #region Private methods
        private void ScheduleSearch()
        {
            if (String.IsNullOrEmpty(this.query))
            {
                // Clearing the query cancels nothing already in flight, but resets the view to its
                // instructions state.
                this.IsBusy = false;

                if (this.items != null)
                {
                    this.items.Dispose();
                    this.items = null;
                }

                this.OnPropertyChanged();
            }
            else
            {
                // Busy is set at once, before the 500 ms debounce, so stale results and errors
                // hide while the user types.
                this.IsBusy = true;
                this.OnPropertyChanged();

                // Captures the query as it was when scheduled; the delayed search must not pick up
                // a later edit.
                var cquery = this.query;
                // Debounce: for example, typing five characters within 500 ms of each other sends
                // one search for the final text.
                this.queryToken = this.Defer(this.queryToken, TimeSpan.FromMilliseconds(500), () =>
                {
                    this.ErrorMessage = null;

                    this.Client.SearchRecords(cquery, this.Category, (records, error) =>
                    {
                        // A response for an older query is dropped; the newer search or the
                        // cleared query already owns the busy and visibility state.
                        if (!this.IsDisposed && cquery != this.query) { return; }

                        // Cleared before the disposed check so the flag is reset even if the
                        // view model was disposed.
                        this.IsBusy = false;
                        if (this.IsDisposed) { return; }

                        if (error != null)
                        {
                            this.ErrorMessage = error.Message;
                        }
                        else
                        {
                            // The previous results stay bound until the new collection replaces
                            // them, then are disposed.
                            var oitems = this.items;
                            this.items = new ProjectedObservableCollection<Record, FirstRunPickBillersSuggestionViewModel>(
                                            records,
                                            r => new FirstRunPickBillersSuggestionViewModel(r));

                            if (oitems != null)
                            {
                                oitems.Dispose();
                            }
                        }

                        // A bare notification refreshes Items together with all visibility
                        // properties.
                        this.OnPropertyChanged();
                    });
                });
            }
        }
        #endregion
    }
}

/*
 * Represents one row in a biller-picking list, backed either by an existing Biller or by a
 * SuggestedRecord, with the private constructor doing the shared category and command setup.
 * Title, Details, RecordId and LogoId read from whichever source is set, checking the biller
 * first, and IsSelected is true only in the biller-backed form. Selecting a biller asks the client
 * to remove it as a suggestion, while selecting a suggestion asks the client to add it under the
 * category. The operationPending flag blocks repeated selections until the client replies. The
 * logo loads lazily on first read and is released on disposal.
 */
using System;
using System.ComponentModel;
using Dorladex.Models;

namespace Dorladex.ViewModels.Start
{  
    public class PickBillersBillerViewModel : ViewModel
    {
        private readonly ICommand commandSelect;
        private Biller biller;
        private SuggestedRecord suggestion;
        private Logo logo;
        private bool logoLoading;
        private BillerCategory category;
        private bool operationPending;

        private PickBillersBillerViewModel(BillerCategory category)
        {
            this.category = category;

            commandSelect = new Command(Select);
        }

        public PickBillersBillerViewModel(BillerCategory category, Biller biller)
            : this(category)
        {
            this.biller = biller;
        }

        public PickBillersBillerViewModel(BillerCategory category, SuggestedRecord suggestion)
            : this(category)
        {
            this.suggestion = suggestion;
        }          

        public ICommand SelectCommand
        {
            get { return commandSelect; }
        }

        public string Title
        {
            get 
            {
                if (biller != null)
                    return biller.DisplayName;

                if (suggestion != null)
                    return suggestion.Name;

                return null; 
            }
        }

        public string Details
        {
            get 
            {
                if (biller != null)
                    return biller.GetWebsiteUrl();

                if (suggestion != null)
                    return suggestion.WebsiteUrl;
                
                return null;
            }
        }

        public string RecordId
        {
            get 
            {   
                if (biller != null)
                    return biller.RecordId;

                if (suggestion != null)
                    return suggestion.Id;
                
                return null;  
            }
        }

        /// <summary>
        /// For a suggestion, its Id serves as both the record id and the logo id.
        /// </summary>
        public string LogoId
        {
            get
            {
                if (biller != null)
                    return biller.LogoId;

                if (suggestion != null)
                    return suggestion.Id;

                return null;
            }
        }

        public bool IsSelected
        {
            get { return biller != null; }
        }

        public Logo Logo
        {
            get
            {
                // The first read starts one fetch, guarded by logoLoading, and returns null until
                // the callback sets Logo through the private setter, which raises Logo again. No
                // fetch starts after disposal or when neither source gives an id.
                if (logo == null && !logoLoading && !IsDisposed)
                {
                    var id = LogoId;
                    if (id != null)
                    {
                        logoLoading = true;

                        Client.LoadLogo(id, logo =>
                        {
                            logoLoading = false;
                            Logo = logo;
                        });
                    }
                }

                return logo;
            }
            // Moves the PropertyChanged subscription from the old logo to the new one, so only the
            // current logo forwards Data changes.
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

        protected override void OnDisposed()
        {
            // Going through the setter unsubscribes from the current logo's PropertyChanged before
            // base disposal runs.
            Logo = null;

            base.OnDisposed();
        }

        private void Select()
        {
            // Ignores taps while an earlier add or remove is waiting for its callback; the
            // completion handlers clear the flag.
            if (operationPending)
                return;

            operationPending = true;

            // The biller form removes the suggestion, and the suggestion form adds one under this
            // row's category.
            if (biller != null)
                SelectBiller();
            else if (suggestion != null)
                SelectSuggestion();
        }

        private void SelectBiller()
        {
            IsBusy = true;

            Client.RemoveSuggestion(biller, 
                OnRemoveSuggestionCompleted);
        }

        private void SelectSuggestion()
        {
            IsBusy = true;

            Client.AddSuggestion(suggestion, category, 
                OnAddSuggestionCompleted);
        }

        /// <summary>
        /// IsBusy is always cleared, but once the view model is disposed, the pending flag and the
        /// error display are skipped.
        /// </summary>
        private void OnRemoveSuggestionCompleted(ServiceError error)
        {
            IsBusy = false;
            if (IsDisposed) return;

            operationPending = false;

            if (error != null)
                MessageBox.ShowError(error, null);
        }

        /// <summary>
        /// The biller that comes back is not used here; this row keeps its suggestion form.
        /// </summary>
        private void OnAddSuggestionCompleted(Biller biller, ServiceError error)
        {
            IsBusy = false;
            if (IsDisposed) return;

            operationPending = false;

            if (error != null)
                MessageBox.ShowError(error, null);
        }

        private void OnLogoPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                // Only Data changes are forwarded, which makes bindings read the logo again.
                case "Data":
                    OnPropertyChanged("Logo");
                    break;
            }
        }
    }
}

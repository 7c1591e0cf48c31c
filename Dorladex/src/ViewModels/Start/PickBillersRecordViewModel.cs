/*
 * Represents a Record in a biller-picking list as a toggle. Each Select either adds the record as
 * a suggestion under the category or removes the matching suggestion biller. The selected flag
 * changes only after the client reports success, or at once when there is no matching biller, and
 * each change refreshes all bindings through an empty property name. The logo loads lazily by the
 * record id and is released when the view model is disposed.
 */
using System.ComponentModel;
using System.Linq;
using Dorladex.Models;

namespace Dorladex.ViewModels.Start
{
    public class PickBillersRecordViewModel : ViewModel
    {
        private readonly ICommand commandSelect;
        private Record record;
        private Logo logo;
        private bool logoLoading;
        private BillerCategory category;
        private bool selected;

        public PickBillersRecordViewModel(BillerCategory category, Record record)
        {
            commandSelect = new Command(Select);
        
            this.category = category;
            this.record = record;
        }

        public ICommand SelectCommand
        {
            get { return commandSelect; }
        }

        public string Title
        {
            get { return record.Name; }
        }

        public string Details
        {
            get { return record.WebsiteUrl; }
        }

        public string LogoId
        {
            get { return record.Id; }
        }

        public Logo Logo
        {
            get
            {
                // The first read starts one fetch, guarded by logoLoading, and returns null until
                // the callback sets Logo through the setter. No fetch starts after disposal or
                // when the id is null.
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
            // Moves the subscription to the new logo so that its Data changes raise Logo.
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

        public bool IsSelected
        {
            get { return selected; }
        }

        protected override void OnDisposed()
        {
            // Clearing through the setter unsubscribes from the logo before base disposal.
            Logo = null;

            base.OnDisposed();
        }

        private void Select()
        {
            // Toggles on the locally tracked selected flag, which starts false, not on the
            // client's biller list.
            if (selected)
                RemoveSuggestion();
            else
                AddSuggestion();
        }

        private void AddSuggestion()
        {
            IsBusy = true;

            // On success, selected becomes true and the empty property name refreshes every
            // binding, including IsSelected. After disposal, only IsBusy is reset.
            Client.AddSuggestion(record, category, false, true, (biller, error) =>
            {
                IsBusy = false;
                if (IsDisposed) return;

                if (error != null)
                {
                    MessageBox.ShowError(error, null);
                }
                else
                {
                    selected = true;
                    OnPropertyChanged(string.Empty);
                }
            });
        }

        private void RemoveSuggestion()
        {
            // Matches a biller with the same record id, the same category and a suggestion type.
            // The same record picked under another category does not match.
            var biller = Client.Billers.FirstOrDefault(b => b.RecordId == record.Id && b.Category == category && b.Type.IsSuggestion());
            if (biller != null)
            {
                IsBusy = true;

                Client.RemoveSuggestion(biller, error =>
                {
                    IsBusy = false;
                    if (IsDisposed) return;

                    if (error != null)
                    {
                        MessageBox.ShowError(error, null);
                    }
                    else
                    {
                        selected = false;
                        OnPropertyChanged(string.Empty);
                    }
                });
            }
            else
            {
                // With no matching biller there is nothing to remove on the client, so the row is
                // just shown as unselected.
                selected = false;
                OnPropertyChanged(string.Empty);
            }
        }

        private void OnLogoPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                // Only the logo's Data changes are forwarded, as Logo changes.
                case "Data":
                    OnPropertyChanged("Logo");
                    break;
            }
        }
    }
}

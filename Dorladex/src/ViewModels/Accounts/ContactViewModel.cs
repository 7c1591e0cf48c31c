/*
 * Loads an account by the "AccountID" navigation parameter when initialized, then exposes a live,
 * filtered view of that account's contacts for binding. Until the asynchronous load returns a
 * non-null account, IsReady, IsEmpty and IsNotEmpty are false and Items is null. Selecting a
 * contact passes it to the navigator together with the account's name and number. Disposal unhooks
 * the account's change handler and disposes the filtered collection.
 */
using System;
using System.ComponentModel;
using System.Linq;
using Dorladex.Collections;
using Dorladex.Models;

namespace Dorladex.ViewModels.Accounts
{
    public class ContactViewModel : ViewModel
    {
        #region Fields

        /// <summary>
        /// Created once in the constructor, so bindings always see the same command instance.
        /// </summary>
        readonly ICommand selectCommand;
        Account account;
        /// <summary>
        /// Null until the account loads and again after disposal; IsEmpty and IsNotEmpty check
        /// IsReady first, so they only read Count after the account and this collection have both
        /// been assigned.
        /// </summary>
        FilteredObservableCollection<Contact> items;
        #endregion

        #region Constructors

        public ContactViewModel()
        {
            this.selectCommand = new Command<Contact>(this.Select);
        }
        #endregion

        #region Properties

        /// <summary>
        /// An account that has loaded but is not yet Detailed still reads as not ready, which keeps
        /// both the empty and non-empty states hidden.
        /// </summary>
        public bool IsReady
        {
            get { return this.account != null && this.account.Detailed; }
        }

        public bool IsEmpty
        {
            get { return this.IsReady && this.items.Count == 0; }
        }

        public bool IsNotEmpty
        {
            get { return this.IsReady && this.items.Count > 0; }
        }

        public FilteredObservableCollection<Contact> Items
        {
            get { return this.items; }
        }
        #endregion

        #region Commands
        public ICommand SelectCommand
        {
            get { return this.selectCommand; }
        }

        #endregion

        #region Navigation
        protected override void OnInitialized()
        {
            // Populate only starts the load; its callback fills the fields later, so any property
            // reads before then see the not-ready state.
            this.Populate();
            base.OnInitialized();
        }

        protected override void OnDisposed()
        {
            if (this.account != null)
            {
                // Detaching the handler stops the account from keeping a reference to, and raising
                // events on, this disposed view model.
                this.account.PropertyChanged -= this.OnAccountPropertyChanged;
                this.account = null;
            }
            if (this.items != null)
            {
                this.items.Dispose();
                this.items = null;
            }
            base.OnDisposed();
        }
        #endregion

        #region Methods

        private void Populate()
        {
            string accountId = this.GetParameter("AccountID");
            // A null account is ignored, leaving the view model not ready with Items still null.
            Client.LoadAccount(accountId, account =>
            {
                if (account != null)
                {
                    this.account = account;
                    this.account.PropertyChanged += this.OnAccountPropertyChanged;
                    // The predicate lets only Phone, Email and Url contacts into Items; a contact
                    // of any other ContactType stays in the account's list but is not shown.
                    this.items = new FilteredObservableCollection<Contact>(
                        this.account.Contacts,
                        contact =>
                        {
                            var type = contact.Type;
                            switch (type)
                            {
                                case ContactType.Phone:
                                case ContactType.Email:
                                case ContactType.Url:
                                    return true;
                                default:
                                    return false;
                            }
                        });
                    // An empty property name signals that every property changed, so bindings
                    // re-read Items and all three readiness flags at once.
                    this.OnPropertyChanged("");
                }
            });
        }

        void Select(Contact contact)
        {
            // Contacts are only reachable through Items, which exists only after an account has
            // loaded, so the account is set whenever this runs from the list.
            Navigator.Launch(contact, this.account.Name, this.account.Number);
        }

        void OnAccountPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                // Only these two account properties cause a refresh, and only the three readiness
                // flags are re-announced; Items is not re-raised here.
                case nameof(Account.Detailed):
                case nameof(Account.DisplayName):
                    this.OnPropertyChanged(nameof(IsReady));
                    this.OnPropertyChanged(nameof(IsEmpty));
                    this.OnPropertyChanged(nameof(IsNotEmpty));
                    break;
            }
        }
        #endregion
    }
}

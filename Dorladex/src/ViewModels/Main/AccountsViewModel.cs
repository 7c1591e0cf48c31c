/*
 * Drives the accounts list screen. On initialization it loads the client's accounts, wraps them in
 * a filtered, projected collection of AccountViewModel items, and then starts a refresh whose
 * outcome sets the error and completed flags that Description and the visibility properties read.
 * The filter predicate IsAccountVisible depends on the query and on the hidden-accounts toggle, so
 * OnSearch and ToggleAccountsHidden call Repopulate after changing that state. Query edits are
 * deferred before searching. Most state changes raise a notification with an empty property name
 * so every bound property is read again.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using Dorladex.Collections;
using Dorladex.Models;
using Dorladex.Models.Core;
using Dorladex.Resources;

namespace Dorladex.ViewModels.Main
{
	public class AccountsViewModel : ViewModel
	{
		private readonly ICommand refreshCommand;
		private readonly ICommand selectCommand;
		private readonly ICommand addCreditCardCommand;
		private readonly ICommand addDebitCardCommand;
		private readonly ICommand addBankCommand;
		private readonly ICommand toggleAccountsHiddenCommand;
		private readonly ICommand sortByNameCommand;
		private readonly ICommand sortByTypeCommand;
		/// <summary>
		/// Stays null until LoadAccounts calls back and is set back to null on disposal, which is
		/// why the count-based properties check it first.
		/// </summary>
		private FilteredProjectedObservableCollection<Account, AccountViewModel> accounts;
		private bool refreshErrored;
		private bool refreshCompleted;
		private bool isRefreshed;
		private bool isReady;
		private bool areHiddenAccountsVisible;
		private string query;
		/// <summary>
		/// Token returned by Defer for the pending search; it is handed back on the next query
		/// change and cancelled on disposal.
		/// </summary>
		private object queryToken;
		private bool isSearching;

		public AccountsViewModel()
		{
			addCreditCardCommand = new Command(AddCreditCard);
			addDebitCardCommand = new Command(AddDebitCard);
			addBankCommand = new Command(AddBank);
			refreshCommand = new Command(RefreshAccounts);
			selectCommand = new Command<AccountViewModel>(SelectAccount);
			sortByNameCommand = new Command(SortByName);
			sortByTypeCommand = new Command(SortByType);
			toggleAccountsHiddenCommand = new Command(ToggleAccountsHidden);
		}

		public string Description
		{
			get 
			{ 
				// Messages apply only once the list exists and is empty. A search takes priority
				// over an error, an error over completion, and null is returned before any refresh
				// has finished.
				if (accounts != null && accounts.Count == 0)
				{
					if (isSearching)
					{
						return String.Format(Strings.AccountsNoneSearch, query);
					}

					if (refreshErrored)
					{
						return Strings.AccountsError;
					}

					if (refreshCompleted)
					{
						// Counts every client account, not just the visible ones. For example, 3
						// accounts that are all hidden give the multiple-hidden message with 3,
						// exactly 1 gives the single form, and 0 falls back to AccountsNone.
						int count = Client.Accounts.Count;
						string message = String.Format((count != 1 ? Strings.AccountsNoneHiddenMultiple : Strings.AccountsNoneHiddenSingle), count);

						return (count != 0 ? message : Strings.AccountsNone);
					}
				}

				return null;
			}
		}

		public bool IsReady
		{
			// An error makes the screen ready even with no recorded refresh time; otherwise
			// loading must have finished and AccountsLastRefreshed must be set.
			get { return refreshErrored || (isReady && !Client.LocalSettings.AccountsLastRefreshed.IsEmpty()); }
		}

		public bool AddAccountViewed
		{
			get { return Client.Settings.AddAccountViewed; }
		}

		public ObservableCollection<AccountViewModel> Items
		{
			get { return accounts; }
		}

		public ICommand AddCreditCardCommand
		{
			get { return addCreditCardCommand; }
		}

		public ICommand AddDebitCardCommand
		{
			get { return addDebitCardCommand; }
		}

		public ICommand AddBankCommand
		{
			get { return addBankCommand; }
		}

		public ICommand RefreshCommand
		{
			get { return refreshCommand; }
		}

		public ICommand SelectCommand
		{
			get { return selectCommand; }
		}

		public ICommand SortByNameCommand
		{
			get { return sortByNameCommand; }
		}

		public ICommand SortByTypeCommand
		{
			get { return sortByTypeCommand; }
		}

		public ICommand ToggleAccountsHiddenCommand
		{
			get { return toggleAccountsHiddenCommand; }
		}

		public string ToggleAccountsHiddenText
		{
			get { return areHiddenAccountsVisible ? Strings.CommandHideHiddenAccounts : Strings.CommandShowHiddenAccounts; }
		}

		public bool IsToggleAccountsHiddenCommandVisible
		{
			get { return Client.Accounts.Any(a => a.Hidden); }
		}

		public bool IsEmpty
		{
			get { return IsReady && accounts != null && accounts.Count == 0; }
		}

		public bool IsNotEmpty
		{
			get { return IsReady && accounts != null && accounts.Count > 0; }
		}

		public bool IsError
		{
			get { return refreshErrored; }
		}

		public bool IsRefreshed
		{
			get { return isRefreshed; }
		}

		public bool IsAddVisible
		{
			get { return !IsError;}
		}

		public bool IsTooltipVisible
		{
			get { return !IsError && !IsSearching; }
		}

		public bool IsSearching
		{
			get { return isSearching; }
		}

		public bool IsSearchVisible
		{
			// The search box appears once more than 10 items are visible, and it stays while a
			// search is active even when the results drop below that.
			get { return IsReady && (isSearching || (accounts != null && accounts.Count > 10)); }
		}

		public string Query
		{
			get { return query; }
			set
			{
				if (query != value)
				{
					query = value;
					// The previous token and a 250 ms delay are passed to Defer before OnSearch
					// runs; the new token is kept for the next edit and for cancellation.
					queryToken = Defer(queryToken, TimeSpan.FromMilliseconds(250), OnSearch);
				}
			}
		}

		public string[] Sections
		{
			get
			{
				// These names must match the strings OnSectionCallback returns for the same sort
				// order.
				return Client.LocalSettings.AccountsSortOrder == SortOrder.Type
					? new[] { Strings.AccountSectionChecking, Strings.AccountSectionSavings, Strings.AccountSectionCard, Strings.AccountSectionOther }
					: new[] { Strings.AccountsSectionHidden, Strings.AccountsSectionPayment, Strings.AccountsSectionSynced };
			}
		}

		public Func<AccountViewModel, string> SectionCallback
		{
			get { return OnSectionCallback; }
		}

		protected override void OnInitialized()
		{
			Analytics.OnAccountsViewed();

			// Removed again in OnDisposed; a change to the sort order or the refresh time
			// re-raises all bindings.
			Client.LocalSettings.PropertyChanged += OnLocalSettingsPropertyChanged;

			IsBusy = true;

			Client.LoadAccounts(error =>
			{
				IsBusy = false;

				// The load can complete after disposal, so no collection or handler is created
				// then.
				if (IsDisposed)
					return;

				// Each account in Client.Accounts is tested by IsAccountVisible, and each one that
				// passes is wrapped in a new AccountViewModel.
				accounts = new FilteredProjectedObservableCollection<Account, AccountViewModel>(Client.Accounts, a => IsAccountVisible(a), a => new AccountViewModel(a));
				accounts.CollectionChanged += OnAccountsCollectionChanged;

				// Force the refresh if there is an error
				Refresh(error != null);

				// Set as soon as Refresh starts, not when it finishes; this is why IsReady also
				// requires AccountsLastRefreshed unless the refresh errored.
				isReady = true;
				OnPropertyChanged(String.Empty);
			});
		}

		protected override void OnDisposed()
		{
			Client.LocalSettings.PropertyChanged -= OnLocalSettingsPropertyChanged;

			if (accounts != null)
			{
				accounts.CollectionChanged -= OnAccountsCollectionChanged;
				accounts.Dispose();
				accounts = null;
			}

			isReady = false;
			isSearching = false;
			refreshErrored = false;
			refreshCompleted = false;
			query = null;

			if (queryToken != null)
			{
				CancelDefer(queryToken);
				queryToken = null;
			}

			base.OnDisposed();
		}

		private bool IsAccountVisible(Account account)
		{
			// While a query is active the hidden toggle is ignored. An account matches on its
			// display name or website URL, so hidden accounts can appear in results.
			if (!String.IsNullOrEmpty(query))
			{
				string accountText = account.DisplayName;

				if (!String.IsNullOrEmpty(accountText) && accountText.Matches(query))
					return true;

				string urlText = account.GetWebsiteUrl();

				if (!String.IsNullOrEmpty(urlText) && urlText.Matches(query))
					return true;

				return false;
			}

			return !account.Hidden || areHiddenAccountsVisible;
		}

		private void Refresh(bool force)
		{
			IsBusy = true;

			Client.RefreshAccounts(force, error =>
			{
				IsBusy = false;

				if (IsDisposed)
					return;

				if (error != null)
				{
					// Only forced refreshes, whether requested by the user or triggered by a load
					// error, show a message box. The flags are updated in every case.
					if (force)
						MessageBox.ShowError(error);

					refreshErrored = true;
					refreshCompleted = false;
				}
				else
				{
					refreshErrored = false;
					refreshCompleted = true;
				}

				// Set on both success and failure.
				isRefreshed = true;
				OnPropertyChanged(String.Empty);
			});
		}

		private void RefreshAccounts()
		{
			Refresh(true);
		}

		private void SelectAccount(AccountViewModel model)
		{
			// Taps are ignored while the item has an operation pending.
			if (model.OperationPending)
				return;

			Account account = model.Account;

			Analytics.OnAccountsViewAccount(account);

			Navigator.ViewAccount(account);
		}

		private void AddBank()
		{
			Analytics.OnAccountsAddBank();

			AddAccount(AccountType.Bank);
		}

		private void AddCreditCard()
		{
			Analytics.OnAccountsAddCreditCard();

			AddAccount(AccountType.Card);
		}

		private void AddDebitCard()
		{
			Analytics.OnAccountsAddDebitCard();

			// Uses the same Card type as AddCreditCard; only the analytics event differs.
			AddAccount(AccountType.Card);
		}

		private void AddAccount(AccountType type)
		{
			string error;

			// Checks the count the new account would bring, e.g. 5 existing accounts checks 6; on
			// failure the error is shown and no navigation happens.
			if (!Account.IsCountValid(Client.Accounts.Count + 1, out error))
			{
				MessageBox.ShowError(error);
				return;
			}

			Navigator.AddAccount(type);
	    }

		private void ToggleAccountsHidden()
		{
			areHiddenAccountsVisible = !areHiddenAccountsVisible;

			// Repopulate re-runs IsAccountVisible, which reads the flag, so the flag must be
			// flipped first.
			accounts.Repopulate();

			OnPropertyChanged(nameof(ToggleAccountsHiddenText));
		}

		private void SortByName()
		{
			// Only the setting is changed; the view updates when OnLocalSettingsPropertyChanged
			// sees AccountsSortOrder.
			Client.UpdateLocalSettings(accountsSortOrder: SortOrder.Name);
		}

		private void SortByType()
		{
			Client.UpdateLocalSettings(accountsSortOrder: SortOrder.Type);
		}

		private void OnAccountsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			OnPropertyChanged(String.Empty);
		}

		private void OnLocalSettingsPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			switch (e.PropertyName)
			{
				case "AccountsLastRefreshed":
				case "AccountsSortOrder":
					OnPropertyChanged(String.Empty);
					break;
			}
		}

		private string OnSectionCallback(AccountViewModel account)
		{
			if (Client.LocalSettings.AccountsSortOrder == SortOrder.Type)
			{
				switch (account.Type)
				{
					case AccountType.Bank:
						// A bank account with the Checking or CommercialChecking subtype goes to
						// checking; any other bank subtype goes to savings.
						return account.Subtype == AccountSubtype.Checking || account.Subtype == AccountSubtype.CommercialChecking
							? Strings.AccountSectionChecking
							: Strings.AccountSectionSavings;
					case AccountType.Card:
						return Strings.AccountSectionCard;
					default:
						return Strings.AccountSectionOther;
				}
			}
			
			// SortOrder.Name 
			if (account.IsHidden)
				return Strings.AccountsSectionHidden;

			// Reached only for accounts that are not hidden, so a hidden partial account lands in
			// the hidden section.
			if (account.IsPartial)
				return Strings.AccountsSectionSynced;

			return Strings.AccountsSectionPayment;
		}

		private void OnSearch()
		{
			// The deferred call can fire after disposal has cleared the collection.
			if (IsDisposed)
				return;

			isSearching = !String.IsNullOrEmpty(query);

			OnPropertyChanged(String.Empty);

			// The predicate reads the query already stored by the Query setter.
			accounts.Repopulate();
		}
	}
}

/*
 * Backs the billers list: it waits for Client.LoadBillers, then wraps Client.Billers in a filtered
 * collection of BillerViewModel and starts a refresh. Whether a biller is listed depends on the
 * search query and on whether archived billers are shown, and both changes repopulate the
 * collection. Search text takes effect only after a 250 ms deferral. Most state changes raise a
 * change for every property, because flags such as IsEmpty, Description and IsSearchVisible are
 * computed from the same few fields.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Dorladex.Models;
using Dorladex.Collections;
using Dorladex.Resources;

namespace Dorladex.ViewModels.Main
{
	public class BillersViewModel : ViewModel
	{
		private readonly ICommand addServiceCommand;
		private readonly ICommand addReminderCommand;
		private readonly ICommand refreshCommand;
		private readonly ICommand selectCommand;
		private readonly ICommand toggleBillersHiddenCommand;
		private readonly ICommand sortByNameCommand;
		private readonly ICommand sortByTypeCommand;
		/// <summary>
		/// Null until the LoadBillers callback creates it, and null again after disposal.
		/// </summary>
		private FilteredProjectedObservableCollection<Biller, BillerViewModel> billers;
		private bool refreshErrored;
		private bool refreshCompleted;
		private bool isReady;
		private bool areHiddenBillersVisible;
		private string query;
		/// <summary>
		/// Token from Defer for the pending search, handed back to the next Defer call and
		/// cancelled on disposal.
		/// </summary>
		private object queryToken;
		private bool isSearching;

		public BillersViewModel()
		{
			addServiceCommand = new Command(AddService);
			addReminderCommand = new Command(AddReminder);
			refreshCommand = new Command(Refresh);
			selectCommand = new Command<BillerViewModel>(Select);
			sortByNameCommand = new Command(SortByName);
			sortByTypeCommand = new Command(SortByType);
			toggleBillersHiddenCommand = new Command(ToggleBillersHidden);
		}

		public ICommand SortByNameCommand
		{
			get { return sortByNameCommand; }
		}

		public ICommand SortByTypeCommand
		{
			get { return sortByTypeCommand; }
		}

		public ICommand ToggleBillersHiddenCommand
		{
			get { return toggleBillersHiddenCommand; }
		}

		public string ToggleBillersHiddenText
		{
			get
			{
				if (areHiddenBillersVisible)
				{
					return Strings.CommandHideHiddenBillers;
				}
				return Strings.CommandShowHiddenBillers;
			}
		}

		public bool IsToggleBillersHiddenCommandVisible
		{
			get
			{
				return Client.Billers.Any(b => b.Archived);
			}
		}

		public string Description
		{
			get
			{
				if (billers != null && billers.Count == 0)
				{
					if (isSearching)
					{
						return string.Format(Strings.ServicesNoneSearch, query);
					}
					if (refreshErrored)
					{
						return Strings.ServicesError;
					}
					if (refreshCompleted)
					{
						return Strings.ServicesNone;
					}
				}
				return null;
			}
		}

		public bool AddServiceViewed
		{
			get { return Client.Settings.AddServiceViewed; }
		}

		public ObservableCollection<BillerViewModel> Items
		{
			get { return billers; }
		}

		public ICommand AddServiceCommand
		{
			get { return addServiceCommand; }
		}

		public ICommand AddReminderCommand
		{
			get { return addReminderCommand; }
		}

		public ICommand RefreshCommand
		{
			get { return refreshCommand; }
		}

		public ICommand SelectCommand
		{
			get { return selectCommand; }
		}

		public bool IsReady
		{
			// Since && binds tighter than ||, this reads refreshErrored || (isReady && ...): a
			// failed refresh counts as ready so the error view can show, otherwise the load must
			// have finished and a last-refreshed time must be recorded.
			get { return refreshErrored || isReady && !Client.LocalSettings.BillersLastRefreshed.IsEmpty(); }
		}

		public bool IsEmpty
		{
			// billers is checked for null because it stays null until LoadBillers calls back.
			get { return IsReady && billers != null && billers.Count == 0; }
		}

		public bool IsNotEmpty
		{
			get { return IsReady && billers != null && billers.Count > 0; }
		}

		public bool IsError
		{
			get { return refreshErrored; }
		}

		public bool IsAddVisible
		{
			get { return !IsError; }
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
			get
			{
				if (IsReady)
				{
					if (isSearching)
					{
						return true;
					}
					// Search is offered only for more than ten visible billers, or while a search
					// is active, so a query that narrows the list does not hide its own box.
					return billers != null && billers.Count > 10;
				}
				return false;
			}
		}

		public string Query
		{
			get
			{
				return query;
			}
			set
			{
				if (query != value)
				{
					query = value;
					// The filter is not applied here; OnSearch runs after the 250 ms deferral.
					queryToken = Defer(queryToken, TimeSpan.FromMilliseconds(250), OnSearch);
				}
			}
		}

		public string[] Sections
		{
			get
			{
				if (Client.LocalSettings.BillersSortOrder == SortOrder.Type)
				{
					// Type-sort sections are the titles of all BillerCategory values, dropping
					// null titles, sorted and deduplicated so categories sharing a title form one
					// section.
					return Enum.GetValues(typeof(BillerCategory)).Cast<BillerCategory>().Select(v => v.ToTitle()).Where(v => v != null).OrderBy(v => v).Distinct().ToArray();
				}
				// These titles must match the strings OnSectionCallback returns when sorting by
				// name.
				return new string[] { Strings.BillersSectionArchived, Strings.BillersSectionSynced, Strings.BillersSectionSuggestions, Strings.BillersSectionProofsValid, };
			}
		}

		public Func<BillerViewModel, string> SectionCallback
		{
			get { return OnSectionCallback; }
		}

		protected override void OnInitialized()
		{
			Analytics.OnBillersViewed();
			Client.LocalSettings.PropertyChanged += OnLocalSettingsPropertyChanged;

			// The disposal check in the callback stops work on a view model torn down before the
			// load finished.
			IsBusy = true;
			Client.LoadBillers(error =>
			{
				IsBusy = false;
				if (IsDisposed)
					return;
				billers = new FilteredProjectedObservableCollection<Biller, BillerViewModel>(Client.Billers, b => IsBillerVisible(b), b => new BillerViewModel(b), null);
				billers.CollectionChanged += OnBillerCollectionChanged;

				// A failed load forces the refresh, and only a forced refresh shows an error
				// dialog; a successful load refreshes without forcing.
				Refresh(error != null);
				isReady = true;
				OnPropertyChanged("");
			});
		}

		protected override void OnDisposed()
		{
			Client.LocalSettings.PropertyChanged -= OnLocalSettingsPropertyChanged;
			if (billers != null)
			{
				billers.CollectionChanged -= OnBillerCollectionChanged;
				billers.Dispose();
				billers = null;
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

		private bool IsBillerVisible(Biller biller)
		{
			// Remove deleted and merged items from the visible list of results.
			if (biller.SyncStatus == SyncStatus.Deleted || biller.SyncStatus == SyncStatus.Merged)
			{
				return false;
			}
			// Ignore all filters while searching.
			if (!string.IsNullOrEmpty(query))
			{
				// Example: with a query set, an archived biller whose name matches is listed even
				// while hidden billers are off.
				string name = biller.DisplayName;
				if (!string.IsNullOrEmpty(name) && name.Matches(query))
				{
					return true;
				}
				string link = biller.GetWebsiteUrl();
				if (!string.IsNullOrEmpty(link) && link.Matches(query))
				{
					return true;
				}
				return false;
			}
			if (areHiddenBillersVisible)
			{
				return true;
			}
			return !biller.Archived;
		}

		private void Refresh()
		{
			Refresh(true);
		}

		private void Refresh(bool force)
		{
			IsBusy = true;
			Client.RefreshBillers(force, error =>
			{
				IsBusy = false;
				if (IsDisposed)
					return;
				if (error != null)
				{
					if (force)
					{
						MessageBox.ShowError(error, null);
					}
					// The two flags are kept opposite, and Description chooses between the error
					// text and the empty-list text from them.
					refreshErrored = true;
					refreshCompleted = false;
				}
				else
				{
					refreshErrored = false;
					refreshCompleted = true;
				}
				OnPropertyChanged("");
			});
		}

		private void ToggleBillersHidden()
		{
			areHiddenBillersVisible = !areHiddenBillersVisible;
			// The filter reads areHiddenBillersVisible, so the list is repopulated after flipping
			// it.
			billers.Repopulate();
			OnPropertyChanged(nameof(ToggleBillersHiddenText));
		}

		private void AddService()
		{
			Analytics.OnBillersAddBiller();
			Navigator.ChooseService(RecordType.Payment, false);
		}

		private void AddReminder()
		{
			Analytics.OnBillersAddManualBiller();
			Navigator.AddReminder((Record)null, false);
		}

		private void Select(BillerViewModel model)
		{
			var biller = model.Biller;
			Analytics.OnBillersViewBiller(biller);
			switch (biller.Type)
			{
				case BillerType.Manual:
					Navigator.ViewReminder(biller);
					break;
				case BillerType.Biller:
					// Exactly one sub-service opens it directly; zero or several open the service
					// view.
					if (biller.SubServices.Count == 1)
					{
						Navigator.ViewSubService(biller, biller.SubServices[0]);
					}
					else
					{
						Navigator.ViewService(biller);
					}
					break;
				default:
					if (biller.Type.IsSuggestion())
					{
						Navigator.AddService(biller, RecordType.Payment, false);
						break;
					}
					throw new InvalidOperationException("Unexpected biller type.");
			}
		}

		private void SortByName()
		{
			// Only the setting changes here; OnLocalSettingsPropertyChanged sees BillersSortOrder
			// and raises a change for all properties, refreshing Sections.
			Client.UpdateLocalSettings(billersSortOrder: SortOrder.Name);
		}

		private void SortByType()
		{
			Client.UpdateLocalSettings(billersSortOrder: SortOrder.Type);
		}

		private string OnSectionCallback(BillerViewModel model)
		{
			if (Client.LocalSettings.BillersSortOrder == SortOrder.Type)
			{
				return model.BillerCategory.ToTitle();
			}
			// Checked in order: archived wins over proofs-valid, which wins over suggestion;
			// anything else is Synced.
			if (model.IsArchived)
			{
				return Strings.BillersSectionArchived;
			}
			if (model.IsProofsValid)
			{
				return Strings.BillersSectionProofsValid;
			}
			if (model.IsSuggestion)
			{
				return Strings.BillersSectionSuggestions;
			}
			return Strings.BillersSectionSynced;
		}

		private void OnBillerCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
		{
			OnPropertyChanged("");
		}

		private void OnLocalSettingsPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			switch (e.PropertyName)
			{
				case "BillersLastRefreshed":
				case "BillersSortOrder":
					OnPropertyChanged("");
					break;
			}
		}

		private void OnSearch()
		{
			// isSearching is set before raising changes so Description and IsSearchVisible reflect
			// the new query, then the list is refiltered against it.
			isSearching = !string.IsNullOrEmpty(query);
			OnPropertyChanged("");
			billers.Repopulate();
		}
	}
}

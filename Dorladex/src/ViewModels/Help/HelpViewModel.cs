/*
 * Backs the help home screen. It shows the help topic types, the open support cases, the active
 * biller issues, recent receipts and a delayed topic search. Cases, issues and receipts are live
 * projections over the Client's collections. Changes in both the source and the projection raise a
 * refresh of every bound property. OnInitialized builds these collections before the first
 * refresh, loads and then refreshes help content, and starts a topic load. OnDisposed removes the
 * same handlers. The search replaces its result collection on each successful response.
 */
using Dorladex.Apps;
using Dorladex.Collections;
using Dorladex.Models;
using Dorladex.Resources;

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows.Input;

namespace Dorladex.ViewModels.Help
{
	public class HelpViewModel : ViewModel
	{
		private readonly ICommand selectCaseCommand;
		private readonly ICommand selectTypeCommand;
		private readonly ICommand selectTopicCommand;
		private readonly ICommand selectIssueCommand;
		private readonly ICommand supportCommand;
		private readonly ICommand supportCasesCommand;
		private readonly ICommand supportTreeCommand;
		private readonly ICommand payWithPrismCommand;
		private readonly ICommand recentPaymentsCommand;
		private readonly ICommand selectPaymentCommand;

		public HelpViewModel()
		{
			this.payWithPrismCommand = new Command(PayWithPrism);
			this.recentPaymentsCommand = new Command(RecentPayments);
			this.selectCaseCommand = new Command<HelpSupportCaseViewModel>(SelectCase);
			this.selectTypeCommand = new Command<HelpTopicTypeViewModel>(SelectType);
			this.selectPaymentCommand = new Command<HelpPaymentViewModel>(SelectPayment);
			this.selectTopicCommand = new Command<HelpTopicsItemViewModel>(SelectTopic);
			this.selectIssueCommand = new Command<BillerIssueItemViewModel>(SelectIssue);
			this.supportCommand = new Command(Support);
			this.supportCasesCommand = new Command(SupportCases);
			this.supportTreeCommand = new Command(SupportTree);
		}

		public ICommand ViewRecentPaymentsCommand
		{
			get { return this.recentPaymentsCommand; }
		}

		public ICommand SelectPaymentCommand
		{
			get { return this.selectPaymentCommand; }
		}

		public ICommand PayWithPrismCommand
		{
			get { return this.payWithPrismCommand; }
		}

		public ICommand SelectCaseCommand
		{
			get { return this.selectCaseCommand; }
		}

		public ICommand SelectTypeCommand
		{
			get { return this.selectTypeCommand; }
		}

		public ICommand SelectTopicCommand
		{
			get { return this.selectTopicCommand; }
		}

		public ICommand SelectIssueCommand
		{
			get { return this.selectIssueCommand; }
		}

		public ICommand SupportCommand
		{
			get { return this.supportCommand; }
		}

		public ICommand ViewSupportCasesCommand
		{
			get { return this.supportCasesCommand; }
		}

		public ICommand SupportTreeCommand
		{
			get { return this.supportTreeCommand; }
		}

		/// <summary>
		/// Built once in PopulateTypes and never changes afterwards, so no change handler is
		/// attached to it.
		/// </summary>
		public ObservableCollection<HelpTopicTypeViewModel> Types
		{
			get { return this.types; }
		}

		/// <summary>
		/// Null until a search has finished; a cleared query sets it back to null.
		/// </summary>
		public ObservableCollection<HelpTopicsItemViewModel> SearchResults
		{
			get { return this.results; }
		}

		/// <summary>
		/// Null unless a finished search came back empty; an errored search picks the error text
		/// instead.
		/// </summary>
		public string SearchEmptyDescription
		{
			get
			{
				if (IsSearchEmpty)
				{
					if (this.resultsErrored)
					{
						return Strings.HelpNoResultsError;
					}
					else
					{
						return Strings.HelpNoResults;
					}
				}

				return null;
			}
		}

		public string SearchQuery
		{
			get
			{
				return this.searchQuery;
			}
			// Queries of one or two characters neither clear the old results nor start a search.
			// For example "ab" leaves the previous results in place, while "abc" schedules one.
			set
			{
				if (value != this.searchQuery)
				{
					this.searchQuery = value;

					// Cancelling the pending search first makes sure only the latest text is
					// searched. Typing "abc" then "abcd" inside one second runs Search once.
					if (this.searchQueryToken != null)
					{
						CancelDefer(this.searchQueryToken);
						this.searchQueryToken = null;
					}

					if (string.IsNullOrEmpty(value))
					{
						// Dropping the results returns the view to its non-search state:
						// IsSearching becomes false and the empty and error flags follow.
						this.results = null;
						OnPropertyChanged("");
					}
					else if (value.Length >= 3)
					{
						// Search reads this.searchQuery when it runs, so it uses whatever text is
						// current after the one-second delay.
						this.searchQueryToken = Defer(TimeSpan.FromSeconds(1), Search);
					}

					OnPropertyChanged("Query");
				}
			}
		}

		public bool IsSearching
		{
			get { return this.results != null; }
		}

		public bool IsSearchEmpty
		{
			get { return this.results != null && this.results.Count == 0; }
		}

		/// <summary>
		/// An error only shows when the result list is empty; Search clears the list on error so
		/// that this holds.
		/// </summary>
		public bool IsSearchError
		{
			get { return this.IsSearchEmpty && this.resultsErrored; }
		}

		/// <summary>
		/// The support prompt appears for a genuine "no results" answer but not for a failed
		/// search.
		/// </summary>
		public bool IsSearchSupportCommandVisible
		{
			get { return this.IsSearchEmpty && !this.resultsErrored; }
		}

		public ObservableCollection<HelpSupportCaseViewModel> Cases
		{
			get { return this.cases; }
		}

		public bool HasCases
		{
			get { return this.cases.Count > 0; }
		}

		/// <summary>
		/// Cases lists only open cases, so this command is offered just when some case satisfies
		/// IsArchived.
		/// </summary>
		public bool IsViewSupportCasesCommandVisible
		{
			get
			{
				if (Client.SupportCases.Contains(c => c.IsArchived()))
				{
					return true;
				}
				else
				{
					return false;
				}
			}
		}

		public ObservableCollection<HelpPaymentViewModel> Receipts
		{
			get { return this.receipts; }
		}

		/// <summary>
		/// For example, a short device shows 2 receipts, so 3 receipts make this true; any other
		/// device needs 4.
		/// </summary>
		public bool IsViewRecentPaymentsCommandVisible
		{
			get { return this.receipts != null && this.receipts.Count > MaxRecentPaymentCount; }
		}

		public int MaxRecentPaymentCount
		{
			get { return DeviceInfo.IsShort ? 2 : 3; }
		}

		public ObservableCollection<BillerIssueItemViewModel> BillerIssues
		{
			get { return this.billerIssues; }
		}

		public bool HasBillerIssues
		{
			get { return this.billerIssues.Count > 0; }
		}

		private ObservableCollection<HelpTopicTypeViewModel> types;
		private ProjectedObservableCollection<HelpTopic, HelpTopicsItemViewModel> results;
		private FilteredProjectedObservableCollection<SupportCase, HelpSupportCaseViewModel> cases;
		private ProjectedObservableCollection<BillReceipt, HelpPaymentViewModel> receipts;
		private FilteredProjectedObservableCollection<BillerIssue, BillerIssueItemViewModel> billerIssues;
		private bool resultsErrored;
		private string searchQuery;
		private object searchQueryToken;

		/// <summary>
		/// The collections are built before any OnPropertyChanged call, because HasCases and
		/// HasBillerIssues read Count on them.
		/// </summary>
		protected override void OnInitialized()
		{
			this.Analytics.OnHelpViewed();

			PopulateCases();
			PopulateTypes();
			PopulateBillerIssues();
			PopulateReceipts();

			this.IsBusy = true;
			// The help load's error is ignored. Its callback always goes on to RefreshHelp, and
			// only a refresh error is shown.
			this.Client.LoadHelp(error =>
				{
					IsBusy = false;

					// IsBusy is cleared before this check, so a screen closed mid-load still drops
					// its busy state.
					if (IsDisposed)
					{
						return;
					}

					// Request for help update now.
					IsBusy = true;
					this.Client.RefreshHelp(
						error2 =>
						{
							IsBusy = false;

							if (IsDisposed)
							{
								return;
							}

							if (error2 != null)
							{
								MessageBox.ShowError(error2);
							}

							OnPropertyChanged("");
						});
				});

			// Request for help topics update now.
			this.Client.LoadHelpTopics(_ => { });

			// This refresh runs right away, before either load callback, so bindings see the
			// collections just built.
			OnPropertyChanged("");
		}

		/// <summary>
		/// Handlers are removed from the projected collections and from the Client's own
		/// collections, matching what the Populate methods added.
		/// </summary>
		protected override void OnDisposed()
		{
			if (this.cases != null)
			{
				this.cases.CollectionChanged -= OnSupportCasesCollectionChanged;
				this.cases = null;
			}

			if (this.receipts != null)
			{
				this.receipts.CollectionChanged -= OnReceiptsCollectionChanged;
				this.receipts = null;
			}

			if (this.billerIssues != null)
			{
				this.billerIssues.CollectionChanged -= OnBillerIssuesCollectionChanged;
				this.billerIssues = null;
			}

			Client.SupportCases.CollectionChanged -= OnSupportCasesCollectionChanged;
			Client.Receipts.CollectionChanged -= OnReceiptsCollectionChanged;
			Client.BillerIssues.CollectionChanged -= OnBillerIssuesCollectionChanged;
			base.OnDisposed();
		}

		void PopulateTypes()
		{
			var types = new List<HelpTopicTypeViewModel>
			{
				new HelpTopicTypeViewModel(HelpTopicType.Popular),
				new HelpTopicTypeViewModel(HelpTopicType.Billers),
				new HelpTopicTypeViewModel(HelpTopicType.Payments)
			};

			this.types = new ObservableCollection<HelpTopicTypeViewModel>(types);
		}

		/// <summary>
		/// The handler goes on the Client collection as well as the projection. A change to a case,
		/// such as being archived, can then refresh IsViewSupportCasesCommandVisible even when the
		/// filtered list is unchanged.
		/// </summary>
		void PopulateCases()
		{
			var sourceCases = Client.SupportCases;
			sourceCases.CollectionChanged += OnSupportCasesCollectionChanged;

			// Only cases that are not archived are projected into view models.
			this.cases = new FilteredProjectedObservableCollection<SupportCase, HelpSupportCaseViewModel>(
				sourceCases,
				c => !c.IsArchived(),
				c => new HelpSupportCaseViewModel(c),
				null);
			this.cases.CollectionChanged += OnSupportCasesCollectionChanged;
		}

		void PopulateReceipts()
		{
			var sourceReceipts = Client.Receipts;
			sourceReceipts.CollectionChanged += OnReceiptsCollectionChanged;

			this.receipts = new ProjectedObservableCollection<BillReceipt, HelpPaymentViewModel>(
				sourceReceipts,
				r => new HelpPaymentViewModel(r));
			this.receipts.CollectionChanged += OnReceiptsCollectionChanged;
		}

		void PopulateBillerIssues()
		{
			IsBusy = true;
			var sourceIssues = Client.BillerIssues;
			sourceIssues.CollectionChanged += OnBillerIssuesCollectionChanged;

			// Only issues whose Status is Active are kept.
			this.billerIssues = new FilteredProjectedObservableCollection<BillerIssue, BillerIssueItemViewModel>(
				sourceIssues,
				i => i.Status == BillerIssueStatus.Active,
				i => new BillerIssueItemViewModel(i),
				"Status");
			this.billerIssues.CollectionChanged += OnBillerIssuesCollectionChanged;
		}

		void SelectType(HelpTopicTypeViewModel type)
		{
			this.Analytics.OnHelpViewType(type.Type);
			Navigator.ViewHelpTopics(type.Type);
		}

		void SelectTopic(HelpTopicsItemViewModel item)
		{
			this.Analytics.OnHelpViewSearchResult();
			Navigator.ViewHelpTopic(item.HelpTopic);
		}

		void SelectCase(HelpSupportCaseViewModel supportCase)
		{
			this.Analytics.OnHelpViewSupportCase();
			Navigator.ViewSupportCase(supportCase.SupportCase, false);
		}

		void SelectPayment(HelpPaymentViewModel receipt)
		{
			this.Analytics.OnHelpViewRecentPayment();
			Navigator.ViewReceipt(receipt.Receipt);
		}

		void SelectIssue(BillerIssueItemViewModel billerIssue)
		{
			Navigator.ViewBillerIssue(billerIssue.BillerIssue);
		}

		void Support()
		{
			Navigator.ViewSupport();
		}

		void SupportCases()
		{
			Navigator.ViewSupportCases();
		}

		void SupportTree()
		{
			Navigator.ViewSupportTree();
		}

		void RecentPayments()
		{
			Navigator.ViewReceipts();
		}

		/// <summary>
		/// The queued call may fire after disposal or after the query was cleared, so both cases
		/// are checked before searching.
		/// </summary>
		void Search()
		{
			if (IsDisposed)
			{
				return;
			}

			if (string.IsNullOrEmpty(this.searchQuery))
			{
				return;
			}

			IsBusy = true;
			Client.SearchHelpTopics(
				this.searchQuery,
				(topics, error) =>
					{
						IsBusy = false;

						if (IsDisposed)
						{
							return;
						}

						// The current collection is kept so it can be disposed once the new one is
						// in place.
						var updating = this.results;

						if (error != null)
						{
							// On error the result list is made empty, creating it if needed,
							// rather than set to null. IsSearchEmpty and IsSearchError then both
							// become true.
							if (this.results == null)
							{
								this.results = new ProjectedObservableCollection<HelpTopic, HelpTopicsItemViewModel>(new HelpTopic[] { }, t => new HelpTopicsItemViewModel(t));
							}
							this.results.Clear();

							this.resultsErrored = true;
							OnPropertyChanged("");
						}
						else
						{
							this.resultsErrored = false;
							// Every successful response gets a new projection instead of an edit
							// of the old one.
							this.results = new ProjectedObservableCollection<HelpTopic, HelpTopicsItemViewModel>(topics, t => new HelpTopicsItemViewModel(t));
							OnPropertyChanged("");

							// The old collection is disposed only after the change notice, so
							// bindings have moved to the new one first.
							if (updating != null)
							{
								updating.Dispose();
							}
						}
					});
		}

		void PayWithPrism()
		{
			Navigator.ViewBillPrismUpsell(false);
		}

		void OnSupportCasesCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			OnPropertyChanged("");
		}

		void OnBillerIssuesCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			OnPropertyChanged("");
		}

		void OnBillersCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			OnPropertyChanged("");
		}

		void OnReceiptsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			OnPropertyChanged("");
		}
	}
}

/*
 * Loads one biller by the ServiceID parameter, picks the sub-service named by SubServiceID, and
 * then loads biller issues before the first refresh runs. Once loaded, it listens to the biller,
 * the sub-service and the biller's documents, and each change re-raises every property through
 * OnPropertyChanged(""), which the override below follows with CanSubmit. The visibility flags
 * decide which commands and statements states show. The actions run one request at a time behind
 * operationPending, IsBusy, syncPending or IsEnrolling. Each callback clears its flag first and
 * then returns early if the screen was disposed, because OnDisposed unsubscribes and nulls biller
 * and sub.
 */
using System;
using System.ComponentModel;
using System.Linq;
using Dorladex.Models;
using Dorladex.Resources;

namespace Dorladex.ViewModels.Services.SubServices {
	/// <summary>
	/// The screen of one sub-service (one account at a biller), loaded by the ServiceID and
	/// SubServiceID parameters. Its sections have their own view models; this one drives the
	/// header, the options sheet, sync and the statements area. A biller with a single
	/// sub-service is archived or deleted as a whole from here.
	/// </summary>
	public class SubServiceViewModel : ViewModel {
		private readonly ICommand nicknameCommand;
		private readonly ICommand hideBillCommand;
		private readonly ICommand unhideBillCommand;
		private readonly ICommand hideBalanceCommand;
		private readonly ICommand unhideBalanceCommand;
		private readonly ICommand archiveCommand;
		private readonly ICommand advancedCommand;
		private readonly ICommand reportCommand;
		private readonly ICommand deleteCommand;
		private readonly ICommand syncCommand;
		private readonly ICommand viewIssueCommand;
		private readonly ICommand viewIssueHelpCommand;
		private readonly ICommand enrollCommand;
		/// <summary>
		/// biller and sub stay null until LoadService returns a biller that holds the requested
		/// sub-service. Properties that read sub without a null check reach it only through
		/// IsActive, IsReady or an explicit null test.
		/// </summary>
		private Biller biller;
		private SubService sub;
		private BillerIssue issue;
		private Logo logo;
		/// <summary>
		/// Keeps the Logo getter from starting a second LoadLogo while one is still in flight.
		/// </summary>
		private bool logoLoading;
		/// <summary>
		/// Guards every action that changes the biller, so a second tap waits for the first.
		/// </summary>
		private bool operationPending;
		/// <summary>
		/// True from the SyncService call until its callback, so IsSyncing is true even before the
		/// biller itself reports a sync in progress.
		/// </summary>
		private bool syncPending;
		private bool isEnrolling;

		/// <summary>
		/// The unhide commands call UpdateVisibility directly with no confirmation. The hide
		/// commands go through a confirmation dialog first.
		/// </summary>
		public SubServiceViewModel() {
			this.nicknameCommand = new Command(this.Nickname);
			this.hideBillCommand = new Command(this.HideBill);
			this.unhideBillCommand = new Command(() => this.UpdateVisibility(billHidden: false));
			this.hideBalanceCommand = new Command(this.HideBalance);
			this.unhideBalanceCommand = new Command(() => this.UpdateVisibility(balanceHidden: false));
			this.archiveCommand = new Command(this.Archive);
			this.advancedCommand = new Command(this.Advanced);
			this.reportCommand = new Command(this.Report);
			this.deleteCommand = new Command(this.Delete);
			this.syncCommand = new Command(this.Sync);
			this.viewIssueCommand = new Command(this.ViewIssue);
			this.viewIssueHelpCommand = new Command(this.ViewIssueHelp);
			this.enrollCommand = new Command(this.Enroll);
		}

		#region Commands

		public ICommand NicknameCommand => this.nicknameCommand;

		public ICommand HideBillCommand => this.hideBillCommand;

		public ICommand UnhideBillCommand => this.unhideBillCommand;

		public ICommand HideBalanceCommand => this.hideBalanceCommand;

		public ICommand UnhideBalanceCommand => this.unhideBalanceCommand;

		public ICommand ArchiveCommand => this.archiveCommand;

		public ICommand AdvancedCommand => this.advancedCommand;

		public ICommand ReportCommand => this.reportCommand;

		public ICommand DeleteCommand => this.deleteCommand;

		public ICommand SyncCommand => this.syncCommand;

		public ICommand ViewIssueCommand => this.viewIssueCommand;

		public ICommand ViewIssueHelpCommand => this.viewIssueHelpCommand;

		public ICommand EnrollCommand => this.enrollCommand;

		#endregion

		#region Properties

		public string Title => Strings.SubServiceTitle;

		/// <summary>
		/// The biller's detailed data is required as well as both objects, so IsSyncing and every
		/// statements state stay false until biller.Detailed is true.
		/// </summary>
		public bool IsReady => this.biller != null && this.sub != null && this.biller.Detailed;

		public bool CanSubmit => this.IsReady && !this.IsBusy && !this.IsDisposed && !this.operationPending;

		public string Name => this.biller != null ? this.biller.DisplayName : " ";

		public string AccountName => this.sub?.DisplayName;

		/// <summary>
		/// Same order as the service screen: archived, then a running sync, then the last sync
		/// unless it ended in a biller error.
		/// </summary>
		public string LastUpdated {
			get {
				if (this.biller != null) {
					if (this.biller.Archived) {
						return Strings.Archived;
					}
					if (this.IsSyncing) {
						return Strings.SyncingBiller;
					}
					// The sub-service's own sync time wins. The biller's LastSynced is used only
					// when the sub-service has none.
					var lastSynced = this.sub?.Synced ?? this.biller.LastSynced;
					// A BillerAlertServerError or BillerError status hides the timestamp, and the
					// getter falls through to null.
					if (lastSynced != null && this.biller.SyncStatus != SyncStatus.BillerAlertServerError && this.biller.SyncStatus != SyncStatus.BillerError) {
						return string.Format(Strings.LastSyncedFormat, lastSynced.Value.ToMinutesHoursDatePastString());
					}
				}
				return null;
			}
		}

		public Logo Logo {
			get {
				// The load starts lazily on the first read after the biller is set. The callback
				// assigns through the setter, which raises Logo so the binding reads again. If the
				// callback delivers null, nothing changes and the next read starts another load.
				if (this.biller != null && this.logo == null && !this.logoLoading && !this.IsDisposed) {
					this.logoLoading = true;
					this.Client.LoadLogo(this.biller, logo => {
						this.logoLoading = false;
						this.Logo = logo;
					});
				}
				return this.logo;
			}
			// Moves the Data handler from the old logo to the new one. OnDisposed assigns null so
			// the handler is removed from the last logo too.
			private set {
				if (this.logo != value) {
					if (this.logo != null) {
						this.logo.PropertyChanged -= this.OnLogoPropertyChanged;
					}
					this.logo = value;
					if (this.logo != null) {
						this.logo.PropertyChanged += this.OnLogoPropertyChanged;
					}
					this.OnPropertyChanged(nameof(this.Logo));
				}
			}
		}

		public string NicknameCommandText {
			get {
				if (this.sub != null) {
					// A null or empty nickname offers "add", otherwise "update". Before the
					// sub-service loads, a generic label is shown.
					return string.IsNullOrEmpty(this.sub.Nickname) ? Strings.CommandAddNickname : Strings.CommandUpdateNickname;
				}
				return Strings.CommandNickname;
			}
		}

		public bool IsUnhideBillCommandVisible => this.IsActive && this.sub.Hidden;

		/// <summary>
		/// The bill can be hidden unless the type is Balance, and the balance can be hidden unless
		/// the type is Bill. The unhide commands show whenever their flag is set, whatever the
		/// type.
		/// </summary>
		public bool IsHideBillCommandVisible => this.IsActive && !this.sub.Hidden && this.sub.Type != SubServiceType.Balance;

		public bool IsUnhideBalanceCommandVisible => this.IsActive && this.sub.BalanceHidden;

		public bool IsHideBalanceCommandVisible => this.IsActive && !this.sub.BalanceHidden && this.sub.Type != SubServiceType.Bill;

		/// <summary>
		/// Only a biller with this one sub-service is archived or deleted from here; otherwise the
		/// sub-service can only be hidden.
		/// </summary>
		public bool IsArchiveCommandVisible {
			get {
				if (!this.IsActive || !this.IsOnlySubService) {
					return false;
				}
				// Example: a single-sub-service biller with status Error or BillerError hides
				// Archive.
				var syncStatus = this.biller.SyncStatus;
				return syncStatus != SyncStatus.Error && syncStatus != SyncStatus.BillerError;
			}
		}

		/// <summary>
		/// Only null checks and the count are tested, so Delete stays visible for an archived
		/// biller or one in an error status, unlike Archive.
		/// </summary>
		public bool IsDeleteCommandVisible => this.biller != null && this.sub != null && this.IsOnlySubService;

		public bool IsSyncCommandVisible {
			get {
				// Suggestions, archived billers and billers without detail never offer sync.
				// Otherwise the sync status decides through IsSyncAllowed.
				if (this.biller != null && this.biller.Detailed && !this.biller.Archived && !this.biller.Type.IsSuggestion()) {
					return this.biller.SyncStatus.IsSyncAllowed();
				}
				return false;
			}
		}

		public bool IsSyncing => this.IsReady && (this.syncPending || this.biller.GetIsSyncInProgress());

		/// <summary>
		/// Only an Open issue counts. A non-open issue still held in the field makes HasIssue
		/// false, though ViewIssue only checks for null.
		/// </summary>
		public bool HasIssue => this.issue != null && this.issue.Status == BillerIssueStatus.Open;

		public string IssueSummary => this.HasIssue ? this.issue.Summary : null;

		public bool IsEnrolling {
			get { return this.isEnrolling; }
			private set {
				if (this.isEnrolling != value) {
					this.isEnrolling = value;
					this.OnPropertyChanged(nameof(this.IsEnrolling));
				}
			}
		}

		/// <summary>
		/// The statements area shows one of four states once statements are offered: enrolment,
		/// the list, a sync still looking for statements, or none found.
		/// </summary>
		public bool IsStatementEnrollmentVisible => this.IsStatementsOffered && !this.Client.Settings.EnrolledInStatements;

		public bool IsDocumentListVisible => this.IsStatementsEnrolled && this.HasDocuments;

		/// <summary>
		/// Once statements are offered and enrolled, documents for this sub-service show the list.
		/// With none, IsSyncing chooses between the syncing and empty states, so the two are never
		/// both true.
		/// </summary>
		public bool IsSyncingStatements => this.IsStatementsEnrolled && !this.HasDocuments && this.IsSyncing;

		public bool IsDocumentsEmpty => this.IsStatementsEnrolled && !this.HasDocuments && !this.IsSyncing;

		private bool IsActive => this.biller != null && this.sub != null && !this.biller.Archived;

		/// <summary>
		/// Counts every sub-service of the biller. With two, both Archive and Delete are hidden.
		/// </summary>
		private bool IsOnlySubService => this.biller.SubServices.Count == 1;

		/// <summary>
		/// Hidden sub-services, and users outside the PaperlessStatements split test group, see no
		/// statements area.
		/// </summary>
		private bool IsStatementsOffered => this.IsReady && !this.sub.Hidden && this.HasSplitTestGroup(SplitTestGroups6.PaperlessStatements);

		private bool IsStatementsEnrolled => this.IsStatementsOffered && this.Client.Settings.EnrolledInStatements;

		/// <summary>
		/// Documents are matched by SubServiceId, so documents of the biller's other sub-services
		/// do not count.
		/// </summary>
		private bool HasDocuments => this.biller.Documents.Any(d => d.SubServiceId == this.sub.Id);

		#endregion

		#region View Model

		protected override void OnInitialized() {
			var serviceId = this.GetParameter("ServiceID");
			var subServiceId = this.GetParameter("SubServiceID");

			this.IsBusy = true;
			this.Client.LoadService(serviceId, biller => {
				// Cleared before the disposal check, so the flag resets even if the screen has
				// already closed.
				this.IsBusy = false;

				if (this.IsDisposed) {
					return;
				}

				// A null biller and a missing sub-service id both end here: the miss is logged and
				// the screen goes back.
				var sub = biller?.GetSubServiceById(subServiceId);
				if (sub == null) {
					this.LogWarning("SubService not found. ServiceID={0}, SubServiceID={1}", serviceId, subServiceId);
					this.Close();
					return;
				}

				// The fields are set only after the sub-service is found, so a failed load leaves
				// the screen not ready and unsubscribed.
				this.biller = biller;
				this.sub = sub;
				this.biller.PropertyChanged += this.OnBillerPropertyChanged;
				// The sub-service shares the biller's handler, since either change re-raises every
				// property.
				this.sub.PropertyChanged += this.OnBillerPropertyChanged;
				this.biller.Documents.CollectionChanged += this.OnDocumentsCollectionChanged;

				// The refresh starts only after issues load, so it runs once per initialization.
				this.Client.LoadBillerIssues(error => {
					if (this.IsDisposed) {
						return;
					}

					this.issue = this.Client.BillerIssues.GetOpenByRecordId(this.biller.RecordId);
					// A "Refresh" parameter forces the refresh, and that also makes any refresh
					// error show.
					this.Refresh(this.HasParameter("Refresh"));
					this.OnPropertyChanged("");
				});
			});

			base.OnInitialized();
		}

		protected override void OnDisposed() {
			if (this.biller != null) {
				this.biller.PropertyChanged -= this.OnBillerPropertyChanged;
				this.biller.Documents.CollectionChanged -= this.OnDocumentsCollectionChanged;
				// Nulling the fields leaves IsActive and IsReady false. Callbacks that arrive
				// later return at their IsDisposed check before touching them.
				this.biller = null;
			}
			if (this.sub != null) {
				this.sub.PropertyChanged -= this.OnBillerPropertyChanged;
				this.sub = null;
			}
			this.Logo = null;
			base.OnDisposed();
		}

		protected override void OnPropertyChanged(string propertyName) {
			base.OnPropertyChanged(propertyName);
			// Raising CanSubmit with every notification lets bindings see IsBusy, disposal and
			// pending changes without each setter raising it.
			base.OnPropertyChanged(nameof(this.CanSubmit));
		}

		#endregion

		#region Actions

		private void Refresh(bool force) {
			if (this.operationPending) {
				return;
			}

			this.IsBusy = true;
			this.Client.RefreshService(force, this.biller.Id, error => {
				this.IsBusy = false;

				if (this.IsDisposed) {
					return;
				}

				if (error != null) {
					// As on the service screen, a quiet refresh only speaks up when the biller
					// never loaded in detail, and then closes the screen.
					if (force) {
						this.MessageBox.ShowError(error);
					}
					else if (!this.biller.Detailed) {
						this.MessageBox.ShowError(error, this.Close);
					}
					return;
				}

				this.OnPropertyChanged("");
			});
		}

		private void Sync() {
			if (this.operationPending || !this.IsReady) {
				return;
			}

			// An authentication error opens the credential update instead of syncing. A text
			// identification code asks for confirmation and then opens the same flow with the
			// extra flag.
			if (this.biller.SyncStatus == SyncStatus.AuthenticationError) {
				this.Navigator.UpdateService(this.biller, false);
				return;
			}

			if (this.biller.SyncExtendedStatus == SyncExtendedStatus.TextIdentificationCode) {
				this.MessageBox.ConfirmIdentificationCodeSync(this.biller.DisplayName, () => this.Navigator.UpdateService(this.biller, false, true));
				return;
			}

			// Sync does not set operationPending, so biller changes stay possible during a sync.
			// The full notify moves LastUpdated and IsSyncing to the syncing state before the
			// request leaves.
			this.syncPending = true;
			this.OnPropertyChanged("");
			this.Client.SyncService(this.biller, error => {
				this.syncPending = false;

				if (this.IsDisposed) {
					return;
				}

				if (error != null) {
					this.MessageBox.ShowError(error);
				}
				this.OnPropertyChanged("");
			});
		}

		private void Nickname() {
			if (!this.operationPending) {
				this.Navigator.ViewSubServiceNickname(this.biller, this.sub);
			}
		}

		private void HideBill() {
			this.MessageBox.ConfirmHideSubServiceBill(() => this.UpdateVisibility(billHidden: true));
		}

		private void HideBalance() {
			this.MessageBox.ConfirmHideSubServiceBalance(() => this.UpdateVisibility(balanceHidden: true));
		}

		/// <summary>
		/// Each command changes only its own flag and leaves the other one as it is (null).
		/// </summary>
		private void UpdateVisibility(bool? billHidden = null, bool? balanceHidden = null) {
			if (this.operationPending) {
				return;
			}

			this.operationPending = true;
			this.IsBusy = true;
			// billHidden and balanceHidden pass through as given, with the untouched one left
			// null.
			this.Client.UpdateSubServiceVisibility(this.biller, this.sub, billHidden, balanceHidden, error => {
				this.operationPending = false;
				this.IsBusy = false;

				if (this.IsDisposed) {
					return;
				}

				if (error != null) {
					this.MessageBox.ShowError(error);
					return;
				}

				this.OnPropertyChanged("");
			});
		}

		private void Archive() {
			if (this.operationPending) {
				return;
			}

			// operationPending is set only after the user confirms, so a cancelled dialog leaves
			// nothing to reset.
			this.MessageBox.ConfirmArchiveService(this.biller, () => {
				this.operationPending = true;
				this.IsBusy = true;

				this.Client.ArchiveService(this.biller, error => {
					this.operationPending = false;
					this.IsBusy = false;

					if (this.IsDisposed) {
						return;
					}

					if (error != null) {
						this.MessageBox.ShowError(error);
						return;
					}

					var text = string.Format(Strings.ServiceArchivedDescriptionFormat, this.biller.DisplayName);
					// Leaving the screen is handed to the toast as its callback rather than done
					// here.
					this.Notifications.ShowNotificationToast(Strings.ServiceArchived, text, () => this.Navigator.BackToBillersOrEntryPoint());
				});
			});
		}

		private void Delete() {
			if (this.operationPending) {
				return;
			}

			this.MessageBox.ConfirmDeleteService(this.biller, () => {
				this.operationPending = true;
				this.IsBusy = true;

				// RemoveService takes the whole biller, which matches Delete being offered only
				// when this is the biller's sole sub-service.
				this.Client.RemoveService(this.biller, error => {
					this.operationPending = false;
					this.IsBusy = false;

					if (this.IsDisposed) {
						return;
					}

					if (error != null) {
						this.MessageBox.ShowError(error);
						return;
					}

					var text = string.Format(Strings.ServiceRemovedDescriptionFormat, this.biller.DisplayName);
					this.Notifications.ShowNotificationToast(Strings.ServiceRemoved, text, () => this.Navigator.BackToBillersOrEntryPoint());
				});
			});
		}

		private void Advanced() {
			this.Navigator.ViewSubServiceAdvancedSettings(this.biller, this.sub);
		}

		private void Report() {
			// The support tree gets the latest bill of this sub-service, looked up by its id.
			this.Navigator.ViewSupportTree(this.biller, this.biller.GetLatestBill(this.sub.Id));
		}

		private void ViewIssue() {
			if (this.issue != null) {
				this.Navigator.ViewBillerIssue(this.issue);
			}
		}

		private void ViewIssueHelp() {
			this.Navigator.ViewHelpTopicPopup(HelpTopics.BillerIssue);
		}

		/// <summary>
		/// Enrolling makes the biller look for statements, so the area shows the syncing state
		/// until they arrive.
		/// </summary>
		private void Enroll() {
			// IsEnrolling guards enrolment instead of operationPending, so enrolment runs
			// alongside biller changes. Its setter notifies so bindings can follow.
			if (this.IsEnrolling) {
				return;
			}

			this.IsEnrolling = true;
			this.Client.EnrollInStatements(response => {
				this.IsEnrolling = false;

				if (this.IsDisposed) {
					return;
				}

				// Here the error arrives inside the response object rather than as the callback's
				// argument.
				if (response.Error != null) {
					this.MessageBox.ShowError(response.Error);
					return;
				}

				this.OnPropertyChanged("");
			});
		}

		private void Close() {
			// Used both when the sub-service is not found and after a quiet refresh fails on a
			// biller without detail.
			this.Navigator.Back();
		}

		private void OnBillerPropertyChanged(object sender, PropertyChangedEventArgs e) {
			this.OnPropertyChanged("");
		}

		private void OnDocumentsCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e) {
			this.OnPropertyChanged("");
		}

		private void OnLogoPropertyChanged(object sender, PropertyChangedEventArgs e) {
			// Only Data changes re-raise Logo. Other property changes on the logo are ignored.
			if (e.PropertyName == nameof(Models.Logo.Data)) {
				this.OnPropertyChanged(nameof(this.Logo));
			}
		}

		#endregion
	}
}

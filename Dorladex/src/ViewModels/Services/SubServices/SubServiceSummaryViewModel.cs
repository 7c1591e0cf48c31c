/*
 * Backs the summary screen for one sub-service of a biller. On initialization, Populate reads the
 * ServiceID and SubServiceID parameters, loads the biller through the client and looks up the
 * sub-service. Once both are found, it subscribes to change events on the biller, the sub-service
 * and their collections, and builds filtered, projected views of that sub-service's unpaid bills
 * and balance. Each of those events raises PropertyChanged with an empty name, so every notice,
 * description and visibility flag is recomputed from the current biller and sub state instead of
 * being cached. Commands mostly hand off to the Navigator; visibility changes and undismissing go
 * through the client with a callback and toggle IsBusy.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using Dorladex.Collections;
using Dorladex.Models;
using Dorladex.Resources;

namespace Dorladex.ViewModels.Services.SubServices {
	public class SubServiceSummaryViewModel : ViewModel {
		private readonly ICommand viewWebsiteCommand;
		private readonly ICommand updateCommand;
		private readonly ICommand selectCommand;
		private readonly ICommand inviteCommand;
		private readonly ICommand reminderCommand;
		private readonly ICommand syncCommand;
		private readonly ICommand unhideBillsCommand;
		private readonly ICommand unhideBalancesCommand;
		private readonly ICommand hideCommand;
		private readonly ICommand howSyncingWorksCommand;
		private readonly ICommand createMigratedAccountCommand;
		private readonly ICommand addMigratedBillerCommand;
		private readonly ICommand accountCommand;
		private readonly ICommand descriptionCommand;
		private readonly ICommand identificationCodeHelpCommand;
		/// <summary>
		/// Both stay null until the load callback finds the biller and the sub-service; most
		/// computed properties check them and return null or false until then.
		/// </summary>
		private Biller biller;
		private SubService sub;
		private FilteredProjectedObservableCollection<Bill, SubServiceUnpaidBillViewModel> unpaidBills;
		private FilteredProjectedObservableCollection<Balance, SubServiceBalanceViewModel> balances;
		/// <summary>
		/// Set while a visibility update is in flight so UpdateVisibility ignores repeated clicks;
		/// the client callback clears it on success and on error alike.
		/// </summary>
		private bool operationPending;

		public SubServiceSummaryViewModel() {
			this.accountCommand = new Command(Account);
			this.addMigratedBillerCommand = new Command(AddMigratedBiller);
			this.createMigratedAccountCommand = new Command(CreateMigratedAccount);
			this.descriptionCommand = new Command(DescriptionAction);
			this.hideCommand = new Command(Hide);
			this.howSyncingWorksCommand = new Command(HowSyncingWorks);
			this.identificationCodeHelpCommand = new Command(IdentificationCodeHelp);
			this.inviteCommand = new Command(Invite);
			this.reminderCommand = new Command(Reminder);
			this.selectCommand = new Command<SubServiceUnpaidBillViewModel>(Select);
			this.syncCommand = new Command(Sync);
			this.unhideBalancesCommand = new Command(UnhideBalances);
			this.unhideBillsCommand = new Command(UnhideBills);
			this.updateCommand = new Command(Update);
			this.viewWebsiteCommand = new Command(ViewWebsite);
		}

		public ICommand AddMigratedBillerCommand {
			get { return this.addMigratedBillerCommand; }
		}

		/// <summary>
		/// Both migration commands need a MigrationExists status plus the field their action reads:
		/// the record id for AddMigratedBiller, the create-account URL for CreateMigratedAccount.
		/// </summary>
		public bool IsAddMigratedBillerCommandVisible {
			get { return (this.biller != null) && (this.biller.SyncStatus == SyncStatus.MigrationExists) && !String.IsNullOrEmpty(this.biller.MigratedRecordId); }
		}

		public ICommand CreateMigratedAccountCommand {
			get { return this.createMigratedAccountCommand; }
		}

		public bool IsCreateMigratedAccountCommandVisible {
			get { return (this.biller != null) && (this.biller.SyncStatus == SyncStatus.MigrationExists) && !String.IsNullOrEmpty(this.biller.MigratedRecordCreateAccountUrl); }
		}

		public string CreateMigratedAccountUrl {
			get {
				return this.biller == null
					? null
					: this.biller.MigratedRecordCreateAccountUrl;
			}
		}

		public ICommand InviteCommand {
			get { return this.inviteCommand; }
		}

		/// <summary>
		/// The reminder and account commands split on the Bank category: banks get the account
		/// command, every other category gets the reminder. Both are false while the biller is
		/// unloaded.
		/// </summary>
		public bool IsReminderCommandVisible {
			get { return (this.biller != null) && (this.biller.Category != BillerCategory.Bank); }
		}

		public ICommand ReminderCommand {
			get { return this.reminderCommand; }
		}

		public bool IsAccountCommandVisible {
			get { return (this.biller != null) && (this.biller.Category == BillerCategory.Bank); }
		}

		public ICommand AccountCommand {
			get { return this.accountCommand; }
		}

		public ICommand SelectCommand {
			get { return this.selectCommand; }
		}

		public ICommand ViewWebsiteCommand {
			get { return this.viewWebsiteCommand; }
		}

		public ICommand UpdateCommand {
			get { return this.updateCommand; }
		}

		public ICommand SyncCommand {
			get { return this.syncCommand; }
		}

		public ICommand HideCommand {
			get { return this.hideCommand; }
		}

		public ICommand UnhideBillsCommand {
			get { return this.unhideBillsCommand; }
		}

		public ICommand UnhideBalancesCommand {
			get { return this.unhideBalancesCommand; }
		}

		public ICommand HowSyncingWorksCommand {
			get { return this.howSyncingWorksCommand; }
		}

		public ICommand IdentificationCodeHelpCommand {
			get { return this.identificationCodeHelpCommand; }
		}

		/// <summary>
		/// False when no sub is loaded, its balance is hidden or it is bill-only; otherwise true
		/// only if the filtered collection holds a balance whose Id equals the sub's BalanceId.
		/// </summary>
		public bool HasBalances {
			get {
				if ((this.sub == null) || this.sub.BalanceHidden || (this.sub.Type == SubServiceType.Bill)) {
					return false;
				}
				return (this.balances != null) && (this.balances.Count > 0);
			}
		}

		public ObservableCollection<SubServiceBalanceViewModel> Balances {
			get { return this.balances; }
		}

		/// <summary>
		/// The checks run in priority order and the first match wins. The combined hidden message
		/// is tested before the single ones; otherwise it could never be reached. Null when the
		/// biller or sub is missing or no case applies.
		/// </summary>
		public string Notice {
			get {
				if ((this.biller != null) && (this.sub != null)) {
					if (this.biller.Archived) {
						return Strings.ServiceArchivedNotice;
					}
					if (!String.IsNullOrEmpty(this.sub.Notice)) {
						return this.sub.Notice;
					}
					if (this.sub.BalanceHidden && this.sub.Hidden) {
						return Strings.SubServiceBillsBalancesHidden;
					}
					if (this.sub.BalanceHidden) {
						return Strings.SubServiceBalancesHidden;
					}
					if (this.sub.Hidden) {
						return Strings.SubServiceBillsHidden;
					}
					if (this.sub.Removed.HasValue) {
						// Bill and BalanceEcheck sub-services are named by BillName, other types
						// by BalanceName; the removal time is rendered with ToDaysString.
						return String.Format(Strings.RemovedSubServiceFormat, this.sub.Type == SubServiceType.BalanceEcheck || this.sub.Type == SubServiceType.Bill ? this.sub.BillName : this.sub.BalanceName, this.sub.Removed.Value.ToDaysString());
					}
					if ((this.biller.SyncStatus == SyncStatus.MigrationExists) && !String.IsNullOrEmpty(this.biller.MigratedRecordMessage)) {
						return this.biller.MigratedRecordMessage;
					}
					if (!String.IsNullOrEmpty(this.biller.Notice)) {
						return this.biller.Notice;
					}
					switch (this.biller.SyncStatus) {
						case SyncStatus.Locked:
							return String.Format(Strings.SummaryLockedFormat, this.sub.DisplayName);

						case SyncStatus.Outage:
							return String.Format(Strings.SummaryOutageFormat, this.sub.DisplayName);

						case SyncStatus.InvalidProofs:
							return String.Format(Strings.SummaryInvalidProofsFormat, this.sub.DisplayName);

						case SyncStatus.MissingProofs:
							return String.Format(Strings.SummaryMissingProofsFormat, this.sub.DisplayName);

						// Only detailed billers get a message here. With total 3, a count of 0 or
						// 1 uses the single format with the total, a count of 2 uses the multi
						// format with 2 and 3, and a count of 3 or more uses the plain valid
						// format.
						case SyncStatus.ValidationPending:
							if (this.biller.Detailed) {
								var total = this.biller.ProofsValidTotal;
								var count = this.biller.ProofsValidCount;
								if (count < total) {
									if (count <= 1) {
										return String.Format(Strings.ProofsValidSingleBillsFormat, this.sub.DisplayName, total);
									}
									return String.Format(Strings.ProofsValidMultiBillsFormat, this.sub.DisplayName, count, total);
								}
								return String.Format(Strings.ProofsValidBillsFormat, this.sub.DisplayName);
							}
							break;

						case SyncStatus.Closed:
							return String.Format(Strings.ClosedBillsFormat, this.sub.DisplayName);

						case SyncStatus.Pending:
							return String.Format(Strings.PendingBillsFormat, this.sub.DisplayName);

						// These statuses show the syncing message only before the first sync,
						// while LastSynced is empty; afterwards they fall through to null.
						case SyncStatus.Syncing:
						case SyncStatus.AuthenticationExpired:
							if (this.biller.LastSynced.IsEmpty()) {
								return String.Format(Strings.SyncingBillsFormat, this.sub.DisplayName);
							}
							break;
					}
				}
				return null;
			}
		}

		/// <summary>
		/// Non-null only for a detailed, non-archived biller whose sub is visible and not
		/// balance-only, in an active sync status, after at least one sync, and when the biller as
		/// a whole has no unpaid bills, not just this sub-service.
		/// </summary>
		public string Description {
			get {
				if ((this.biller != null) && (this.sub != null)) {
					if (this.biller.Archived || !this.biller.Detailed) {
						return null;
					}
					if (this.sub.Hidden || this.sub.Type == SubServiceType.Balance) {
						return null;
					}
					switch (this.biller.SyncStatus) {
						case SyncStatus.Syncing:
						case SyncStatus.Current:
						case SyncStatus.AttentionMajor:
						case SyncStatus.AuthenticationExpired:
							if (this.biller.LastSynced.HasValue && (this.biller.UnpaidBills.Count == 0)) {
								// No unpaid bills and bills have been synced at least once for the biller.
								return this.GetPayableDescription();
							}
							break;
					}
				}
				return null;
			}
		}

		public ICommand DescriptionCommand {
			get { return this.descriptionCommand; }
		}

		/// <summary>
		/// Unlike Description, this requires only that the biller has no unpaid bills; the archive,
		/// detail, visibility and sync-status checks are not applied. It returns null wherever
		/// GetPayableDescriptionCommandText finds no payable bill.
		/// </summary>
		public string DescriptionCommandText {
			get {
				if ((this.biller != null) && (this.sub != null) && (this.biller.UnpaidBills.Count == 0)) {
					// No unpaid bills.
					return this.GetPayableDescriptionCommandText();
				}
				return null;
			}
		}

		/// <summary>
		/// Null until the sub is loaded; bank billers get the bank-specific invite wording.
		/// </summary>
		public string InviteDescription {
			get {
				if (this.sub != null) {
					if (this.biller.Category == BillerCategory.Bank) {
						return String.Format(Strings.SummaryInviteBankDescription, this.sub.DisplayName);
					}
					
					return String.Format(Strings.SummaryInviteDescription, this.sub.DisplayName);
				}
				return null;
			}
		}

		/// <summary>
		/// True only for detailed, non-archived billers whose status is a proof problem, a lock, an
		/// outage or an existing migration.
		/// </summary>
		public bool IsAttentionRequired {
			get {
				if ((this.biller != null) && this.biller.Detailed && !this.biller.Archived) {
					switch (this.biller.SyncStatus) {
						case SyncStatus.InvalidProofs:
						case SyncStatus.Locked:
						case SyncStatus.MissingProofs:
						case SyncStatus.Outage:
						case SyncStatus.MigrationExists:
							return true;
					}
				}
				return false;
			}
		}

		/// <summary>
		/// Waiting and Reached split ValidationPending on count versus total, so together they
		/// cover every detailed, non-archived biller in that status.
		/// </summary>
		public bool IsPendingProofsValid {
			get { return this.IsPendingProofsValidWaiting || this.IsPendingProofsValidReached; }
		}

		public bool IsPendingProofsValidWaiting {
			get { return (this.biller != null) && this.biller.Detailed && !this.biller.Archived && (this.biller.SyncStatus == SyncStatus.ValidationPending) && (this.biller.ProofsValidCount < this.biller.ProofsValidTotal); }
		}

		public bool IsPendingProofsValidReached {
			get { return (this.biller != null) && this.biller.Detailed && !this.biller.Archived && (this.biller.SyncStatus == SyncStatus.ValidationPending) && (this.biller.ProofsValidCount >= this.biller.ProofsValidTotal); }
		}

		/// <summary>
		/// This flag and the state flags below return false for archived billers, whatever their
		/// sync status.
		/// </summary>
		public bool IsDeprecated {
			get {
				if (this.biller != null) {
					if (this.biller.Archived) {
						return false;
					}
					return this.biller.SyncStatus == SyncStatus.MigrationExists;
				}
				return false;
			}
		}

		public bool IsLocked {
			get {
				if (this.biller != null) {
					if (this.biller.Archived) {
						return false;
					}
					return this.biller.SyncStatus == SyncStatus.Locked;
				}
				return false;
			}
		}

		public bool IsLockedOrOutage {
			get {
				if (this.biller != null) {
					if (this.biller.Archived) {
						return false;
					}
					return (this.biller.SyncStatus == SyncStatus.Locked || this.biller.SyncStatus == SyncStatus.Outage);
				}
				return false;
			}
		}

		public bool IsIdentificationCodeRequired {
			get {
				if (this.biller != null) {
					if (this.biller.Archived) {
						return false;
					}
					return this.biller.SyncExtendedStatus == SyncExtendedStatus.IdentificationCode;
				}
				return false;
			}
		}

		/// <summary>
		/// Archived billers hide all three visibility commands. An unloaded biller does not hide
		/// them; the result then depends only on the sub.
		/// </summary>
		public bool IsUnhideBillsCommandVisible {
			get {
				if ((this.biller != null) && this.biller.Archived) {
					return false;
				}
				return (this.sub != null) && this.sub.Hidden;
			}
		}

		public bool IsHideBillsCommandVisible {
			get {
				if ((this.biller != null) && this.biller.Archived) {
					return false;
				}
				// Offered only when GetIsHidden reports the sub as not hidden and it has a removal
				// date.
				return (this.sub != null) && !this.sub.GetIsHidden() && this.sub.Removed.HasValue;
			}
		}

		public bool IsUnhideBalancesCommandVisible {
			get {
				if ((this.biller != null) && this.biller.Archived) {
					return false;
				}
				return (this.sub != null) && this.sub.BalanceHidden;
			}
		}

		/// <summary>
		/// Only missing or invalid proofs make an update available, and never for an archived
		/// biller.
		/// </summary>
		public bool CanUpdate {
			get {
				if (this.biller != null) {
					if (this.biller.Archived) {
						return false;
					}
					switch (this.biller.SyncStatus) {
						case SyncStatus.InvalidProofs:
						case SyncStatus.MissingProofs:
							return true;
					}
				}
				return false;
			}
		}

		/// <summary>
		/// Hidden or balance-only sub-services report no unpaid bills, whatever the filtered
		/// collection holds.
		/// </summary>
		public bool HasUnpaidBills {
			get {
				if ((this.sub != null) && this.sub.Hidden) {
					return false;
				}
				if ((this.sub != null) && (this.sub.Type == SubServiceType.Balance)) {
					return false;
				}
				return (this.unpaidBills != null) && (this.unpaidBills.Count > 0);
			}
		}

		/// <summary>
		/// The singular title is used only for exactly one bill; zero bills gets the plural title.
		/// Null before the collection exists.
		/// </summary>
		public string UnpaidBillsTitle {
			get {
				if (this.unpaidBills != null) {
					var count = this.unpaidBills.Count;
					if (count == 1) {
						return Strings.SummaryUpcomingBill;
					}
					return Strings.SummaryUpcomingBills;
				}
				return null;
			}
		}

		public ObservableCollection<SubServiceUnpaidBillViewModel> UnpaidBills {
			get { return this.unpaidBills; }
		}

		/// <summary>
		/// Populate only starts the load; the data arrives through the LoadService callback, which
		/// may run after base initialization.
		/// </summary>
		protected override void OnInitialized() {
			this.Populate();
			base.OnInitialized();
		}

		/// <summary>
		/// Detaches every handler attached in Populate so the biller and sub-service no longer
		/// reference this instance, then disposes the projected collections. Removing a handler
		/// that was never added has no effect.
		/// </summary>
		protected override void OnDisposed() {
			if (this.biller != null) {
				this.biller.PropertyChanged -= this.OnBillerPropertyChanged;
				this.biller.Balances.CollectionChanged -= this.OnBalancesCollectionChanged;
				this.biller.PaidBills.CollectionChanged -= this.OnBillsCollectionChanged;
				this.biller.UnpaidBills.CollectionChanged -= this.OnBillsCollectionChanged;
				this.biller = null;
			}
			if (this.sub != null) {
				this.sub.PropertyChanged -= this.OnSubServicePropertyChanged;
				this.sub = null;
			}
			if (this.unpaidBills != null) {
				this.unpaidBills.CollectionChanged -= this.OnBillsCollectionChanged;
				this.unpaidBills.Dispose();
				this.unpaidBills = null;
			}
			if (this.balances != null) {
				this.balances.CollectionChanged -= this.OnBalancesCollectionChanged;
				this.balances.Dispose();
				this.balances = null;
			}
			base.OnDisposed();
		}

		/// <summary>
		/// If the biller is null, or the view model was disposed before the callback ran, or no
		/// sub-service matches the id, nothing is subscribed and every property keeps its empty
		/// default.
		/// </summary>
		private void Populate() {
			var id = this.GetParameter("ServiceID");
			var subServiceId = this.GetParameter("SubServiceID");
			this.Client.LoadService(id, biller => {
				if ((biller != null) && !this.IsDisposed) {
					this.biller = biller;
					this.sub = this.biller.GetSubServiceById(subServiceId);

					if (this.sub != null) {
						this.biller.PropertyChanged += this.OnBillerPropertyChanged;
						this.biller.Balances.CollectionChanged += this.OnBalancesCollectionChanged;
						this.biller.PaidBills.CollectionChanged += this.OnBillsCollectionChanged;
						this.sub.PropertyChanged += this.OnSubServicePropertyChanged;
						// The filter and projection lambdas read this.sub when they run, not when
						// they are created, so they depend on the field keeping the value assigned
						// here.
						this.unpaidBills = new FilteredProjectedObservableCollection<Bill, SubServiceUnpaidBillViewModel>(this.biller.UnpaidBills, b => (b.SubServiceId == this.sub.Id), b => new SubServiceUnpaidBillViewModel(this.biller, this.sub, b));
						this.unpaidBills.CollectionChanged += this.OnBillsCollectionChanged;
						this.balances = new FilteredProjectedObservableCollection<Balance, SubServiceBalanceViewModel>(this.biller.Balances, b => (b.Id == this.sub.BalanceId), b => new SubServiceBalanceViewModel(b));
						this.balances.CollectionChanged += this.OnBalancesCollectionChanged;
						// An empty property name tells bindings that all properties changed,
						// refreshing the whole screen at once.
						this.OnPropertyChanged("");
					}
				}
			});
		}

		private void Invite() {
			this.Navigator.ViewShare(false, false, false, false, null, null);
		}

		private void Reminder() {
			this.Navigator.AddReminder(this.biller, false);
		}

		private void Account() {
			this.Navigator.AddAccount(AccountType.Banking);
		}

		private void HowSyncingWorks() {
			this.Navigator.ViewHelpTopic(new HelpTopic {
				Id = "5b1fa05f853a4154b06f676e101d0839"
			});
		}

		private void IdentificationCodeHelp() {
			this.Navigator.ViewHelpTopicPopup("50d7eaf8e46b498197dd1242d1836021");
		}

		private void ViewWebsite() {
			// Uses the first Website contact; a biller without one makes the command do nothing.
			var contact = this.biller.Contacts.FirstOrDefault(c => c.Type == ContactType.Website);
			if (contact != null) {
				this.Navigator.Launch(contact, this.sub.DisplayName, this.biller.Number);
			}
		}

		private void Update() {
			this.Navigator.UpdateService(this.biller, false, false);
		}

		private void Select(SubServiceUnpaidBillViewModel unpaidBill) {
			this.Navigator.ViewBill(this.biller, unpaidBill.Bill);
		}

		/// <summary>
		/// Billers that need an identification code must confirm in a message box before the sync
		/// request; other billers sync immediately. The last argument is true here but false in
		/// Update.
		/// </summary>
		private void Sync() {
			if (this.biller.SyncExtendedStatus == SyncExtendedStatus.IdentificationCode) {
				this.MessageBox.ConfirmIdentificationCodeSync(this.biller.DisplayName, () => {
					this.Navigator.UpdateService(this.biller, false, true);
				});
			}
			else {
				this.Navigator.UpdateService(this.biller, false, true);
			}
		}

		private void Hide() {
			this.UpdateVisibility(true, true);
		}

		private void UnhideBills() {
			this.UpdateVisibility(billHidden: false);
		}

		private void UnhideBalances() {
			this.UpdateVisibility(balanceHidden: false);
		}

		/// <summary>
		/// Hide passes true for both flags; each unhide command passes false for its own flag and
		/// leaves the other one null. The flags are cleared before the disposed check, so a
		/// disposed instance never leaves them stuck.
		/// </summary>
		private void UpdateVisibility(bool? billHidden = null, bool? balanceHidden = null) {
			if (this.operationPending) {
				return;
			}

			this.operationPending = true;
			this.IsBusy = true;

			this.Client.UpdateSubServiceVisibility(this.biller, this.sub, billHidden, balanceHidden, error => {
				this.operationPending = false;
				this.IsBusy = false;
				if (this.IsDisposed) {
					return;
				}

				if (error != null) {
					this.MessageBox.ShowError(error);
				}
				else {
					// After a successful update, every property is raised again so the notices and
					// hide or unhide commands reflect the new state.
					this.OnPropertyChanged("");
				}
			});
		}

		private void AddMigratedBiller() {
			var id = this.biller.MigratedRecordId;
			if (!String.IsNullOrEmpty(id)) {
				this.Navigator.AddService(new Record {
					Id = id
				}, this.biller.Category, RecordType.Service, false);
			}
		}

		private void CreateMigratedAccount() {
			var url = this.biller.MigratedRecordCreateAccountUrl;
			if (!String.IsNullOrEmpty(url)) {
				this.Navigator.Launch(url);
			}
		}

		/// <summary>Gets the payment description to display, if no unpaid bills.</summary>
		/// <returns>The payment description. Can be null.</returns>
		private string GetPayableDescription() {
			// When pay-anytime is unavailable or GetPayableBill returns null, the method falls
			// back to the plain no-bills message.
			if (this.Client.Settings.PayAnytimeAvailable) {
				var paidBill = this.biller.GetPayableBill(this.sub.Id);
				if (paidBill != null) {
					if (paidBill.Dismissed) {
						return String.Format(Strings.SummaryPayableDismissed, paidBill.DismissedDate.ToDateString());
					}
					else if (paidBill.Skipped) {
						return String.Format(Strings.SummaryPayableSkipped, paidBill.DismissedDate.ToDateString());
					}
					else if (paidBill.Status == BillStatus.Partial || paidBill.Status == BillStatus.Late) {
						if ((paidBill.RemainingMinimumDue != null) && (paidBill.RemainingMinimumDue.Value > 0)) {
							return String.Format(Strings.SummaryPayableRemainingMinimumDue, this.sub.DisplayName, paidBill.RemainingMinimumDue.Value.ToCurrencyUsd());
						}
						else if ((paidBill.RemainingAmountDue != null) && (paidBill.RemainingAmountDue.Value > 0)) {
							return String.Format(Strings.SummaryPayableRemainingAmountDue, this.sub.DisplayName, paidBill.RemainingAmountDue.Value.ToCurrencyUsd());
						}
					}

					if (this.biller.Settings.OutOfBandPaymentsDisabled) {
						return String.Format(Strings.SummaryPayableEmptyDisabled, this.sub.DisplayName);
					}

					return String.Format(Strings.SummaryPayableEmpty, this.sub.DisplayName);
				}

			}

			return String.Format(Strings.SummaryNoBillsFormat, this.sub.DisplayName);
		}

		/// <summary>
		/// Follows the same branches as GetPayableDescription so the button label matches the
		/// description. Where the description falls back to the no-bills text, this returns null,
		/// so no command text is shown.
		/// </summary>
		private string GetPayableDescriptionCommandText() {
			if (this.Client.Settings.PayAnytimeAvailable) {
				var paidBill = this.biller.GetPayableBill(this.sub.Id);
				if (paidBill != null) {
					if (paidBill.Dismissed) {
						return Strings.CommandUnmarkDismissed;
					}
					else if (paidBill.Skipped) {
						return Strings.CommandUnmarkSkipped;
					}
					else if (paidBill.Status == BillStatus.Partial || paidBill.Status == BillStatus.Late) {
						if ((paidBill.RemainingMinimumDue != null) && (paidBill.RemainingMinimumDue.Value > 0)) {
							return Strings.CommandMakeAPayment;
						}
						else if ((paidBill.RemainingAmountDue != null) && (paidBill.RemainingAmountDue.Value > 0)) {
							return Strings.CommandMakeAPayment;
						}
					}

					if (this.biller.Settings.OutOfBandPaymentsDisabled) {
						return Strings.CommandWhyCantIMakeAPayment;
					}

					return Strings.CommandMakeAPayment;
				}

			}

			return null;
		}

		private void DescriptionAction() {
			// Takes the same branches as the label text, but does not check PayAnytimeAvailable,
			// and does nothing when there is no payable bill.
			var paidBill = this.biller.GetPayableBill(this.sub.Id);
			if (paidBill != null) {
				if (paidBill.Dismissed) {
					this.UndismissBill(paidBill);
				}
				else if (paidBill.Skipped) {
					this.UndismissBill(paidBill);
				}
				else if (paidBill.Status == BillStatus.Partial || paidBill.Status == BillStatus.Late) {
					if ((paidBill.RemainingMinimumDue != null) && (paidBill.RemainingMinimumDue.Value > 0)) {
						this.Navigator.ViewMakePayment(this.biller, this.sub);
						return;
					}
					else if ((paidBill.RemainingAmountDue != null) && (paidBill.RemainingAmountDue.Value > 0)) {
						this.Navigator.ViewMakePayment(this.biller, this.sub);
						return;
					}
				}

				// The dismissed and skipped branches above do not return. Without this check, an
				// undismissed bill would also open the payment screen or the disabled message.
				if (paidBill.Dismissed || paidBill.Skipped) {
					return;
				}

				// When out-of-band payments are disabled, the action explains why instead of
				// navigating, matching the label from GetPayableDescriptionCommandText.
				if (this.biller.Settings.OutOfBandPaymentsDisabled) {
					this.MessageBox.ShowMessage(Strings.SummaryPayableDisabledTitle, String.Format(Strings.SummaryPayableDisabledDescription, this.sub.DisplayName));
				}
				else {
					this.Navigator.ViewMakePayment(this.biller, this.sub);
				}
			}
		}

		/// <summary>
		/// Unlike UpdateVisibility, this has no pending guard and triggers no refresh of its own;
		/// the screen updates only if the subscribed change handlers fire. Errors are shown only if
		/// the instance is not yet disposed.
		/// </summary>
		private void UndismissBill(Bill bill) {
			this.IsBusy = true;

			this.Client.UndismissBill(this.biller, bill, error => {
				this.IsBusy = false;

				if (this.IsDisposed) {
					return;
				}

				if (error != null) {
					this.MessageBox.ShowError(error);
				}
			});
		}

		/// <summary>
		/// All four change handlers perform the same full refresh, whichever biller, sub-service or
		/// collection event fired.
		/// </summary>
		private void OnBalancesCollectionChanged(object sender, NotifyCollectionChangedEventArgs e) {
			this.OnPropertyChanged("");
		}

		private void OnBillsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e) {
			this.OnPropertyChanged("");
		}

		private void OnBillerPropertyChanged(object sender, PropertyChangedEventArgs e) {
			this.OnPropertyChanged("");
		}

		private void OnSubServicePropertyChanged(object sender, PropertyChangedEventArgs e) {
			this.OnPropertyChanged("");
		}
	}
}

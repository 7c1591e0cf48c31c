/*
 * Drives the screen where an account is either linked to an existing account or set up to sync
 * through one of its possible records. Initialization chains three loads: all accounts, then the
 * target account, then the records for its PossibleRecordIds. IsReady becomes true and every
 * property refreshes only after the last load succeeds. The New, FromPayBill and FirstRun
 * navigation parameters decide where error dialogs, Skip and a finished link lead.
 * operationPending holds off the other commands while a link request runs.
 */
using System;
using System.Linq;
using System.Windows.Input;
using System.Collections.ObjectModel;

using Dorladex.Models;
using Dorladex.Collections;

using Strings = Dorladex.Resources.Strings;

namespace Dorladex.ViewModels.Accounts
{
	public class AddAccountSyncChoiceViewModel : ViewModel
	{
		private readonly ICommand selectAccountCommand;
		private readonly ICommand selectRecordCommand;
		private readonly ICommand helpLinkCommand;
		private readonly ICommand helpCommand;
		private readonly ICommand skipCommand;
		private Account account;
		private bool isReady;

		private ProjectedObservableCollection<Record, AddAccountSyncChoiceServiceViewModel> records;
		private FilteredProjectedObservableCollection<Account, AddAccountSyncChoiceAccountViewModel> accounts;

		/// <summary>
		/// Set only while LinkAccounts is in flight. Close, Skip, Help, HelpLink and SelectRecord
		/// do nothing while it is set, and SelectAccount checks it inside its confirmation
		/// callback.
		/// </summary>
		private bool operationPending;

		public AddAccountSyncChoiceViewModel()
		{
			this.helpCommand = new Command(this.Help);
			this.helpLinkCommand = new Command(this.HelpLink);
			this.selectAccountCommand = new Command<AddAccountSyncChoiceAccountViewModel>(this.SelectAccount);
			this.selectRecordCommand = new Command<AddAccountSyncChoiceServiceViewModel>(this.SelectRecord);
			this.skipCommand = new Command(this.Skip);
		}

		public ICommand HelpCommand
		{
			get
			{
				return this.helpCommand;
			}
		}

		public bool IsHelpCommandVisible
		{
			get
			{
				return !this.IsFirstRun;
			}
		}

		public ICommand HelpLinkCommand
		{
			get
			{
				return this.helpLinkCommand;
			}
		}

		public ICommand SelectAccountCommand
		{
			get
			{
				return this.selectAccountCommand;
			}
		}

		public ICommand SelectRecordCommand
		{
			get
			{
				return this.selectRecordCommand;
			}
		}

		public ICommand SkipCommand
		{
			get
			{
				return this.skipCommand;
			}
		}

		public bool IsSkipCommandVisible
		{
			get
			{
				return this.IsNew || this.IsFromPayBill || this.IsFirstRun;
			}
		}

		public bool IsReady
		{
			get
			{
				return this.isReady;
			}
		}

		public bool IsNew
		{
			get
			{
				return this.HasParameter("New");
			}
		}

		public bool IsFromPayBill
		{
			get
			{
				return this.HasParameter("FromPayBill");
			}
		}

		public bool IsFirstRun
		{
			get
			{
				return this.HasParameter("FirstRun");
			}
		}

		public string Description
		{
			get
			{
                // When linkable accounts exist, the text names the account number with every
                // non-digit removed, so "12-34 56" becomes "123456". Otherwise it names the
                // account; either way FromPayBill picks the bill-payment wording.
                if (account != null)
                {
                    if (this.HasLinkableAccounts)
                    {
                        var accountNumber = this.account.Number;
                        accountNumber = RegexUtility.Replace(accountNumber, @"[^\d]", "");

                        return string.Format(
                            this.IsFromPayBill 
                                ? Strings.AccountSyncChoicePayBillDescription
                                : Strings.AccountSyncChoiceDescription,
                            accountNumber);
                    }
                    else
                    {
                        return string.Format(
                            this.IsFromPayBill 
                                ? Strings.AccountSyncRecordsPayBillDescription
                                : Strings.AccountSyncRecordsDescription,
                            account.Name);
                    }
                }
                return null;
            }
		}

		public string TitleAccounts
		{
			get
			{
				if (this.accounts != null)
				{
					// Exactly one account gets the singular title; zero or several get the plural
					// one. The title stays null until the collection is built.
					return this.accounts.Count == 1 
						? Strings.AccountSyncChoiceExisting
						: Strings.AccountSyncChoiceExistingMultiple;
				}

				return null;
			}
		}

		public string TitleRecords
		{
			get
			{
				if (this.records != null)
				{
					return this.records.Count == 1 
						? Strings.AccountSyncChoiceNew
						: Strings.AccountSyncChoiceNewMultiple;
				}

				return null;
			}
		}

		public ObservableCollection<AddAccountSyncChoiceAccountViewModel> Accounts
		{
			get { return this.accounts; }
		}

		public ObservableCollection<AddAccountSyncChoiceServiceViewModel> Records
		{
			get { return this.records; }
		}

		public AccountType AccountType
		{
			get { return this.account != null ? this.account.Type : AccountType.Unknown; }
		}

		public bool HasLinkableAccounts
		{
			// False until the target account has loaded and the filtered collection exists.
			get { return this.accounts != null && this.accounts.Count > 0; }
		}

		protected override void OnInitialized()
		{
			this.Populate();
			base.OnInitialized();
		}

		protected override void OnDisposed()
		{
			this.account = null;

			if (this.records != null)
			{
				this.records.Dispose();
				this.records = null;
			}

			if (this.accounts != null)
			{
				this.accounts.Dispose();
				this.accounts = null;
			}

			base.OnDisposed();
		}

		protected override void OnPropertyChanged(string propertyName)
		{
			// Every notification is followed by one for CanSubmit, so bindings to it re-evaluate
			// after any change.
			base.OnPropertyChanged(propertyName);
			base.OnPropertyChanged("CanSubmit");
		}

		private void Populate()
		{
			// IsBusy covers each chained load in turn. Each callback clears it, then sets it again
			// before starting the next request.
			this.IsBusy = true;

			Client.LoadAccounts(
				error =>
				{
					this.IsBusy = false;
					// IsBusy is cleared before the disposal check, so the flag is reset even when
					// the screen has already gone.
					if (IsDisposed) { return; }

					if (error != null)
					{
						// On a New flow, dismissing the error skips ahead; otherwise it closes the
						// screen. The later load failures follow the same rule.
						if (this.IsNew)
						{
							this.MessageBox.ShowError(error, this.Skip);
						}
						else
						{
							this.MessageBox.ShowError(error, this.Close);
						}
						return;
					}

					this.IsBusy = true;

					string accountId = null;
					if (this.IsFirstRun)
					{
						// On first run the target is the first account in the client's list; it is
						// null when the list is empty.
						accountId = this.Client.Accounts.Select(a => a.Id).FirstOrDefault();
					}
					else
					{
						accountId = this.GetParameter("AccountID");
					}

					this.Client.LoadAccount(
						accountId,
						account =>
						{
							this.IsBusy = false;
							if (this.IsDisposed) { return; }

							if (account == null)
							{
								this.LogWarning("Account not found. AccountID={0}", accountId);
								if (this.IsNew)
								{
									this.MessageBox.ShowError(ServiceError.ServerInternalError(), this.Skip);
								}
								else
								{
									this.MessageBox.ShowError(ServiceError.ServerInternalError(), this.Close);
								}
								return;
							}

							this.account = account;
							// Accounts is a filtered projection of Client.Accounts that keeps only
							// accounts the target can link to and wraps each in a row view model.
							// It is built before records load, so HasLinkableAccounts is already
							// settled at the final refresh.
							this.accounts = new FilteredProjectedObservableCollection<Account, AddAccountSyncChoiceAccountViewModel>(this.Client.Accounts, a => this.account.CanLink(a), a => new AddAccountSyncChoiceAccountViewModel(a));
							this.PopulateRecords();
						});
				});
		}

		private void PopulateRecords()
		{
			this.IsBusy = true;

			this.Client.LoadRecords(
				this.account.PossibleRecordIds,
				(error, records) =>
				{
					this.IsBusy = false;
					if (this.IsDisposed) { return; }

					if (error != null)
					{
						this.LogWarning("Could not retrieve records. AccountID={0}, RecordIDs={1}", this.account.Id, string.Join(",", this.account.PossibleRecordIds));
						if (this.IsNew)
						{
							this.MessageBox.ShowError(error, this.Skip);
						}
						else
						{
							this.MessageBox.ShowError(error, this.Close);
						}
						return;
					}

					// isReady and records are both set before the single empty-name notification,
					// so that one refresh updates every dependent property.
					this.isReady = true;
					this.records = new ProjectedObservableCollection<Record, AddAccountSyncChoiceServiceViewModel>(records, r => new AddAccountSyncChoiceServiceViewModel(r));
					this.OnPropertyChanged(string.Empty);
				});
		}

		private void Close()
		{
			if (operationPending) return;

			// On first run, closing finishes the first-run flow instead of navigating back.
			if (this.IsFirstRun)
			{
				this.CompleteFirstRun();
				return;
			}
			this.Navigator.Back();
		}

		private void Skip()
		{
			if (operationPending) return;

			// Precedence: a bill-payment origin returns to that bill, then first run finishes
			// onboarding, and otherwise navigation goes back to the accounts list or entry point.
			if (this.IsFromPayBill)
			{
				Navigator.ViewHomeScreenBill(
					this.GetParameter("PayBillId"),
					this.GetParameter("PayBillDate"),
					this.GetParameterAsBoolean("PayBillFirst"));
				return;
			}

			if (this.IsFirstRun)
			{
				this.CompleteFirstRun();
				return;
			}

			this.Navigator.BackToAccountsOrEntryPoint();
		}

		private void Help()
		{
			if (operationPending) return;

			this.Navigator.AddAccountSyncHelp(this.account);
		}

		private void HelpLink()
		{
			if (operationPending) return;

			this.Navigator.ViewHelpTopic(new HelpTopic() { Id = "7bbb762915a842248b31f9013a5b161c" });
		}

		private void CompleteFirstRun()
		{
			this.IsBusy = true;

			// Once the callback arrives, the screen moves to the entry point even if the settings
			// update failed, unless it has been disposed.
			this.Client.UpdateSettings(
				firstRunProgress: FirstRunProgress.Completed,
				callback: error =>
				{
					this.IsBusy = false;
					if (this.IsDisposed) { return; }

					this.Navigator.EntryPoint();
				});
		}

		private void SelectAccount(AddAccountSyncChoiceAccountViewModel account)
		{
			// The link starts only after the user confirms. The guard inside the callback stops a
			// second confirmation from starting a second request.
			this.MessageBox.ConfirmLinkAccounts(this.account, account.Account, () =>
				{
					if (this.operationPending) return;

					this.operationPending = true;
					this.IsBusy = true;
					// The chosen row is marked busy too, so its own visuals show progress.
					account.IsBusy = true;

					this.Client.LinkAccounts(
						this.account,
						account.Account,
						error =>
						{
							this.IsBusy = false;
							// operationPending is cleared before the disposal check, so the flag
							// never stays set.
							this.operationPending = false;
							if (this.IsDisposed) { return; }

							account.IsBusy = false;

							if (error != null)
							{
								this.MessageBox.ShowError(error, null);
							}
							else
							{
								// After a successful link, a toast is shown whose action
								// navigates: back to the bill when FromPayBill, to the accounts
								// list when New, and otherwise through Close, which may finish
								// first run.
								var description = string.Format(Strings.AccountSyncLinkedDescription, this.account.DisplayName);
								this.Notifications.ShowNotificationToast(
									Strings.AccountSyncLinkedTitle,
									description,
									() =>
									{
										if (this.IsFromPayBill)
										{
											Navigator.ViewHomeScreenBill(
												this.GetParameter("PayBillId"),
												this.GetParameter("PayBillDate"),
												this.GetParameterAsBoolean("PayBillFirst"));
											return;
										}

										if (this.IsNew)
										{
											this.Navigator.BackToAccountsOrEntryPoint();
											return;
										}
									this.Close();
								});
							}
						});
				});
		}

		private void SelectRecord(AddAccountSyncChoiceServiceViewModel record)
		{
			// Choosing a record opens the sync setup for that record with the current account,
			// passing the first-run flag along.
			if (operationPending) return;

			this.Navigator.AddAccountSync(this.account, record.Record, true, this.IsFirstRun);
		}
	}
}

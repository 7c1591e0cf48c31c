/*
 * Shows the linked-balance section for an account and lets the user unlink it. Populate loads the
 * account named by AccountID, subscribes to its changes and refreshes every property on any
 * change; disposal unsubscribes. BalanceNameUnverified chooses the description text and the unlink
 * button text. It also decides whether Unlink calls the service or only shows an explanatory
 * message.
 */
using System.ComponentModel;
using System.Windows.Input;

using Dorladex.Models;

namespace Dorladex.ViewModels.Accounts
{
	public class LinkedAccountViewModel : ViewModel
	{
		private readonly ICommand commandUnlink;
		private Account account;

		public LinkedAccountViewModel()
		{
			this.commandUnlink = new Command(this.Unlink);
		}

		public bool IsReady
		{
			get { return this.account != null && this.account.Detailed; }
		}

		public bool IsSectionVisible
		{
			get
			{
				// The section appears only for a loaded account that is not hidden, is not in
				// HiddenSyncAnomaly status and has a balance name.
				return this.account != null
					&& !this.account.Hidden
					&& this.account.Status != AccountStatus.HiddenSyncAnomaly
					&& !string.IsNullOrEmpty(this.account.BalanceName);
			}
		}

		public string Description
		{
			get
			{
				if (this.account != null)
				{
					var balanceName = string.Empty;

					// Without a balance nickname the balance name is used; otherwise it reads like
					// "Name (Nickname)".
					if (string.IsNullOrEmpty(this.account.BalanceNickname))
					{
						balanceName = this.account.BalanceName;
					}
					else
					{
						balanceName = string.Format("{0} ({1})", this.account.BalanceName, this.account.BalanceNickname);
					}


					// The composed balance name is then placed into one of two format strings,
					// chosen by BalanceNameUnverified.
					if (this.account.BalanceNameUnverified)
					{
						return string.Format(Resources.Strings.AccountLinkedDescription, balanceName);
					}
					else
					{
						return string.Format(Resources.Strings.AccountLinkedAutomaticDescription, balanceName);
					}
				}
				return null;
			}
		}

		public ICommand UnlinkCommand
		{
			get { return this.commandUnlink; }
		}

		public string UnlinkCommandText
		{
			get
			{
				// Null until the account loads. After that, BalanceNameUnverified picks the
				// enabled or disabled unlink wording.
				if (this.account != null)
				{
					if (this.account.BalanceNameUnverified)
					{
						return Resources.Strings.CommandUnlink;
					}
					else
					{
						return Resources.Strings.CommandUnlinkDisabled;
					}
				}
				return null;
			}
		}

		protected override void OnInitialized()
		{
			this.Populate();
			base.OnInitialized();
		}

		protected override void OnDisposed()
		{
			if (this.account != null)
			{
				this.account.PropertyChanged -= this.OnAccountPropertyChanged;
				this.account = null;
			}

			base.OnDisposed();
		}

		private void Populate()
		{
			var accountId = this.GetParameter("AccountID");

			this.Client.LoadAccount(
				accountId,
				account =>
				{
					// A null result leaves the view model empty, so IsReady and IsSectionVisible
					// stay false and no handler is attached.
					if (account != null)
					{
						this.account = account;
						this.account.PropertyChanged += this.OnAccountPropertyChanged;
						this.OnPropertyChanged(string.Empty);
					}
				});
		}

		private void Unlink()
		{
			// An unverified link is removed immediately, with no confirmation step. Otherwise the
			// user only sees a message explaining why unlinking is unavailable.
			if (this.account.BalanceNameUnverified)
			{
				this.UnlinkAccounts();
				return;
			}

			this.MessageBox.ShowMessage(Resources.Strings.AccountUnlinkDisabledTitle, Resources.Strings.AccountUnlinkDisabledDescription);
		}

		private void UnlinkAccounts()
		{
			this.IsBusy = true;

			this.Client.UnlinkAccounts(
				this.account,
				error =>
				{
					this.IsBusy = false;
					// IsBusy is cleared before the disposal check so the flag resets even after
					// the screen closes.
					if (this.IsDisposed) { return; }

					if (error != null)
					{
						this.MessageBox.ShowError(error, null);
					}
					else
					{
						// On success, a toast is shown whose action navigates to the accounts list
						// or entry point, since the screen may no longer apply.
						this.Notifications.ShowNotificationToast(
							Resources.Strings.AccountUnlinkedTitle,
							Resources.Strings.AccountUnlinkedDescription,
							() => Navigator.BackToAccountsOrEntryPoint());
					}
				});
		}

		private void OnAccountPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			this.OnPropertyChanged(string.Empty);
		}
	}
}

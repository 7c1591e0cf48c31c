/*
 * Wraps one Account for display, turning its status, sync status and balance fields into text and
 * flags for a view. Every change the account raises is re-raised as a change to all properties, so
 * bound values are recomputed from the account on each read. The logo is fetched through Client on
 * the first read of Logo, and later changes to its Data are forwarded.
 */
using System;
using System.Linq;
using Dorladex.Collections;
using Dorladex.Models;

namespace Dorladex.ViewModels.Main
{
	public class AccountViewModel : ViewModel
	{
		private readonly Account account;
		private bool operationPending;
		private Logo logo;
		private bool logoLoading;

		public AccountViewModel(Account account)
		{
			this.account = account;
			this.account.PropertyChanged += OnAccountPropertyChanged;
		}

		public Logo Logo
		{
			get
			{
				// The first read returns null and starts a load; logoLoading blocks further loads
				// until the callback runs, and nothing loads after disposal. The callback assigns
				// through the setter, which raises the change that makes the view read again.
				if (account != null && logo == null && !logoLoading && !IsDisposed)
				{
					logoLoading = true;
					Client.LoadLogo(account, logo =>
					{
						logoLoading = false;
						Logo = logo;
					});
				}
				return logo;
			}
			private set
			{
				// Moves the handler from the old logo to the new one, so a replaced or cleared
				// logo no longer raises changes here.
				if (logo != value)
				{
					if (logo != null)
					{
						logo.PropertyChanged -= OnLogoPropertyChanged;
					}
					logo = value;
					if (logo != null)
					{
						logo.PropertyChanged += OnLogoPropertyChanged;
					}
					OnPropertyChanged(nameof(Logo));
				}
			}
		}

		public Account Account
		{
			get { return account; }
		}

		public string Balance
		{
			get
			{
				// No balance text is shown for sync errors or hidden accounts, even when an amount
				// exists.
				if (IsSyncStatusError)
					return null;
				if (account.Hidden)
					return null;
				decimal? amount = BalanceAmount;
				if (amount != null)
				{
					return amount.Value.ToCurrencyUsdDollars();
				}
				return null;
			}
		}

		public decimal? BalanceAmount
		{
			// Falls back to the outstanding amount only when Available is null.
			get { return account.Available ?? account.Outstanding; }
		}

		public decimal? BalanceAvailable
		{
			get { return account.Available; }
		}

		public decimal? BalanceOutstanding
		{
			get { return account.Outstanding; }
		}

		public bool OperationPending
		{
			get { return operationPending; }
			set { if (operationPending != value) { operationPending = value; OnPropertyChanged(nameof(OperationPending)); } }
		}

		public string Title
		{
			get { return account.DisplayName; }
		}

		public string Details
		{
			get
			{
				// The first line is the nickname or, lacking one, the account number; the second
				// is a status line. When a nickname took the first line and no status applies, the
				// number goes on the second line, so it never appears twice.
				string details = "";
				if (!string.IsNullOrEmpty(account.BalanceNickname))
				{
					details += account.BalanceNickname;
					details += "\r\n";
				}
				else
				{
					details += account.Number;
					details += "\r\n";
				}
				if (AttentionRequired || Warning)
				{
					details += Resources.Strings.AttentionRequired;
				}
				else if (account.SyncStatus == SyncStatus.Partial)
				{
					// Uses the link text when any client account whose RecordId is among this
					// account's PossibleRecordIds is itself in Partial status.
					if (Client.Accounts.Any(a => account.PossibleRecordIds.Contains(a.RecordId) && a.Status == AccountStatus.Partial))
					{
						details += Resources.Strings.AvailableLink;
					}
					else
					{
						details += Resources.Strings.Available;
					}
				}
				else if (!string.IsNullOrEmpty(account.BalanceNickname))
				{
					details += account.Number;
				}
				return details;
			}
		}

		public bool AttentionRequired
		{
			get
			{
				switch (account.Status)
				{
					case AccountStatus.Expired:
					case AccountStatus.Reauthenticate:
					case AccountStatus.Inactive:
						return true;
				}
				return IsSyncStatusError;
			}
		}

		public bool Warning
		{
			get
			{
				switch (account.Status)
				{
					case AccountStatus.Unreviewed:
						return true;
				}
				return false;
			}
		}

		public AccountSubtype Subtype
		{
			get { return account.Subtype; }
		}

		public AccountType Type
		{
			get { return account.Type; }
		}

		public bool IsSyncStatusError
		{
			get
			{
				switch (account.SyncStatus)
				{
					case SyncStatus.Error:
					case SyncStatus.PaymentEnabled:
					case SyncStatus.Inactive:
					case SyncStatus.PaymentLowBalance:
						return true;
				}
				return false;
			}
		}

		public bool IsHidden
		{
			get { return account.Hidden; }
		}

		public bool IsPartial
		{
			get { return account.Status == AccountStatus.Partial; }
		}

		public bool IsUnread
		{
			get { return !account.Read; }
		}

		public bool IsSyncing
		{
			get { return account.GetIsSyncInProgress(); }
		}

		public DateTime? BalanceLastSynced
		{
			get { return account.BalanceSynced; }
		}

		public SyncStatusCode BalanceSyncStatusCode
		{
			get { return account.BalanceSyncStatusCode; }
		}

		public BalanceAge BalanceAge
		{
			get { return account.GetBalanceAge(); }
		}

		protected override void OnDisposed()
		{
			account.PropertyChanged -= OnAccountPropertyChanged;
			Logo = null;
			base.OnDisposed();
		}

		private void OnAccountPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			// An empty name tells bindings that every property changed, since all displayed values
			// derive from the account.
			OnPropertyChanged("");
		}

		private void OnLogoPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			switch (e.PropertyName)
			{
				case "Data":
					OnPropertyChanged(nameof(Logo));
					break;
			}
		}
	}
}

/*
 * Wraps one account as a selectable row on the sync-choice screen, exposing its display name, a
 * details text, a formatted balance and a logo fetched on demand. The constructor subscribes to
 * the account's change events, and any account change is re-raised as a refresh of every property.
 * The logo is requested the first time Logo is read, and later Data changes on that logo are
 * forwarded as Logo changes. OnDisposed detaches from both the account and the logo.
 */
using System;
using System.ComponentModel;

using Dorladex.Models;

namespace Dorladex.ViewModels.Accounts
{
	public class AddAccountSyncChoiceAccountViewModel : ViewModel
	{
		private Account account;
		private Logo logo;
		private bool logoLoading;

		public AddAccountSyncChoiceAccountViewModel(Account account)
		{
			this.account = account;
			this.account.PropertyChanged += OnAccountPropertyChanged;
		}

		public Account Account
		{
			get { return this.account; }
		}

		public Logo Logo
		{
			get
			{
				// Only the first read starts a load: logoLoading stops repeat requests while one
				// is in flight, and a disposed row never starts one. Reads before the callback
				// arrives return null.
				if (this.account != null && this.logo == null && !this.logoLoading && !this.IsDisposed)
				{
					this.logoLoading = true;
					this.Client.LoadLogo(
						this.account,
						(logo) =>
						{
							this.logoLoading = false;
							// Assigning through the setter moves the Data subscription onto the
							// new logo and raises Logo so bindings pick it up.
							this.Logo = logo;
						});
				}

				return this.logo;
			}
			private set
			{
				if (this.logo != value)
				{
					// The old logo is unsubscribed before it is replaced, so a discarded logo can
					// no longer raise Logo on this row.
					if (this.logo != null) this.logo.PropertyChanged -= OnLogoPropertyChanged;
					this.logo = value;
					if (this.logo != null) this.logo.PropertyChanged += OnLogoPropertyChanged;
					this.OnPropertyChanged("Logo");
				}
			}
		}

		public string Title
		{
			get
			{
				return this.account.DisplayName;
			}
		}

		public string Details
		{
			get
			{
				// Nickname and number go on separate lines, and Trim drops the trailing break when
				// there is no number: nickname "Main" with an empty number gives "Main\r\n", which
				// trims to "Main".
				var result = string.Empty;

				if (!string.IsNullOrEmpty(this.account.BalanceNickname))
				{
					result += this.account.BalanceNickname;
					result += "\r\n";
				}

				if (!string.IsNullOrEmpty(this.account.Number))
				{
					result += this.account.Number;
				}

				return result.Trim();
			}
		}

		public string Balance
		{
			get
			{
				// No balance is shown while sync is failing or pending, or when the account is
				// hidden.
				if (this.IsSyncStatusError) return null;
				if (this.account.Hidden) return null;

				// Available wins over Outstanding; when both are null the row shows no balance.
				var value = this.account.Available ?? this.account.Outstanding;
				return value != null ? value.Value.ToCurrencyUsdDollars() : null;
			}
		}

		public decimal? BalanceAvailable
		{
			get
			{
				return this.account.Available;
			}
		}

		public decimal? BalanceOutstanding
		{
			get
			{
				return this.account.Outstanding;
			}
		}

		public bool IsSyncStatusError
		{
			get
			{
				switch (this.account.SyncStatus)
				{
					case SyncStatus.AddSyncError:
					case SyncStatus.SyncError:
					case SyncStatus.SyncMismatch:
					case SyncStatus.Pending:
						return true;
				}

				return false;
			}
		}

		protected override void OnDisposed()
		{
			this.account.PropertyChanged -= OnAccountPropertyChanged;
			// Going through the setter with null also unsubscribes from the current logo.
			this.Logo = null;

			base.OnDisposed();
		}

		private void OnAccountPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// An empty property name refreshes every binding, because any account field may feed
			// Title, Details or Balance.
			this.OnPropertyChanged(string.Empty);
		}

		private void OnLogoPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			switch (e.PropertyName)
			{
				case "Data":
					this.OnPropertyChanged("Logo");
					break;
			}
		}
	}
}

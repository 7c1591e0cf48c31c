/*
 * Form for asking for help when an account cannot be synced: it loads the account named by the
 * AccountID parameter, then collects a biller name and an optional website. Send packs these with
 * the account id into AccountSyncHelp feedback. A failed load navigates back. A successful send
 * shows a toast whose action navigates back, and a failed send shows the error and stays on the
 * form.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows.Input;

using Dorladex.Models;

namespace Dorladex.ViewModels.Accounts
{
	public class AddAccountSyncHelpViewModel : ViewModel
	{
		private readonly ICommand sendCommand;

		public AddAccountSyncHelpViewModel()
		{
			this.sendCommand = new Command(this.Send);
		}

		private string billerName;

		private string website;

		private Account account;

		public AccountType AccountType
		{
			get { return this.account != null ? this.account.Type : AccountType.Unknown; }
		}

		public string BillerName
		{
			get
			{
				return this.billerName;
			}
			set
			{
				if (this.billerName != value)
				{
					this.billerName = value;
					this.OnPropertyChanged("BillerName");
				}
			}
		}

		public string Website
		{
			get
			{
				return this.website;
			}
			set
			{
				if (this.website != value)
				{
					this.website = value;
					this.OnPropertyChanged("Website");
				}
			}
		}

		public ICommand SendCommand
		{
			get { return this.sendCommand; }
		}

		public bool CanSubmit
		{
			// Submission needs a loaded account and a non-empty biller name, and must not be busy,
			// invalid or disposed.
			get { return this.account != null && !string.IsNullOrEmpty(this.billerName) && !this.IsBusy && !this.HasErrors && !this.IsDisposed; }
		}

		public string Description
		{
			get { return this.account != null ? string.Format(Resources.Strings.AddAccountSyncHelpDescription, this.account.Name) : null; }
		}

		public bool IsReady
		{
			get
			{
				// The account must also be Detailed before the form counts as ready.
				return this.account != null && account.Detailed;
			}
		}

		protected override void OnInitialized()
		{
			this.Populate();
			base.OnInitialized();
		}

		protected override void OnPropertyChanged(string propertyName)
		{
			base.OnPropertyChanged(propertyName);
			// CanSubmit depends on several fields, so it is re-raised after every property change.
			base.OnPropertyChanged("CanSubmit");
		}

		private void Populate()
		{
			var accountId = this.GetParameter("AccountID");
			this.IsBusy = true;

			this.Client.LoadAccount(
				accountId,
				account =>
					{
						this.IsBusy = false;
						if (this.IsDisposed) { return; }

						if (account == null)
						{
							this.LogWarning("Failed to load account. AccountID={0}", accountId);
							this.Close();
							return;
						}

						this.account = account;
						// An empty name refreshes every binding, including Description,
						// AccountType, IsReady and CanSubmit, which all depend on the newly loaded
						// account.
						this.OnPropertyChanged(string.Empty);
					});
		}

		private void Close()
		{
			this.Navigator.Back();
		}

		private void Send()
		{
			// The text is built before going busy, and it reads this.account, which CanSubmit
			// requires to be loaded.
			var feedback = this.GetFeedback();
			this.IsBusy = true;

			this.Client.AddFeedback(
				FeedbackType.AccountSyncHelp,
				feedback,
				error =>
				{
					this.IsBusy = false;
					if (this.IsDisposed) { return; }

					if (error != null)
					{
						this.MessageBox.ShowError(error, null);
						return;
					}

					this.Notifications.ShowNotificationToast(
						Resources.Strings.AddAccountSyncHelpSubmittedTitle,
						string.Format(Resources.Strings.AddAccountSyncHelpSubmittedDescription, this.account.Name),
						this.Close);
				});
		}

		private string GetFeedback()
		{
			// Produces one line per item: account id 42, biller "City Water" and no website give
			// "Account ID: 42", then "City Water", each ending in a line break. The website line
			// is added only when non-empty.
			var result = new StringBuilder();

			result.Append("Account ID: ");
			result.Append(this.account.Id);
			result.AppendLine();

			result.AppendLine(this.BillerName);
			if (!string.IsNullOrEmpty(this.Website)) result.AppendLine(this.Website);

			return result.ToString();
		}
	}
}

/*
 * Edits an account's nickname. OnInitialized loads the account named by AccountID, copies its
 * nickname and subscribes, so later Nickname changes on the account overwrite the field. Each edit
 * is validated with Account.IsNicknameValid before the change is raised, so the CanSubmit
 * notification that follows sees the current HasErrors. Submitting sends the nickname only when it
 * differs from the stored one. A failure shows an error and reverts the field; success navigates
 * back.
 */
using System.ComponentModel;
using System.Windows.Input;

using Dorladex.Data;
using Dorladex.Models;

namespace Dorladex.ViewModels.Accounts
{
	public class NicknameViewModel : ViewModel
	{
		private Account account;
		private ICommand submitCommand;
		private string nickname;

		public NicknameViewModel()
		{
			this.submitCommand = new Command(this.UpdateNickname);
		}

		public int MaxNicknameLength
		{
			get { return Account.MaxNicknameLength; }
		}

		public ICommand SubmitCommand
		{
			get { return this.submitCommand; }
		}

		public string Nickname
		{
			get
			{
				return this.nickname;
			}
			set
			{
				// An unchanged value skips both validation and notification.
				if (this.nickname == value) return;
				this.nickname = value;
				// Validation runs before the notification, so the CanSubmit raise that follows
				// sees the updated error state.
				this.Validate("Nickname", value, Account.IsNicknameValid);
				this.OnPropertyChanged("Nickname");
			}
		}

		public bool CanSubmit
		{
			get { return !this.IsBusy && !this.HasErrors && !this.IsDisposed; }
		}

		public bool IsReady
		{
			get
			{
				return this.account != null;
			}
		}

		protected override void OnPropertyChanged(string propertyName)
		{
			base.OnPropertyChanged(propertyName);
			base.OnPropertyChanged("CanSubmit");
		}

		protected override void OnInitialized()
		{
			var accountId = this.GetParameter("AccountID");

			this.Client.LoadAccount(
				accountId,
				account =>
				{
					if (this.IsDisposed) { return; }

					if (account == null)
					{
						this.LogWarning("Account not found. AccountID={0}", accountId);
						this.Close();
						return;
					}
					this.account = account;
					this.account.PropertyChanged += this.OnAccountPropertyChanged;
					// The field is assigned directly, so the loaded nickname is not validated. The
					// empty-name notification then refreshes every binding, including IsReady.
					this.nickname = this.account.Nickname;
					this.OnPropertyChanged(string.Empty);
				});
		}

		protected override void OnDisposed()
		{
			if (this.account != null)
			{
				this.account.PropertyChanged -= this.OnAccountPropertyChanged;
				this.account = null;
			}
			this.nickname = null;
			base.OnDisposed();
		}

		private void Close()
		{
			this.Navigator.Back();
		}

		private void UpdateNickname()
		{
			// An unchanged nickname sends nothing and stays on the screen.
			if (this.nickname != this.account.Nickname)
			{
				this.IsBusy = true;

				this.Client.UpdateAccountNickname(
					this.account,
					this.nickname,
					error =>
					{
						this.IsBusy = false;
						if (this.IsDisposed) { return; }

						if (error != null)
						{
							this.MessageBox.ShowError(Resources.Strings.CouldNotSave, null);
							// On failure the edit is discarded and the field reverts to the
							// account's stored nickname.
							this.nickname = this.account.Nickname;
							this.OnPropertyChanged("Nickname");
						}
						else
						{
							this.Close();
						}
					});
			}
		}

		private void OnAccountPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			switch (e.PropertyName)
			{
				case "Nickname":
					// A nickname change from elsewhere replaces any edit in progress, without
					// running validation.
					this.nickname = this.account.Nickname;
					this.OnPropertyChanged("Nickname");
					break;
			}
		}
	}
}

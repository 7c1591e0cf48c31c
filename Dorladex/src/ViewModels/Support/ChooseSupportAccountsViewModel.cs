/*
 * Loads the client's accounts asynchronously, then fills the picker with them and preselects the
 * one whose Id equals the "InitialValue" parameter. Each account becomes an item whose logo is
 * fetched only when the view first reads it. The busy flag surrounds the load, and the callback
 * stops early if this view model was disposed meanwhile.
 */
using Dorladex.Models;

namespace Dorladex.ViewModels.Support
{
	public class ChooseSupportAccountsViewModel : PickerViewModel<Account>
	{
		protected override void OnInitialized()
		{
			IsBusy = true;

			Client.LoadAccounts(error =>
			{
				IsBusy = false;

				// Busy is cleared before the disposal check, so the flag is reset even when the
				// result is thrown away.
				if (IsDisposed)
					return;

				Values = Client.Accounts;

				var id = GetParameter("InitialValue");
				SelectBy(i => i.Value.Id == id);

				// An empty property name notifies every property at once, so bindings re-read
				// Values and the selection together.
				OnPropertyChanged("");
			});
		}

		protected override PickerItemViewModel<Account> CreateItem(Account account)
		{
			return new ChooseSupportAccountViewModel(account);
		}

		public class ChooseSupportAccountViewModel : PickerItemViewModel<Account>
		{
			public ChooseSupportAccountViewModel(Account account)
				: base(account)
			{
			}

			public string Title
			{
				get { return Value.DisplayName; }
			}

			public string Details
			{
				get
				{
					// With nickname "Main" and number "1234" the result is "Main\r\n1234"; with no
					// nickname it is "1234\r\n", with a trailing line break.
					var details = "";

					var account = Value;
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

					if (!string.IsNullOrEmpty(account.BalanceNickname))
						details += account.Number;

					return details;
				}
			}

			public Logo Logo
			{
				get
				{
					// The logoLoading flag keeps repeated reads from starting a second request
					// while one is pending.
					if (logo == null && !logoLoading && !IsDisposed)
					{
						logoLoading = true;

						Client.LoadLogo(Value, logo =>
						{
							logoLoading = false;
							Logo = logo;
						});
					}

					return logo;
				}
				// Moves the PropertyChanged subscription from the old logo to the new one, so only
				// the current logo can notify this item.
				private set
				{
					if (logo != value)
					{
						if (logo != null)
							logo.PropertyChanged -= OnLogoPropertyChanged;

						logo = value;

						if (logo != null)
							logo.PropertyChanged += OnLogoPropertyChanged;

						OnPropertyChanged();
					}
				}
			}

			protected override void OnDisposed()
			{
				// Clearing Logo detaches the handler from the logo before base disposal runs.
				Logo = null;
				base.OnDisposed();
			}

			void OnLogoPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
			{
				switch (e.PropertyName)
				{
				case "Data":
					OnPropertyChanged("Logo");
					break;
				}
			}

			Logo logo;
			bool logoLoading;
		}
	}
}

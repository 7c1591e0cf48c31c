/*
 * Looks up the biller named by the "BillerID" parameter, refreshes its service, then lists its
 * balances and preselects the "InitialValue" id. A missing biller or a refresh error cancels the
 * picker. IsReady turns true only once balances are in place.
 */
using Dorladex.Models;

namespace Dorladex.ViewModels.Support
{
	public class ChooseSupportBalancesViewModel : PickerViewModel<Balance>
	{
		public string EmptyDescription
		{
			get
			{
				if (biller != null)
					return string.Format(Dorladex.Resources.Strings.ChooseSupportBalancesEmptyDescription, biller.DisplayName);

				return null;
			}
		}

		public bool IsReady
		{
			get { return isReady; }
			private set
			{
				if (isReady != value)
				{
					isReady = value;
					OnPropertyChanged();
				}
			}
		}

		public ChooseSupportBalancesViewModel()
		{
		}

		protected override void OnInitialized()
		{
			IsBusy = true;
			Client.LoadBiller(GetParameter("BillerID"), null, null, biller =>
			{
				IsBusy = false;

				if (IsDisposed)
					return;

				if (biller == null)
				{
					Cancel();
					return;
				}

				// Busy is set again for the second request, so the flag covers both steps in turn.
				IsBusy = true;
				Client.RefreshService(biller.Id, error =>
				{
					IsBusy = false;

					if (IsDisposed)
						return;

					if (error != null)
					{
						Cancel();
						return;
					}

					// The biller is stored only after a successful refresh, so EmptyDescription
					// returns null while loading and after cancellation.
					this.biller = biller;

					Values = this.biller.Balances;

					var id = GetParameter("InitialValue");
					SelectBy(i => i.Value.Id == id);

					IsReady = true;
					OnPropertyChanged("");
				});
			});
		}

		protected override PickerItemViewModel<Balance> CreateItem(Balance item)
		{
			return new ChooseSupportBalanceViewModel(item);
		}

		public class ChooseSupportBalanceViewModel : PickerItemViewModel<Balance>
		{
			public ChooseSupportBalanceViewModel(Balance balance)
				: base(balance)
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
					var balance = Value;
					// Available wins over Outstanding; when both are null, Details is null and no
					// amount is shown.
					var amount = balance.Available ?? balance.Outstanding;
					return amount?.ToCurrencyUsd();
				}
			}
		}

		Biller biller;
		bool isReady;
	}
}

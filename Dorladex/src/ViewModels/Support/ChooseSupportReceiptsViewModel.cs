/*
 * Backs a picker of bill receipts. On initialization it loads the receipts, pre-selects the one
 * whose Id matches the "InitialValue" parameter, and wraps each receipt in the nested item view
 * model. Each item builds a two-line details string and fetches its biller logo the first time
 * Logo is read, raising "Logo" again whenever that logo's Data changes.
 */
using Dorladex.Models;
using Dorladex.Resources;
using System;
using System.ComponentModel;

namespace Dorladex.ViewModels.Support
{
	public class ChooseSupportReceiptsViewModel : PickerViewModel<BillReceipt>
	{
		public ChooseSupportReceiptsViewModel()
		{ }

		protected override void OnInitialized()
		{
			base.IsBusy = true;
			Client.LoadReceipts(error =>
			{
				base.IsBusy = false;

				// The load can finish after the picker has closed, so a disposed view model is not
				// refilled.
				if (IsDisposed)
					return;

				Values = Client.Receipts;

				var paymentId = GetParameter("InitialValue");
				SelectBy(i => i.Value.Id == paymentId);

				// An empty property name tells bindings to re-read everything, because Values and
				// the selection changed together.
				OnPropertyChanged(string.Empty);
			});
		}

		protected override PickerItemViewModel<BillReceipt> CreateItem(BillReceipt receipt)
		{
			return new ChooseSupportReceiptViewModel(receipt);
		}

		public class ChooseSupportReceiptViewModel : PickerItemViewModel<BillReceipt>
		{
			private Logo logo;
			private bool logoLoading;

			public ChooseSupportReceiptViewModel(BillReceipt receipt)
				: base(receipt)
			{ }

			public string Title
			{
				get { return Value.BillerDisplayName; }
			}

			public string Details
			{
				get
				{
					// The first line is the date and the second is the hold or status text; a hold
					// takes precedence over any status.
					string details = Value.DisplayDate.ToDayMonthDateOrdinalString();

					details += "\r\n";

					if (Value.Hold)
						details += Strings.RecentPaymentOnHold;
					else
					{
						switch (Value.Status)
						{
							case BillReceiptStatus.Aborted:
								details += Strings.RecentPaymentAborted;
								break;

							case BillReceiptStatus.Cancelled:
								details += Strings.RecentPaymentCanceled;
								break;

							case BillReceiptStatus.Completed:
								details += Strings.RecentPaymentCompleted;
								break;

							case BillReceiptStatus.Processing:
								details += Strings.RecentPaymentProcessing;
								break;

							case BillReceiptStatus.Scheduled:
								details += Strings.RecentPaymentScheduled;
								break;

							default:
								throw new ArgumentOutOfRangeException("status");
						}
					}

					return details;
				}
			}

			public Logo Logo
			{
				get
				{
					// Only one fetch runs at a time because logoLoading blocks further reads while
					// a request is pending. If the fetch returns null, logo stays null and the
					// next read starts another fetch.
					if ((this.logo == null) && !this.logoLoading && !IsDisposed && !string.IsNullOrEmpty(Value.LogoId))
					{
						this.logoLoading = true;
						Client.LoadLogo(Value, logo =>
						{
							this.logoLoading = false;
							Logo = logo;
						});
					}
					return this.logo;
				}
				private set
				{
					// Moves the Data subscription from the old logo to the new one, so a replaced
					// logo no longer notifies this item.
					if (this.logo != value)
					{
						if (this.logo != null)
							this.logo.PropertyChanged -= OnLogoPropertyChanged;

						this.logo = value;

						if (this.logo != null)
							this.logo.PropertyChanged += OnLogoPropertyChanged;

						OnPropertyChanged("Logo");
					}
				}
			}

			protected override void OnDisposed()
			{
				// Clearing through the setter detaches OnLogoPropertyChanged before disposal.
				Logo = null;
				base.OnDisposed();
			}

			private void OnLogoPropertyChanged(object sender, PropertyChangedEventArgs e)
			{
				switch (e.PropertyName)
				{
					case "Data":
						OnPropertyChanged("Logo");
						break;
				}
			}
		}
	}
}

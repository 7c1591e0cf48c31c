/*
 * Looks up the biller from "BillerID", refreshes its service, and offers its bills for picking,
 * preselecting the "InitialValue" id. A missing biller or a failed refresh cancels the picker.
 * Each item's title falls back to the due month, and its details summarize the bill's state.
 */
using System.Collections.ObjectModel;

using Dorladex.Models;

namespace Dorladex.ViewModels.Support
{
	public class ChooseSupportBillsViewModel : PickerViewModel<Bill>
	{
		public string EmptyDescription
		{
			get
			{
				if (biller != null)
					return string.Format(Dorladex.Resources.Strings.ChooseSupportBillsEmptyDescription, biller.DisplayName);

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

		public ChooseSupportBillsViewModel()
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

				// Busy is raised again so the refresh also shows as loading.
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

					// Storing the biller only after a successful refresh keeps EmptyDescription
					// null until bills exist.
					this.biller = biller;

					// The order of the AddRange calls fixes the list order: empty bills first,
					// then unpaid, then paid.
					var bills = new ObservableCollection<Bill>();
					bills.AddRange(this.biller.EmptyBills);
					bills.AddRange(this.biller.UnpaidBills);
					bills.AddRange(this.biller.PaidBills);
					Values = bills;

					var id = GetParameter("InitialValue");
					SelectBy(i => i.Value.Id == id);

					IsReady = true;
					OnPropertyChanged("");
				});
			});
		}

		protected override PickerItemViewModel<Bill> CreateItem(Bill item)
		{
			return new ChooseSupportBillViewModel(item);
		}

		public class ChooseSupportBillViewModel : PickerItemViewModel<Bill>
		{
			public ChooseSupportBillViewModel(Bill bill)
				: base(bill)
			{
			}

			public string Title
			{
				get
				{
					var bill = Value;

					var title = bill.DisplayName;
					// An unnamed bill is titled by its due date in display time, as the full month
					// name and four-digit year.
					if (string.IsNullOrEmpty(title))
						title = bill.DueDate.ToDisplayTime().ToString("MMMM yyyy");

					return title;
				}
			}

			public string Details
			{
				get
				{
					var bill = Value;

					// Dismissed is checked before Skipped and both before Status, so a bill that
					// is dismissed and skipped shows the dismissed text.
					if (bill.Dismissed)
						return string.Format(Dorladex.Resources.Strings.DismissedFormat, bill.DismissedDate.ToDateString());

					if (bill.Skipped)
						return Dorladex.Resources.Strings.Skipped;

					switch (bill.Status)
					{
					case BillStatus.Dropped:
						return Dorladex.Resources.Strings.Dropped;

					case BillStatus.Fraud:
						return Dorladex.Resources.Strings.Unknown;

					// A Paid bill shows its raw Name only when it differs from DisplayName;
					// otherwise it breaks out and Details is null.
					case BillStatus.Paid:
						if (bill.DisplayName != bill.Name)
							return bill.Name;
						break;

					default:
						// A bill that IsPaid reports shows its paid date; otherwise the due date
						// appears as days when now or soon, else as month and ordinal day.
						if (bill.IsPaid())
							return string.Format(Dorladex.Resources.Strings.PaidOnFormat, bill.PaidDate.ToDateString());

						var date = Value.DueDate;
						return date.IsNowOrSoon()
							? string.Format(Dorladex.Resources.Strings.DueNowOrSoonFormat, date.ToDaysString())
							: string.Format(Dorladex.Resources.Strings.DueAbsoluteRelativeFormat, date.ToMonthDateOrdinalString());
					}

					return null;
				}
			}
		}

		Biller biller;
		bool isReady;
	}
}

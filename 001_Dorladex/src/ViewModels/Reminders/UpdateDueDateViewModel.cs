using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Dorladex.Models;
using Dorladex.Resources;

namespace Dorladex.ViewModels.Reminders
{
	/// <summary>
	/// Moves the due date of one reminder bill or bill stub within a seven-day window around its
	/// current due date, like the paystub date picker.
	/// </summary>
	public class UpdateDueDateViewModel : ViewModel
	{
		#region Fields

		private readonly ICommand selectCommand;
		private ObservableCollection<UpdateDueDateDateTimeViewModel> items;
		private UpdateDueDateDateTimeViewModel selectedDate;
		private Biller biller;
		private Bill bill;
		private Billstub billstub;

		#endregion

		#region Constructor

		public UpdateDueDateViewModel()
		{
			this.selectCommand = new Command<UpdateDueDateDateTimeViewModel>(this.Select);
		}

		#endregion

		#region Properties

		public ICommand SelectCommand
		{
			get { return this.selectCommand; }
		}

		public UpdateDueDateDateTimeViewModel SelectedDate
		{
			get { return this.selectedDate; }
		}

		public IEnumerable<UpdateDueDateDateTimeViewModel> Items
		{
			get { return this.items; }
		}

		public bool IsReady
		{
			get { return this.biller != null && (this.bill != null || this.billstub != null); }
		}

		#endregion

		#region Overrides

		protected override void OnInitialized()
		{
			var reminderId = GetParameter("ReminderID");
			IsBusy = true;

			if (HasParameter("BillstubID"))
			{
				Client.LoadReminderBillstub(reminderId, GetParameter("BillstubID"), (error, biller, billstub) =>
				{
					this.billstub = billstub;
					OnLoadCompleted(error, biller, billstub != null ? billstub.DueDate : DateTime.MinValue);
				});
			}
			else
			{
				Client.LoadReminderBill(reminderId, GetParameter("BillID"), (error, biller, bill) =>
				{
					this.bill = bill;
					OnLoadCompleted(error, biller, bill != null ? bill.DueDate : DateTime.MinValue);
				});
			}

			base.OnInitialized();
		}

		#endregion

		#region Actions

		private void OnLoadCompleted(ServiceError error, Biller biller, DateTime dueDate)
		{
			IsBusy = false;

			if (IsDisposed)
			{
				return;
			}

			if (error != null)
			{
				MessageBox.ShowError(error, Close);
				return;
			}

			this.biller = biller;
			if (!IsReady)
			{
				Close();
				return;
			}

			// Three days either side of the current due date; the current one starts selected.
			var dates = new List<DateTime>();
			for (int i = -3; i <= 3; i++)
			{
				dates.Add(dueDate.AddDays(i));
			}

			this.items = new ObservableCollection<UpdateDueDateDateTimeViewModel>(dates.Select(d => new UpdateDueDateDateTimeViewModel(d)));
			this.selectedDate = this.items.FirstOrDefault(d => d.Date == dueDate);

			OnPropertyChanged("");
		}

		private void Select(UpdateDueDateDateTimeViewModel item)
		{
			if (!IsReady || IsBusy)
			{
				return;
			}

			MessageBox.ConfirmUpdateFutureReminders(updateFutureBills =>
			{
				if (IsDisposed)
				{
					return;
				}

				IsBusy = true;
				Action<ServiceError> callback = error =>
				{
					IsBusy = false;

					if (IsDisposed)
					{
						return;
					}

					if (error != null)
					{
						MessageBox.ShowError(error);
						return;
					}

					this.selectedDate = item;
					OnPropertyChanged("SelectedDate");
					Notifications.ShowNotificationToast(Strings.ReminderBillUpdatedDateTitle, Strings.ReminderBillUpdatedDateDescription, Close);
				};

				if (this.billstub != null)
				{
					Client.UpdateReminderBillstub(this.biller, this.billstub, null, item.Date, updateFutureBills, callback);
				}
				else
				{
					Client.UpdateReminderBill(this.biller, this.bill, null, item.Date, updateFutureBills, callback);
				}
			});
		}

		private void Close()
		{
			Navigator.Back();
		}

		#endregion
	}
}

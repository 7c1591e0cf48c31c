using System;
using Dorladex.Models;

namespace Dorladex.ViewModels.Reminders
{
	/// <summary>
	/// Loads one reminder bill or bill stub, found by the ReminderID and the BillID or BillstubID
	/// navigation parameters, and saves a new amount due or due date for it.
	/// </summary>
	public abstract class UpdateReminderBillViewModel : ViewModel
	{
		#region Fields

		private Biller biller;
		private Bill bill;
		private Billstub billstub;

		#endregion

		#region Properties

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
					OnLoadCompleted(error, biller, billstub != null ? billstub.AmountDue : 0, billstub != null ? billstub.DueDate : DateTime.MinValue);
				});
			}
			else
			{
				Client.LoadReminderBill(reminderId, GetParameter("BillID"), (error, biller, bill) =>
				{
					this.bill = bill;
					OnLoadCompleted(error, biller, bill != null ? bill.AmountDue : 0, bill != null ? bill.DueDate : DateTime.MinValue);
				});
			}

			base.OnInitialized();
		}

		/// <summary>
		/// Takes the loaded bill's amount due and due date; every property is raised after it.
		/// </summary>
		protected abstract void OnLoaded(decimal amountDue, DateTime dueDate);

		#endregion

		#region Actions

		private void OnLoadCompleted(ServiceError error, Biller biller, decimal amountDue, DateTime dueDate)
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

			OnLoaded(amountDue, dueDate);
			OnPropertyChanged("");
		}

		/// <summary>
		/// Sends a new amount due or due date (the other one null). The answer to the future-bills
		/// question is sent either way; it only says whether the later bills of the reminder change
		/// too. Once saved, updated runs (if given) and the toast closes the screen.
		/// </summary>
		protected void Update(decimal? amountDue, DateTime? dueDate, Action updated, string title, string description)
		{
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

					if (updated != null)
					{
						updated();
					}
					Notifications.ShowNotificationToast(title, description, Close);
				};

				if (this.billstub != null)
				{
					Client.UpdateReminderBillstub(this.biller, this.billstub, amountDue, dueDate, updateFutureBills, callback);
				}
				else
				{
					Client.UpdateReminderBill(this.biller, this.bill, amountDue, dueDate, updateFutureBills, callback);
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

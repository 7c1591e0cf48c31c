using System;
using Dorladex.Models;
using Dorladex.Resources;

namespace Dorladex.ViewModels.Reminders
{
	/// <summary>
	/// Edits the amount due of one reminder bill or bill stub, found by the ReminderID and the
	/// BillID or BillstubID navigation parameters.
	/// </summary>
	public class UpdateAmountDueViewModel : ViewModel
	{
		#region Fields

		private readonly ICommand submitCommand;
		private Biller biller;
		private Bill bill;
		private Billstub billstub;
		private decimal amountDue;

		#endregion

		#region Constructor

		public UpdateAmountDueViewModel()
		{
			this.submitCommand = new Command(this.Submit);
		}

		#endregion

		#region Properties

		public ICommand SubmitCommand
		{
			get { return this.submitCommand; }
		}

		public decimal AmountDue
		{
			get { return this.amountDue; }
			set
			{
				if (this.amountDue != value)
				{
					this.amountDue = value;
					Validate("AmountDue", value, Biller.IsReminderAmountDueValid);
					OnPropertyChanged("AmountDue");
				}
			}
		}

		public bool IsReady
		{
			get { return this.biller != null && (this.bill != null || this.billstub != null); }
		}

		public bool CanSubmit
		{
			get { return IsReady && !IsBusy && !HasErrors && !IsDisposed; }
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
					this.amountDue = billstub != null ? billstub.AmountDue : 0;
					OnLoadCompleted(error, biller);
				});
			}
			else
			{
				Client.LoadReminderBill(reminderId, GetParameter("BillID"), (error, biller, bill) =>
				{
					this.bill = bill;
					this.amountDue = bill != null ? bill.AmountDue : 0;
					OnLoadCompleted(error, biller);
				});
			}

			base.OnInitialized();
		}

		/// <summary>
		/// CanSubmit follows IsBusy, the errors and the loaded bill, so it is raised with every
		/// change.
		/// </summary>
		protected override void OnPropertyChanged(string propertyName)
		{
			base.OnPropertyChanged(propertyName);
			base.OnPropertyChanged("CanSubmit");
		}

		#endregion

		#region Actions

		private void OnLoadCompleted(ServiceError error, Biller biller)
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

			OnPropertyChanged("");
		}

		/// <summary>
		/// The answer to the future-bills question is sent either way; it only says whether the
		/// later bills of the reminder change too.
		/// </summary>
		private void Submit()
		{
			if (!CanSubmit)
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

					Notifications.ShowNotificationToast(Strings.ReminderBillUpdatedAmountTitle, Strings.ReminderBillUpdatedAmountDescription, Close);
				};

				if (this.billstub != null)
				{
					Client.UpdateReminderBillstub(this.biller, this.billstub, this.amountDue, null, updateFutureBills, callback);
				}
				else
				{
					Client.UpdateReminderBill(this.biller, this.bill, this.amountDue, null, updateFutureBills, callback);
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

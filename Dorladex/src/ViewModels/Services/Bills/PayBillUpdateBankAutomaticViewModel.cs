/*
 * Edits the planned amount and date of a bill's automatic bank payment. Initialization loads the
 * payable named by the BillID and BillerID parameters. On success the planned values are seeded
 * from the payable, falling back to its amount due and due date. The user picks a date through the
 * navigator's date picker and submits after a confirmation dialog; on success a toast is shown
 * whose action goes back. The loaded payable is disposed when the view model is disposed.
 */
using System;
using Dorladex.Resources;
using System.Windows.Input;
using Dorladex.Models;

namespace Dorladex.ViewModels.Services.Bills
{
	public class PayBillUpdateBankAutomaticViewModel
		: FollowUpCapableViewModel
	{
		private readonly ICommand chooseDateCommand;
		private readonly ICommand updateCommand;

		Payable payable;
		decimal plannedAmount;
		DateTime plannedDate;

		bool isReady;
		bool isPickerVisible;

		public PayBillUpdateBankAutomaticViewModel()
		{
			chooseDateCommand = new Command (ChooseDate);
			updateCommand = new Command (Update);
		}

		/// <summary>
		/// Needs both a completed load and a payable; disposal clears both.
		/// </summary>
		public bool IsReady {
			get { return isReady && payable != null; }
		}

		public bool CanSelect {
			get { return IsReady
				&& !IsBusy
				&& !IsOperationPending
				&& !IsDisposed; }
		}

		/// <summary>
		/// Unlike CanSelect, submission does not check IsReady or a pending operation.
		/// </summary>
		public bool CanSubmit {
			get { return !HasErrors
				&& !IsBusy
				&& !IsDisposed; }
		}

		public ICommand ChooseDateCommand { 
			get { return chooseDateCommand; }
		}
		public ICommand UpdateCommand { 
			get { return updateCommand; }
		}

		public string BillerDisplayName
		{
			get { return payable?.BillerDisplayName; }
		}
		public string BillDisplayName
		{
			get { return payable?.DisplayName; }
		}

		public decimal PlannedAmount
		{
			get { return plannedAmount; }
			set {
				if (plannedAmount != value) {
					plannedAmount = value;

					// Runs only when the amount actually changes, recording errors under the
					// "PlannedAmount" key.
					Validate (
						"PlannedAmount", 
						value,
						Biller.IsReminderAmountDueValid);

					OnPropertyChanged ("PlannedAmount");
				}
			}
		}
		public DateTime PlannedDate
		{
			get { return plannedDate; }
			set {
				if (plannedDate != value) {
					plannedDate = value;
					OnPropertyChanged ("PlannedDate");
					// PlannedDateString is derived from the date, so it is notified too.
					OnPropertyChanged ("PlannedDateString");
				}}
		}
		public string PlannedDateString
		{
			get {
				// An empty date gives null rather than a formatted default value.
				if (!plannedDate.IsEmpty()) {
					return plannedDate.ToString (Strings.ReminderNextOccurrenceFormat);
				}
				return null;
			}
		}

		#region Event handlers

		void ChooseDate ()
		{
			// Keeps repeated taps from opening a second picker; both the selection and the cancel
			// callbacks clear the flag.
			if (isPickerVisible) {
				return;
			}
			isPickerVisible = true;

			Navigator.ChooseDate (
				Strings.ChooseDate,
				DateTime.Today,
				null,
				DateTime.Today,
				Strings.CalendarToday,
				null,
				null,
				plannedDate,
				selectedDate => {
					PlannedDate = selectedDate;
					isPickerVisible = false;
				},
				() => {
					isPickerVisible = false;
				});
		}

		void Cancel ()
		{
			Navigator.Back ();
		}

		void Update ()
		{
			MessageBox.ShowConfirmation (
				Strings.HeadsUp,
				Strings.BillUpdateBankAutomaticConfirmation,
				Strings.CommandOkay,
				Strings.CommandCancel,
				() => {
					// Busy is set only after the user confirms, and it is cleared as soon as the
					// request answers.
					IsBusy = true;
					Client.UpdateBillAutomaticDetails (
						payable,
						plannedAmount,
						plannedDate,
						error => {
							IsBusy = false;
							// The screen may have been disposed while the request was running, so
							// no dialog or toast is shown then.
							if (IsDisposed) {
								return;
							}

							if (error != null) {
								MessageBox.ShowError (error);
							}
							else {
								Notifications.ShowNotificationToast (
									Strings.UpdateBillCompletedTitle,
									String.Format (Strings.UpdateBillCompletedDescription, payable.BillerDisplayName),
									() => {
										Navigator.Back ();
									});
							}
						});
				});
		}

		#endregion

		protected override void OnInitialized ()
		{
			IsBusy = true;
			// Both identifiers come from the navigation parameters and are passed on to the load
			// unchanged.
			var billId = GetParameter ("BillID");
			var billerId = GetParameter ("BillerID");

			Client.LoadServicePayable (
				false,
				billerId,
				billId,
				null,
				OnLoadServicePayableCompleted);
		}

		protected override void OnDisposed ()
		{
			isReady = false;
			// The payable is disposed before the reference is dropped, so it is released only
			// once.
			if (payable != null) {
				payable.Dispose ();
				payable = null;
			}

			base.OnDisposed ();
		}

		void OnLoadServicePayableCompleted (
			ServiceError error, 
			Payable payable)
		{
			IsBusy = false;
			if (IsDisposed) {
				return;
			}

			if (error != null) {
				// Passing Cancel makes dismissing the error dialog go back, because the screen has
				// nothing to edit.
				MessageBox.ShowError (error, Cancel);
			} else {
				this.payable = payable;
				isReady = true;

				// Assigning through the properties validates the amount and notifies the date
				// string.
				PlannedAmount = payable.PlannedAmount ??
					payable.AmountDue.Value;
				PlannedDate = payable.PlannedDate ??
					payable.DueDate.Value;

				// The empty name refreshes every binding, including IsReady and the display names.
				OnPropertyChanged ("");
			}
		}
	}
}

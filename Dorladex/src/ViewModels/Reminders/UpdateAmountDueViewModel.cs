using System;
using Dorladex.Models;
using Dorladex.Resources;

namespace Dorladex.ViewModels.Reminders
{
	/// <summary>
	/// Edits the amount due of one reminder bill or bill stub.
	/// </summary>
	public class UpdateAmountDueViewModel : UpdateReminderBillViewModel
	{
		#region Fields

		private readonly ICommand submitCommand;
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

		public bool CanSubmit
		{
			get { return IsReady && !IsBusy && !HasErrors && !IsDisposed; }
		}

		#endregion

		#region Overrides

		protected override void OnLoaded(decimal amountDue, DateTime dueDate)
		{
			this.amountDue = amountDue;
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

		private void Submit()
		{
			if (CanSubmit)
			{
				Update(this.amountDue, null, null, Strings.ReminderBillUpdatedAmountTitle, Strings.ReminderBillUpdatedAmountDescription);
			}
		}

		#endregion
	}
}

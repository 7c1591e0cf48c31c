using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Dorladex.Resources;

namespace Dorladex.ViewModels.Reminders
{
	/// <summary>
	/// Moves the due date of one reminder bill or bill stub within a seven-day window around its
	/// current due date, like the paystub date picker.
	/// </summary>
	public class UpdateDueDateViewModel : UpdateReminderBillViewModel
	{
		#region Fields

		private readonly ICommand selectCommand;
		private ObservableCollection<UpdateDueDateDateTimeViewModel> items;
		private UpdateDueDateDateTimeViewModel selectedDate;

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

		#endregion

		#region Overrides

		/// <summary>
		/// Three days either side of the current due date; the current one starts selected.
		/// </summary>
		protected override void OnLoaded(decimal amountDue, DateTime dueDate)
		{
			var dates = new List<DateTime>();
			for (int i = -3; i <= 3; i++)
			{
				dates.Add(dueDate.AddDays(i));
			}

			this.items = new ObservableCollection<UpdateDueDateDateTimeViewModel>(dates.Select(d => new UpdateDueDateDateTimeViewModel(d)));
			this.selectedDate = this.items.FirstOrDefault(d => d.Date == dueDate);
		}

		#endregion

		#region Actions

		private void Select(UpdateDueDateDateTimeViewModel item)
		{
			if (!IsReady || IsBusy)
			{
				return;
			}

			Update(null, item.Date, () =>
			{
				this.selectedDate = item;
				OnPropertyChanged("SelectedDate");
			}, Strings.ReminderBillUpdatedDateTitle, Strings.ReminderBillUpdatedDateDescription);
		}

		#endregion
	}
}

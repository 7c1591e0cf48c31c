/*
 * Holds the view models used when choosing reminder settings. One item pairs a date with text
 * formatted by a resource format string. Three pickers each fill Values with a fixed set of enum
 * values. When an InitialValue parameter is present, each picker selects the matching value before
 * base initialization runs.
 */
using System;
using Dorladex.Models;

namespace Dorladex.ViewModels.Reminders
{
	public class UpdateDueDateDateTimeViewModel : ViewModel
	{
		private DateTime dt;

		public UpdateDueDateDateTimeViewModel(DateTime dt)
		{
			this.dt = dt;
		}

		public DateTime Date
		{
			get { return dt; }
		}

		public string Text
		{
			// DateTime.ToString(string) applies this resource format with the current culture.
			get { return dt.ToString(Resources.Strings.ChooseDueDateFormat); }
		}
	}

	public class ChooseReminderCategoryViewModel : PickerViewModel<BillerCategory>
	{
		protected override void OnInitialized()
		{
			// Categories are offered in the order of this array.
			Values = new[] {
				BillerCategory.Utilities,
				BillerCategory.HOA,
				BillerCategory.ParkingAndToll,
				BillerCategory.Insurance,
				BillerCategory.HomeInsurance,
				BillerCategory.RentersInsurance,
				BillerCategory.LifeInsurance,
				BillerCategory.AutoInsurance,
				BillerCategory.PetInsurance,
				BillerCategory.MedicalFinancing,
				BillerCategory.Equipment,
				BillerCategory.FitnessClub,
				BillerCategory.Electric,
				BillerCategory.Solar,
				BillerCategory.Gas,
				BillerCategory.Water,
				BillerCategory.Sewer,
				BillerCategory.BrushTrash,
				BillerCategory.StreetLight,
				BillerCategory.Phone,
				BillerCategory.Fax,
				BillerCategory.Pager,
				BillerCategory.LongDistance,
				BillerCategory.Cell,
				BillerCategory.Cable,
				BillerCategory.Internet
			};

			// The parameter is read as an integer and cast to the enum, so it must carry the
			// enum's numeric value rather than its name.
			if (HasParameter("InitialValue"))
			{
				var value = (BillerCategory) GetParameterAsInt32("InitialValue");
				SelectByValue(value);
			}

			base.OnInitialized();
		}
	}

	public class ChooseReminderFrequencyViewModel : PickerViewModel<ReminderFrequency>
	{
		protected override void OnInitialized()
		{
			// Offered from shortest to longest interval, with OneTime last.
			Values = new[] { ReminderFrequency.Weekly, ReminderFrequency.Biweekly, ReminderFrequency.Monthly, ReminderFrequency.Bimonthly, ReminderFrequency.Quarterly, ReminderFrequency.Semiyearly, ReminderFrequency.Yearly, ReminderFrequency.OneTime };

			if (HasParameter("InitialValue"))
			{
				SelectByValue((ReminderFrequency) GetParameterAsInt32("InitialValue"));
			}

			base.OnInitialized();
		}
	}

	public class ChooseReminderIntervalViewModel : PickerViewModel<ReminderInterval>
	{
		protected override void OnInitialized()
		{
			// Only these three intervals are offered, so an InitialValue outside them has no entry
			// in Values to match.
			Values = new[] { ReminderInterval.OneWeek, ReminderInterval.TwoWeeks, ReminderInterval.ThreeWeeks };

			if (HasParameter("InitialValue"))
			{
				SelectByValue((ReminderInterval) GetParameterAsInt32("InitialValue"));
			}

			base.OnInitialized();
		}
	}
}

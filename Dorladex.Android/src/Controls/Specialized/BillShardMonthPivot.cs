using System;
using Dorladex.Resources;

using Dorladex.Models;




namespace Dorladex.Controls.Specialized
{
	/// <summary>
	/// Pivot over months, each item one month after the previous one.
	/// </summary>
	internal class BillShardMonthPivot : ShardPivot<DateTime>
	{
		public BillShardMonthPivot ()
		{
		}

		/// <summary>
		/// AddMonths clamps the day, so 31 January steps to 28 or 29 February.
		/// </summary>
		protected override DateTime GetNext (DateTime value)
		{
			return value.AddMonths (1);
		}
		protected override bool GetIsSelected (DateTime value)
		{
			var currentSelectedItem = SelectedItem;

			// If the pivot is selecting a specific date, then use that logic
			if (currentSelectedItem == value)
				return true;

			// If the pivot will default to the default value, it will select the current month
			if (currentSelectedItem == DateTime.MinValue) {
				var today = DateTime.Today;
				return value.Month == today.Month && value.Year == today.Year;
			}

			return false;
		}

		protected override string GetText (DateTime value)
		{
			// The start and end values are labelled as historic and future rather than by month
			// name.
			if (value == StartValue.GetValueOrDefault ())
				return Strings.ShardMonthHistoric;
			if (value == EndValue.GetValueOrDefault ())
				return Strings.ShardMonthFuture;
			// The year is left out only for months in the current year.
			if (value.Year == DateTime.Today.Year)
				return value.ToLongMonthString ();
			return value.ToLongMonthYearString ();
		}

		protected override void UpdateItems ()
		{
			// MinValue or MaxValue still at a DateTime limit means the range is not yet set, so no
			// items are built.
			if (MinValue == DateTime.MinValue || MaxValue == DateTime.MaxValue ||
			    MaxValue == DateTime.MinValue || MaxValue == DateTime.MaxValue)
				return;

			base.UpdateItems ();
		}
	}
}

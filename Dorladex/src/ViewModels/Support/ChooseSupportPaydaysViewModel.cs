/*
 * Loads paydays and offers the ones not archived, preselecting the one whose Id matches
 * "InitialValue". Each item shows its display name and a schedule line chosen by frequency.
 */
using System;
using System.Linq;

using Dorladex.Models;

namespace Dorladex.ViewModels.Support
{
	public class ChooseSupportPaydaysViewModel : PickerViewModel<Payday>
	{
		public ChooseSupportPaydaysViewModel()
		{
		}

		protected override void OnInitialized()
		{
			IsBusy = true;

			Client.LoadPaydays(error =>
			{
				IsBusy = false;

				if (IsDisposed)
					return;

				// Archived paydays are filtered out here, before items are built from Values.
				Values = Client.Paydays.Where(p => !p.Archived);

				var id = GetParameter("InitialValue");
				SelectBy(i => i.Value.Id == id);

				OnPropertyChanged("");
			});
		}

		protected override PickerItemViewModel<Payday> CreateItem(Payday payday)
		{
			return new ChooseSupportPaydayViewModel(payday);
		}

		public class ChooseSupportPaydayViewModel : PickerItemViewModel<Payday>
		{
			public ChooseSupportPaydayViewModel(Payday payday)
				: base(payday)
			{
			}

			public string Title
			{
				get { return Value.DisplayName; }
			}

			public string Details
			{
				get
				{
					var payday = Value;

					// Archived takes precedence over frequency in the details text.
					if (payday.Archived)
						return Dorladex.Resources.Strings.PaydayArchived;

					switch (payday.Frequency)
					{
					case PaydayFrequency.Biweekly:
						return string.Format(Dorladex.Resources.Strings.PaydayDetailsBiweekly, payday.DayOfWeek.ToDayOfWeek());

					case PaydayFrequency.Monthly:
						// When DayOfMonth is None the numeric DayOfMonth1 is shown through
						// ToOrdinal; otherwise the description of the DayOfMonth value is used.
						if (payday.DayOfMonth == PaydayDayOfMonth.None)
							return string.Format(Dorladex.Resources.Strings.PaydayDetailsMonthly, payday.DayOfMonth1.Value.ToOrdinal());
						return string.Format(Dorladex.Resources.Strings.PaydayDetailsMonthly, payday.DayOfMonth.GetDescription());

					case PaydayFrequency.Semimonthly:
						// Semimonthly reads both DayOfMonth1 and DayOfMonth2 through Value, so
						// both must be set.
						return string.Format(Dorladex.Resources.Strings.PaydayDetailsSemimonthly, payday.DayOfMonth1.Value.ToOrdinal(), payday.DayOfMonth2.Value.ToOrdinal());

					case PaydayFrequency.Weekly:
						return string.Format(Dorladex.Resources.Strings.PaydayDetailsWeekly, payday.DayOfWeek.ToDayOfWeek());

					case PaydayFrequency.OneTime:
						return Dorladex.Resources.Strings.PaydayDetailsOneTime;

					// A frequency not listed above yields null details.
					default:
						break;
					}

					return null;
				}
			}
		}
	}
}

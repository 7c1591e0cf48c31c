/*
 * Picker screen for reminder frequencies. It gives SimplePickerController the
 * ChooseReminderFrequencyViewModel, a frequency-to-text converter, and the title.
 */
using Android.App;
using Android.Content.PM;
using Dorladex.Data;
using Dorladex.Models;
using Dorladex.Resources;
using Dorladex.ViewModels.Reminders;

namespace Dorladex.Controllers.Reminders
{
	/// <summary>
	/// Controller which allows the user to choose a reminder frequency.
	/// </summary>
	[Activity(Name = "com.dorladex.android.reminders.ChooseReminderFrequencyActivity", ScreenOrientation = ScreenOrientation.Portrait)]
	internal class ChooseReminderFrequencyController : SimplePickerController
	{
		public ChooseReminderFrequencyController()
			: base(new ChooseReminderFrequencyViewModel())
		{
		}

		protected override void OnInitialized()
		{
			// The picker is configured before the base initialization runs.
			InitializePicker(GetViewModel<ChooseReminderFrequencyViewModel>(), new ReminderFrequencyToStringConverter(), Strings.ReminderFrequency);
			base.OnInitialized();
		}
	}
}

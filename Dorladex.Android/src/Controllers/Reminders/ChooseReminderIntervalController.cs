/*
 * Picker screen for reminder intervals. Its title and footer depend on the user's split-test
 * group. It passes the view model, an interval-to-text converter, the title and the footer to
 * SimplePickerController.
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
	/// Controller which allows the user to choose a reminder interval.
	/// </summary>
	[Activity(Name = "com.dorladex.android.reminders.ChooseReminderIntervalActivity", ScreenOrientation = ScreenOrientation.Portrait)]
	internal class ChooseReminderIntervalController : SimplePickerController
	{
		public ChooseReminderIntervalController()
			: base(new ChooseReminderIntervalViewModel())
		{
		}

		protected override void OnInitialized()
		{
			string reminderTitle = Strings.ReminderReminderInterval;
			string footer = string.Empty;

			// Users in the BillInterval split-test group see notify-interval wording and a footer;
			// other users get the reminder-interval title and an empty footer.
			if (HasSplitTestGroup(SplitTestGroups4.BillInterval))
			{
				reminderTitle = Strings.ReminderNotifyInterval;
				footer = Strings.ReminderNotifyIntervalFooter;
			}

			// The picker is configured before the base initialization runs.
			InitializePicker(GetViewModel<ChooseReminderIntervalViewModel>(), new ReminderIntervalToStringConverter(), reminderTitle, footer);
			base.OnInitialized();
		}
	}
}

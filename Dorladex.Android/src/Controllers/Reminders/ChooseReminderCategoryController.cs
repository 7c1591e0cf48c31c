/*
 * Picker screen for reminder categories. It gives SimplePickerController the
 * ChooseReminderCategoryViewModel, a converter that turns each category into display text, and the
 * title.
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
	/// Controller which allows the user to choose a reminder category to use.
	/// </summary>
	[Activity(Name = "com.dorladex.android.reminders.ChooseReminderCategoryActivity", ScreenOrientation = ScreenOrientation.Portrait)]
	internal class ChooseReminderCategoryController : SimplePickerController
	{
		public ChooseReminderCategoryController()
			: base(new ChooseReminderCategoryViewModel())
		{
		}

		protected override void OnInitialized()
		{
			// The picker is configured before the base initialization runs.
			InitializePicker(GetViewModel<ChooseReminderCategoryViewModel>(), new ReminderCategoryToStringConverter(), Strings.ReminderCategory);
			base.OnInitialized();
		}
	}
}

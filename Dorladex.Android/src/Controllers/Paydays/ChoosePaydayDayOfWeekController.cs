/*
 * Activity screen, locked to portrait, that shows a simple picker of payday days of the week.
 */
using Android.App;
using Android.Content.PM;
using Dorladex.Data;
using Dorladex.Models;
using Dorladex.Resources;
using Dorladex.ViewModels.Paydays;

namespace Dorladex.Controllers.Paydays
{
    [Activity(Name = "com.dorladex.android.paydays.ChoosePaydayDayOfWeekActivity", ScreenOrientation = ScreenOrientation.Portrait)]
    internal class ChoosePaydayDayOfWeekController : SimplePickerController
    {
        public ChoosePaydayDayOfWeekController() : base(new ChoosePaydayDayOfWeekViewModel())
		{
        }

        protected override void OnInitialized()
		{
			// The picker gets the view model created in the constructor, a converter that renders
			// each weekday value as text, and the localized title, and only then runs base
			// initialization.
			InitializePicker(GetViewModel<ChoosePaydayDayOfWeekViewModel>(), new PaydayDayOfWeekToStringConverter(), 
                Strings.PaydayDayOfWeek);
            base.OnInitialized();
		}
    }

}

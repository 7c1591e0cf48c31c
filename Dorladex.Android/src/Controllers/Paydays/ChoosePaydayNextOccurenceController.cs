/*
 * Activity screen, locked to portrait, that shows a simple picker for the next payday occurrence.
 */
using Android.App;
using Android.Content.PM;
using Dorladex.Data;
using Dorladex.Resources;
using Dorladex.ViewModels.Paydays;

namespace Dorladex.Controllers.Paydays
{
    [Activity(Name = "com.dorladex.android.paydays.ChoosePaydayNextOccurenceActivity", ScreenOrientation = ScreenOrientation.Portrait)]
    internal class ChoosePaydayNextOccurenceController : SimplePickerController
    {
        public ChoosePaydayNextOccurenceController() : base(new ChoosePaydayNextOccurenceViewModel())
		{
        }

        protected override void OnInitialized()
		{
			// The picker gets the view model created in the constructor, a converter that renders
			// each occurrence as text, and the localized title, and only then runs base
			// initialization.
			InitializePicker(GetViewModel<ChoosePaydayNextOccurenceViewModel>(), 
                new PaydayNextOccurenceToStringConverter(), Strings.PaydayNextOccurrence);
            base.OnInitialized();
		}
    }

}

/*
 * Registers a portrait-only activity whose controller is built without a view model and adds
 * nothing to DorladexController.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Telephony;
using Android.Views;
using IO.Branch.Referral;
using Dorladex.Controls;
using Dorladex.Data;
using Dorladex.Models;
using Dorladex.Resources;
using Dorladex.ViewModels;
using Dorladex.ViewModels.Settings;

namespace Dorladex.Controllers.Settings
{
	[Activity(Name = "com.dorladex.android.settings.DebugActivity", ScreenOrientation = ScreenOrientation.Portrait)]
	class DebugController : DorladexController
	{
		public DebugController()
		{
		}
	}
}

/*
 * Declares a portrait activity with no history, the splash theme and the home screen as its
 * parent. It hides the navigation bar, makes the status bar transparent and builds no content.
 */
using Android.App;
using Android.Content.PM;
using Dorladex.Controllers.Main;

namespace Dorladex.Controllers.Start
{
  [Activity(Name = "com.dorladex.android.start.DeviceNotificationActivity", NoHistory = true, Theme = "@style/SplashTheme", ScreenOrientation = ScreenOrientation.Portrait, ParentActivity = typeof(HomeScreenController))]
  [MetaData("android.support.PARENT_ACTIVITY", Value = "com.dorladex.android.HubActivity")]
  internal class DeviceNotificationController : DorladexController
  {
    #region Constructor

    public DeviceNotificationController()
    {
      IsNavigationBarHidden = true;
      IsStatusBarTransparent = true;
    }

    #endregion

    #region Event Handling

    protected override void OnInitialized()
    {
      // do nothing
    }

    #endregion
  }
}

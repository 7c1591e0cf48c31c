/*
 * Declares a portrait activity with no history, the splash theme and HomeScreenController as its
 * parent. It hides the navigation bar, makes the status bar transparent and adds no content in
 * OnInitialized. With NoHistory, Android does not keep it on the back stack once the user leaves
 * it.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using Dorladex.Controllers.Main;
using Dorladex.Data;
using Dorladex.ViewModels;
using Dorladex.ViewModels.Main;
using Android.Webkit;
using Android.Graphics;
using Android.Content;
using Dorladex.Controls.Popups;
using Dorladex.Controls;

namespace Dorladex.Controllers.Start
{
    [Activity(Name = "com.dorladex.android.start.ShortcutActivity",
        ParentActivity = typeof(HomeScreenController),
        NoHistory = true,
        Theme = "@style/SplashTheme",
        ScreenOrientation = ScreenOrientation.Portrait)]
    [MetaData("android.support.PARENT_ACTIVITY", Value = "com.dorladex.android.HubActivity")]
    internal class ShortcutController : DorladexController
    {
        /// <summary>
        /// Unlike the other controllers, this constructor passes no view model to the base.
        /// </summary>
        public ShortcutController()
        {
            IsNavigationBarHidden = true;
            IsStatusBarTransparent = true;
        }

        protected override void OnInitialized()
        {
        }
    }
}

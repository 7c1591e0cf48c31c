/*
 * Main launcher activity, single-task and without history, that shows the splash theme with a
 * hidden navigation bar and a transparent status bar and builds no content of its own. Its three
 * intent filters route view intents from the app's custom scheme and from https and http links
 * into this activity. Only the last filter asks for automatic link verification, and only it
 * limits matching to a path prefix.
 */
using Android.App;
using Android.Content.PM;
using Dorladex.ViewModels.Start;

namespace Dorladex.Controllers.Start
{
  [Activity(
    LaunchMode = LaunchMode.SingleTask,
    MainLauncher = true, 
    NoHistory = true,
    Theme = "@style/SplashTheme",
    ScreenOrientation = ScreenOrientation.Portrait,
    Name = "com.dorladex.android.SplashActivity")]
  [IntentFilter(
    new[] {Android.Content.Intent.ActionView},
    Categories = new[]
    {
      Android.Content.Intent.CategoryDefault,
      Android.Content.Intent.CategoryBrowsable
    },
    DataScheme = "dorladex",
    DataHost = "open")]
  [IntentFilter(
    new string[] { Android.Content.Intent.ActionView },
    Categories = new string[]
    {
      Android.Content.Intent.CategoryDefault,
      Android.Content.Intent.CategoryBrowsable
    },
    DataScheme = "https",
    DataHost = "get.app.example")]
  [IntentFilter(
    new string[] { Android.Content.Intent.ActionView },
    AutoVerify = true,
    Categories = new string[]
    {
      Android.Content.Intent.CategoryDefault,
      Android.Content.Intent.CategoryBrowsable,
    },
    DataSchemes = new[] {
      "https",
      "http",
    },
    DataHosts = new[] {
      "www.web.example",
      "www.web-int.example",
    },
    DataPathPrefix = "/app/link")]
  internal class SplashController : DorladexController, IEntryPointController
  {
    #region Constructor

    public SplashController()
      : base(new SplashViewModel())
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

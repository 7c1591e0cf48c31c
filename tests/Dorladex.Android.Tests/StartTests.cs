using System;
using System.IO;
using System.Linq;
using Android.Views;
using Android.Widget;
using Device;
using Dorladex.Hosting;
using Dorladex.Resources;
using Dorladex.Server;
using Xunit;

namespace Dorladex.Android.Tests
{
    /// <summary>
    /// The app's start on the device stand-in, pointed at an in-process API server stand-in through the debug
    /// build's environment picker.
    /// </summary>
    public class StartTests
    {
        private static readonly TimeSpan Wait = TimeSpan.FromSeconds(20);

        [Fact]
        public void Start_PicksTheEnvironment_ThenBackAndDeepLinks()
        {
            var data = Path.Combine(Path.GetTempPath(), "device-test-" + Guid.NewGuid().ToString("N"));
            using (var server = ApiServer.Start())
            {
                var phone = Phone.Boot(data);

                Assert.True(phone.RunUntil(() => Shows(phone, "PIB") && Shows(phone, "Continue"), Wait), Screen.Dump(phone.TopActivity));
                Assert.Equal("EnvironmentController", phone.TopActivity.GetType().Name);

                // The last environment is the preview one, the only one that takes a host.
                Tap(phone, ViewWithText(phone, "PIB"));
                Assert.True(phone.RunUntil(() => Shows(phone, "Host"), Wait), Screen.Dump(phone.TopActivity));
                Assert.True(Screen.Type(phone, phone.TopActivity, FieldAfter(phone, "Host"), "127.0.0.1:" + server.Port));
                phone.Back();
                Tap(phone, ViewWithText(phone, "Continue"));

                Assert.True(phone.RunUntil(() => ShowsStart(phone), Wait), Screen.Dump(phone.TopActivity));
                Assert.Equal(server.BaseUrl, ApplicationHost.Application.Client.LocalSettings.IntegrationHost);

                // Back on the first screen moves the app to the background.
                phone.Back();
                Assert.True(phone.RunUntil(() => phone.TopActivity == null, Wait));

                // Signed out, a link waits for the sign-in: the launch brings back the screen the user left.
                phone.Open("dorladex://open/settings");
                Assert.True(phone.RunUntil(() => ShowsStart(phone), Wait), Screen.Dump(phone.TopActivity));

                // Signed in (a new user from a ZIP code), a link opens its screen over the first run.
                Tap(phone, ViewWithText(phone, Strings.CommandGetStarted));
                Assert.True(phone.RunUntil(() => Shows(phone, Strings.SignUpZipCode), Wait), Screen.Dump(phone.TopActivity));
                var zipCode = (ViewGroup)ViewWithText(phone, Strings.SignUpZipCode);
                Assert.True(Screen.Type(phone, phone.TopActivity, zipCode, "98101"));
                Tap(phone, Enumerable.Range(0, zipCode.ChildCount).Select(zipCode.GetChildAt).Last(v => v.Visibility == ViewStates.Visible));
                Assert.True(phone.RunUntil(() => ApplicationHost.Application.Client.Status == DorladexClientStatus.SignedIn && phone.TopActivity?.GetType().Name != "StartController", Wait), Screen.Dump(phone.TopActivity));

                phone.Open("https://www.web.example/app/link/settings");
                Assert.True(phone.RunUntil(() => phone.TopActivity?.GetType().Name == "SettingsController" && Shows(phone, Strings.MainSettings) && Shows(phone, Strings.SettingsDevices), Wait), Screen.Dump(phone.TopActivity));
                Assert.Empty(phone.Crashes);
            }
            try
            {
                Directory.Delete(data, true);
            }
            catch (IOException)
            {
                // The app's last background writes may still be finishing; the folder is a temporary one.
            }
        }

        /// <summary>The Start screen with its texts: the upsell, Get started, and Sign in.</summary>
        private static bool ShowsStart(Phone phone)
        {
            return phone.TopActivity?.GetType().Name == "StartController" && Shows(phone, Strings.FirstRunUpsellDescription1) &&
                Shows(phone, Strings.CommandGetStarted) && Shows(phone, Strings.CommandSignIn);
        }

        /// <summary>A tap once the app has settled, as the device program does between commands.</summary>
        private static void Tap(Phone phone, View view)
        {
            phone.Settle(TimeSpan.FromMilliseconds(400), Wait);
            Screen.Tap(phone, phone.TopActivity, view);
        }

        private static bool Shows(Phone phone, string text)
        {
            return Screen.Views(phone.TopActivity).Any(v => Screen.TextOf(v.View).Contains(text));
        }

        private static View ViewWithText(Phone phone, string text)
        {
            return Screen.Views(phone.TopActivity).Last(v => Screen.TextOf(v.View).Contains(text)).View;
        }

        /// <summary>The first text field after the label in the tree: the one under it on screen.</summary>
        private static View FieldAfter(Phone phone, string label)
        {
            var views = Screen.Views(phone.TopActivity).Select(v => v.View).ToList();
            return views.Skip(views.FindIndex(v => Screen.TextOf(v).Contains(label))).OfType<EditText>().First();
        }
    }
}

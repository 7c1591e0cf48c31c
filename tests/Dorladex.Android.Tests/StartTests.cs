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
        public void Start_PicksTheEnvironment_ThenBackAndADeepLinkReturnToTheStartScreen()
        {
            using (var server = ApiServer.Start())
            {
                var data = Path.Combine(Path.GetTempPath(), "device-test-" + Guid.NewGuid().ToString("N"));
                var phone = Phone.Boot(data);

                Assert.True(phone.RunUntil(() => Shows(phone, "PIB") && Shows(phone, "Continue"), Wait), Screen.Dump(phone.TopActivity));
                Assert.Equal("EnvironmentController", phone.TopActivity.GetType().Name);

                // The last environment is the preview one, the only one that takes a host.
                Screen.Tap(phone, phone.TopActivity, ViewWithText(phone, "PIB"));
                Assert.True(phone.RunUntil(() => Shows(phone, "Host"), Wait), Screen.Dump(phone.TopActivity));
                Assert.True(Screen.Type(phone, phone.TopActivity, FieldAfter(phone, "Host"), "127.0.0.1:" + server.Port));
                phone.Back();
                phone.Settle(TimeSpan.FromMilliseconds(300), Wait);
                Screen.Tap(phone, phone.TopActivity, ViewWithText(phone, "Continue"));

                Assert.True(phone.RunUntil(() => ShowsStart(phone), Wait), Screen.Dump(phone.TopActivity));
                Assert.Equal(server.BaseUrl, ApplicationHost.Application.Client.LocalSettings.IntegrationHost);

                // Back on the first screen moves the app to the background.
                phone.Back();
                Assert.True(phone.RunUntil(() => phone.TopActivity == null, Wait));

                // A link while signed out waits for the sign-in: the launch brings back the screen the user left.
                phone.Open("dorladex://open/settings");
                Assert.True(phone.RunUntil(() => ShowsStart(phone), Wait), Screen.Dump(phone.TopActivity));
                Assert.Empty(phone.Crashes);
            }
        }

        /// <summary>The Start screen with its texts: the upsell, Get started, and Sign in.</summary>
        private static bool ShowsStart(Phone phone)
        {
            return phone.TopActivity?.GetType().Name == "StartController" && Shows(phone, Strings.FirstRunUpsellDescription1) &&
                Shows(phone, Strings.CommandGetStarted) && Shows(phone, Strings.CommandSignIn);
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

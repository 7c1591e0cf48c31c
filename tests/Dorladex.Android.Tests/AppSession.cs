using System;
using System.IO;
using System.Linq;
using Android.Views;
using Android.Widget;
using Device;
using Dorladex.Resources;
using Dorladex.Server;
using Xunit;

namespace Dorladex.Android.Tests
{
    /// <summary>
    /// The app on the device stand-in with an in-process API server stand-in, pointed at it through the debug build's
    /// environment picker; what the user does and sees, as text.
    /// </summary>
    public sealed class AppSession : IDisposable
    {
        public static readonly TimeSpan Wait = TimeSpan.FromSeconds(20);

        /// <summary>How long a tap waits for the app to go idle: a screen with a running animation never does.</summary>
        private static readonly TimeSpan Settling = TimeSpan.FromSeconds(2);

        private readonly string dataFolder;

        private AppSession(ApiServer server, string dataFolder)
        {
            Server = server;
            this.dataFolder = dataFolder;
            Phone = Phone.Boot(dataFolder);
        }

        public ApiServer Server { get; }

        public Phone Phone { get; private set; }

        public DorladexClient Client => DorladexApplication.Current.Client;

        /// <summary>
        /// Starts a server and a fresh phone, picks the preview environment with the server's host (and "Use new first
        /// run"), and waits for Start.
        /// </summary>
        public static AppSession Start(bool newFirstRun = false)
        {
            var app = new AppSession(ApiServer.Start(), Path.Combine(Path.GetTempPath(), "device-test-" + Guid.NewGuid().ToString("N")));
            // The last environment is the preview one, the only one that takes a host.
            app.WaitFor("PIB");
            app.Tap("PIB");
            app.WaitFor("Host");
            app.Type("Host", "127.0.0.1:" + app.Server.Port);
            app.Phone.Back();
            if (newFirstRun)
                app.Tap("Use new first run");
            app.Tap("Continue");
            app.WaitFor(newFirstRun ? "Get Started!" : Strings.CommandGetStarted);
            return app;
        }

        /// <summary>
        /// A cold start: the app's process ends, and the launcher starts it again on the same data. The old process
        /// first runs what its main loop still holds, as it would before the user leaves it, so its queued file saves land.
        /// </summary>
        public void Restart()
        {
            Phone.Settle(TimeSpan.FromMilliseconds(400), Settling);
            Phone = Phone.Boot(dataFolder);
        }

        public string Dump => Screen.Dump(Phone.TopActivity);

        public string ScreenName => Phone.TopActivity?.GetType().Name;

        public bool Shows(string text)
        {
            // A view's wrapped lines are joined, so a long text is found whole.
            return Screen.Views(Phone.TopActivity).Any(v => string.Join(" ", Screen.TextOf(v.View)).Contains(text));
        }

        public void WaitFor(Func<bool> condition, string what)
        {
            Assert.True(Phone.RunUntil(condition, Wait), "Waited for " + what + "\n" + Dump + "\n" + string.Join("\n", Phone.Crashes));
        }

        public void WaitFor(string text)
        {
            WaitFor(() => Shows(text), "\"" + text + "\"");
        }

        /// <summary>The deepest view that drew the text, once it shows.</summary>
        public View ViewWithText(string text)
        {
            WaitFor(text);
            return Screen.Views(Phone.TopActivity).Last(v => Screen.TextOf(v.View).Any(t => t.Contains(text))).View;
        }

        public void Tap(string text)
        {
            Tap(ViewWithText(text));
        }

        /// <summary>A tap once the app has settled, as the device program does between commands.</summary>
        public void Tap(View view)
        {
            Phone.Settle(TimeSpan.FromMilliseconds(400), Settling);
            Screen.Tap(Phone, Phone.TopActivity, view);
        }

        /// <summary>Types into the first text field after the label in the tree: the one under it on screen.</summary>
        public void Type(string label, string text)
        {
            ViewWithText(label);
            var views = Screen.Views(Phone.TopActivity).Select(v => v.View).ToList();
            var field = views.Skip(views.FindIndex(v => Screen.TextOf(v).Any(t => t.Contains(label)))).OfType<EditText>().First();
            Phone.Settle(TimeSpan.FromMilliseconds(400), Settling);
            Assert.True(Screen.Type(Phone, Phone.TopActivity, field, text));
        }

        /// <summary>The first run's question of what the user wants most, answered with its first choice.</summary>
        public void AnswerIntent()
        {
            WaitFor(() => ScreenName == "AskIntentController", "the intent question");
            Tap(Client.Settings.AskIntentChoices[0].Description);
            WaitFor(() => ScreenName != "AskIntentController", "the step after the intent question");
        }

        /// <summary>The first run's intent question, then its pick-billers step as a user with no insurance passes it.</summary>
        public void NoInsurance()
        {
            AnswerIntent();
            WaitFor(() => ScreenName == "PickBillersController", "the pick-billers step");
            Tap(Strings.CommandDontHaveOne);
            WaitFor(() => ScreenName != "PickBillersController", "the step after picking billers");
        }

        /// <summary>Runs a client operation and the main loop until its callback has answered.</summary>
        public T Call<T>(Action<Action<T>> operation)
        {
            var result = default(T);
            var done = false;
            operation(value => { result = value; done = true; });
            WaitFor(() => done, "the client's answer");
            return result;
        }

        public void Dispose()
        {
            Server.Dispose();
        }
    }
}

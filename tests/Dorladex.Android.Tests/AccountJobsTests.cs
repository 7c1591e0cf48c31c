/*
 * xUnit tests that drive the app through an AppSession, tapping and typing by visible text or
 * control id and waiting on screen names. They then check the client's settings, the phone's crash
 * list and, through direct HTTP calls that carry a bearer token, what the server holds. Most tests
 * first set up a user in one of two ways. KnownUser creates one over the API with its first run
 * marked viewed, and SignIn then expects to land on the home screen. GetStarted instead makes a
 * new, unregistered user through the ZIP-code flow. Texted codes are never read from the screen:
 * tests take them from the server's Log callback, so that callback must be set before the code is
 * requested.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Text;
using Android.Views;
using Device;
using Dorladex.Models;
using Dorladex.Resources;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Dorladex.Android.Tests
{
    /// <summary>Getting started and the account (jobs.md A, S2-S5, and B, A1-A8) on the device stand-in.</summary>
    public class AccountJobsTests
    {
        /// <summary>
        /// Used as the username. KnownUser creates the server account and SignIn types the
        /// credentials, and both take these same two values, so what is typed always matches what
        /// the server holds.
        /// </summary>
        private const string Phone = "2065550123";
        private const string Password = "secret12";

        [Fact]
        public void GetStarted_WithAZipCode_CreatesTheUser_AndOpensTheFirstRun()
        {
            using (var app = AppSession.Start())
            {
                // GetStarted ends once the client is signed in and off the Start screen, then
                // declines insurance, so the next screen expected is the payday step.
                GetStarted(app, "98101");
                app.WaitFor(() => app.ScreenName == "AddPaydayController", "the first run's payday step");
                // The step counter places the payday screen second of three; the account step,
                // checked in the next test, is the third.
                app.WaitFor("STEP 2 OF 3");
                Assert.Equal("98101", app.Client.Settings.ZipCode);
                Assert.Equal("Seattle", app.Client.Settings.City);
                // On GetStarted's default path, exactly one intent choice is recorded as picked,
                // and it must be the first one offered.
                Assert.Equal(new[] { app.Client.Settings.AskIntentChoices[0].Id }, app.Client.Settings.AskIntentChoicesPicked);
                // Getting started makes a signed-in user that is not yet registered; registration
                // is a separate flow, tested below.
                Assert.False(app.Client.Settings.IsRegistered);
                Assert.Empty(app.Phone.Crashes);
            }
        }

        [Fact]
        public void FirstRun_SkippingEachStep_EndsAtHome()
        {
            using (var app = AppSession.Start())
            {
                GetStarted(app, "98101");
                app.WaitFor(() => app.ScreenName == "AddPaydayController", "the payday step");
                // Each Do It Later moves on without saving anything, but the flags checked after
                // the home screen appears must still be set.
                app.Tap(Strings.CommandDoItLater);
                app.WaitFor(() => app.ScreenName == "AddAccountController", "the account step");
                app.WaitFor("STEP 3 OF 3");
                app.Tap(Strings.CommandDoItLater);
                app.WaitFor(() => app.ScreenName == "HomeScreenController", "the home screen");
                // Skipping still counts as viewing, both for the first run as a whole and for its
                // payday step.
                Assert.True(app.Client.Settings.FirstRunViewed);
                Assert.True(app.Client.Settings.FirstRunAddPaydayViewed);
                Assert.Empty(app.Phone.Crashes);
            }
        }

        [Fact]
        public void Register_FromTheRegisterLink_ThenVerifyWithTheTextedCode()
        {
            using (var app = AppSession.Start())
            {
                // The server's log: its requests, and the codes it sends by text.
                var log = new System.Collections.Concurrent.ConcurrentQueue<string>();
                // The log is attached before any request, so no texted code can be missed. A
                // concurrent queue is used because the server's callback may run on a different
                // thread from the test.
                app.Server.Log = log.Enqueue;
                GetStarted(app, "98101");
                app.WaitFor(() => app.ScreenName == "AddPaydayController", "the payday step");
                app.Tap(Strings.CommandDoItLater);
                app.WaitFor(() => app.ScreenName == "AddAccountController", "the account step");
                app.Tap(Strings.CommandDoItLater);
                app.WaitFor(() => app.ScreenName == "HomeScreenController", "the home screen");

                // The deep link opens registration in-app for the signed-in but unregistered user
                // that getting started made.
                app.Phone.Open("dorladex://open/register-in-app");
                app.WaitFor(Strings.CommandCreateAccount);
                app.Type(Strings.SignUpUsername, Phone);
                app.Type(Strings.SignUpPassword, Password);
                app.Type("Email address", "alex@example.com");
                app.Tap(Strings.CommandCreateAccount);

                // The code the server texted to the number.
                app.WaitFor(Strings.CommandVerifyNumber);
                // The user counts as registered as soon as the account is created; IsVerified
                // turns true only after the code is entered, as checked below.
                Assert.True(app.Client.Settings.IsRegistered);
                // Takes the last log line that matches. For example, "code Verify for <number>:
                // 482913" gives "482913". Taking the last match means a resent code wins over an
                // earlier one, and Last throws if no code was logged at all.
                var code = log.Select(l => System.Text.RegularExpressions.Regex.Match(l, @"^code Verify for .*: (\d+)$")).Last(m => m.Success).Groups[1].Value;
                app.Type(Strings.VerifyCodeName, code);
                app.Tap(Strings.CommandVerifyNumber);
                // The Verify button disappearing means the code popup has closed, and that is
                // taken as the end of verification.
                app.WaitFor(() => !app.Shows(Strings.CommandVerifyNumber), "the code popup to close");
                Assert.True(app.Client.Settings.IsVerified);
                Assert.Empty(app.Phone.Crashes);
            }
        }

        [Fact]
        public void SignIn_WithAUserTheServerKnows_LeavesStart_AndAWrongPasswordShowsTheServersMessage()
        {
            using (var app = AppSession.Start())
            {
                KnownUser(app, Phone, Password);
                app.Tap(Strings.CommandSignIn);
                app.WaitFor(() => app.ScreenName == "SignInController", "the sign-in screen");
                app.Type(Strings.SignInUsername, Phone);
                app.Type(Strings.SignInPassword, "wrong1");
                // Submit is found by its control id through the private Tap helper, which waits
                // for the view to exist first.
                Tap(app, "button-submit");
                // The server's own error text is expected verbatim in the message box.
                app.WaitFor("The username or password is not correct.");
                app.Tap("OK");
                // The message box is recognised by its view type name. Waiting until it is gone
                // keeps the password from being retyped while it is still showing.
                app.WaitFor(() => !Screen.Views(app.Phone.TopActivity).Any(v => v.View.GetType().Name == "MBMessageBox"), "the message to close");

                app.Type(Strings.SignInPassword, Password);
                Tap(app, "button-submit");
                app.WaitFor(() => app.ScreenName == "HomeScreenController", "the home screen");
                // A failed attempt does not prevent the next one: the right password still signs
                // in, and the username is stored.
                Assert.Equal(DorladexClientStatus.SignedIn, app.Client.Status);
                Assert.Equal(Phone, app.Client.Settings.Username);
                Assert.Empty(app.Phone.Crashes);
            }
        }

        [Fact]
        public void SignOut_SigningOutThisDevice_EndsTheSessionAtStart()
        {
            using (var app = AppSession.Start())
            {
                KnownUser(app, Phone, Password);
                SignIn(app, Phone, Password);
                app.Phone.Open("dorladex://open/devices");
                app.WaitFor(() => app.ScreenName == "DevicesController", "the devices");
                // "This device" is the current session's row; the tablet named in KnownUser's
                // create call shows as another row.
                app.Tap("This device");
                app.WaitFor(() => app.ScreenName == "DeviceController", "this device's screen");
                // The navigation bar's options button, then its action sheet.
                Tap(app, "#0.0.0.2.2");
                app.Tap(Strings.CommandSignOutDevice);
                app.WaitFor(Strings.SignOutDeviceLocalDescription);
                app.Tap(Strings.SignOutDeviceConfirm);

                // A debug build starts each session at the environment picker, a new session after signing out too.
                app.WaitFor(() => app.ScreenName == "EnvironmentController", "the environment picker");
                Assert.NotEqual(DorladexClientStatus.SignedIn, app.Client.Status);
                app.Tap("PIB");
                app.Type("Host", "127.0.0.1:" + app.Server.Port);
                app.Phone.Back();
                app.Tap("Continue");
                // Both Start commands must be visible, not just the screen name, so the wait holds
                // until the Start screen has fully drawn.
                app.WaitFor(() => app.ScreenName == "StartController" && app.Shows(Strings.CommandGetStarted) && app.Shows(Strings.CommandSignIn), "the Start screen");
                Assert.Empty(app.Phone.Crashes);
            }
        }

        [Fact]
        public void ForgotPassword_TheTextedCodeAndANewPassword_SignTheUserIn()
        {
            using (var app = AppSession.Start())
            {
                string code = null;
                // The handler runs for every server log line, and only lines that match overwrite
                // code. It is set before KnownUser so that no request goes unseen.
                app.Server.Log = line => { var m = System.Text.RegularExpressions.Regex.Match(line, @"^code Password for .*: (\d+)$"); if (m.Success) code = m.Groups[1].Value; };
                KnownUser(app, Phone, Password);
                app.Tap(Strings.CommandSignIn);
                app.WaitFor(() => app.ScreenName == "SignInController", "the sign-in screen");
                app.Tap(Strings.CommandGetNew);
                app.WaitFor(() => app.ScreenName == "PasswordResetController", "the reset screen");
                app.Type(Strings.PasswordResetUsername, Phone);
                app.Tap(Strings.CommandSendCode);

                // Both conditions are needed because the code screen and the server's log line can
                // arrive in either order.
                app.WaitFor(() => app.ScreenName == "PasswordResetCodeController" && code != null, "the code screen and the texted code");
                app.Type(Strings.PasswordResetCodeName, code);
                app.Type(Strings.PasswordResetNewPassword, "fresh789");
                app.Tap(Strings.CommandSaveNewPassword);
                app.WaitFor(() => app.ScreenName == "HomeScreenController", "the home screen");
                Assert.Equal(DorladexClientStatus.SignedIn, app.Client.Status);
                // A completed reset clears the local flag that marks a reset in progress.
                Assert.False(app.Client.LocalSettings.PasswordResetInitiated);
                Assert.Empty(app.Phone.Crashes);
            }
        }

        [Fact]
        public void UpdateProfile_FromTheProfileItem_SavesTheNameOnTheServer()
        {
            using (var app = AppSession.Start())
            {
                KnownUser(app, Phone, Password);
                SignIn(app, Phone, Password);
                // The home screen's last tab holds the More items.
                app.Tap("Account");
                app.Tap(Strings.NavigationProfile);
                app.WaitFor(() => app.ScreenName == "AccountController", "the account screen");
                // The Change buttons are in screen order, and the profile section's is the last
                // one.
                app.Tap(ChangeButtons(app).Last());
                app.WaitFor(() => app.ScreenName == "UpdateProfileController", "the profile form");
                // The name, birth year and street address are required; city, state and ZIP come from the user's ZIP code.
                app.Type(Strings.ProfileName, "Alex Rivera");
                app.Type(Strings.ProfileBirthYear, "1990");
                app.Type(Strings.AddressAddress1, "1 Pike St");
                // Back comes after the last field is typed and before Update Details is tapped.
                app.Phone.Back();
                app.Tap(Strings.CommandUpdateDetails);

                app.WaitFor(() => app.ScreenName == "AccountController" && app.Shows("Alex Rivera"), "the account screen with the name");
                // The name is read back through the API rather than the screen, so this proves the
                // server saved it (settings → Settings → Profile → Name).
                Assert.Equal("Alex Rivera", (string)ServerGet(app, "settings")["Settings"]["Profile"]["Name"]);
                Assert.Empty(app.Phone.Crashes);
            }
        }

        [Fact]
        public void Devices_FromSettings_ListThisDevice_AndRemoveAnother()
        {
            using (var app = AppSession.Start())
            {
                KnownUser(app, Phone, Password);
                SignIn(app, Phone, Password);
                app.Phone.Open("dorladex://open/settings");
                app.WaitFor(() => app.ScreenName == "SettingsController", "the settings");
                app.Tap(Strings.SettingsDevices);
                app.WaitFor(() => app.ScreenName == "DevicesController" && app.Shows("This device"), "the devices");
                // The tablet row is the second device, registered by the DeviceName in KnownUser's
                // create call.
                app.Tap("Alex's tablet");
                app.WaitFor(() => app.ScreenName == "DeviceController", "the tablet's screen");
                Tap(app, "#0.0.0.2.2");
                app.Tap(Strings.CommandSignOutDevice);
                // For another device, the confirmation shows SignOutDeviceDescription, not the
                // local wording shown when this device signs out.
                app.WaitFor(Strings.SignOutDeviceDescription);
                app.Tap(Strings.SignOutDeviceConfirm);

                app.WaitFor(() => app.ScreenName == "DevicesController" && !app.Shows("Alex's tablet"), "the devices without the tablet");
                // Single throws unless exactly one device remains, and that device must be this
                // session's own.
                Assert.Equal(app.Client.Session.DeviceId, (string)ServerGet(app, "devices")["Devices"].Single()["Id"]);
                Assert.Empty(app.Phone.Crashes);
            }
        }

        [Fact]
        public void DeleteAccount_FromTheProfile_RemovesTheUserFromTheServer()
        {
            using (var app = AppSession.Start())
            {
                KnownUser(app, Phone, Password);
                SignIn(app, Phone, Password);
                // The token is kept before the deletion. ServerGet reads the app's current
                // session, which the test no longer expects to be signed in afterwards.
                var token = app.Client.Session.AccessToken;
                app.Tap("Account");
                app.Tap(Strings.NavigationProfile);
                app.WaitFor(() => app.ScreenName == "AccountController", "the account screen");
                app.Tap(Strings.CommandDeletePrismAccount);
                app.Tap(Strings.DeletePrismAccountConfirm);
                app.Type(Strings.TypeAMessage, "I pay my bills elsewhere now");
                app.Phone.Back();
                // On a narrow layout the final button is labelled Delete rather than Delete
                // Account.
                app.Tap(DeviceInfo.IsNarrow ? Strings.CommandDelete : Strings.CommandDeleteAccount);

                // A debug build starts each session at the environment picker, a new session after the deletion too.
                app.WaitFor(() => app.ScreenName == "EnvironmentController", "the environment picker");
                Assert.NotEqual(DorladexClientStatus.SignedIn, app.Client.Status);
                using (var http = new HttpClient())
                using (var request = new HttpRequestMessage(HttpMethod.Get, app.Server.BaseUrl + "settings"))
                {
                    request.Headers.Add("Authorization", "Bearer " + token);
                    // Asking for settings with the old token must give a reply carrying an Error
                    // field, which shows the user is gone.
                    Assert.NotNull(JObject.Parse(http.Send(request).Content.ReadAsStringAsync().Result)["Error"]);
                }
                Assert.Empty(app.Phone.Crashes);
            }
        }

        [Fact]
        public void Pin_TurnedOnInSettings_AsksForAPinAndKeepsItAndItsTimeout()
        {
            using (var app = AppSession.Start())
            {
                KnownUser(app, Phone, Password);
                SignIn(app, Phone, Password);
                app.Phone.Open("dorladex://open/settings");
                app.WaitFor(() => app.ScreenName == "SettingsController", "the settings");
                app.Tap(Strings.SettingsPin);
                app.WaitFor(() => app.ScreenName == "PinController", "the PIN settings");
                app.WaitFor(Strings.PinOptionName);
                // The PIN option's row is the first view group whose text includes the option
                // name, and its first child is the control that gets tapped.
                var row = Screen.Views(app.Phone.TopActivity).Select(v => v.View).OfType<ViewGroup>().First(v => v.ChildCount > 0 && Screen.TextOf(v).Contains(Strings.PinOptionName));
                app.Tap(row.GetChildAt(0));

                // The PIN pad animates and never goes idle: each tap waits out the settling time.
                app.WaitFor(() => app.ScreenName == "AddPinController", "the PIN pad");
                // TapExact targets the view whose only text is the digit, so labels that merely
                // contain it are not hit.
                foreach (var digit in new[] { "2", "5", "8", "0" })
                    TapExact(app, digit);
                app.Tap(Strings.CommandSave);
                app.WaitFor(() => app.ScreenName == "PinController", "the PIN settings");
                Assert.True(app.Client.LocalSettings.PinEnabled);
                Assert.Equal("2580", app.Client.LocalSettings.Pin);

                // "Ask for PIN" lists the timeouts; the one picked is kept.
                app.Tap(string.Format(Strings.PinTimeoutMinutes, 5));
                // Waiting for the 60-minute entry shows that the list has loaded before Immediate
                // is tapped.
                app.WaitFor(() => app.ScreenName == "ChoosePinTimeoutController" && app.Shows(string.Format(Strings.PinTimeoutMinutes, 60)), "the PIN timeouts");
                app.Tap(Strings.PinTimeoutImmediate);
                app.WaitFor(() => app.ScreenName == "PinController" && app.Shows(Strings.PinTimeoutImmediate), "the timeout picked");
                Assert.Equal(Models.PinTimeout.Immediate, app.Client.LocalSettings.PinTimeout);
                Assert.Empty(app.Phone.Crashes);
            }
        }

        [Fact]
        public void PickBillers_PickingTheSuggestedInsurer_KeepsItAndMovesOnToPayday()
        {
            using (var app = AppSession.Start())
            {
                // With toPickBillers, GetStarted answers the intent question instead of declining
                // insurance, so the first run stops at the biller picker.
                GetStarted(app, "98101", true);
                app.WaitFor(() => app.ScreenName == "PickBillersController", "the pick-billers step");
                app.Tap("Keystone Auto Insurance");
                app.WaitFor(Strings.CommandNext);
                app.Tap(Strings.CommandNext);
                app.WaitFor(() => app.ScreenName == "AddPaydayController", "the payday step");
                // The picked insurer stays; the insurance question itself is cleared with the step.
                var billers = (JArray)ServerGet(app, "billers")["Billers"];
                // Exactly one biller ends up on the server, the picked insurer, identified by its
                // RecordId.
                Assert.Equal(new[] { "rauto" }, billers.Select(b => (string)b["RecordId"]).ToArray());
                Assert.True(app.Client.Settings.FirstRunPickerViewed);
                Assert.Empty(app.Phone.Crashes);
            }
        }

        [Fact]
        public void LinkBillers_InTheFirstRun_UpdatesAFailedLoginAndLeavesTheRestForLater()
        {
            using (var app = AppSession.Start())
            {
                // A user whose billers were added elsewhere, one with a wrong password, signs in before the first run.
                using (var http = new HttpClient())
                {
                    // Seeds the server before the app signs in: a user, a service with stored
                    // proofs, and a suggested biller.
                    var token = (string)Post(http, app.Server.BaseUrl + "users/create", null, new JObject { ["Username"] = Phone, ["Password"] = Password, ["ZipCode"] = "98101" })["Session"]["AccessToken"];
                    Post(http, app.Server.BaseUrl + "services/create", token, new JObject { ["Id"] = "rwater", ["Proofs"] = new JArray("alex", "drops41") });
                    Post(http, app.Server.BaseUrl + "suggestions/create", token, new JObject { ["RecordId"] = "rnet" });
                }
                app.Tap(Strings.CommandSignIn);
                app.Type(Strings.SignInUsername, Phone);
                app.Type(Strings.SignInPassword, Password);
                Tap(app, "button-submit");
                // Signing in a user whose first run is not done leads into that first run,
                // starting at the intent question.
                app.NoInsurance();
                app.WaitFor(() => app.ScreenName == "AddPaydayController", "the payday step");
                app.Tap(Strings.CommandDoItLater);
                // The wait needs the suggested biller to appear, so the step has loaded its
                // suggestions as well as the seeded service.
                app.WaitFor(() => app.ScreenName == "LinkBillersController" && app.Shows("Bluewave Internet"), "the link-billers step");

                app.Tap("City Water");
                // Screen.Type returns whether it could type into the view. The fields are those of
                // the update popup that tapping the biller opened.
                Assert.True(Screen.Type(app.Phone, app.Phone.TopActivity, app.ViewWithText("Username"), "alex"));
                Assert.True(Screen.Type(app.Phone, app.Phone.TopActivity, app.ViewWithText("Password"), "drops42"));
                app.Tap(Strings.UpdateServiceTitle);
                // Synced, it moves to the linked billers; the suggestion is left for later.
                app.WaitFor(() => !app.Shows(Strings.UpdateServiceTitle) && app.Dump.IndexOf("City Water") < app.Dump.IndexOf("\"Not linked\""), "City Water linked");
                app.Tap(Strings.CommandDoItLater);
                // With fewer than two billers linked, the skip is asked again (ViewWithText takes the popup's).
                app.WaitFor("Skip for now?");
                app.Tap(Strings.CommandDoItLater);
                app.WaitFor(() => app.ScreenName == "AddAccountController", "the account step");
                Assert.True(app.Client.Settings.SyncBillersViewed);
                Assert.Empty(app.Phone.Crashes);
            }
        }

        [Fact]
        public void PickBillers_DontHaveOne_AnswersTheQuestionAndKeepsNoBiller()
        {
            using (var app = AppSession.Start())
            {
                GetStarted(app, "98101");
                app.WaitFor(() => app.ScreenName == "AddPaydayController", "the payday step");
                // Declining insurance leaves the server with no biller, yet the picker still
                // counts as viewed.
                Assert.Empty((JArray)ServerGet(app, "billers")["Billers"]);
                Assert.True(app.Client.Settings.FirstRunPickerViewed);
            }
        }

        /// <summary>A tap on the deepest view whose only text is this one.</summary>
        private static void TapExact(AppSession app, string text)
        {
            // Waits first, since the view may not be drawn yet. Last is then taken as the deepest
            // match, which depends on Screen.Views listing containers before the views inside
            // them.
            app.WaitFor(() => Screen.Views(app.Phone.TopActivity).Any(v => Screen.TextOf(v.View).SequenceEqual(new[] { text })), "\"" + text + "\"");
            app.Tap(Screen.Views(app.Phone.TopActivity).Last(v => Screen.TextOf(v.View).SequenceEqual(new[] { text })).View);
        }

        /// <summary>The "Change" buttons of the account screen's sections, in order.</summary>
        private static System.Collections.Generic.List<View> ChangeButtons(AppSession app)
        {
            app.WaitFor(Strings.CommandChange);
            // A view is kept when any of its texts is Change.
            return Screen.Views(app.Phone.TopActivity).Where(v => Screen.TextOf(v.View).Contains(Strings.CommandChange)).Select(v => v.View).ToList();
        }

        /// <summary>The server's answer to a GET as the signed-in user.</summary>
        private static JObject ServerGet(AppSession app, string path)
        {
            using (var http = new HttpClient())
            using (var request = new HttpRequestMessage(HttpMethod.Get, app.Server.BaseUrl + path))
            {
                // Uses the app's current access token, so this only reflects the server while the
                // app holds a session.
                request.Headers.Add("Authorization", "Bearer " + app.Client.Session.AccessToken);
                return JObject.Parse(http.Send(request).Content.ReadAsStringAsync().Result);
            }
        }

        /// <summary>Get started on the Start screen: the ZIP code, then its go button; then the intent question and, unless asked to stop at the pick-billers step, no insurance.</summary>
        private static void GetStarted(AppSession app, string zipCode, bool toPickBillers = false)
        {
            app.Tap(Strings.CommandGetStarted);
            // The ZIP field is a view group, and its go button is its last visible child, so that
            // child is tapped instead of a labelled button.
            var field = (ViewGroup)app.ViewWithText(Strings.SignUpZipCode);
            app.Type(Strings.SignUpZipCode, zipCode);
            app.Tap(Enumerable.Range(0, field.ChildCount).Select(field.GetChildAt).Last(v => v.Visibility == ViewStates.Visible));
            // Waits for both the signed-in status and leaving Start, so the user exists on the
            // server before the intent question is answered.
            app.WaitFor(() => app.Client.Status == DorladexClientStatus.SignedIn && app.ScreenName != "StartController", "the new user");
            if (toPickBillers)
                app.AnswerIntent();
            else
                app.NoInsurance();
        }

        /// <summary>Signs in from the Start screen and waits for the home screen.</summary>
        private static void SignIn(AppSession app, string username, string password)
        {
            app.Tap(Strings.CommandSignIn);
            app.WaitFor(() => app.ScreenName == "SignInController", "the sign-in screen");
            app.Type(Strings.SignInUsername, username);
            app.Type(Strings.SignInPassword, password);
            Tap(app, "button-submit");
            app.WaitFor(() => app.ScreenName == "HomeScreenController", "the home screen");
        }

        /// <summary>A tap on the view with this id (its Control.Id).</summary>
        private static void Tap(AppSession app, string id)
        {
            // The view is looked up again after the wait, because the result found inside the wait
            // is not kept.
            app.WaitFor(() => Screen.Find(app.Phone.TopActivity, id) != null, id);
            app.Tap(Screen.Find(app.Phone.TopActivity, id));
        }

        /// <summary>
        /// A registered user made on the server, as another phone would have made it, with its first run finished there.
        /// </summary>
        private static void KnownUser(AppSession app, string username, string password)
        {
            using (var http = new HttpClient())
            {
                // DeviceName registers the tablet as a device of this user, so the device tests
                // find it listed beside this phone.
                var created = Post(http, app.Server.BaseUrl + "users/create", null, new JObject { ["Username"] = username, ["Password"] = password, ["ZipCode"] = "98101", ["DeviceName"] = "Alex's tablet" });
                // Setting FirstRunViewed through the settings endpoint lets a later sign-in skip
                // the first run.
                Post(http, app.Server.BaseUrl + "settings", (string)created["Session"]["AccessToken"], new JObject { ["FirstRunViewed"] = true });
            }
        }

        private static JObject Post(HttpClient http, string url, string token, JObject body)
        {
            // A null token means an unauthenticated call, such as users/create.
            var request = new HttpRequestMessage(HttpMethod.Post, url) { Content = new StringContent(body.ToString(), Encoding.UTF8, "application/json") };
            if (token != null)
            {
                request.Headers.Add("Authorization", "Bearer " + token);
            }

            // Send and Result block, which keeps the helper synchronous like the rest of the test.
            var reply = JObject.Parse(http.Send(request).Content.ReadAsStringAsync().Result);
            // Every seeding call must succeed; an Error in any reply fails the test at the call
            // that caused it.
            Assert.Null(reply["Error"]);
            return reply;
        }
    }
}

/*
 * Drives the app through AppSession, one fresh server and phone per test, to check help, support,
 * biller issues, articles, invites, app links and pushes. Each test starts from SignedInOnHome,
 * opens screens with Phone.Open or by tapping visible text, and waits on the top activity's class
 * name or on shown text before the next step. Results are checked on the screen, in the client's
 * own state, in intents and the clipboard the phone records, and on the server: ServerGet reads
 * its JSON with the session's bearer token, and Server.Log catches a screenshot line. Each session
 * sits in a using block, so disposing it stops its server.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using Android.App;
using Android.Content;
using Android.Views;
using Device;
using Dorladex.Models;
using Dorladex.Resources;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Dorladex.Android.Tests
{
    /// <summary>
    /// Help and support, sharing and articles, deep links and push notifications (jobs.md K, L and M) on the device
    /// stand-in, for a user signed up from a ZIP code who has skipped the first-run steps.
    /// </summary>
    public class HelpSupportAndLinksJobsTests
    {
        [Fact]
        public void Help_BrowseATypeAndACategory_ShowsTheTopic()
        {
            // Every test signs a new user up from scratch, so no state carries over between tests;
            // disposal at the block's end stops this session's server.
            using (var app = SignedInOnHome())
            {
                app.Phone.Open("dorladex://open/help");
                // Waiting on the controller's class name, not on text, proves the link finished
                // navigating before any topic type is tapped.
                app.WaitFor(() => app.ScreenName == "HelpController", "help");
                app.Tap(Strings.HelpTopicTypePayments);
                // Both parts are needed: the topics screen can be on top before its list has
                // drawn, and "Accounts" showing means the category rows are there to be tapped.
                app.WaitFor(() => app.ScreenName == "HelpTopicsController" && app.Shows("Accounts"), "the categories");
                app.Tap("Payments");
                app.Tap("Payment timing");
                app.WaitFor(() => app.ScreenName == "HelpTopicController", "the topic");
                app.WaitFor("Payments made before 5pm reach most billers the next business day.");
            }
        }

        [Fact]
        public void Help_SearchAQuestion_ListsTheMatchingTopic()
        {
            using (var app = SignedInOnHome())
            {
                app.Phone.Open("dorladex://open/help");
                app.WaitFor(() => app.ScreenName == "HelpController", "help");
                // Type finds the first text field at or after the view that shows the watermark
                // text, so the query goes into the search box.
                app.Type(Strings.QuestionWatermark, "routing number");
                // Tap waits up to AppSession.Wait for the result to show, so no separate wait for
                // the search answer is needed.
                app.Tap("Payment accounts");
                app.WaitFor(() => app.ScreenName == "HelpTopicController", "the topic");
                app.WaitFor("add a checking account with its routing number");
            }
        }

        [Fact]
        public void BillerIssue_FromItsLink_ShowsTheIssueAndSubscribes()
        {
            using (var app = SignedInOnHome())
            {
                // The link carries the issue id bi1, the same id read back from the client below.
                app.Phone.Open("dorladex://open/issues/rnet/issue/bi1");
                app.WaitFor(() => app.ScreenName == "BillerIssueController", "the biller issue");
                app.WaitFor("Bluewave changed its website");
                app.Tap(Strings.CommandBillerIssueNotify);
                // The button's text swapping to the stop-notify command marks the subscribe call
                // as answered, so the client check that follows doesn't run early.
                app.WaitFor(Strings.CommandBillerIssueStopNotify);
                Assert.True(app.Client.BillerIssues.GetById("bi1").Subscribed);
            }
        }

        [Fact]
        public void Support_ReportAProblemAboutAPaydayThenWriteAgain_ShowsTheCaseWithBothMessages()
        {
            using (var app = SignedInOnHome())
            {
                // The payday must exist and show on Home first, or the support form would have no
                // payday to choose.
                ReminderAndPaydayJobsTests.AddPayday(app, "Acme job", "1200");
                app.WaitFor(() => app.ScreenName == "HomeScreenController" && app.Shows("Acme job"), "the payday on Home");
                app.Phone.Open("dorladex://open/help");
                app.Tap(Strings.CommandLetUsKnow);
                app.WaitFor(() => app.ScreenName == "SupportTreeController", "the support questions");
                app.Tap("Choose a topic");
                app.Tap("My payday");
                app.Tap(Strings.CommandDone);
                app.Tap("Choose a payday");
                app.Tap("Acme job");
                app.Tap(Strings.CommandDone);
                // With the text left empty nothing is sent.
                app.Tap(Strings.CommandSendMessage);
                // The expected outcome is that nothing happens, so the main loop runs for a fixed
                // time instead of waiting on a condition.
                app.Phone.Settle(TimeSpan.FromSeconds(1), TimeSpan.FromSeconds(3));
                Assert.Empty(app.Client.SupportCases);
                app.Type("Describe the problem", "My paycheck shows the wrong day");
                app.Tap(Strings.CommandSendMessage);
                app.WaitFor(() => app.ScreenName == "SupportCaseController" && app.Shows("My paycheck shows the wrong"), "the new case");
                // The chosen topic becomes the case title.
                Assert.Equal("My payday", app.Client.SupportCases.Single().Title);

                app.Tap(Strings.SupportAddMessage);
                app.Type(Strings.TypeAMessage, "It was charged twice");
                app.Tap(Strings.CommandSend);
                // Waits on the client's case list first, then on the screen, so both views of the
                // new message are checked.
                app.WaitFor(() => app.Client.SupportCases.Single().Messages.Any(m => m.Content == "It was charged twice"), "the message on the server");
                app.WaitFor("It was charged twice");
            }
        }

        [Fact]
        public void Support_AProblemAHelpTopicAnswers_IsResolved_AndTheUserRatesIt()
        {
            using (var app = SignedInOnHome())
            {
                app.Phone.Open("dorladex://open/help");
                app.Tap(Strings.CommandLetUsKnow);
                app.WaitFor(() => app.ScreenName == "SupportTreeController", "the support questions");
                app.Tap("Choose a topic");
                app.Tap("Something else");
                app.Tap(Strings.CommandDone);
                app.Type("Describe the problem", "When will my payment to the water company arrive?");
                app.Tap(Strings.CommandSendMessage);

                // The agent answers from the help topic on payment timing and resolves the case.
                app.WaitFor(() => app.ScreenName == "SupportCaseController" && app.Shows("Most payments reach the biller"), "the agent's answer");
                // The case is resolved without any user step, by the answer alone.
                Assert.Equal(SupportCaseStatus.Resolved, app.Client.SupportCases.Single().Status);
                // The rating view is found by its class name; GetChildAt(3) is the fourth star,
                // zero-based, which is why 4 is expected below.
                var stars = Screen.Views(app.Phone.TopActivity).Select(v => v.View).OfType<ViewGroup>().First(v => v.GetType().Name == "MBSupportRating");
                app.Tap(stars.GetChildAt(3));
                // ServerGet is polled until the case's Rating in the server's JSON reads 4, since
                // the rating is sent after the tap returns.
                app.WaitFor(() => (int)ServerGet(app, "cases")["SupportCases"].Single()["Rating"] == 4, "the rating on the server");
                Assert.Empty(app.Phone.Crashes);
            }
        }

        [Fact]
        public void Support_ScreenshotWithThePromptOn_SendsACaseWithItsImage_AndNoPromptOnceOff()
        {
            using (var app = SignedInOnHome())
            {
                string kept = null;
                // The log callback keeps only lines with this prefix; kept stays null if none
                // arrives, and the final assertion fails.
                app.Server.Log = line => { if (line.StartsWith("screenshot with case ")) kept = line; };
                ToggleScreenshotPrompt(app, Strings.On);
                // Screenshot returns the PNG file's path; its length in bytes is compared with
                // what the server logged.
                var png = app.Phone.Screenshot();
                app.WaitFor(Strings.SupportScreenshotDescription);
                app.Tap(Strings.CommandYes);

                // Without a message the button stays disabled: the tap sends nothing.
                app.Tap(Strings.CommandSendMessage);
                // As with the payday case, absence is checked after a fixed settle, not a wait.
                app.Phone.Settle(TimeSpan.FromSeconds(1), TimeSpan.FromSeconds(3));
                Assert.True(app.Shows(Strings.SupportScreenshotProblem));
                Assert.Empty(app.Client.SupportCases);

                app.Type(Strings.TypeAMessage, "The bill total looks wrong");
                app.Tap(Strings.CommandSendMessage);
                app.WaitFor(() => app.ScreenName == "SupportCaseController" && app.Shows("The bill total looks wrong"), "the new case");
                // The expected line is built from the case id and the file size: a case c1 with a
                // 1024-byte file gives "screenshot with case c1: 1024 bytes".
                Assert.Equal("screenshot with case " + app.Client.SupportCases.Single().Id + ": " + new System.IO.FileInfo(png).Length + " bytes", kept);

                ToggleScreenshotPrompt(app, Strings.Off);
                app.Phone.Screenshot();
                app.Phone.Settle(TimeSpan.FromSeconds(1), TimeSpan.FromSeconds(3));
                // With the prompt off, a new screenshot must bring up no description within the
                // settle time.
                Assert.False(app.Shows(Strings.SupportScreenshotDescription));
                Assert.Empty(app.Phone.Crashes);
            }
        }

        /// <summary>Diagnostics' "help when I take a screenshot" switch turned to state, then back out of Diagnostics.</summary>
        private static void ToggleScreenshotPrompt(AppSession app, string state)
        {
            // Tapping the first toggle switch on Diagnostics flips it, so state names the text it
            // should show afterwards; WaitFor fails if it shows something else.
            app.Phone.Open("dorladex://open/settings/diagnostics");
            app.WaitFor(Strings.ScreenshotOptionName);
            app.Tap(Screen.Views(app.Phone.TopActivity).First(v => v.View.GetType().Name == "MBToggleSwitch").View);
            app.WaitFor(state);
            app.Phone.Back();
            // Back must leave Diagnostics before the caller goes on, or its next tap could land on
            // this screen.
            app.WaitFor(() => app.ScreenName != "DiagnosticsController", "the screen after Diagnostics");
        }

        [Fact]
        public void DeepLink_ToASettingsScreenWhileSignedIn_OpensIt()
        {
            using (var app = SignedInOnHome())
            {
                app.Phone.Open("dorladex://open/settings/notifications");
                app.WaitFor(Strings.NotificationsOptionDetails);
                app.WaitFor(Strings.SettingsPaymentConfirmationsDescription);
            }
        }

        [Fact]
        public void DeepLink_ToAPopupThenToAScreen_OpensBoth()
        {
            using (var app = SignedInOnHome())
            {
                // A linked biller for the summary popup: Home's "Add a biller", Riverside Power and its website login.
                app.Tap("Add a biller");
                app.WaitFor(() => app.ScreenName == "ChooseBillerController" && app.Shows("Search billers"), "the biller search");
                // The search field itself draws the text, so it is typed into directly instead of
                // through AppSession.Type, which looks for a field after a label.
                Assert.True(Screen.Type(app.Phone, app.Phone.TopActivity, app.ViewWithText("Search billers"), "Riverside"));
                // The results list settles before its row is tapped.
                app.WaitFor("riverside-power.example");
                app.Phone.Settle(TimeSpan.FromMilliseconds(400), TimeSpan.FromSeconds(2));
                app.Tap("Riverside Power");
                Assert.True(Screen.Type(app.Phone, app.Phone.TopActivity, app.ViewWithText("Username"), "alex"));
                Assert.True(Screen.Type(app.Phone, app.Phone.TopActivity, app.ViewWithText("Password"), "volts123"));
                app.Phone.Back();
                app.Tap(Strings.CommandAddService);
                // The biller is only linked once the client lists a Service-type biller; its id
                // builds the summary link below.
                app.WaitFor(() => app.Client.Billers.Any(b => b.Type == BillerType.Service), "the linked biller");

                app.Phone.Open("dorladex://open/settings");
                app.WaitFor(() => app.ScreenName == "SettingsController", "settings");
                // The link is opened from Settings, yet the check expects Home on top with the
                // popup text, so following it brings Home back first.
                app.Phone.Open("dorladex://open/services/" + app.Client.Billers.First(b => b.Type == BillerType.Service).Id + "/summary");
                app.WaitFor(() => app.ScreenName == "HomeScreenController" && app.Shows("Here's what we found at your"), "the summary popup over home");
                // A second link while the popup is up must still reach the invite screen.
                app.Phone.Open("dorladex://open/invite");
                app.WaitFor(() => app.ScreenName == "ShareController", "the invite screen");
            }
        }

        [Fact]
        public void Articles_ReadOneAndShareItByEmail_MarksItShared()
        {
            using (var app = SignedInOnHome())
            {
                app.Phone.Open("dorladex://open/articles");
                app.WaitFor(() => app.ScreenName == "ArticlesController", "the articles");
                app.Tap("Five ways to never miss");
                app.WaitFor(() => app.ScreenName == "ArticleController", "the article");
                app.WaitFor("Set reminders for bills we cannot sync");

                // The navigation bar's last button opens the options: share, or comment on the website.
                app.Tap(Screen.Views(app.Phone.TopActivity).Last(v => v.View.GetType().Name == "MBNavigationBarButton").View);
                app.Tap(Strings.CommandShare);
                app.Tap(Strings.ShareEmail);
                // GetById can return null before the article is loaded; the null-conditional read
                // with == true treats that as not yet shared.
                app.WaitFor(() => app.Client.Articles.GetById("ar1")?.Shared == true, "the article marked shared");
                // The phone records intents sent outside the app; the last one must be the email,
                // carrying the article's address in its text.
                var email = ActivityThread.ExternalIntents.Last();
                Assert.Equal(Intent.ActionSendto, email.Action);
                Assert.Contains("https://articles.example/never-miss", email.GetStringExtra(Intent.ExtraText));
            }
        }

        [Fact]
        public void Invite_CopyTheLink_PutsTheReferralLinkOnTheClipboard()
        {
            using (var app = SignedInOnHome())
            {
                app.Phone.Open("dorladex://open/invite");
                app.WaitFor(() => app.ScreenName == "ShareController", "the invite screen");
                app.Tap(Strings.InvitesCopyDescription);
                app.WaitFor(Strings.InvitesCopyCompletedTitle);
                // The clipboard comes from the phone's application, and the copy may land after
                // the toast, hence the wait for a primary clip.
                var clipboard = (ClipboardManager)app.Phone.Application.GetSystemService(Context.ClipboardService);
                app.WaitFor(() => clipboard.PrimaryClip != null, "the copied link");
                // The referral link names the signed-in user by id.
                Assert.Contains("user_id=" + app.Client.Session.UserId, clipboard.PrimaryClip.Text);
            }
        }

        [Fact]
        public void Push_InTheBackgroundThenSelected_OpensItsScreen()
        {
            using (var app = SignedInOnHome())
            {
                // Notifications on: the app registers the token that the device was issued at its first boot.
                app.Phone.Open("dorladex://open/settings/notifications");
                app.WaitFor(Strings.NotificationsOptionDetails);
                app.Tap(Screen.Views(app.Phone.TopActivity).First(v => v.View.GetType().Name == "MBToggleSwitch").View);
                app.Tap(Strings.CommandSave);
                // Registration is done when the session's channel equals the token the device
                // holds; the null check keeps two nulls from counting as a match.
                app.WaitFor(() => app.Client.Session.ChannelUri != null && app.Client.Session.ChannelUri == Firebase.Iid.FirebaseInstanceId.Instance.Token, "the channel registered");

                // A push in front once the Save toast has gone is toasted, and a tap on its toast opens its screen.
                app.WaitFor(() => !app.Shows(Strings.NotificationsUpdatedTitle), "the Save toast gone");
                // The push's user key is set to the session's user, and uri names the screen to
                // open.
                app.Phone.Push(new Dictionary<string, string> { ["title"] = "New articles", ["uri"] = "/help", ["user"] = app.Client.Session.UserId });
                // With the app in front the push appears as a toast, found and tapped by its
                // title.
                app.Tap("New articles");
                app.WaitFor(() => app.ScreenName == "HelpController", "the toast's screen");
                app.Phone.Back();
                app.WaitFor(() => app.ScreenName == "HomeScreenController", "home");

                app.Phone.Home();
                // After Home, a null top activity shows the app is in the background, so the next
                // push should go to the shade.
                app.WaitFor(() => app.Phone.TopActivity == null, "the app in the background");
                app.Phone.Push(new Dictionary<string, string> { ["title"] = "New help topics", ["uri"] = "/help", ["user"] = app.Client.Session.UserId });
                app.WaitFor(() => app.Phone.Shade.Count > 0, "the notification in the shade");

                // Tapping the first notification in the shade must relaunch into the screen its
                // uri names.
                app.Phone.TapNotification(app.Phone.Shade[0]);
                app.WaitFor(() => app.ScreenName == "HelpController", "the notification's screen");
                app.WaitFor(Strings.BrowseTopics);
            }
        }

        /// <summary>The server's answer to a GET as the signed-in user.</summary>
        private static JObject ServerGet(AppSession app, string path)
        {
            // Send and Result block until the answer arrives, so callers get parsed JSON directly
            // and can poll it inside WaitFor.
            using (var http = new HttpClient())
            using (var request = new HttpRequestMessage(HttpMethod.Get, app.Server.BaseUrl + path))
            {
                // The access token is read from the client's session each call.
                request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", app.Client.Session.AccessToken);
                return JObject.Parse(http.Send(request).Content.ReadAsStringAsync().Result);
            }
        }

        /// <summary>A user signed up from a ZIP code on the Start screen who chose to add a payday and an account later.</summary>
        private static AppSession SignedInOnHome()
        {
            // Without the new first run, Start waits for the Get Started command tapped next.
            var app = AppSession.Start();
            app.Tap(Strings.CommandGetStarted);
            // The view that draws the ZIP label is a group; after typing, its last visible child
            // is tapped to go on.
            var zipCode = (ViewGroup)app.ViewWithText(Strings.SignUpZipCode);
            app.Type(Strings.SignUpZipCode, "98101");
            app.Tap(Enumerable.Range(0, zipCode.ChildCount).Select(zipCode.GetChildAt).Last(v => v.Visibility == ViewStates.Visible));
            app.NoInsurance();
            app.WaitFor(() => app.ScreenName == "AddPaydayController", "the payday step");
            // The payday and account steps are each skipped with Do it later, so the user reaches
            // Home with neither.
            app.Tap(Strings.CommandDoItLater);
            app.WaitFor(() => app.ScreenName == "AddAccountController", "the account step");
            app.Tap(Strings.CommandDoItLater);
            app.WaitFor(() => app.ScreenName == "HomeScreenController", "home");
            return app;
        }
    }
}

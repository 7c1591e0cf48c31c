using System;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using Android.Views;
using Device;
using Dorladex.Controls;
using Dorladex.Data;
using Dorladex.Resources;
using Dorladex.ViewModels.Main;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Dorladex.Android.Tests
{
    /// <summary>
    /// The home screen's other tabs (jobs.md C: notifications, money, More) on the device stand-in, for a user who got
    /// started with a ZIP code and put off the first run's steps.
    /// </summary>
    public class HomeAndFirstRunJobsTests
    {
        [Fact]
        public void Notifications_TheInboxListsTheServersNotifications_AndOpensOne()
        {
            using (var app = AppSession.Start())
            {
                ToHome(app);
                app.Tap("Notifications");
                // A new user's inbox opens on the welcome card (the welcome notification's topic); its back arrow shows the list.
                app.WaitFor(Strings.WelcomeV2Title);
                app.Tap(ImageButton(app, "Images/arrow_back"));
                app.WaitFor("Welcome to Dorladex");
                // Showing the tab marks the inbox seen on the server.
                app.WaitFor(() => (bool)Notification(app, "Welcome to Dorladex")["Seen"], "the server's notification seen");
                // The gear's "mark all read" marks the inbox read on the server.
                Assert.False((bool)Notification(app, "Welcome to Dorladex")["Read"]);
                app.Tap(ImageButton(app, "Images/command_gear"));
                app.Tap(Strings.CommandMarkAllAsRead);
                app.WaitFor(() => (bool)Notification(app, "Welcome to Dorladex")["Read"], "the server's notification read");

                // A tap on the welcome notification shows the welcome card again, inline.
                app.Tap("Welcome to Dorladex");
                app.WaitFor(Strings.WelcomeV2Title);
                app.Tap(ImageButton(app, "Images/arrow_back"));
                app.WaitFor("Welcome to Dorladex");

                // A swipe's dismiss action takes it out of the inbox, on the server too.
                SwipeAndPickAction(app, app.ViewWithText("Welcome to Dorladex"));
                app.WaitFor(() => !app.Shows("Welcome to Dorladex"), "the notification gone");
                Assert.True((bool)Notification(app, "Welcome to Dorladex")["InboxDismissed"]);
            }
        }

        [Fact]
        public void Money_AddABankBalance_ShowsItsBalances()
        {
            using (var app = AppSession.Start())
            {
                ToHome(app);
                AddHarborBank(app);
                // Linked and synced, the bank's summary shows its accounts' balances.
                app.WaitFor(() => app.Shows("Harbor Bank is linked") && app.Shows("Everyday checking") && app.Shows("$2,450.33"), "the balances");

                // The summary's close goes back Home (a Back would return to the bank chooser, whose Back asks "Can't find it?").
                app.Tap(ImageButton(app, "Images/command_close"));
                app.WaitFor(() => app.ScreenName == "HomeScreenController", "Home");
                // The Money tab's tile for the account opens its sub-service.
                app.Tap("Money");
                app.WaitFor(() => Screen.Views(app.Phone.TopActivity).Any(v => v.View is MBTableViewCell && Screen.TextOf(v.View).SequenceEqual(new[] { "Harbor Bank", "Everyday checking", "$2,450", "33", "Available" })), "the checking balance's tile");
                app.Tap("Everyday checking");
                app.WaitFor(() => app.ScreenName == "SubServiceController" && app.Shows("Everyday checking"), "the checking account's screen");
            }
        }

        [Fact]
        public void More_EachEntryOpensItsScreen()
        {
            using (var app = AppSession.Start())
            {
                ToHome(app);
                app.Tap("Account");
                var names = new HomeScreenMoreItemTypeToTextConverter();
                foreach (var entry in new[]
                {
                    (HomeScreenMoreItemType.Profile, "AccountController"), (HomeScreenMoreItemType.Billers, "BillersController"),
                    (HomeScreenMoreItemType.Accounts, "AccountsController"), (HomeScreenMoreItemType.Paydays, "PaydaysController"),
                    (HomeScreenMoreItemType.Help, "HelpController"), (HomeScreenMoreItemType.Articles, "ArticlesController"),
                    (HomeScreenMoreItemType.Settings, "SettingsController"), (HomeScreenMoreItemType.Invites, "ShareController"),
                    (HomeScreenMoreItemType.RecentPayments, "ViewRecentPaymentsController"), (HomeScreenMoreItemType.AutoPay, "AutoPayController"),
                })
                {
                    var name = (string)names.Convert(entry.Item1, typeof(string), null, null);
                    app.WaitFor(() => app.ScreenName == "HomeScreenController" && app.Shows(name), "the More tab's " + name);
                    app.Tap(Screen.Views(app.Phone.TopActivity).Select(v => v.View).OfType<MBTableViewCell>().Single(c => Screen.TextOf(c).Contains(name)));
                    app.WaitFor(() => app.ScreenName == entry.Item2, name + "'s screen");
                    app.Phone.Back();
                }
                app.WaitFor(() => app.ScreenName == "HomeScreenController", "Home");
            }
        }

        [Fact]
        public void Notice_AddEmail_OpensTheEmailScreen()
        {
            using (var app = AppSession.Start())
            {
                ToHome(app);
                // A new user's Home shows the notices "Add your email" and, a swipe along the strip away, "Add phone
                // number". Settings saved on the way Home re-place their cards (a fade), so the taps wait for the cards that stay.
                app.Phone.Settle(TimeSpan.FromMilliseconds(400), TimeSpan.FromSeconds(5));
                var register = (ViewGroup)app.ViewWithText(Strings.CommandAddPhoneNumber).Parent;
                Screen.Swipe(app.Phone, app.Phone.TopActivity, (global::Android.Views.View)register.Parent, "left");
                // Its button opens its Uri, the sign-up popup; dismissed, it goes (for a day).
                app.Tap(Strings.CommandAddPhoneNumber);
                app.WaitFor(Strings.SignUpTitle);
                app.Tap(Strings.CommandNotNow);
                app.WaitFor(() => !app.Shows(Strings.CommandNotNow), "the sign-up popup closed");
                app.Tap(Enumerable.Range(0, register.ChildCount).Select(register.GetChildAt).OfType<MBButton>().Single());
                app.WaitFor(() => !app.Shows(Strings.CommandAddPhoneNumber), "the register notice gone");
                // Alone on the strip, "Add your email" is still there after a visit to the Account tab.
                app.Tap(Strings.HomeScreenTabAccount);
                app.WaitFor(() => app.Client.Settings.HomeScreenView == Dorladex.Models.HomeScreenView.More, "the Account tab saved");
                app.Tap(Strings.HomeScreenTabBills);
                app.WaitFor(() => app.Client.Settings.HomeScreenView == Dorladex.Models.HomeScreenView.Bills, "the Bills tab saved");
                app.Phone.Settle(TimeSpan.FromMilliseconds(400), TimeSpan.FromSeconds(5));
                Assert.True(app.Shows(Strings.CommandAddEmail), app.Dump);
                // "Add your email"'s button opens its Uri, the Email screen.
                app.Tap(Strings.CommandAddEmail);
                app.WaitFor(() => app.ScreenName == "EmailController", "the Email screen");
            }
        }

        [Fact]
        public void NewFirstRun_PicksBillersAddsAPaydayAndSignsUp_ToHome()
        {
            using (var app = AppSession.Start(newFirstRun: true))
            {
                app.Tap("Get Started!");
                app.WaitFor(() => app.ScreenName == "FirstRunGetOrganizedController", "the get-organized step");
                app.Tap("Next");
                app.WaitFor(() => app.ScreenName == "FirstRunPickBillersAllController", "the pick-billers step");
                app.Type("Enter your zip code", "98101");
                app.Tap("Next");
                // One biller picked from its category's suggestions, one found by the phone category's search.
                app.Tap("Riverside");
                app.Tap("Search");
                app.Type("Enter your biller name", "North");
                app.Tap("Northcell Wireless");
                app.WaitFor(() => app.Client.Billers.Count(b => b.Name == "Riverside Power" || b.Name == "Northcell Wireless") == 2, "the picked billers");
                app.Tap("Next");
                app.WaitFor(() => app.ScreenName == "FirstRunAddPaydayController", "the payday step");
                app.Tap("How often do you get paid?");
                app.Tap("Monthly");
                app.Tap("Last business day");
                app.Tap("Next");
                app.WaitFor(() => app.ScreenName == "FirstRunNotificationsController", "the notifications step");
                app.Tap("Next");
                app.WaitFor(() => app.ScreenName == "FirstRunConfigureNotificationsController", "the notification times");
                app.Tap("Next");
                app.WaitFor(() => app.ScreenName == "FirstRunSignUpController", "the sign-up step");
                app.Type("Your mobile number", "2065550142");
                app.Type("Choose a password", "secret12");
                app.Type("Your email address", "new@example.com");
                app.Tap("Let's go!");
                app.WaitFor(() => app.ScreenName == "HomeScreenController" && app.Shows("Payday"), "Home with the payday");
                Assert.True(app.Client.Settings.IsRegistered && app.Client.Settings.FirstRunViewed);
            }
        }

        /// <summary>Get started with a ZIP code, and the first run's steps put off.</summary>
        /// <summary>Money's "Add bank or prepaid balance", Harbor Bank, and its login sent.</summary>
        internal static void AddHarborBank(AppSession app)
        {
            app.Tap("Money");
            app.Tap("Add bank or prepaid balance");
            app.WaitFor(() => app.ScreenName == "ChooseBillerFromCategoryController", "the bank billers");
            app.WaitFor("Harbor Bank");
            app.Tap("Harbor Bank");
            app.WaitFor("Password");
            Assert.True(Screen.Type(app.Phone, app.Phone.TopActivity, app.ViewWithText("Username"), "alex"));
            Assert.True(Screen.Type(app.Phone, app.Phone.TopActivity, app.ViewWithText("Password"), "harbor1"));
            app.Phone.Back();
            app.Tap(Strings.CommandAddService);
        }

        private static void ToHome(AppSession app)
        {
            app.Tap(Strings.CommandGetStarted);
            var zipCode = (ViewGroup)app.ViewWithText(Strings.SignUpZipCode);
            app.Type(Strings.SignUpZipCode, "98101");
            app.Tap(Enumerable.Range(0, zipCode.ChildCount).Select(zipCode.GetChildAt).Last(v => v.Visibility == ViewStates.Visible));
            app.NoInsurance();
            app.WaitFor(() => app.ScreenName == "AddPaydayController", "the payday step");
            app.Tap(Strings.CommandDoItLater);
            app.WaitFor(() => app.ScreenName == "AddAccountController", "the account step");
            app.Tap(Strings.CommandDoItLater);
            app.WaitFor(() => app.ScreenName == "HomeScreenController" && app.Shows("Money"), "Home");
        }

        /// <summary>A finger's drag to the left across a list row, then a tap on the action it uncovered at its right end.</summary>
        private static void SwipeAndPickAction(AppSession app, global::Android.Views.View row)
        {
            app.Phone.Settle(TimeSpan.FromMilliseconds(400), TimeSpan.FromSeconds(2));
            Screen.Swipe(app.Phone, app.Phone.TopActivity, row, "left");
            app.Phone.Settle(TimeSpan.FromMilliseconds(400), TimeSpan.FromSeconds(2));
            Screen.Tap(app.Phone, app.Phone.TopActivity, row, 0.99f, 0.5f);
        }

        /// <summary>The visible button (a popup's close, the navigation bar's gear) that draws the image, once it shows.</summary>
        private static global::Android.Views.View ImageButton(AppSession app, string image)
        {
            var path = typeof(MBImage).GetField("path", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
            Func<global::Android.Views.View> find = () => Screen.Views(app.Phone.TopActivity).Select(v => v.View).Where(v => v.Visibility == ViewStates.Visible)
                .FirstOrDefault(v => ((v as MBButton)?.Image ?? (v as MBNavigationBarButton)?.Image) is MBImage i && (string)path.GetValue(i) == image);
            app.WaitFor(() => find() != null, "the " + image + " button");
            return find();
        }

        /// <summary>The server's notification with the title.</summary>
        private static JObject Notification(AppSession app, string title)
        {
            return (JObject)ServerGet(app, "notifications")["Notifications"].Single(n => (string)n["Title"] == title);
        }

        /// <summary>The server's own state, read with the app's session.</summary>
        private static JObject ServerGet(AppSession app, string path)
        {
            using (var http = new HttpClient())
            using (var request = new HttpRequestMessage(HttpMethod.Get, app.Server.BaseUrl + path))
            {
                request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", app.Client.Session.AccessToken);
                return JObject.Parse(http.Send(request).Content.ReadAsStringAsync().Result);
            }
        }
    }
}

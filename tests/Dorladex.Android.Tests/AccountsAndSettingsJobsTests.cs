/*
 * Tests for card and bank accounts and for settings, driving the app through an AppSession and
 * checking results on screen and through the server's API. Most tests first reach the first run's
 * add-account step with ToAddAccountStep. From there ToHome skips to the home screen, while
 * AddCardAndRegister adds a card, which makes the app ask for registration. SignUp fills the
 * sign-up form and types the verification code taken from the server's Log callback, so that
 * callback must be set before the code is sent. Shows and TapWrapped match text with a view's
 * lines joined by spaces, so labels that wrap still match.
 */
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text.RegularExpressions;
using Android.Views;
using Device;
using Dorladex.Resources;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Dorladex.Android.Tests
{
    /// <summary>Bank and card accounts (jobs.md I) and settings (jobs.md J), on the device stand-in against the server stand-in.</summary>
    public class AccountsAndSettingsJobsTests
    {
        [Fact]
        public void AddCard_InTheFirstRun_RegistersTheUserAndShowsTheCardInTheAccountsListAndItsSummary()
        {
            using (var app = AppSession.Start())
            {
                // Arguments are the card number, the holder's name and the expiry as MMyy.
                AddCardAndRegister(app, "4111111111111111", "Alex Volt", "1230");

                // Single requires exactly one account on the server, and the server keeps only the
                // card's last four digits as Number.
                var card = (JObject)ServerGet(app, "accounts")["Accounts"].Single();
                Assert.Equal("1111", (string)card["Number"]);
                app.Phone.Open("dorladex://open/accounts");
                app.WaitFor(Strings.AccountsSectionPayment);
                // The card's own screen shows its summary once the account has loaded.
                app.Tap("1111");
                // The summary shows the expiry as MM/yyyy and the name in capitals: "1230" appears
                // as 12/2030.
                app.WaitFor(() => app.ScreenName == "AccountController" && app.Shows("Summary") && app.Shows("12/2030") && app.Shows("ALEX VOLT"), "the card's summary");
                Assert.Empty(app.Phone.Crashes);
            }
        }

        [Fact]
        public void TermsUpdated_NewTermsAfterTheFirstCard_AreAcceptedOnce_ThenANewVersionOffersTheStore()
        {
            // The catalog in the test output folder is edited in place. Its text is saved first
            // and written back in finally, so later tests see it unchanged even if this one fails.
            var catalog = Path.Combine(AppContext.BaseDirectory, "Data", "catalog.json");
            var published = File.ReadAllText(catalog);
            using (var app = AppSession.Start())
            {
                try
                {
                    AddCardAndRegister(app, "4111111111111111", "Alex Volt", "1230");

                    // The operator publishes new terms and a new version; the app checks at its next start, and shows them at the one after.
                    var edited = JObject.Parse(published);
                    // Taking the current UTC time as the terms version makes the terms newer than
                    // any the test has accepted.
                    edited["App"]["TermsVersion"] = DateTime.UtcNow;
                    edited["App"]["LatestVersion"] = "9.0.0.0";
                    File.WriteAllText(catalog, edited.ToString());
                    app.Restart();
                    // Update stays null until the version check has run, and ?. keeps the wait
                    // from throwing before then.
                    app.WaitFor(() => app.Client.Update?.AppVersion == "9.0.0.0", "the version check");
                    app.Restart();
                    app.WaitFor(() => app.ScreenName == "TermsUpdatedController", "the new terms");
                    app.Tap(Strings.CommandAccept);
                    app.WaitFor(Strings.TermsUpdatedAcceptTitle);
                    app.Tap(Strings.CommandAccept);
                    app.WaitFor(() => app.ScreenName == "HomeScreenController", "Home");

                    // Accepted, the terms stay away; the update screen's Update hands off to the store.
                    app.Restart();
                    app.WaitFor(() => app.ScreenName == "UpdateController", "the update screen");
                    app.Tap(Strings.CommandUpdate);
                    // A null top activity means the app has handed off to the store and has
                    // nothing in front.
                    app.WaitFor(() => app.Phone.TopActivity == null, "the store");
                    Assert.Empty(app.Phone.Crashes);
                }
                finally
                {
                    File.WriteAllText(catalog, published);
                }
            }
        }

        [Fact]
        public void UpdateCard_ACardExpiringThisMonth_UpdateNowSavesTheNewExpiry()
        {
            using (var app = AppSession.Start())
            {
                AddCardAndRegister(app, "5555555555554444", "Alex Rivera", DateTime.Now.ToString("MMyy"));

                // The server stand-in marks a card expiring this month Expiring: its summary asks to update it.
                app.Phone.Open("dorladex://open/accounts");
                app.WaitFor(Strings.AccountsSectionPayment);
                app.Tap("4444");
                app.WaitFor(() => app.ScreenName == "AccountController" && app.Shows("Update now"), "the update notice");
                app.Tap("Update now");
                app.WaitFor(() => app.ScreenName == "UpdateCardAccountController", "the update form");
                app.Type(Strings.AccountExpirationDate, "0829");
                app.Type(Strings.AccountSecurityCode, "123");
                // Both security code fields must be filled with the same code.
                app.Type(Strings.AccountSecurityCodeConfirm, "123");
                app.Tap(Strings.CommandUpdateInformation);
                // "0829" typed as MMyy appears as 08/2029 once saved, and the update notice must
                // be gone.
                app.WaitFor(() => app.ScreenName == "AccountController" && app.Shows("08/2029") && !app.Shows("Update now"), "the updated summary");
                Assert.Empty(app.Phone.Crashes);
            }
        }

        [Fact]
        public void Notifications_ASavedSwitch_ChangesTheServersSettings()
        {
            using (var app = AppSession.Start())
            {
                ToHome(app);
                // A missing setting casts to null and counts as off; the test only needs the
                // switch to flip, whichever way it starts.
                var before = (bool?)ServerGet(app, "settings")["Settings"]["NotificationsEnabled"] ?? false;

                app.Phone.Open("dorladex://open/settings/notifications");
                app.WaitFor(() => app.ScreenName == "NotificationsController", "Notifications");
                app.Tap(Toggle(app, Strings.NotificationsOptionName));
                app.Tap(Strings.CommandSave);
                // The saved message is waited for before the server is read back.
                app.WaitFor(Strings.NotificationsUpdatedTitle);

                Assert.Equal(!before, (bool)ServerGet(app, "settings")["Settings"]["NotificationsEnabled"]);
                Assert.Empty(app.Phone.Crashes);
            }
        }

        [Fact]
        public void Theme_LockedUntilTheAppIsShared_ThenSavedOnTheServer()
        {
            using (var app = AppSession.Start())
            {
                ToHome(app);
                app.Phone.Open("dorladex://open/settings/theme");
                app.WaitFor(() => app.ScreenName == "ThemeController", "Theme");
                // Index 3 is the fourth theme cell, which is locked for this user, so Save offers
                // sharing instead of saving.
                app.Tap(ThemeRow(app, 3));
                app.Tap(Strings.CommandSave);

                // A locked theme offers sharing the app, which unlocks every theme.
                app.WaitFor(Strings.ThemeShareTitle);
                app.Tap(Strings.CommandShareApp);
                app.WaitFor(() => app.ScreenName == "ShareController", "Share");
                // Copying the invite counts as sharing, and the server's ThemeEnabled is polled
                // until it turns true.
                app.Tap(Strings.InvitesCopyDescription);
                app.WaitFor(() => (bool?)ServerGet(app, "settings")["Settings"]["ThemeEnabled"] == true, "the unlock");
                app.Phone.Back();
                app.WaitFor(() => app.ScreenName == "ThemeController", "Theme");
                app.Tap(ThemeRow(app, 3));
                app.Tap(Strings.CommandSave);
                app.WaitFor(() => app.ScreenName == "HomeScreenController", "Home");

                // The index that was picked is what the server stores as Theme.
                Assert.Equal(3, (int)ServerGet(app, "settings")["Settings"]["Theme"]);
                Assert.Empty(app.Phone.Crashes);
            }
        }

        [Fact]
        public void Diagnostics_UploadsTheLogs_AndTheTestNotificationArrives()
        {
            using (var app = AppSession.Start())
            {
                string logs = null;
                app.Server.Log = line => { if (line.StartsWith("logs from ")) logs = line; };
                ToHome(app);
                app.Phone.Open("dorladex://open/settings/diagnostics");
                app.WaitFor(() => app.ScreenName == "DiagnosticsController", "Diagnostics");
                app.Tap(Strings.CommandUploadLogs);
                app.WaitFor(Strings.UploadLogsTitle);
                // The logs line must end in ": N characters" with N at least 1, so ": 0
                // characters" fails.
                Assert.Matches(@": [1-9]\d* characters$", logs);
                app.Tap(Strings.OK);

                // The server queues the test notification; the push service hands it to the device as a push.
                app.Tap(Strings.DiagnosticsTestNotificationButton);
                app.WaitFor(() => app.Client.Notifications.Any(n => n.Type == Dorladex.Models.NotificationType.DevelopmentTest), "the test notification");
                var sent = app.Client.Notifications.Single(n => n.Type == Dorladex.Models.NotificationType.DevelopmentTest);
                // The push payload carries the notification's id, type, title, uri and the user's
                // id.
                app.Phone.Push(new System.Collections.Generic.Dictionary<string, string> { ["id"] = sent.Id, ["type"] = sent.Type.ToString(), ["title"] = sent.Title, ["uri"] = sent.Uri, ["user"] = app.Client.Session.UserId });
                app.WaitFor(Strings.DiagnosticsTestNotificationWorkingTitle);
                // The server must then list at least one device as having received this
                // notification.
                app.WaitFor(() => ServerGet(app, "notifications")["Notifications"].Any(n => (string)n["Id"] == sent.Id && n["ReceivedDeviceIds"].Any()), "the notification marked received");
                Assert.Empty(app.Phone.Crashes);
            }
        }

        [Fact]
        public void UpdateBank_ABalanceASyncFound_UpdateNowSavesItsNumbers_AndALinkTheUserMadeIsUndone()
        {
            using (var app = AppSession.Start())
            {
                string code = null;
                var synced = false;
                // One handler keeps the latest verify code and whether any services/sync request
                // was logged; |= keeps synced true once it is set.
                app.Server.Log = line => { var m = Regex.Match(line, @"^code Verify .*: (\d+)$"); if (m.Success) code = m.Groups[1].Value; synced |= line.Contains("services/sync"); };
                ToHome(app);
                HomeAndFirstRunJobsTests.AddHarborBank(app);
                app.WaitFor("Harbor Bank is linked");

                // The bank's checking account shows only its balance (Partial): kept, its summary offers to complete it.
                app.Phone.Open("dorladex://open/accounts");
                // Accounts are listed by their last four digits.
                app.Tap("2210");
                // Its sync button syncs the bank again.
                synced = false;
                app.Tap(HomeAndBillerJobsTests.NavigationButton(app, "Images/progress_sync"));
                app.WaitFor(() => synced && app.ScreenName == "AccountController", "the sync");
                app.Tap(Strings.CommandKeepAccount);
                app.Tap("Update now");
                app.WaitFor(() => app.ScreenName == "UpdateBankAccountController", "the update form");
                // The number ends in 2210, the last four digits of the account being completed.
                FillBankAccount(app, "5500112210");
                app.Tap(Strings.CommandUpdateInformation);
                // Updating an account needs a registered user.
                SignUp(app, () => code);
                app.Tap(Strings.CommandVerifyNumber);
                // The routing number on the summary shows that the update went through after
                // sign-up and verification.
                app.WaitFor(() => app.ScreenName == "AccountController" && app.Shows("125000105") && !app.Shows("Update now"), "the completed summary");

                var account = (JObject)ServerGet(app, "accounts")["Accounts"].Single(a => (string)a["Number"] == "2210");
                Assert.Equal("125000105", (string)account["RoutingNumber"]);
                // Status is compared as an int, and it must be None once the account is complete.
                Assert.Equal((int)Dorladex.Models.AccountStatus.None, (int)account["Status"]);

                // A checking account added at the same bank, linked by the user to the savings balance the sync found, can be unlinked.
                app.Phone.Open("dorladex://open/accounts/add");
                TapWrapped(app, Strings.CommandAddBankLong);
                // A second checking account, last four 3987, is added at the same bank; the app
                // then offers to link it, and the savings balance is chosen.
                FillBankAccount(app, "7700123987");
                app.Tap("Add bank account");
                app.Tap("Rainy day savings");
                app.WaitFor(Strings.ConfirmLinkAccountTitle);
                app.Tap(Strings.ConfirmLinkAccountConfirm);
                app.WaitFor(() => ServerGet(app, "accounts")["Accounts"].Any(a => (string)a["Number"] == "3987" && (string)a["LinkedAccountId"] != null), "the link");
                app.Phone.Open("dorladex://open/accounts/" + (string)ServerGet(app, "accounts")["Accounts"].First(a => (string)a["Number"] == "3987")["Id"]);
                app.WaitFor(string.Format(Strings.AccountLinkedDescription, "Rainy day savings"));
                app.Tap(Strings.CommandUnlink);
                app.WaitFor(Strings.AccountUnlinkedTitle);
                // Unlinking must clear the link on both sides: the new account (3987) and the
                // savings account (5530).
                Assert.All(ServerGet(app, "accounts")["Accounts"].Where(a => (string)a["Number"] == "3987" || (string)a["Number"] == "5530"), a => Assert.Null((string)a["LinkedAccountId"]));
                Assert.Empty(app.Phone.Crashes);
            }
        }

        private static View ThemeRow(AppSession app, int index)
        {
            // Waits until there are more than index theme cells, so ElementAt cannot run past the
            // end.
            app.WaitFor(() => Screen.Views(app.Phone.TopActivity).Count(v => v.View.GetType().Name == "MBThemeColorsTableViewCell") > index, "the themes");
            return Screen.Views(app.Phone.TopActivity).Where(v => v.View.GetType().Name == "MBThemeColorsTableViewCell").ElementAt(index).View;
        }

        /// <summary>Get started with a ZIP code, and the payday step of the first run left for later.</summary>
        private static void ToAddAccountStep(AppSession app)
        {
            app.Tap(Strings.CommandGetStarted);
            var zipCode = (ViewGroup)app.ViewWithText(Strings.SignUpZipCode);
            app.Type(Strings.SignUpZipCode, "98101");
            // The ZIP field's go button is its last visible child.
            app.Tap(Enumerable.Range(0, zipCode.ChildCount).Select(zipCode.GetChildAt).Last(v => v.Visibility == ViewStates.Visible));
            app.NoInsurance();
            app.WaitFor(() => app.ScreenName == "AddPaydayController", "the payday step");
            app.Tap(Strings.CommandDoItLater);
            app.WaitFor(() => app.ScreenName == "AddAccountController", "the account step");
        }

        /// <summary>Adds a card at the first run's account step, and registers the user it asks for.</summary>
        private static void AddCardAndRegister(AppSession app, string number, string name, string expiry)
        {
            string code = null;
            app.Server.Log = line => { var m = Regex.Match(line, @"^code Verify .*: (\d+)$"); if (m.Success) code = m.Groups[1].Value; };
            ToAddAccountStep(app);

            TapWrapped(app, Strings.CommandAddCardLong);
            app.Type(Strings.AccountCardNumber, number);
            app.Type(Strings.AccountCardholdersNameShort, name);
            app.Type(Strings.AccountExpirationDate, expiry);
            // The confirm field is typed before the code field itself.
            app.Type(Strings.AccountSecurityCodeConfirm, "123");
            app.Type(Strings.AccountSecurityCode, "123");
            app.Type(Strings.AddressAddress1, "1 Main St");
            // Focus has moved on to the address, so neither security code shows.
            Assert.False(Shows(app, "123"), app.Dump);
            app.Phone.Back();
            app.Tap(Strings.AccountAccountType);
            app.Tap(Strings.AccountCardOwnerTypePersonal);
            app.WaitFor(() => app.ScreenName == "AddAccountController", "the card form");
            // The terms line names the card by its last four digits: 4111111111111111 gives
            // "ending in 1111" inside the terms text.
            Assert.True(Shows(app, string.Format(Strings.AddCardAccountTermsOfSevice, string.Format(Strings.EndingIn, number.Substring(number.Length - 4)))), app.Dump);
            app.Tap(Strings.CommandAddCard);

            // Adding a card needs a registered user: the app asks for one, then for the code sent to the phone.
            SignUp(app, () => code);
            // SignUp has already typed the code; Back comes before Verify is tapped.
            app.Phone.Back();
            app.Tap(Strings.CommandVerifyNumber);
            app.WaitFor(() => app.ScreenName == "HomeScreenController", "Home");
        }

        /// <summary>The bank account form filled as a personal checking account at Harbor Bank, with this account number.</summary>
        private static void FillBankAccount(AppSession app, string number)
        {
            app.Tap(Strings.AccountAccountType);
            app.Tap("Personal Checking");
            app.Type(Strings.AccountAccountHoldersNameShort, "Alex Rivera");
            app.Type(Strings.AccountRoutingNumber, "125000105");
            app.Type(Strings.AccountAccountNumber, number);
            app.Type(Strings.AccountAccountNumberConfirm, number);
            app.Type(Strings.AddressAddress1, "1 Market St");
            // Focus has moved on to the address, so neither account number shows.
            Assert.False(Shows(app, number), app.Dump);
            app.Phone.Back();
        }

        /// <summary>The sign-up form filled and sent, and the code the server logged typed in.</summary>
        private static void SignUp(AppSession app, Func<string> code)
        {
            app.Type(Strings.SignUpUsername, "2065550100");
            app.Type(Strings.SignUpPassword, "secret123");
            app.Type(Strings.EmailPlaceholder, "alex@example.com");
            app.Phone.Back();
            app.Tap(Strings.CommandCreateAccount);
            // code is a delegate so that each poll reads the variable the log handler fills; a
            // string passed in would stay null.
            app.WaitFor(() => code() != null, "the code");
            app.Type(Strings.VerifyCodeName, code());
        }

        private static void ToHome(AppSession app)
        {
            ToAddAccountStep(app);
            app.Tap(Strings.CommandDoItLater);
            app.WaitFor(() => app.ScreenName == "HomeScreenController", "Home");
        }

        /// <summary>Whether a view drew the text, which may wrap over several lines.</summary>
        private static bool Shows(AppSession app, string text)
        {
            // Lines are joined with spaces, so a label drawn as "Add a" over "card" matches "Add a
            // card".
            return Screen.Views(app.Phone.TopActivity).Any(v => string.Join(" ", Screen.TextOf(v.View)) == text);
        }

        private static void TapWrapped(AppSession app, string text)
        {
            app.WaitFor(() => Shows(app, text), "\"" + text + "\"");
            // Last is taken as the deepest view whose joined text matches.
            app.Tap(Screen.Views(app.Phone.TopActivity).Last(v => string.Join(" ", Screen.TextOf(v.View)) == text).View);
        }

        /// <summary>The switch of the settings row with this name.</summary>
        private static View Toggle(AppSession app, string name)
        {
            ViewGroup row = null;
            // The row is captured inside the wait's predicate, so it is returned without searching
            // again.
            app.WaitFor(() => (row = Screen.Views(app.Phone.TopActivity).Select(v => v.View).OfType<ViewGroup>().FirstOrDefault(v => v.ChildCount > 0 && Screen.TextOf(v).Contains(name))) != null, "the switch " + name);
            return row.GetChildAt(0);
        }

        /// <summary>The server's answer to a GET as the signed-in user.</summary>
        private static JObject ServerGet(AppSession app, string path)
        {
            using (var http = new HttpClient())
            using (var request = new HttpRequestMessage(HttpMethod.Get, app.Server.BaseUrl + path))
            {
                // Uses the app's current token, so this only answers for the user while the app
                // holds a session.
                request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", app.Client.Session.AccessToken);
                return JObject.Parse(http.Send(request).Content.ReadAsStringAsync().Result);
            }
        }
    }
}

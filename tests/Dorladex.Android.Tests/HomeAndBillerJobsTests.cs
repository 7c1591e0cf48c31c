using System;
using System.Linq;
using Android.Views;
using Device;
using MBImage = Dorladex.Controls.MBImage;
using MBNavigationBarButton = Dorladex.Controls.MBNavigationBarButton;
using Dorladex.Models;
using Dorladex.Resources;
using Dorladex.Server;
using Xunit;

namespace Dorladex.Android.Tests
{
    /// <summary>
    /// The home screen (jobs.md C) and billers and services (jobs.md D) on the device stand-in: a user who got started
    /// with a ZIP code and put off the first run's steps, then links Riverside Power (rpower) from Home.
    /// </summary>
    public class HomeAndBillerJobsTests
    {
        [Fact]
        public void AddBiller_FromHome_LinksItSyncsAndShowsItsBillOnHome()
        {
            using (var app = AppSession.Start())
            {
                SignUp(app);
                Assert.True(app.Shows("Calendar") && app.Shows("Money") && app.Shows("Notifications"), Dump(app));

                AddRiversidePower(app, "volts123");
                // The title wraps: each line is drawn on its own.
                WaitFor(app, null, "Riverside Power is", "Home electric");
                // The summary's "View or pay bill" (below the card's fold) opens the bill.
                TapWhenShown(app, Strings.CommandViewOrPayBill);
                WaitFor(app, "PayBillController", "Riverside Power", "$84.17");

                BackTo(app, "HomeScreenController");
                WaitFor(app, "HomeScreenController", "Riverside Power");
                // The bill's row shows its amount (the planned amount, which starts at the amount due), dollars and cents apart.
                Assert.True(app.Phone.RunUntil(() => Screen.Views(app.Phone.TopActivity).Select(v => Screen.TextOf(v.View).ToList())
                    .Any(t => t.Contains("Riverside Power") && t.Contains("$84") && t.Contains("17")), AppSession.Wait), Dump(app));
            }
        }

        [Fact]
        public void Home_TwoLinkedBills_TheTimelineHeaderCountsThem()
        {
            using (var app = AppSession.Start())
            {
                SignUp(app);
                AddRiversidePower(app, "volts123");
                WaitFor(app, null, "Riverside Power is", "Home electric");
                BackTo(app, "HomeScreenController");
                // The first bill is highlighted with its title and description until "OK, got it".
                WaitFor(app, "HomeScreenController", Strings.BillShardHighlightTitle, Strings.BillShardHighlightDescription);
                DismissHighlight(app);
                // Cedar Auto Finance from Money's Loans; its summary's close goes back Home, then to the Bills tab.
                OpenMoneyTab(app);
                AddCedarAutoFinance(app);
                CloseSummary(app);
                app.WaitFor(() => DorladexApplication.Current.Controller?.IsAnimationRunning == false, "the end of the screen's animations");
                TapWhenShown(app, "Bills");
                // The timeline header counts both unpaid bills and sums them ($84.17 and $389.00, dollars only).
                Assert.True(app.Phone.RunUntil(() => Screen.Views(app.Phone.TopActivity).Any(v => Screen.TextOf(v.View).SequenceEqual(new[] { "Remaining Bills:", "2", "Amount:", "$473" })), AppSession.Wait), Dump(app));
                Assert.False(app.Shows(Strings.CommandOKGotIt), Dump(app));
            }
        }

        [Fact]
        public void AddBiller_WithAWrongPassword_ShowsTheErrorAndLinksWithTheCorrectedOne()
        {
            using (var app = AppSession.Start())
            {
                SignUp(app);
                AddRiversidePower(app, "volts12");
                // The sync's invalid login shows its error on the popup, over the filled-in form; OK lets the user correct it.
                WaitFor(app, "ChooseBillerController", Strings.ErrorTitle, Strings.UpdateServiceProofsInvalidDescription, Strings.CommandAddService);
                TapWhenShown(app, Strings.OK);
                app.WaitFor(() => !Screen.Views(app.Phone.TopActivity).Any(v => v.View is Dorladex.Controls.Specialized.MBFollowUpPanel), "the error's end");
                Assert.True(Screen.Type(app.Phone, app.Phone.TopActivity, app.ViewWithText("Password"), "3"));
                Tap(app, app.ViewWithText(Strings.CommandAddService));
                WaitFor(app, null, "Riverside Power is", "Home electric");
                Assert.Equal(SyncStatus.Success, app.Client.Billers.Single(b => b.Type == BillerType.Service).SyncStatus);
            }
        }

        [Fact]
        public void Service_RenamedFromItsScreen_ShowsTheNicknameInTheBillersList()
        {
            using (var app = AppSession.Start())
            {
                SignUp(app);
                AddRiversidePower(app, "volts123");
                WaitFor(app, null, "Riverside Power is", "Home electric");
                BackTo(app, "HomeScreenController");
                DismissHighlight(app);
                TapWhenShown(app, Strings.HomeScreenTabAccount);
                // A biller with one account opens that account from the list; its own screen is /services/{id}.
                app.Phone.Open("dorladex://open/services/" + app.Client.Billers.Single(b => b.Type == BillerType.Service).Id);
                WaitFor(app, "ServiceController", "Riverside Power", "Home electric");
                Tap(app, GearButton(app));
                TapWhenShown(app, Strings.CommandAddNickname);
                WaitFor(app, "ServiceNicknameController", Strings.ServiceNickname);
                app.Type(Strings.NicknameDescription, "Our house");
                app.Phone.Back();
                TapWhenShown(app, Strings.CommandUpdateNickname);
                WaitFor(app, "ServiceController", "Our house");

                // The link opened the screen from Home's More tab.
                BackTo(app, "HomeScreenController");
                TapUntil(app, Strings.NavigationServices, "BillersController");
                WaitFor(app, "BillersController", "Our house");
                Assert.Equal("Our house", app.Client.Billers.Single(b => b.Type == BillerType.Service).Nickname);
            }
        }

        [Fact]
        public void UpdateBillerLogin_FromTheAccountsSyncButton_SendsItAndSyncsAgain()
        {
            using (var app = AppSession.Start())
            {
                var log = new System.Collections.Concurrent.ConcurrentQueue<string>();
                app.Server.Log = log.Enqueue;
                SignUp(app);
                AddRiversidePower(app, "volts123");
                WaitFor(app, null, "Riverside Power is", "Home electric");
                BackTo(app, "HomeScreenController");
                DismissHighlight(app);
                TapWhenShown(app, Strings.HomeScreenTabAccount);
                TapUntil(app, Strings.NavigationServices, "BillersController");
                TapUntil(app, "Riverside Power", "SubServiceController");
                WaitFor(app, "SubServiceController", "Home electric");
                // The account's upcoming bill (its current bill) and the biller's contacts.
                var due = DateTime.Today.AddDays(9);
                WaitFor(app, "SubServiceController", string.Format(Strings.SummaryUpcomingBillMinimumFormat, "Home electric", 84.17m.ToCurrencyUsdShort(), due.ToDaysString(), due), Strings.CallCustomerSupportShort, Strings.ViewWebsiteShort);
                var biller = app.Client.Billers.Single(b => b.Type == BillerType.Service);
                var synced = biller.LastSynced;

                // A synced biller's sync button syncs it.
                Tap(app, NavigationButton(app, "Images/progress_sync"));
                Assert.True(app.Phone.RunUntil(() => app.Client.Billers.Single(b => b.Type == BillerType.Service).LastSynced > synced, AppSession.Wait), Dump(app));
                // The website's password changed: the next sync's login fails (at once on the server), and the sync button
                // asks for the login again (UpdateBillerPopup).
                app.Server.SyncDuration = TimeSpan.Zero;
                Assert.Null(app.Call<ServiceError>(done => app.Client.UpdateService(biller, new[] { "alex", "volts000" }, done)));
                app.WaitFor(() => app.Client.Billers.Single(b => b.Type == BillerType.Service).SyncStatus == SyncStatus.ProofsInvalid, "the failed login");
                app.Server.SyncDuration = TimeSpan.FromSeconds(1);
                Tap(app, NavigationButton(app, "Images/progress_sync"));
                WaitFor(app, null, Strings.UpdateServiceTitle, "Username", "Password");
                Assert.True(Screen.Type(app.Phone, app.Phone.TopActivity, app.ViewWithText("Username"), "alex"));
                Assert.True(Screen.Type(app.Phone, app.Phone.TopActivity, app.ViewWithText("Password"), "volts123"));
                app.Phone.Back();
                TapWhenShown(app, Strings.UpdateServiceTitle);
                WaitFor(app, "SubServiceController", Strings.SyncingBiller);

                // UpdateService starts the server's sync; the popup follows it to the end and closes.
                Assert.True(app.Phone.RunUntil(() => !app.Shows(Strings.UpdateServiceTitle) && !app.Shows(Strings.SyncingBiller), AppSession.Wait), Dump(app));
                WaitFor(app, "SubServiceController", string.Format(Strings.LastSyncedFormat, string.Empty), "Home electric");
                Assert.Contains("POST " + ApiServer.BasePath + "services/" + biller.Id + " -> 200", log);
                biller = app.Client.Billers.Single(b => b.Type == BillerType.Service);
                Assert.Equal(SyncStatus.Success, biller.SyncStatus);
                Assert.True(biller.LastSynced > synced, biller.LastSynced + " after " + synced);
            }
        }

        [Fact]
        public void Money_AddALoanFromTheLoansTab_ShowsItsLoanTile()
        {
            using (var app = AppSession.Start())
            {
                SignUp(app);
                OpenMoneyTab(app);
                AddCedarAutoFinance(app);
                // The summary's close goes back Home, to the Money tab's Loans, which shows the loan's outstanding balance.
                CloseSummary(app);
                WaitFor(app, "HomeScreenController", Strings.BalanceTypeLoans);
                Assert.True(app.Phone.RunUntil(() => Screen.Views(app.Phone.TopActivity).Any(v => Screen.TextOf(v.View).SequenceEqual(new[] { "Cedar Auto Finance", "Auto loan", "$14,250", "00", "Outstanding" })), AppSession.Wait), Dump(app));
            }
        }

        [Fact]
        public void Money_AFailedLoginsTile_FixedWithTheRightPassword_SyncsAgain()
        {
            using (var app = AppSession.Start())
            {
                SignUp(app);
                AddRiversidePower(app, "volts123");
                WaitFor(app, null, "Riverside Power is", "Home electric");
                CloseSummary(app);
                DismissHighlight(app);
                // The website's password changed: the next sync's login fails (at once on the server).
                app.Server.SyncDuration = TimeSpan.Zero;
                var biller = app.Client.Billers.Single(b => b.Type == BillerType.Service);
                Assert.Null(app.Call<ServiceError>(done => app.Client.UpdateService(biller, new[] { "alex", "volts000" }, done)));
                app.WaitFor(() => app.Client.Billers.Single(b => b.Type == BillerType.Service).SyncStatus == SyncStatus.ProofsInvalid, "the failed login");

                OpenMoneyTab(app);
                // Other starts off the pivot's right edge: Loans first brings it in.
                TapPivotItem(app, Strings.BalanceTypeLoans);
                TapPivotItem(app, Strings.BalanceTypeOther);
                Func<SyncStatus?> tile = () => app.Client.BalanceShardRanges.GetByType(BalanceShardRangeType.Other)?.Shards.Single().SyncStatus;
                Assert.True(app.Phone.RunUntil(() => tile() == SyncStatus.ProofsInvalid, AppSession.Wait), tile() + "\n" + Dump(app));

                // The tile opens its account, whose notice's Update now asks for the login (UpdateService); the right password syncs it.
                TapWhenShown(app, "Home electric");
                WaitFor(app, "SubServiceController", string.Format(Strings.BalanceProofsMissingInvalid, "Home electric").Split(' ')[0]);
                TapWhenShown(app, Strings.CommandUpdateNow);
                WaitFor(app, null, Strings.UpdateServiceTitle, "Username", "Password");
                Assert.True(Screen.Type(app.Phone, app.Phone.TopActivity, app.ViewWithText("Username"), "alex"));
                Assert.True(Screen.Type(app.Phone, app.Phone.TopActivity, app.ViewWithText("Password"), "volts123"));
                app.Phone.Back();
                TapWhenShown(app, Strings.UpdateServiceTitle);
                Assert.True(app.Phone.RunUntil(() => !app.Shows(Strings.UpdateServiceTitle), AppSession.Wait), Dump(app));
                BackTo(app, "HomeScreenController");
                // Back on the Money tab, Loans and Other again reload Other from the server.
                TapPivotItem(app, Strings.BalanceTypeLoans);
                TapPivotItem(app, Strings.BalanceTypeOther);
                Assert.True(app.Phone.RunUntil(() => tile() == SyncStatus.Success, AppSession.Wait), tile() + " " + app.Client.Billers.Single(b => b.Type == BillerType.Service).SyncStatus + "\n" + Dump(app));
                WaitFor(app, "HomeScreenController", "Riverside Power", "Home electric", "$84");
            }
        }

        [Fact]
        public void Money_ASuggestedBanksTile_Removed_LeavesTheTab()
        {
            using (var app = AppSession.Start())
            {
                SignUp(app);
                // A bank picked earlier (as the first run's biller picker does) stays a suggestion: Money's Cash shows its tile.
                Assert.Null(app.Call<ServiceError>(done => app.Client.AddSuggestion(new Dorladex.Models.Record { Id = "rbank" }, BillerCategory.Bank, false, true, (biller, error) => done(error))));
                OpenMoneyTab(app);
                // Credit and Cash again reload Cash from the server (Home loaded it before the suggestion).
                TapPivotItem(app, Strings.BalanceTypeCredit);
                TapPivotItem(app, Strings.BalanceTypeCash);
                WaitFor(app, "HomeScreenController", Strings.BalanceShardSectionSuggestions, "Harbor Bank", Strings.BalanceDetailsServiceSuggestion);
                // The tile opens the suggestion's add form, whose Remove asks first, then removes it (RemoveSuggestion).
                app.WaitFor(() => DorladexApplication.Current.Controller?.IsAnimationRunning == false, "the end of the screen's animations");
                TapWhenShown(app, "Harbor Bank");
                TapWhenShown(app, Strings.CommandDeleteService);
                TapWhenShown(app, Strings.DeleteSuggestionConfirm);
                app.WaitFor(() => app.ScreenName == "HomeScreenController" && !app.Shows(Strings.DeleteSuggestionConfirm) && !app.Shows("Your Harbor Bank login"), "Home");
                Assert.DoesNotContain(app.Client.Billers, b => b.RecordId == "rbank");
                // Credit and Cash again reload Cash from the server: the tile is gone.
                TapPivotItem(app, Strings.BalanceTypeCredit);
                TapPivotItem(app, Strings.BalanceTypeCash);
                WaitFor(app, "HomeScreenController", Strings.CommandAddBankPrepaidBalance);
                Assert.False(app.Shows("Harbor Bank"), Dump(app));
            }
        }

        /// <summary>Home's Money tab, once no screen animation runs (a tap during one is dropped).</summary>
        private static void OpenMoneyTab(AppSession app)
        {
            for (var i = 0; i < 3 && !app.Shows(Strings.BalanceTypeLoans); i++)
            {
                app.WaitFor(() => DorladexApplication.Current.Controller?.IsAnimationRunning == false, "the end of the screen's animations");
                TapWhenShown(app, "Money");
                app.Phone.RunUntil(() => app.Shows(Strings.BalanceTypeLoans), TimeSpan.FromSeconds(3));
            }
        }

        /// <summary>Home's first-bill highlight, which covers Home until its "OK, got it" is tapped.</summary>
        private static void DismissHighlight(AppSession app)
        {
            TapWhenShown(app, Strings.CommandOKGotIt);
            Assert.True(app.Phone.RunUntil(() => !app.Shows(Strings.CommandOKGotIt), AppSession.Wait), Dump(app));
        }

        /// <summary>The close button of the biller's summary popup.</summary>
        private static void CloseSummary(AppSession app)
        {
            var path = typeof(MBImage).GetField("path", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
            Func<View> find = () => Screen.Views(app.Phone.TopActivity).Select(v => v.View).OfType<Dorladex.Controls.MBButton>()
                .FirstOrDefault(b => b.Visibility == ViewStates.Visible && b.Image != null && (string)path.GetValue(b.Image) == "Images/command_close");
            for (var i = 0; i < 3 && app.ScreenName != "HomeScreenController"; i++)
            {
                app.WaitFor(() => find() != null, "the close button");
                Tap(app, find());
                app.Phone.RunUntil(() => app.ScreenName == "HomeScreenController", TimeSpan.FromSeconds(3));
            }
        }

        /// <summary>
        /// A tap on one of the pivot's items (the Money tab's Cash, Credit, Loans, Other), which it draws side by side in one
        /// view, once no screen animation runs (the pivot's gesture detector drops touches during one).
        /// </summary>
        private static void TapPivotItem(AppSession app, string text)
        {
            var pivot = app.ViewWithText(text);
            var flags = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance;
            var item = ((System.Collections.IEnumerable)pivot.GetType().GetField("items", flags).GetValue(pivot)).Cast<object>().Single(i => (string)i.GetType().GetField("Text").GetValue(i) == text);
            var rect = (Dorladex.Controls.MBRectangleF)item.GetType().GetField("Rect").GetValue(item);
            app.Phone.Settle(TimeSpan.FromMilliseconds(300), TimeSpan.FromSeconds(1));
            app.WaitFor(() => DorladexApplication.Current.Controller?.IsAnimationRunning == false, "the end of the screen's animations");
            var at = new int[2];
            pivot.GetLocationInWindow(at);
            float x = at[0] + rect.X + (float)pivot.GetType().GetField("panningX", flags).GetValue(pivot) + rect.Width / 2, y = at[1] + pivot.Height / 2f;
            var window = (PhoneWindow)app.Phone.TopActivity.Window;
            var down = global::Android.OS.SystemClock.UptimeMillis();
            window.DispatchTouchEvent(MotionEvent.Obtain(down, down, MotionEventActions.Down, x, y, 0));
            window.DispatchTouchEvent(MotionEvent.Obtain(down, global::Android.OS.SystemClock.UptimeMillis(), MotionEventActions.Up, x, y, 0));
        }

        /// <summary>A new user: Get started with a ZIP code on the Start screen, then the first run's steps put off.</summary>
        private static void SignUp(AppSession app)
        {
            TapWhenShown(app, Strings.CommandGetStarted);
            WaitFor(app, null, Strings.SignUpZipCode);
            var zipCode = (ViewGroup)app.ViewWithText(Strings.SignUpZipCode);
            Assert.True(Screen.Type(app.Phone, app.Phone.TopActivity, zipCode, "94105"));
            Tap(app, Enumerable.Range(0, zipCode.ChildCount).Select(zipCode.GetChildAt).Last(v => v.Visibility == ViewStates.Visible));
            app.NoInsurance();
            WaitFor(app, "AddPaydayController", Strings.CommandDoItLater);
            TapWhenShown(app, Strings.CommandDoItLater);
            WaitFor(app, "AddAccountController", Strings.CommandDoItLater);
            TapWhenShown(app, Strings.CommandDoItLater);
            WaitFor(app, "HomeScreenController", "Bills");
        }

        /// <summary>Cedar Auto Finance from the Money tab's Loans (the pivot's Loans is the Loan range), linked to its summary.</summary>
        private static void AddCedarAutoFinance(AppSession app)
        {
            TapPivotItem(app, Strings.BalanceTypeLoans);
            TapUntil(app, Strings.CommandAddLoanBalance, "ChooseBillerFromCategoryController");
            TapWhenShown(app, "Cedar Auto Finance");
            WaitFor(app, null, "Username", "Password");
            Assert.True(Screen.Type(app.Phone, app.Phone.TopActivity, app.ViewWithText("Username"), "alex"));
            Assert.True(Screen.Type(app.Phone, app.Phone.TopActivity, app.ViewWithText("Password"), "miles88"));
            app.Phone.Back();
            TapWhenShown(app, Strings.CommandAddService);
            WaitFor(app, null, "Cedar Auto Finance is", "Auto loan");
        }

        /// <summary>Home's "Add a biller", a search for the biller, and its website login (alex) with the password.</summary>
        private static void AddRiversidePower(AppSession app, string password)
        {
            TapUntil(app, "Add a biller", "ChooseBillerController");
            WaitFor(app, "ChooseBillerController", "Search billers");
            Assert.True(Screen.Type(app.Phone, app.Phone.TopActivity, app.ViewWithText("Search billers"), "Riverside"));
            TapWhenShown(app, "Riverside Power");
            WaitFor(app, null, "Username", "Password");
            Assert.True(Screen.Type(app.Phone, app.Phone.TopActivity, app.ViewWithText("Username"), "alex"));
            Assert.True(Screen.Type(app.Phone, app.Phone.TopActivity, app.ViewWithText("Password"), password));
            app.Phone.Back();
            TapWhenShown(app, Strings.CommandAddService);
        }

        /// <summary>
        /// A tap once the screen shows the text, after a short settle: a spinner's endless turn (MBProgressCircle)
        /// keeps the main loop from ever going quiet, so the settle is bounded.
        /// </summary>
        private static void TapWhenShown(AppSession app, string text)
        {
            WaitFor(app, null, text);
            Tap(app, app.ViewWithText(text));
        }

        /// <summary>Taps the text until the named screen comes (a tap during a screen's animation in is dropped).</summary>
        private static void TapUntil(AppSession app, string text, string screen)
        {
            for (var i = 0; i < 3 && app.Phone.TopActivity?.GetType().Name != screen; i++)
            {
                TapWhenShown(app, text);
                app.Phone.RunUntil(() => app.Phone.TopActivity?.GetType().Name == screen, TimeSpan.FromSeconds(3));
            }
        }

        /// <summary>The options (gear) button of the navigation bar, once it shows.</summary>
        private static View GearButton(AppSession app)
        {
            return NavigationButton(app, "Images/command_gear");
        }

        /// <summary>The navigation bar's button with the image, once it shows.</summary>
        internal static View NavigationButton(AppSession app, string image)
        {
            var path = typeof(MBImage).GetField("path", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
            Func<View> find = () => Screen.Views(app.Phone.TopActivity).Select(v => v.View).OfType<MBNavigationBarButton>()
                .FirstOrDefault(b => b.Visibility == ViewStates.Visible && b.Image != null && (string)path.GetValue(b.Image) == image);
            app.WaitFor(() => find() != null, image);
            return find();
        }

        private static void Tap(AppSession app, View view)
        {
            app.Phone.Settle(TimeSpan.FromMilliseconds(300), TimeSpan.FromSeconds(1));
            Screen.Tap(app.Phone, app.Phone.TopActivity, view);
        }

        /// <summary>The back key until the screen is the named one (the keyboard and popups take a press each).</summary>
        private static void BackTo(AppSession app, string screen)
        {
            for (var i = 0; i < 4 && !app.Phone.RunUntil(() => app.Phone.TopActivity?.GetType().Name == screen, TimeSpan.FromSeconds(1)); i++)
            {
                app.Phone.Back();
            }

            WaitFor(app, screen);
        }

        /// <summary>Runs the app until the screen is the named one (null: any) showing every text; fails with the screen.</summary>
        private static void WaitFor(AppSession app, string screen, params string[] texts)
        {
            Assert.True(app.Phone.RunUntil(() => (screen == null || app.Phone.TopActivity?.GetType().Name == screen) && texts.All(app.Shows), AppSession.Wait),
                "Waited for " + screen + " \"" + string.Join("\", \"", texts) + "\"\n" + Dump(app));
        }

        private static string Dump(AppSession app)
        {
            return Screen.Dump(app.Phone.TopActivity) + string.Join("\n", app.Phone.Crashes);
        }
    }
}

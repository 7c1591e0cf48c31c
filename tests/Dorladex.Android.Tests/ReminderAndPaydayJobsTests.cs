/*
 * Drives the app through its reminder and payday screens with taps and typing on a running
 * AppSession, and checks both what the screen shows and what the client's billers and paydays
 * hold. Each test starts its own session, which the using block disposes. OnHome takes a new user
 * from the Start screen to Home, AddReminder or AddPayday creates the item, and the tests then
 * open it from the Account tab. The finders Button, NavigationButton and Retype locate views on
 * the top activity and wait until they exist. Expected dates come from DateTime.Today, matching a
 * reminder first due today and monthly, and paydays on Fridays or the 15th. Every test ends by
 * asserting that the phone recorded no crashes.
 */
using System;
using System.Linq;
using Android.Views;
using Android.Widget;
using Device;
using MBButton = Dorladex.Controls.MBButton;
using MBImage = Dorladex.Controls.MBImage;
using MBNavigationBarButton = Dorladex.Controls.MBNavigationBarButton;
using Dorladex.Resources;
using Xunit;

namespace Dorladex.Android.Tests
{
    /// <summary>Reminders, bills entered by hand (jobs.md G), and paydays (jobs.md H), from Home, on the device stand-in.</summary>
    public class ReminderAndPaydayJobsTests
    {
        [Fact]
        public void AddReminder_FromTheAddSheet_ShowsItsBillOnHome()
        {
            // Each test uses a fresh session, so a reminder or payday made in one test never shows
            // up in another.
            using (var app = AppSession.Start())
            {
                OnHome(app);
                AddReminder(app, "Valley Power", "42.50");

                // The wait needs the Home screen name as well as the texts, so texts still showing
                // on the add screen cannot satisfy it.
                app.WaitFor(() => app.ScreenName == "HomeScreenController" && app.Shows("Valley Power") && app.Shows("$42"), "the reminder's bill on Home");
                // The screen dump is the assertion's failure message, so a failure shows what was
                // on screen.
                Assert.True(app.Shows(Strings.AddReminderCompletedTitle), app.Dump);
                Assert.Empty(app.Phone.Crashes);
            }
        }

        [Fact]
        public void AddPayday_FromTheAddSheet_ShowsItsPaydaysOnHome()
        {
            using (var app = AppSession.Start())
            {
                OnHome(app);
                AddPayday(app, "Acme job", "1200");

                // Days from today to the next Friday, today included: a Wednesday (3) gives (5 - 3
                // + 7) % 7 = 2, a Friday gives 0 (today), and a Saturday (6) gives 6. The weekly
                // payday made by AddPayday falls on that date.
                var friday = DateTime.Today.AddDays(((int)DayOfWeek.Friday - (int)DateTime.Today.DayOfWeek + 7) % 7);
                app.WaitFor(() => app.ScreenName == "HomeScreenController" && app.Shows("Acme job") && app.Shows("$1,200"), "the payday on Home");
                // The month name and day, without the year, is how Home is expected to show the
                // payday's date.
                Assert.True(app.Shows(friday.ToString("MMMM d")) && app.Shows(Strings.AddPaydayCompletedTitle), app.Dump);
                Assert.Empty(app.Phone.Crashes);
            }
        }

        [Fact]
        public void Reminder_FromBillers_ShowsItsUpcomingBills_AndOneIsMarkedPaid()
        {
            using (var app = AppSession.Start())
            {
                OnHome(app);
                AddReminder(app, "Valley Power", "42.50");
                app.WaitFor(() => app.ScreenName == "HomeScreenController" && app.Shows("Valley Power"), "the reminder on Home");

                // Account tab, then the Billers list, which is reached through the entry labelled
                // by NavigationServices.
                app.Tap(Strings.HomeScreenTabAccount);
                app.Tap(Strings.NavigationServices);
                app.Tap("Valley Power");
                // The reminder was made due today and monthly, so its next bill is a month out;
                // AddMonths clamps to the month's last day, so a reminder made on Jan 31 has its
                // next bill on Feb 28 or 29.
                var next = DateTime.Today.AddMonths(1);
                app.WaitFor(() => app.ScreenName == "ReminderController" && app.Shows(next.ToString("MMMM d, yyyy")), "the reminder's upcoming bills");

                app.Tap(next.ToString("MMMM d, yyyy"));
                app.WaitFor(() => app.ScreenName == "PayBillController" && app.Shows("$42.50") && app.Shows(Strings.ViewBillAmountDue), "the reminder's bill");
                // The gear in the navigation bar opens the bill's commands; dismissing the bill
                // and confirming is expected to mark it paid.
                app.Tap(NavigationButton(app, "Images/command_gear"));
                app.Tap(Strings.CommandDismiss);
                app.Tap(Button(app, Strings.DismissConfirm));
                app.WaitFor(() => app.Shows(Strings.ViewBillPaid), "the bill marked paid");
                // Single throws unless exactly one biller has the name and exactly one of its
                // bills is due on that day. Comparing DueDate.Date ignores the time of day.
                Assert.Equal(Dorladex.Models.BillstubStatus.Paid, app.Client.Billers.Single(b => b.DisplayName == "Valley Power").Billstubs.Single(b => b.DueDate.Date == next).Status);
                Assert.Empty(app.Phone.Crashes);
            }
        }

        [Fact]
        public void Payday_FromPaydays_ShowsItsPaystubs_AndIsDeleted()
        {
            using (var app = AppSession.Start())
            {
                OnHome(app);
                AddPayday(app, "Acme job", "1200");
                app.WaitFor(() => app.ScreenName == "HomeScreenController" && app.Shows("Acme job"), "the payday on Home");
                // A day of 15 takes the monthly branch of AddPayday, so this second payday is
                // monthly on the 15th.
                AddPayday(app, "Acme bonus", "300", 15);
                app.WaitFor(() => app.ScreenName == "HomeScreenController" && app.Shows("Acme bonus"), "the monthly payday on Home");

                app.Tap(Strings.HomeScreenTabAccount);
                app.Tap(Strings.NavigationPaydays);
                // The Paydays list and the payday screen show the monthly schedule with the day in
                // ordinal form.
                var monthly = string.Format(Strings.PaydayDetailsMonthly, "15th");
                app.WaitFor(() => app.ScreenName == "PaydaysController" && app.Shows("Acme job") && app.Shows(monthly), "the paydays, the monthly one on its day");
                app.Tap("Acme bonus");
                // The 15th of this month: on the 20th, AddDays(-5) gives the 15th. On the 15th
                // itself that is today and stays this month's.
                var fifteenth = DateTime.Today.AddDays(15 - DateTime.Today.Day);
                // A 15th already past rolls to next month's. On the 20th, this month's 15th is
                // earlier than today, so the next paystub is next month's 15th.
                fifteenth = fifteenth < DateTime.Today ? fifteenth.AddMonths(1) : fifteenth;
                app.WaitFor(() => app.ScreenName == "PaydayController" && app.Shows(monthly) && app.Shows(fifteenth.ToString("MMMM d, yyyy")), "the monthly payday on its day");
                app.Tap(fifteenth.ToString("MMMM d, yyyy"));
                app.WaitFor(() => app.ScreenName == "ViewPaystubController" && app.Shows(monthly), "its paystub on its day");
                // Back is pressed only once the app has settled. The wait after each press checks
                // which screen it landed on.
                app.Phone.Settle(TimeSpan.FromMilliseconds(400), TimeSpan.FromSeconds(2));
                app.Phone.Back();
                app.WaitFor(() => app.ScreenName == "PaydayController", "the monthly payday");
                app.Phone.Settle(TimeSpan.FromMilliseconds(400), TimeSpan.FromSeconds(2));
                app.Phone.Back();
                app.WaitFor(() => app.ScreenName == "PaydaysController", "the paydays");
                app.Tap("Acme job");
                var friday = DateTime.Today.AddDays(((int)DayOfWeek.Friday - (int)DateTime.Today.DayOfWeek + 7) % 7);
                // A weekly payday lists at least its next two paystubs, this Friday and the one
                // seven days later.
                app.WaitFor(() => app.ScreenName == "PaydayController" && app.Shows(friday.ToString("MMMM d, yyyy")) && app.Shows(friday.AddDays(7).ToString("MMMM d, yyyy")), "the payday's paystubs");

                app.Tap(NavigationButton(app, "Images/command_gear"));
                app.Tap(Strings.CommandDeletePayday);
                app.Tap(Button(app, Strings.DeletePaydayConfirm));
                // The screen must leave the Paydays list without the deleted payday before the
                // model is checked.
                app.WaitFor(() => app.ScreenName == "PaydaysController" && !app.Shows("Acme job"), "the paydays without it");
                // Assert.Equal compares the sequences in order and length, so the client must hold
                // exactly one payday, the monthly one.
                Assert.Equal(new[] { "Acme bonus" }, app.Client.Paydays.Select(p => p.DisplayName));
                Assert.Empty(app.Phone.Crashes);
            }
        }

        [Fact]
        public void Reminder_IsRenamedAndItsAmountChanged_ThenArchived()
        {
            using (var app = AppSession.Start())
            {
                OnHome(app);
                AddReminder(app, "Valley Power", "42.50");
                OpenReminder(app, "Valley Power");

                app.Tap(NavigationButton(app, "Images/command_gear"));
                app.Tap(Strings.CommandUpdateReminder);
                // The wait also needs the update button enabled, since the form is edited and
                // submitted right after.
                app.WaitFor(() => app.ScreenName == "UpdateReminderController" && Button(app, Strings.CommandUpdateReminder).Enabled, "the update reminder screen");
                Retype(app, Strings.ReminderNickname, "Valley Electric");
                Retype(app, Strings.ReminderAmount, "55");
                // The button is tapped on the same screen right after, so this Back press must
                // leave the update screen open.
                app.Phone.Back();
                app.Tap(Button(app, Strings.CommandUpdateReminder));
                app.WaitFor(() => app.ScreenName == "ReminderController" && app.Shows("Valley Electric"), "the renamed reminder");
                // Held for its Id: after archiving, the reminder is found by Id instead of by
                // name.
                var reminder = app.Client.Billers.Single(b => b.DisplayName == "Valley Electric");
                Assert.Equal(55m, reminder.ReminderAmountDue);

                app.Tap(NavigationButton(app, "Images/command_gear"));
                app.Tap(Strings.CommandArchiveBiller);
                app.Tap(Button(app, Strings.ArchiveReminderConfirm));
                app.WaitFor(() => app.ScreenName == "BillersController" && !app.Shows("Valley Electric"), "Billers without the reminder");
                // An archived reminder stays in the client's list, flagged Archived, though
                // Billers no longer shows it.
                Assert.True(app.Client.Billers.Single(b => b.Id == reminder.Id).Archived);
                Assert.Empty(app.Phone.Crashes);
            }
        }

        [Fact]
        public void ReminderBill_GetsANewAmountAndDueDate_ThenIsSkipped()
        {
            using (var app = AppSession.Start())
            {
                OnHome(app);
                AddReminder(app, "Valley Power", "42.50");
                OpenReminder(app, "Valley Power");
                var next = DateTime.Today.AddMonths(1);
                app.Tap(next.ToString("MMMM d, yyyy"));
                app.WaitFor(() => app.ScreenName == "PayBillController" && app.Shows("$42.50"), "the reminder's bill");
                // Reads the model anew on each call. It matches the bill at its first due date or
                // two days later, because the test moves it; Single throws if both match.
                Func<Dorladex.Models.Billstub> billstub = () => app.Client.Billers.Single(b => b.DisplayName == "Valley Power").Billstubs.Single(b => b.DueDate.Date == next || b.DueDate.Date == next.AddDays(2));

                app.Tap(NavigationButton(app, "Images/command_gear"));
                app.Tap(Strings.CommandUpdateAmountDue);
                app.WaitFor(() => app.ScreenName == "UpdateAmountDueController" && Button(app, Strings.CommandUpdateAmountDue).Enabled, "the amount due popup");
                Retype(app, Strings.CurrencyAmount, "60");
                app.Tap(Button(app, Strings.CommandUpdateAmountDue));
                // Confirming applies the new amount to later bills too, which the check of next
                // month's bill below bears out.
                app.Tap(Button(app, Strings.UpdateFutureReminderConfirm));
                app.WaitFor(() => app.ScreenName == "PayBillController" && app.Shows("$60.00"), "the bill's new amount");
                // The bill after this one, a month later, must already carry the new amount.
                var later = app.Client.Billers.Single(b => b.DisplayName == "Valley Power").Billstubs.Single(b => b.DueDate.Date == next.AddMonths(1));
                Assert.Equal(60m, later.AmountDue);

                app.Tap(NavigationButton(app, "Images/command_gear"));
                app.Tap(Strings.CommandUpdateDueDate);
                // The due date picker's entries are matched in ChooseDueDateFormat; two days after
                // the current due date is chosen.
                app.Tap(next.AddDays(2).ToString(Strings.ChooseDueDateFormat));
                // Cancelling the offer to move later bills too limits the change to this bill.
                app.Tap(Button(app, Strings.UpdateFutureReminderCancel));
                // The wait uses the billstub function, which accepts the bill at either date, so
                // it holds only once this bill has moved.
                app.WaitFor(() => app.ScreenName == "PayBillController" && billstub().DueDate.Date == next.AddDays(2), "the bill's new due date");
                Assert.Equal(60m, billstub().AmountDue);
                // The later bill, found by Id, must still be due a month after the first, so only
                // one bill moved.
                Assert.Equal(new[] { next.AddMonths(1) }, app.Client.Billers.Single(b => b.DisplayName == "Valley Power").Billstubs.Where(b => b.Id == later.Id).Select(b => b.DueDate.Date));

                app.Tap(NavigationButton(app, "Images/command_gear"));
                app.Tap(Strings.CommandSkipBill);
                app.Tap(Button(app, Strings.SkipConfirm));
                app.WaitFor(() => app.Shows(Strings.ViewBillSkipped), "the bill skipped");
                Assert.Equal(Dorladex.Models.BillstubStatus.Skipped, billstub().Status);
                Assert.Empty(app.Phone.Crashes);
            }
        }

        [Fact]
        public void Payday_IsRenamed_ItsPaystubGetsANewAmountAndIsSkipped_ThenItIsArchived()
        {
            using (var app = AppSession.Start())
            {
                OnHome(app);
                AddPayday(app, "Acme job", "1200");
                app.WaitFor(() => app.ScreenName == "HomeScreenController" && app.Shows("Acme job"), "the payday on Home");
                app.Tap(Strings.HomeScreenTabAccount);
                app.Tap(Strings.NavigationPaydays);
                app.Tap("Acme job");
                var friday = DateTime.Today.AddDays(((int)DayOfWeek.Friday - (int)DateTime.Today.DayOfWeek + 7) % 7);
                app.WaitFor(() => app.ScreenName == "PaydayController" && app.Shows(friday.ToString("MMMM d, yyyy")), "the payday's paystubs");

                app.Tap(NavigationButton(app, "Images/command_gear"));
                app.Tap(Strings.CommandUpdatePayday);
                app.WaitFor(() => app.ScreenName == "UpdatePaydayController" && Button(app, Strings.CommandUpdatePayday).Enabled, "the update payday screen");
                Retype(app, Strings.PaydayNickname, "Acme salary");
                app.Phone.Back();
                app.Tap(Button(app, Strings.CommandUpdatePayday));
                app.WaitFor(() => app.ScreenName == "PaydayController" && app.Shows("Acme salary"), "the renamed payday");

                app.Tap(friday.ToString("MMMM d, yyyy"));
                app.Tap(Strings.CommandUpdateAmount);
                app.WaitFor(() => app.ScreenName == "UpdatePaystubAmountController" && Button(app, Strings.CommandUpdatePaystubAmount).Enabled, "the paystub amount screen");
                Retype(app, Strings.PaydayAmount, "1300");
                app.Phone.Back();
                app.Tap(Button(app, Strings.CommandUpdatePaystubAmount));
                // Cancelling the offer to change later paystubs limits the new amount to this one.
                // The two checks below compare it with the next Friday's.
                app.Tap(Button(app, Strings.UpdateFuturePaystubsCancel));
                app.WaitFor(() => app.ScreenName == "ViewPaystubController" && app.Shows("$1,300"), "the paystub's new amount");
                // The captured payday is read again in the waits below, so they pass only once
                // this same object shows the skip, the date change and the archiving.
                var payday = app.Client.Paydays.Single();
                Assert.Equal(1300m, payday.UnpaidPaystubs.Single(p => p.Date.Date == friday).Amount);
                Assert.Equal(1200m, payday.UnpaidPaystubs.Single(p => p.Date.Date == friday.AddDays(7)).Amount);

                app.Tap(NavigationButton(app, "Images/command_gear"));
                app.Tap(Strings.CommandSkipBill);
                // Skipping a paystub returns to the payday screen.
                app.WaitFor(() => app.ScreenName == "PaydayController" && payday.UnpaidPaystubs.Single(p => p.Date.Date == friday).Skipped, "the paystub skipped");
                app.Tap(friday.ToString("MMMM d, yyyy"));
                app.Tap(Strings.CommandUnmarkSkipped);
                // Unmarking keeps the paystub screen open; the waits below depend on its Update
                // amount command showing again.
                app.WaitFor(() => !payday.UnpaidPaystubs.Single(p => p.Date.Date == friday).Skipped && app.Shows(Strings.CommandUpdateAmount), "the paystub back");
                app.Tap(Strings.CommandUpdateDate);
                app.Tap(friday.AddDays(1).ToString(Strings.ChooseDueDateFormat));
                app.WaitFor(() => app.ScreenName == "ViewPaystubController" && payday.UnpaidPaystubs.Any(p => p.Date.Date == friday.AddDays(1)), "the paystub's new date");
                Assert.Equal(friday, payday.UnpaidPaystubs.Single(p => p.Date.Date == friday.AddDays(1)).InitialDate.Date);
                app.Phone.Settle(TimeSpan.FromMilliseconds(400), TimeSpan.FromSeconds(2));
                app.Phone.Back();
                app.WaitFor(() => app.ScreenName == "PaydayController", "the payday");
                app.Tap(NavigationButton(app, "Images/command_gear"));
                app.Tap(Strings.CommandArchivePayday);
                app.Tap(Button(app, Strings.ArchivePaydayConfirm));
                app.WaitFor(() => app.ScreenName == "PaydaysController" && payday.Archived, "the payday archived");
                Assert.Empty(app.Phone.Crashes);
            }
        }

        [Fact]
        public void Reminder_IsDeletedFromItsScreen()
        {
            using (var app = AppSession.Start())
            {
                OnHome(app);
                AddReminder(app, "Valley Power", "42.50");
                OpenReminder(app, "Valley Power");

                app.Tap(NavigationButton(app, "Images/command_gear"));
                app.Tap(Strings.CommandDeleteReminder);
                app.Tap(Button(app, Strings.DeleteReminderConfirm));
                app.WaitFor(() => app.ScreenName == "BillersController" && !app.Shows("Valley Power"), "Billers without the reminder");
                // The billers are refreshed with the server before the list is checked; the
                // refresh must report a null error.
                Assert.Null(app.Call<Dorladex.Models.ServiceError>(done => app.Client.RefreshBillers(true, done)));
                Assert.DoesNotContain(app.Client.Billers, b => b.DisplayName == "Valley Power");
                Assert.Empty(app.Phone.Crashes);
            }
        }

        /// <summary>Account tab ▸ Billers ▸ the reminder, once Home shows it.</summary>
        private static void OpenReminder(AppSession app, string name)
        {
            // AddReminder returns right after tapping create, so the reminder must be on Home
            // before the Account tab is opened.
            app.WaitFor(() => app.ScreenName == "HomeScreenController" && app.Shows(name), "the reminder on Home");
            app.Tap(Strings.HomeScreenTabAccount);
            app.Tap(Strings.NavigationServices);
            app.Tap(name);
            // Ready once the reminder screen lists the bill due a month from today.
            app.WaitFor(() => app.ScreenName == "ReminderController" && app.Shows(DateTime.Today.AddMonths(1).ToString("MMMM d, yyyy")), "the reminder's upcoming bills");
        }

        /// <summary>Replaces the text of the first field after the label, as select-all and typing do.</summary>
        private static void Retype(AppSession app, string label, string text)
        {
            app.ViewWithText(label);
            // Screen.Views gives the views in tree order, so a view listed after the label is one
            // laid out after it.
            var views = Screen.Views(app.Phone.TopActivity).Select(v => v.View).ToList();
            // Takes the first EditText at or after the first view whose text contains the label.
            // FindIndex gives -1 when none does, and Skip(-1) skips nothing. First throws if no
            // field follows.
            var field = views.Skip(views.FindIndex(v => Screen.TextOf(v).Any(t => t.Contains(label)))).OfType<EditText>().First();
            // Asserts that Type reported success for the field.
            Assert.True(Screen.Type(app.Phone, app.Phone.TopActivity, field, text, true));
        }

        /// <summary>Add sheet ▸ Add a bill reminder: a monthly utility bill due today, for the amount.</summary>
        private static void AddReminder(AppSession app, string name, string amount)
        {
            // The plus button opens the add sheet.
            app.Tap(NavigationButton(app, "Images/command_plus"));
            app.Tap(Strings.CommandAddManualBill);
            app.WaitFor(() => app.ScreenName == "AddReminderController", "the add reminder screen");
            app.Tap(Strings.ReminderCategory);
            // The category's text comes from the models' resources, not the UI's Strings.
            app.Tap(Dorladex.Models.Resources.Strings.ReminderCategoryUtilities);
            app.Type(Strings.ReminderNickname, name);
            app.Tap(Strings.ReminderNextOccurrence);
            // Due today, with the monthly frequency chosen next; the tests therefore expect the
            // next bill a month from today.
            app.Tap(Strings.CalendarToday);
            app.Tap(Strings.ReminderFrequency);
            app.Tap(Strings.ReminderFrequencyMonthly);
            app.Type(Strings.ReminderAmount, amount);
            // Back comes before the create command is tapped.
            app.Phone.Back();
            app.Tap(Strings.CommandCreateReminder);
        }

        /// <summary>Add sheet ▸ Add payday: weekly, on Fridays (or monthly on the day, tapped on the day grid), with a nickname and an amount.</summary>
        internal static void AddPayday(AppSession app, string nickname, string amount, int? day = null)
        {
            app.Tap(NavigationButton(app, "Images/command_plus"));
            app.Tap(Strings.CommandAddPayday);
            app.WaitFor(() => app.ScreenName == "AddPaydayController", "the add payday screen");
            app.Tap(Strings.PaydayFrequency);
            // No day means a weekly payday on Fridays; a day means a monthly one on that day of
            // the month.
            if (day is int d)
            {
                app.Tap(Strings.PaydayFrequencyMonthly);
                app.Tap(Strings.PaydayDayOfMonth);
                app.Tap(Strings.PaydayDayOfMonthSpecificDay);
                // The day field is opened only after the form shows the specific-day choice.
                app.WaitFor(() => app.ScreenName == "AddPaydayController" && app.Shows(Strings.PaydayDayOfMonthSpecificDay), "a specific day chosen");
                app.Tap(Strings.PaydayDay);
                // Queried again on each call. The result is null until a day picker is on screen,
                // which the wait below relies on.
                Func<View> grid = () => Screen.Views(app.Phone.TopActivity).Select(v => v.View).OfType<Dorladex.Controls.MBDayOfMonthPicker>().FirstOrDefault();
                app.WaitFor(() => grid() != null, "the day grid");
                // The grid must be settled, with its laid-out height, before the tap, which takes
                // fractions of its size. For day 15, x = (14 % 7 + 0.5) / 7 ≈ 0.07, the first
                // column's centre. y is (14 / 7 + 0.5) = 2.5 rows of Scale(50) over the height,
                // the third row's centre.
                app.Phone.Settle(TimeSpan.FromMilliseconds(400), TimeSpan.FromSeconds(2));
                // Seven columns, rows 50 (scaled) tall from the grid's top.
                Screen.Tap(app.Phone, app.Phone.TopActivity, grid(), ((d - 1) % 7 + 0.5f) / 7, ((d - 1) / 7 + 0.5f) * Dorladex.Controls.MBMetrics.Scale(50) / grid().Height);
                app.WaitFor(() => app.ScreenName == "AddPaydayController" && app.Shows(Strings.PaydayDay), "the day chosen");
            }
            else
            {
                // Weekly on Fridays, the day the tests' friday dates are computed for.
                app.Tap(Strings.PaydayFrequencyWeekly);
                app.Tap(Strings.PaydayDayOfWeek);
                app.Tap("Friday");
            }
            app.Type(Strings.PaydayNickname, nickname);
            app.Type(Strings.PaydayAmount, amount);
            app.Phone.Back();
            // Button finds the button itself, not a title or label showing the same text.
            app.Tap(Button(app, Strings.CommandAddPayday));
        }

        /// <summary>A new user from a ZIP code on the Start screen, through the first run (each step put off) to Home.</summary>
        private static void OnHome(AppSession app)
        {
            app.Tap(Strings.CommandGetStarted);
            // The ZIP code view is held as a view group so its children can be looked at after
            // typing.
            var zipCode = (ViewGroup)app.ViewWithText(Strings.SignUpZipCode);
            app.Type(Strings.SignUpZipCode, "84101");
            // Taps the last of the ZIP code view's children that is visible; hidden children are
            // passed over.
            app.Tap(Enumerable.Range(0, zipCode.ChildCount).Select(zipCode.GetChildAt).Last(v => v.Visibility == ViewStates.Visible));
            app.NoInsurance();
            // Puts off each first-run step with Do it later until Home shows; the steps may vary
            // in number and order.
            while (app.ScreenName != "HomeScreenController")
            {
                app.WaitFor(() => app.Shows(Strings.CommandDoItLater) || app.ScreenName == "HomeScreenController", "a first-run step or Home");
                if (app.Shows(Strings.CommandDoItLater))
                {
                    // The step's screen name is kept so the wait can tell the next screen has come
                    // up. Otherwise the same button could be tapped twice.
                    var step = app.ScreenName;
                    app.Tap(Strings.CommandDoItLater);
                    app.WaitFor(() => app.ScreenName != step, "the next step");
                }
            }
        }

        /// <summary>The button (not the title or a label) that shows the text.</summary>
        private static View Button(AppSession app, string text)
        {
            // Matches MBButton views whose text contains the given text and takes the last in tree
            // order. A label or title with the same text is not an MBButton and is never picked.
            Func<View> find = () => Screen.Views(app.Phone.TopActivity).Select(v => v.View).OfType<MBButton>().LastOrDefault(v => Screen.TextOf(v).Any(t => t.Contains(text)));
            // Waits until such a button exists, then looks it up again for the caller.
            app.WaitFor(() => find() != null, "a button \"" + text + "\"");
            return find();
        }

        /// <summary>The navigation bar's button that shows the image.</summary>
        private static View NavigationButton(AppSession app, string image)
        {
            // The image's path is read by reflection from MBImage's non-public instance field
            // named path. It is compared with resource paths such as Images/command_gear.
            var path = typeof(MBImage).GetField("path", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
            // The first navigation bar button whose image has that path; buttons without an image
            // are passed over.
            Func<View> find = () => Screen.Views(app.Phone.TopActivity).Select(v => v.View).OfType<MBNavigationBarButton>()
                .FirstOrDefault(b => b.Image != null && (string)path.GetValue(b.Image) == image);
            app.WaitFor(() => find() != null, image);
            return find();
        }
    }
}

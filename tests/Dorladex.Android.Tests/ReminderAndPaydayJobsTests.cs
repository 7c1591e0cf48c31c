using System;
using System.Linq;
using Android.Views;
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
            using (var app = AppSession.Start())
            {
                OnHome(app);
                AddReminder(app, "Valley Power", "42.50");

                app.WaitFor(() => app.ScreenName == "HomeScreenController" && app.Shows("Valley Power") && app.Shows("$42"), "the reminder's bill on Home");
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

                var friday = DateTime.Today.AddDays(((int)DayOfWeek.Friday - (int)DateTime.Today.DayOfWeek + 7) % 7);
                app.WaitFor(() => app.ScreenName == "HomeScreenController" && app.Shows("Acme job") && app.Shows("$1,200"), "the payday on Home");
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

                app.Tap(Strings.HomeScreenTabAccount);
                app.Tap(Strings.NavigationServices);
                app.Tap("Valley Power");
                var next = DateTime.Today.AddMonths(1);
                app.WaitFor(() => app.ScreenName == "ReminderController" && app.Shows(next.ToString("MMMM d, yyyy")), "the reminder's upcoming bills");

                app.Tap(next.ToString("MMMM d, yyyy"));
                app.WaitFor(() => app.ScreenName == "PayBillController" && app.Shows("$42.50") && app.Shows(Strings.ViewBillAmountDue), "the reminder's bill");
                app.Tap(NavigationButton(app, "Images/command_gear"));
                app.Tap(Strings.CommandDismiss);
                app.Tap(Button(app, Strings.DismissConfirm));
                app.WaitFor(() => app.Shows(Strings.ViewBillPaid), "the bill marked paid");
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

                app.Tap(Strings.HomeScreenTabAccount);
                app.Tap(Strings.NavigationPaydays);
                app.WaitFor(() => app.ScreenName == "PaydaysController" && app.Shows("Acme job"), "the paydays");
                app.Tap("Acme job");
                var friday = DateTime.Today.AddDays(((int)DayOfWeek.Friday - (int)DateTime.Today.DayOfWeek + 7) % 7);
                app.WaitFor(() => app.ScreenName == "PaydayController" && app.Shows(friday.ToString("MMMM d, yyyy")) && app.Shows(friday.AddDays(7).ToString("MMMM d, yyyy")), "the payday's paystubs");

                app.Tap(NavigationButton(app, "Images/command_gear"));
                app.Tap(Strings.CommandDeletePayday);
                app.Tap(Button(app, Strings.DeletePaydayConfirm));
                app.WaitFor(() => app.ScreenName == "PaydaysController" && !app.Shows("Acme job"), "the paydays without it");
                Assert.Empty(app.Client.Paydays);
                Assert.Empty(app.Phone.Crashes);
            }
        }

        /// <summary>Add sheet ▸ Add a bill reminder: a monthly utility bill due today, for the amount.</summary>
        private static void AddReminder(AppSession app, string name, string amount)
        {
            app.Tap(NavigationButton(app, "Images/command_plus"));
            app.Tap(Strings.CommandAddManualBill);
            app.WaitFor(() => app.ScreenName == "AddReminderController", "the add reminder screen");
            app.Tap(Strings.ReminderCategory);
            app.Tap(Dorladex.Models.Resources.Strings.ReminderCategoryUtilities);
            app.Type(Strings.ReminderNickname, name);
            app.Tap(Strings.ReminderNextOccurrence);
            app.Tap(Strings.CalendarToday);
            app.Tap(Strings.ReminderFrequency);
            app.Tap(Strings.ReminderFrequencyMonthly);
            app.Type(Strings.ReminderAmount, amount);
            app.Phone.Back();
            app.Tap(Strings.CommandCreateReminder);
        }

        /// <summary>Add sheet ▸ Add payday: weekly, on Fridays, with a nickname and an amount.</summary>
        private static void AddPayday(AppSession app, string nickname, string amount)
        {
            app.Tap(NavigationButton(app, "Images/command_plus"));
            app.Tap(Strings.CommandAddPayday);
            app.WaitFor(() => app.ScreenName == "AddPaydayController", "the add payday screen");
            app.Tap(Strings.PaydayFrequency);
            app.Tap(Strings.PaydayFrequencyWeekly);
            app.Tap(Strings.PaydayDayOfWeek);
            app.Tap("Friday");
            app.Type(Strings.PaydayNickname, nickname);
            app.Type(Strings.PaydayAmount, amount);
            app.Phone.Back();
            app.Tap(Button(app, Strings.CommandAddPayday));
        }

        /// <summary>A new user from a ZIP code on the Start screen, through the first run (each step put off) to Home.</summary>
        private static void OnHome(AppSession app)
        {
            app.Tap(Strings.CommandGetStarted);
            var zipCode = (ViewGroup)app.ViewWithText(Strings.SignUpZipCode);
            app.Type(Strings.SignUpZipCode, "84101");
            app.Tap(Enumerable.Range(0, zipCode.ChildCount).Select(zipCode.GetChildAt).Last(v => v.Visibility == ViewStates.Visible));
            while (app.ScreenName != "HomeScreenController")
            {
                app.WaitFor(() => app.Shows(Strings.CommandDoItLater) || app.ScreenName == "HomeScreenController", "a first-run step or Home");
                if (app.Shows(Strings.CommandDoItLater))
                {
                    var step = app.ScreenName;
                    app.Tap(Strings.CommandDoItLater);
                    app.WaitFor(() => app.ScreenName != step, "the next step");
                }
            }
        }

        /// <summary>The button (not the title or a label) that shows the text.</summary>
        private static View Button(AppSession app, string text)
        {
            Func<View> find = () => Screen.Views(app.Phone.TopActivity).Select(v => v.View).OfType<MBButton>().LastOrDefault(v => Screen.TextOf(v).Any(t => t.Contains(text)));
            app.WaitFor(() => find() != null, "a button \"" + text + "\"");
            return find();
        }

        /// <summary>The navigation bar's button that shows the image.</summary>
        private static View NavigationButton(AppSession app, string image)
        {
            var path = typeof(MBImage).GetField("path", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
            Func<View> find = () => Screen.Views(app.Phone.TopActivity).Select(v => v.View).OfType<MBNavigationBarButton>()
                .FirstOrDefault(b => b.Image != null && (string)path.GetValue(b.Image) == image);
            app.WaitFor(() => find() != null, image);
            return find();
        }
    }
}

/*
 * Drives the first-run step where the user sets a day of the month for each suggested biller,
 * shown a page at a time. OnInitialized gathers the month's payday day numbers, either from a
 * comma-separated "PaydayDays" parameter or from the client's paydays expanded by the Get*
 * helpers, and loads the billers into Billers. UpdateBillers copies the next slice into Items and
 * advances index. Next repeats that until every page has been shown, then saves progress and each
 * biller's Day and moves on to the notifications step.
 */
using Dorladex.Models;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;

namespace Dorladex.ViewModels.StartNew
{
    public class FirstRunConfigureBillersViewModel : ViewModel
    {
        private readonly ICommand nextCommand;
        /// <summary>
        /// Holds only the page on screen; each page replaces it with a new collection rather than
        /// editing it in place.
        /// </summary>
        private ObservableCollection<FirstRunConfigureBillerViewModel> items;
        /// <summary>
        /// Every filtered suggestion for the whole step; null until LoadBillers succeeds, and null
        /// again after disposal.
        /// </summary>
        private ObservableCollection<FirstRunConfigureBillerViewModel> billers;
        /// <summary>
        /// Day numbers in the current month on which the user is paid; repeats are possible, since
        /// no step removes duplicates.
        /// </summary>
        private int[] paydayDays;

        /// <summary>
        /// Page size, set once the billers load.
        /// </summary>
        private int count;
        /// <summary>
        /// Position of the first biller of the next page; after UpdateBillers it points past the
        /// page just shown, so index &gt;= billers.Count means the last page is on screen.
        /// </summary>
        private int index;

        public FirstRunConfigureBillersViewModel()
        {
            this.nextCommand = new Command(this.Next);
        }

        public ObservableCollection<FirstRunConfigureBillerViewModel> Billers
        {
            get { return this.billers; }
        }

        public ObservableCollection<FirstRunConfigureBillerViewModel> Items
        {
            get { return this.items; }
        }

        public ICommand NextCommand
        {
            get { return this.nextCommand; }
        }

        public int[] PaydayDays
        {
            get { return this.paydayDays; }
        }

        protected override void OnInitialized()
        {
            Analytics.OnFirstRunConfigureBillersViewed();

            var paydayDaysStr = GetParameter("PaydayDays");
            if (paydayDaysStr != null)
            {
                // For example "1,15" becomes {1, 15}; an entry that is not a number makes
                // int.Parse throw here.
                this.paydayDays = paydayDaysStr.Split(',').Select(d => int.Parse(d)).ToArray();
            }
            else
            {
                // The callback runs PopulatePaydayDays whatever error it receives, so the result
                // rests on whatever Client.Paydays then holds.
                this.Client.LoadPaydays((error) =>
                {
                    this.PopulatePaydayDays();
                });
            }

            this.Client.LoadBillers((error) =>
            {
                // The load may finish after the view is left; returning here avoids subscribing to
                // and paging billers for a disposed model.
                if (this.IsDisposed)
                    return;

                if (error == null)
                {
                    // Short and medium screens show four billers per page, others five.
                    this.count = DeviceInfo.IsShort || DeviceInfo.IsMedium ? 4 : 5;
                    this.index = 0;

                    // Only suggestion billers that are not webview types are offered here.
                    FirstRunConfigureBillerViewModel[] billers = this.Client.Billers.Where(b => b.Type != BillerType.Webview && b.Type.IsSuggestion()).Select(b => new FirstRunConfigureBillerViewModel(b)).ToArray();
                    this.billers = new ObservableCollection<FirstRunConfigureBillerViewModel>(billers);

                    foreach (var biller in this.billers)
                    {
                        // Subscribed so that a change to any biller's Day re-raises Billers;
                        // OnDisposed removes these handlers.
                        biller.PropertyChanged += OnBillerPropertyChanged;
                    }

                    this.OnPropertyChanged("Billers");
                    // Shows the first page, starting from the index reset just above.
                    this.UpdateBillers();
                }
            });
        }

        protected override void OnDisposed()
        {
            // Billers is null if the load never succeeded, hence the guard.
            if (this.billers != null)
            {
                foreach (var biller in this.billers)
                {
                    biller.PropertyChanged -= OnBillerPropertyChanged;
                }
            }

            this.billers = null;
            this.items = null;

            base.OnDisposed();
        }

        private void UpdateBillers()
        {
            // With 11 billers and count 5, successive calls show billers 0-4, 5-9 and then 10
            // alone, leaving index at 5, 10 and 15.
            FirstRunConfigureBillerViewModel[] items = this.billers.Skip(this.index).Take(this.count).ToArray();
            this.items = new ObservableCollection<FirstRunConfigureBillerViewModel>(items);
            this.index += this.count;
            this.OnPropertyChanged("Items");
        }

        private void Next()
        {
            // A null Billers, because the load has not finished or has failed, goes straight to
            // the finishing branch, so no biller days are saved.
            if (this.billers != null && this.index < this.billers.Count)
            {
                this.UpdateBillers();
            }
            else
            {
                // Progress and each biller's day are sent without waiting for or checking the
                // results; navigation goes ahead at once.
                this.Client.UpdateSettings(firstRunProgress: FirstRunProgress.CompleteBillers, callback: (error) =>
                {
                });

                if (this.billers != null)
                {
                    foreach (var biller in this.billers)
                    {
                        this.Client.UpdateSuggestionDayOfMonth(biller.Biller, biller.Day, (error) =>
                        {
                        });
                    }
                }

                this.Navigator.FirstRunNotifications();
            }
        }

        private void PopulatePaydayDays()
        {
            var paydayDays = new List<int>();
            // Each payday adds the days it falls on in the current month; the order follows the
            // paydays and helpers and is not sorted.
            foreach (var payday in this.Client.Paydays)
            {
                switch (payday.Frequency)
                {
                    case PaydayFrequency.Biweekly:
                        paydayDays.AddRange(this.GetBiweeklyDates(payday));
                        break;

                    case PaydayFrequency.Monthly:
                        paydayDays.AddRange(this.GetMonthlyDay(payday));
                        break;

                    case PaydayFrequency.OneTime:
                        paydayDays.Add(payday.NextPaydayDate.Day);
                        break;

                    case PaydayFrequency.SemiMonthly:
                        // Semi-monthly paydays must have both DayOfMonth1 and DayOfMonth2 set,
                        // since .Value is read without a check.
                        paydayDays.Add(payday.DayOfMonth1.Value);
                        paydayDays.Add(payday.DayOfMonth2.Value);
                        break;

                    case PaydayFrequency.Weekly:
                        paydayDays.AddRange(this.GetAllWeeklyDays(payday));
                        break;
                }
            }

            this.paydayDays = paydayDays.ToArray();
            this.OnPropertyChanged("PaydayDays");
        }

        private void OnBillerPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only Day changes matter; raising Billers lets bindings on the whole list reevaluate.
            if (e.PropertyName == "Day")
            {
                this.OnPropertyChanged("Billers");
            }
        }

        private int[] GetAllWeeklyDays(Payday payday)
        {
            var now = DateTime.Today;
            var firstOfMonth = new DateTime(now.Year, now.Month, 1);
            var paydayDayOfMonth = payday.DayOfWeek.ToDayOfWeek();

            // If the first such weekday found is the 3rd, the loop yields 3, 10, 17, 24 and, in a
            // 31-day month, 31.
            var current = firstOfMonth.GetNextDayOfWeek(paydayDayOfMonth);
            var dates = new List<int>();
            while (current.Month == firstOfMonth.Month)
            {
                dates.Add(current.Day);
                current = current.AddDays(7);
            }

            return dates.ToArray();
        }

        private int[] GetMonthlyDay(Payday payday)
        {
            var now = DateTime.Today;
            var firstOfMonth = new DateTime(now.Year, now.Month, 1);
            // Each rule is resolved against the current month and yields one day; any rule not
            // handled yields an empty array and adds nothing.
            switch (payday.DayOfMonth)
            {
                case PaydayDayOfMonth.FirstBusinessDayOfMonth:
                    var firstBusinessDay = firstOfMonth.GetFirstBusinessDayOfMonth();
                    return new int[] { firstBusinessDay.Day };

                case PaydayDayOfMonth.LastBusinessDayOfMonth:
                    var lastBusinessDay = firstOfMonth.GetLastBusinessDayOfMonth();
                    return new int[] { lastBusinessDay.Day };

                case PaydayDayOfMonth.FirstFriday:
                    var firstFriday = firstOfMonth.GetNextDayOfWeek(DayOfWeek.Friday);
                    return new int[] { firstFriday.Day };

                case PaydayDayOfMonth.LastFriday:
                    var lastFriday = firstOfMonth.GetLastDayOfMonth(DayOfWeek.Friday);
                    return new int[] { lastFriday.Day };

                case PaydayDayOfMonth.SecondWednesday:
                    var secondWednesday = firstOfMonth.GetNthDayOfMonth(DayOfWeek.Wednesday, 2);
                    return new int[] { secondWednesday.Day };

                case PaydayDayOfMonth.ThirdWednesday:
                    var thirdWednesday = firstOfMonth.GetNthDayOfMonth(DayOfWeek.Wednesday, 3);
                    return new int[] { thirdWednesday.Day };

                case PaydayDayOfMonth.FourthWednesday:
                    var fourthWednesday = firstOfMonth.GetNthDayOfMonth(DayOfWeek.Wednesday, 4);
                    return new int[] { fourthWednesday.Day };

                case PaydayDayOfMonth.Specified:
                    return new int[] { payday.DayOfMonth1.Value };

                default:
                    return new int[0];
            }
        }

        /// <summary>
        /// Returns this month's days of a fortnightly schedule, taken from one anchor date and
        /// collected backwards from it, then forwards, so the result is not in ascending order.
        /// </summary>
        private int[] GetBiweeklyDates(Payday payday)
        {
            var now = DateTime.Today;
            var nextPayDay = payday.NextPaydayDate;
            var dates = new List<int>();

            // If the next payday falls in another month, the cycle is anchored on the last
            // payday of this month, found by stepping back 14 days at a time.
            if (nextPayDay.Month != now.Month)
            {
                // the day in this month
                while (nextPayDay.Month != now.Month && nextPayDay > now)
                {
                    nextPayDay = nextPayDay.AddDays(-14);
                }
            }

            // Today March 20 with next payday April 3: stepping back gives March 20, this loop
            // adds 20 and 6, and the forward loop starts at April 3 and adds nothing, giving {20,
            // 6}.
            var current = nextPayDay;
            while (current.Month == now.Month)
            {
                dates.Add(current.Day);
                current = current.AddDays(-14);
            }

            // When the anchor is a past payday in an earlier month, such as Feb 25 seen on March
            // 5, the backward loop adds nothing and this loop adds March 11 and 25.
            current = nextPayDay.AddDays(14);
            while (current.Month == now.Month)
            {
                dates.Add(current.Day);
                current = current.AddDays(14);
            }

            return dates.ToArray();
        }
    }
}

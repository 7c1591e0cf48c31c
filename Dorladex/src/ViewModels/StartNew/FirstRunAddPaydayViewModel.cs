/*
 * Collects how often and on which days the user is paid during first-run setup, saves that payday,
 * and moves the flow on. The view binds to the Select* commands. Each command stores a frequency,
 * weekday, day-of-month choice or next biweekly date in a nullable field, then raises a change for
 * every property. The derived properties (texts, visibility, CanSubmit, calendar days) are
 * therefore recomputed from those fields on each read. SelectedDays is the one input set through a
 * property instead of a command. NextCommand runs Next, which saves through Client.AddPayday only
 * when CanSubmit holds, records first-run progress in settings, and navigates to one of two next
 * screens.
 */
namespace Dorladex.ViewModels.StartNew
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Dorladex.Models;
    using Dorladex.Resources;

    public class FirstRunAddPaydayViewModel : ViewModel
    {
        private readonly ICommand nextCommand;
        private readonly ICommand selectDayOfMonthCommand;
        private readonly ICommand selectDayOfWeekCommand;
        private readonly ICommand selectFrequencyCommand;
        private readonly ICommand selectNextOccurenceCommand;
        /// <summary>
        /// Each choice stays null until its command runs; which of them must be set depends on the
        /// frequency, as CanSubmit spells out.
        /// </summary>
        private PaydayDayOfWeek? selectedDayOfWeek;
        private PaydayDayOfMonth? selectedDayOfMonth;
        private PaydayFrequency? selectedFrequency;
        /// <summary>
        /// Raw day-of-month numbers picked by the user, shared by SemiMonthly, Varied and Monthly
        /// with the Other option; SelectFrequency clears them whenever the frequency actually
        /// changes.
        /// </summary>
        private int[] selectedDays;
        /// <summary>
        /// Start date of a biweekly schedule, normally one of the two candidates offered by
        /// NextOccurences.
        /// </summary>
        private DateTime? nextOccurrence;


        public FirstRunAddPaydayViewModel()
        {
            // Each command wraps a private handler; the typed commands pass the selected value to
            // it as the parameter.
            this.nextCommand = new Command(this.Next);
            this.selectDayOfMonthCommand = new Command<PaydayDayOfMonth>(this.SelectDayOfMonth);
            this.selectDayOfWeekCommand = new Command<PaydayDayOfWeek>(this.SelectDayOfWeek);
            this.selectFrequencyCommand = new Command<PaydayFrequency>(this.SelectFrequency);
            this.selectNextOccurenceCommand = new Command<DateTime>(this.SelectNextOccurence);
        }

        public ICommand NextCommand
        {
            get
            {
                return this.nextCommand;
            }
        }

        /// <summary>
        /// Prompt above the day picker: singular for single-day frequencies, plural otherwise.
        /// Biweekly switches to asking for the next payday once both a weekday and a next
        /// occurrence are set; no frequency, None and Varied fall through to the plural text.
        /// </summary>
        public string SelectedDaysPlaceholderText
        {
            get
            {
                PaydayFrequency freq;
                if (this.selectedFrequency.HasValue)
                {
                    freq = this.selectedFrequency.Value;
                    switch (freq)
                    {
                        case PaydayFrequency.SemiMonthly: return "On which days?";
                        case PaydayFrequency.Biweekly: return this.selectedDayOfWeek != null && this.nextOccurrence.HasValue ? "When is your next payday?" : "On which day?";
                        case PaydayFrequency.Weekly:
                        case PaydayFrequency.Monthly: return "On which day?";
                    }
                }

                return "On which days?";
            }
        }

        public int[] SelectedDays
        {
            get
            {
                return this.selectedDays;
            }

            // The array is compared by reference, so assigning a new array with the same contents
            // still raises the notifications. The two dependent properties are raised too, because
            // their values are built from this field.
            set
            {
                if (this.selectedDays != value)
                {
                    this.selectedDays = value;
                    this.OnPropertyChanged("SelectedDays");
                    this.OnPropertyChanged("SelectedDaysIncludingCalculated");
                    this.OnPropertyChanged("SelectedDaysText");
                }
            }
        }

        /// <summary>
        /// Days of the current month on which a payday falls for the chosen pattern, computed from
        /// today's month on each read. SemiMonthly and Varied return the raw selection unsorted;
        /// None or no frequency yields null, as does any pattern whose required choice is still
        /// missing.
        /// </summary>
        public int[] SelectedDaysIncludingCalculated
        {
            get
            {
                PaydayFrequency freq;
                if (this.selectedFrequency != null)
                {
                    freq = this.selectedFrequency.Value;
                    switch (freq)
                    {
                        case PaydayFrequency.Biweekly: return this.GetBiweeklyDates();
                        case PaydayFrequency.Monthly: return this.GetMonthlyDay();
                        case PaydayFrequency.SemiMonthly: return this.selectedDays;
                        case PaydayFrequency.Weekly: return this.GetAllWeeklyDays();
                        case PaydayFrequency.Varied: return this.selectedDays;
                    }
                }

                return null;
            }
        }

        /// <summary>
        /// Summary text of the current choice, or null when the frequency or its required choice is
        /// missing.
        /// </summary>
        public string SelectedDaysText
        {
            get
            {
                if (this.selectedFrequency.HasValue)
                {
                    switch (this.selectedFrequency.Value)
                    {
                        case PaydayFrequency.Biweekly:
                            if (this.selectedDayOfWeek.HasValue && this.nextOccurrence.HasValue)
                            {
                                // Biweekly shows only the chosen next payday, formatted by the
                                // extension without a year.
                                return this.nextOccurrence.Value.ToMonthDateOrdinalNoYearString();
                            }
                            break;
                        case PaydayFrequency.Monthly:
                            if (this.selectedDayOfMonth.HasValue)
                            {
                                switch (this.selectedDayOfMonth.Value)
                                {
                                    case PaydayDayOfMonth.FirstBusinessDay: return Strings.PaydayDayOfMonthFirstBusinessDay;
                                    case PaydayDayOfMonth.LastBusinessDay: return Strings.PaydayDayOfMonthLastBusinessDay;
                                    case PaydayDayOfMonth.FirstFriday: return Strings.PaydayDayOfMonthFirstFriday;
                                    case PaydayDayOfMonth.LastFriday: return Strings.PaydayDayOfMonthLastFriday;
                                    case PaydayDayOfMonth.SecondWednesday: return Strings.PaydayDayOfMonthSecondWednesday;
                                    case PaydayDayOfMonth.ThirdWednesday: return Strings.PaydayDayOfMonthThirdWednesday;
                                    case PaydayDayOfMonth.FourthWednesday: return Strings.PaydayDayOfMonthFourthWednesday;
                                    case PaydayDayOfMonth.Other:
                                        // Day lists are sorted ascending before ToOrdinal formats
                                        // each one, so a selection of {15, 1} is joined as the
                                        // ordinal of 1, then of 15, separated by ", ". The same
                                        // formatting is repeated for SemiMonthly and Varied below.
                                        if (this.selectedDays != null && this.selectedDays.Length > 0)
                                        {
                                            var list = this.selectedDays.OrderBy(d => d).Select(d => d.ToOrdinal());
                                            return string.Join(", ", list);
                                        }

                                        break;
                                }
                            }

                            break;
                        case PaydayFrequency.SemiMonthly:
                            if (this.selectedDays != null && this.selectedDays.Length > 0)
                            {
                                var list = this.selectedDays.OrderBy(d => d).Select(d => d.ToOrdinal());
                                return string.Join(", ", list);
                            }

                            break;
                        case PaydayFrequency.Weekly:
                            // Weekday names are returned as literals here, while the monthly
                            // options come from the Strings resources.
                            if (this.selectedDayOfWeek.HasValue)
                            {
                                switch (this.selectedDayOfWeek.Value)
                                {
                                    case PaydayDayOfWeek.Sunday: return "Sunday";
                                    case PaydayDayOfWeek.Monday: return "Monday";
                                    case PaydayDayOfWeek.Tuesday: return "Tuesday";
                                    case PaydayDayOfWeek.Wednesday: return "Wednesday";
                                    case PaydayDayOfWeek.Thursday: return "Thursday";
                                    case PaydayDayOfWeek.Friday: return "Friday";
                                    case PaydayDayOfWeek.Saturday: return "Saturday";
                                }
                            }

                            break;
                        case PaydayFrequency.Varied:
                            if (this.selectedDays != null && this.selectedDays.Length > 0)
                            {
                                var list = this.selectedDays.OrderBy(d => d).Select(d => d.ToOrdinal());
                                return string.Join(", ", list);
                            }

                            break;
                    }
                }

                return null;
            }
        }

        public ICommand SelectDayOfMonthCommand
        {
            get
            {
                return this.selectDayOfMonthCommand;
            }
        }

        public ICommand SelectDayOfWeekCommand
        {
            get
            {
                return this.selectDayOfWeekCommand;
            }
        }

        public ICommand SelectFrequencyCommand
        {
            get
            {
                return this.selectFrequencyCommand;
            }
        }

        public ICommand SelectNextOccurenceCommand
        {
            get
            {
                return this.selectNextOccurenceCommand;
            }
        }

        public PaydayFrequency? SelectedFrequency
        {
            get
            {
                return this.selectedFrequency;
            }
        }

        public string SelectedFrequencyText
        {
            get
            {
                // None and Varied use literal texts; the other frequencies use resource strings.
                // No frequency gives null.
                if (this.selectedFrequency.HasValue)
                {
                    switch (this.selectedFrequency.Value)
                    {
                        case PaydayFrequency.None: return "I prefer not to say";
                        case PaydayFrequency.Biweekly: return Strings.PaydayFrequencyBiweekly;
                        case PaydayFrequency.Monthly: return Strings.PaydayFrequencyMonthly;
                        case PaydayFrequency.Varied: return "It varies";
                        case PaydayFrequency.SemiMonthly: return Strings.PaydayFrequencySemimonthly;
                        case PaydayFrequency.Weekly: return Strings.PaydayFrequencyWeekly;
                    }
                }

                return null;
            }
        }

        public bool IsDayPickerVisible
        {
            get
            {
                // A frequency of None hides the picker, so choosing not to say needs no day input;
                // CanSubmit accepts None with nothing else set.
                return this.selectedFrequency.HasValue && this.selectedFrequency != PaydayFrequency.None;
            }
        }

        /// <summary>
        /// How many days the picker accepts: 2 for SemiMonthly, 5 for Varied, 1 otherwise.
        /// CanSubmit demands exactly 2 for SemiMonthly and 1 for Monthly Other, but accepts any
        /// non-empty Varied selection.
        /// </summary>
        public int NumberOfDaysForFrequency
        {
            get
            {
                if (this.selectedFrequency.HasValue)
                {
                    switch (this.selectedFrequency.Value)
                    {
                        case PaydayFrequency.SemiMonthly: return 2;
                        case PaydayFrequency.Varied: return 5;
                    }
                }

                return 1;
            }
        }

        public DateTime? NextOccurence
        {
            get
            {
                return this.nextOccurrence;
            }
        }

        /// <summary>
        /// Candidate next paydays for a biweekly schedule, offered only once Biweekly and a weekday
        /// are chosen. They start from the next occurrence of that weekday as computed by
        /// GetNextDayOfWeek from today, with the second one 7 days later; the two options cover
        /// both possible phases of a 14-day cycle.
        /// </summary>
        public DateTime[] NextOccurences
        {
            get
            {
                if (this.selectedFrequency.HasValue && this.selectedFrequency == PaydayFrequency.Biweekly && this.selectedDayOfWeek.HasValue)
                {
                    var date = DateTime.Today;
                    date = date.GetNextDayOfWeek(this.selectedDayOfWeek.Value.ToDayOfWeek());
                    return new[] { date, date.AddDays(7) };
                }

                return null;
            }
        }

        /// <summary>
        /// Whether the current choices are complete enough to save. Next and the analytics call
        /// both read it, and AddPayday relies on it before dereferencing the nullable fields with
        /// Value.
        /// </summary>
        public bool CanSubmit
        {
            get
            {
                if (!this.selectedFrequency.HasValue)
                {
                    return false;
                }

                switch (this.selectedFrequency.Value)
                {
                    case PaydayFrequency.None: return true;
                    case PaydayFrequency.Weekly: return this.selectedDayOfWeek.HasValue;
                    case PaydayFrequency.Biweekly: return this.selectedDayOfWeek.HasValue && this.nextOccurrence.HasValue;
                    case PaydayFrequency.SemiMonthly: return this.selectedDays != null && this.selectedDays.Length == 2;
                    case PaydayFrequency.Monthly:
                        if (this.selectedDayOfMonth.HasValue)
                        {
                            // For Monthly, every named rule is enough by itself; Other also needs
                            // exactly one picked day. A Monthly frequency without a day-of-month
                            // choice falls to the final false.
                            return this.selectedDayOfMonth != PaydayDayOfMonth.Other || (this.selectedDays != null && this.selectedDays.Length == 1);
                        }

                        break;
                    case PaydayFrequency.Varied: return this.selectedDays != null && this.selectedDays.Length > 0;
                }

                return false;
            }
        }

        /// <summary>
        /// Runs once the view model is initialised. It logs the screen view and starts loading
        /// billers, which Next later counts to pick the following screen; a load error is ignored.
        /// </summary>
        protected override void OnInitialized()
        {
            this.Analytics.OnFirstRunAddPaydayViewed();
            Client.LoadBillers((error) => {/* ignore error */});
        }

        private void SelectDayOfMonth(PaydayDayOfMonth dayOfMonth)
        {
            this.selectedDayOfMonth = dayOfMonth;
            // An empty property name tells bindings that every property may have changed; the
            // derived properties depend on several fields, so all are refreshed. The other Select
            // handlers do the same.
            this.OnPropertyChanged(string.Empty);
        }

        private void SelectDayOfWeek(PaydayDayOfWeek dayOfWeek)
        {
            this.selectedDayOfWeek = dayOfWeek;
            this.OnPropertyChanged(string.Empty);
        }

        private void SelectFrequency(PaydayFrequency frequency)
        {
            // Clearing goes through the SelectedDays setter so its notifications fire. Day picks
            // from a previous frequency would otherwise carry over, e.g. two semi-monthly days
            // into Monthly Other, where CanSubmit expects one. Weekday, day-of-month and next
            // occurrence are kept.
            if (this.selectedFrequency != frequency)
            {
                this.SelectedDays = null;
            }

            this.selectedFrequency = frequency;
            this.OnPropertyChanged(string.Empty);
        }

        private void SelectNextOccurence(DateTime occurence)
        {
            this.nextOccurrence = occurence;
            this.OnPropertyChanged(string.Empty);
        }

        /// <summary>
        /// Handler of NextCommand; it always advances, whether or not a payday was saved.
        /// </summary>
        private void Next()
        {
            // Saves only when a real frequency is chosen and the input is complete. Varied becomes
            // one one-time payday per picked day; every other frequency becomes a single recurring
            // payday.
            if (this.selectedFrequency.HasValue && this.selectedFrequency != PaydayFrequency.None && this.CanSubmit)
            {
                if (this.selectedFrequency.Value == PaydayFrequency.Varied)
                {
                    this.AddOneTimePaydays();
                }
                else
                {
                    this.AddPayday();
                }
            }

            // Reports the chosen frequency and whether the input was complete, including when
            // nothing was saved.
            this.Analytics.OnFirstRunAddPaydayCompleted(this.selectedFrequency, this.CanSubmit);
            // Counts biller types from whatever Client.Billers holds at this point. Any
            // e-invoicing or investment biller sends the user to the tracking step, with this
            // month's calculated paydays, and records AddBiller as progress. Otherwise the user
            // goes to notifications with progress FinishedLoading. Settings errors are ignored in
            // both branches.
            var einvoiceBillers = this.Client.Billers.Count(b => b.Type == BillerType.EInvoicing || b.Type == BillerType.Investment);
            if (einvoiceBillers > 0)
            {
                this.Client.UpdateSettings(firstRunProgress: FirstRunProgress.AddBiller, callback: (error) => { });
                this.Navigator.FirstRunTrack(this.SelectedDaysIncludingCalculated);
                return;
            }

            this.Client.UpdateSettings(firstRunProgress: FirstRunProgress.FinishedLoading, callback: (error) => { });
            this.Analytics.OnFirstRunTrackViewed();
            // In this split-test group the link-billers step is logged as viewed and completed
            // with zero counts, even though the user goes straight to notifications; other users
            // log the configure-billers view instead.
            if (this.HasSplitTestGroup(SplitTestGroups5.T12MotifNoBillersFirstRunExperience))
            {
                this.Analytics.OnFirstRunLinkBillersViewed();
                this.Analytics.OnFirstRunLinkBillersCompleted(true, 0, 0, 0, 0, 0, 0, 0, 0, 0);
            }
            else
            {
                this.Analytics.OnFirstRunConfigureBillersViewed();
            }

            this.Navigator.FirstRunNotifications();
        }

        /// <summary>
        /// Creates one Varied payday per picked day, each dated in the current month and saved
        /// through its own AddPayday call with errors ignored. Next calls it only after CanSubmit,
        /// so selectedDays is non-null and non-empty here.
        /// </summary>
        private void AddOneTimePaydays()
        {
            var today = DateTime.Today;
            var daysInMonth = DateTime.DaysInMonth(today.Year, today.Month);
            for (int i = 0; i < this.selectedDays.Length; ++i)
            {
                var payday = DateTime.MinValue;
                // A day past the end of this month moves to the day after the month's last day,
                // the first of next month. For example, picking 31 in a 30-day month builds day 30
                // and adds one day.
                if (this.selectedDays[i] > daysInMonth)
                {
                    var lastDay = new DateTime(today.Year, today.Month, daysInMonth);
                    payday = lastDay.AddDays(1);
                }
                else
                {
                    payday = new DateTime(today.Year, today.Month, this.selectedDays[i]);
                }

                this.Client.AddPayday(
                    frequency: PaydayFrequency.Varied,
                    dayOfWeek: PaydayDayOfWeek.None,
                    dayOfMonth: default(PaydayDayOfMonth),
                    startDate: payday,
                    dayOfMonth1: null,
                    dayOfMonth2: null,
                    amount: null,
                    nickname: null,
                    callback: (error) => { });
            }
        }

        /// <summary>
        /// Builds the arguments for a single recurring payday. Fields not used by the frequency
        /// keep their defaults: weekday None, default day of month, null days and null start date.
        /// The Value reads assume CanSubmit already held, as Next ensures.
        /// </summary>
        private void AddPayday()
        {
            var dayOfWeek = PaydayDayOfWeek.None;
            var dayOfMonth = default(PaydayDayOfMonth);
            int? payday1, payday2;
            payday1 = null;
            payday2 = null;
            DateTime? nextOccurrence = null;
            switch (this.selectedFrequency.Value)
            {
                case PaydayFrequency.Weekly:
                    dayOfWeek = this.selectedDayOfWeek.Value;
                    break;

                // Biweekly sends only the start date; dayOfWeek stays None here, so the schedule
                // follows from the chosen next occurrence.
                case PaydayFrequency.Biweekly:
                    nextOccurrence = this.nextOccurrence.Value;
                    break;

                case PaydayFrequency.Monthly:
                    dayOfMonth = this.selectedDayOfMonth.Value;
                    // Only the Other option carries an explicit day number; the named rules such
                    // as FirstFriday are sent as the enum alone.
                    if (dayOfMonth == PaydayDayOfMonth.Other)
                    {
                        payday1 = this.selectedDays[0];
                    }

                    break;

                case PaydayFrequency.SemiMonthly:
                    // The two days are passed in the order they sit in the array; they are not
                    // sorted here, unlike SelectedDaysText.
                    payday1 = this.selectedDays[0];
                    payday2 = this.selectedDays[1];
                    break;
            }

            this.Client.AddPayday(
                frequency: this.selectedFrequency.Value,
                dayOfWeek: dayOfWeek,
                dayOfMonth: dayOfMonth,
                startDate: nextOccurrence,
                dayOfMonth1: payday1,
                dayOfMonth2: payday2,
                amount: null,
                nickname: null,
                callback: (error) => { });
        }

        /// <summary>
        /// Lists every day of the current month that falls on the chosen weekday. It starts from
        /// the first match found by GetNextDayOfWeek from the 1st and steps 7 days until the month
        /// changes. If the first match is day 2 of a 31-day month, the result is 2, 9, 16, 23, 30,
        /// since 37 is past the end.
        /// </summary>
        private int[] GetAllWeeklyDays()
        {
            if (this.selectedDayOfWeek.HasValue)
            {
                var today = DateTime.Today;
                var firstOfMonth = new DateTime(today.Year, today.Month, 1);
                var nextDay = firstOfMonth.GetNextDayOfWeek(this.selectedDayOfWeek.Value.ToDayOfWeek());
                var list = new List<int>();
                while (nextDay.Month == firstOfMonth.Month)
                {
                    list.Add(nextDay.Day);
                    nextDay = nextDay.AddDays(7);
                }

                return list.ToArray();
            }

            return null;
        }

        /// <summary>
        /// Turns the chosen monthly rule into this month's single day number by using the date
        /// extensions from the 1st of the current month. Other returns the raw selection, and null
        /// means no day-of-month choice yet.
        /// </summary>
        private int[] GetMonthlyDay()
        {
            if (this.selectedDayOfMonth.HasValue)
            {
                var today = DateTime.Today;
                var firstOfMonth = new DateTime(today.Year, today.Month, 1);
                switch (this.selectedDayOfMonth.Value)
                {
                    case PaydayDayOfMonth.FirstBusinessDay:
                        var firstDay = firstOfMonth.GetFirstBusinessDayOfMonth();
                        return new[] { firstDay.Day };
                    case PaydayDayOfMonth.LastBusinessDay:
                        var lastDay = firstOfMonth.GetLastBusinessDayOfMonth();
                        return new[] { lastDay.Day };
                    case PaydayDayOfMonth.FirstFriday:
                        var firstFriday = firstOfMonth.GetNextDayOfWeek(DayOfWeek.Friday);
                        return new[] { firstFriday.Day };
                    case PaydayDayOfMonth.LastFriday:
                        var lastFriday = firstOfMonth.GetLastDayOfMonth(DayOfWeek.Friday);
                        return new[] { lastFriday.Day };
                    case PaydayDayOfMonth.SecondWednesday:
                        var secondWednesday = firstOfMonth.GetNthDayOfMonth(DayOfWeek.Wednesday, 2);
                        return new[] { secondWednesday.Day };
                    case PaydayDayOfMonth.ThirdWednesday:
                        var thirdWednesday = firstOfMonth.GetNthDayOfMonth(DayOfWeek.Wednesday, 3);
                        return new[] { thirdWednesday.Day };
                    case PaydayDayOfMonth.FourthWednesday:
                        var fourthWednesday = firstOfMonth.GetNthDayOfMonth(DayOfWeek.Wednesday, 4);
                        return new[] { fourthWednesday.Day };
                    case PaydayDayOfMonth.Other:
                        return this.selectedDays;
                }
            }

            return null;
        }

        /// <summary>
        /// Lists the days of the current month that lie a whole number of 14-day steps from the
        /// chosen next payday. The result is unsorted: days before the anchor come in descending
        /// order, then days after it in ascending order. It needs both the weekday and the next
        /// occurrence, otherwise it returns null.
        /// </summary>
        private int[] GetBiweeklyDates()
        {
            if (this.selectedDayOfWeek.HasValue && this.nextOccurrence.HasValue)
            {
                var today = DateTime.Today;
                var next = this.nextOccurrence.Value;
                var list = new List<int>();
                // When the chosen next payday lies in a later month, the anchor is moved back in
                // 14-day steps into this month. That keeps the 14-day stepping inside the
                // current month.
                if (next.Month != today.Month)
                {
                    // The loop also stops once the anchor is no longer after today, so an anchor
                    // in an earlier month is left unchanged. Example: with today in a 30-day month
                    // and the anchor on day 3 of the next month, one step back lands on day 19 of
                    // this month.
                    while (next > today && next.Month != today.Month)
                    {
                        next = next.AddDays(-14);
                    }
                }

                var date = next;
                // Walks backwards from the anchor; with an anchor of 20 in a 30-day month this
                // adds 20 and 6, since 6 minus 14 leaves the month.
                while (date.Month == today.Month)
                {
                    list.Add(date.Day);
                    date = date.AddDays(-14);
                }

                // Walks forwards from one step past the anchor; for the anchor of 20 above, 34
                // exceeds 30 and nothing more is added, giving 20, 6.
                date = next.AddDays(14);
                while (date.Month == today.Month)
                {
                    list.Add(date.Day);
                    date = date.AddDays(14);
                }

                return list.ToArray();
            }

            return null;
        }
    }
}

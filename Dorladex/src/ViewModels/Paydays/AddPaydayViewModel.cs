/*
 * Collects a payday schedule whose required fields depend on the chosen frequency, and sends it
 * with Client.AddPayday. Each choice is made in a picker opened through Navigator, and the
 * picker's result comes back through a callback. A change to a field higher in the chain
 * (frequency, then weekday or day-of-month rule) clears the fields below it and refreshes every
 * binding. The OnPropertyChanged override raises CanSubmit after every notification, so the submit
 * button always tracks the fields, the validation errors and IsBusy. After a successful add, the
 * settings are updated and a toast is shown; closing the toast leaves the screen.
 */
using System;
using System.Globalization;
using Dorladex.Models;
using Dorladex.Resources;

namespace Dorladex.ViewModels.Paydays {
  /// <summary>
  /// Adds a payday. The fields the schedule needs follow the chosen frequency: a weekday for weekly
  /// pay, a weekday and the next payday for biweekly pay, two days of the month for semimonthly
  /// pay, a day-of-month rule (or a day) for monthly pay and a single date for one-time pay. With
  /// the "FirstRun" parameter it is a step of the first run and can be skipped.
  /// </summary>
  public class AddPaydayViewModel : ViewModel {
    #region Fields

    private readonly ICommand submitCommand;
    private readonly ICommand skipCommand;
    private readonly ICommand helpCommand;
    private readonly ICommand chooseFrequencyCommand;
    private readonly ICommand chooseDayOfWeekCommand;
    private readonly ICommand chooseNextOccurenceCommand;
    private readonly ICommand chooseDayOfMonthCommand;
    private readonly ICommand chooseOneTimeDateCommand;
    private readonly ICommand chooseDayOfMonth1Command;
    private readonly ICommand chooseDayOfMonth2Command;

    private string nickname;
    /// <summary>
    /// Null means no frequency has been chosen yet, which keeps CanSubmit false and hides every
    /// schedule field.
    /// </summary>
    private PaydayFrequency? frequency;
    private PaydayDayOfWeek? dayOfWeek;
    private DateTime? nextOccurrence;
    private PaydayDayOfMonth? dayOfMonth;
    private DateTime? oneTimeDate;
    private int? dayOfMonth1;
    private int? dayOfMonth2;
    /// <summary>
    /// Zero stands for no amount entered; Submit sends it as null rather than as a zero amount.
    /// </summary>
    private decimal amount;
    private bool isPickerVisible;

    #endregion

    #region Constructors

    public AddPaydayViewModel() {
      submitCommand = new Command(Submit);
      skipCommand = new Command(Skip);
      helpCommand = new Command(Help);
      chooseFrequencyCommand = new Command(ChooseFrequency);
      chooseDayOfWeekCommand = new Command(ChooseDayOfWeek);
      chooseNextOccurenceCommand = new Command(ChooseNextOccurence);
      chooseDayOfMonthCommand = new Command(ChooseDayOfMonth);
      chooseOneTimeDateCommand = new Command(ChooseOneTimeDate);
      // The first day field is shared: it holds the first semimonthly day and also the specific
      // day of a monthly payday.
      chooseDayOfMonth1Command = new Command(() => ChooseDay(true));
      chooseDayOfMonth2Command = new Command(() => ChooseDay(false));
    }

    #endregion

    #region Commands

    public ICommand SubmitCommand {
      get { return submitCommand; }
    }

    public ICommand SkipCommand {
      get { return skipCommand; }
    }

    public ICommand HelpCommand {
      get { return helpCommand; }
    }

    public ICommand ChooseFrequencyCommand {
      get { return chooseFrequencyCommand; }
    }

    public ICommand ChooseDayOfWeekCommand {
      get { return chooseDayOfWeekCommand; }
    }

    public ICommand ChooseNextOccurenceCommand {
      get { return chooseNextOccurenceCommand; }
    }

    public ICommand ChooseDayOfMonthCommand {
      get { return chooseDayOfMonthCommand; }
    }

    public ICommand ChooseOneTimeDateCommand {
      get { return chooseOneTimeDateCommand; }
    }

    public ICommand ChooseDayOfMonth1Command {
      get { return chooseDayOfMonth1Command; }
    }

    public ICommand ChooseDayOfMonth2Command {
      get { return chooseDayOfMonth2Command; }
    }

    #endregion

    #region Properties

    public int MaxNicknameLength {
      get { return Payday.MaxNicknameLength; }
    }

    /// <summary>
    /// Only the presence of the parameter is checked; its value is never read.
    /// </summary>
    public bool IsFirstRun {
      get { return HasParameter("FirstRun"); }
    }

    public string Title {
      get { return Strings.AddPaydayTitle; }
    }

    public string Description {
      get { return Strings.AddPaydayDescription; }
    }

    public string SubmitCommandText {
      get { return Strings.CommandAddPayday; }
    }

    /// <summary>
    /// The first run asks only for the schedule; the payday can be named later.
    /// </summary>
    public bool IsNicknameVisible {
      get { return !IsFirstRun; }
    }

    public string Nickname {
      get { return nickname; }
      set {
        if(nickname != value) {
          nickname = value;
          // The nickname is validated on every change, before the notification goes out.
          Validate("Nickname", nickname, Payday.IsNicknameValid);
          OnPropertyChanged("Nickname");
        }
      }
    }

    /// <summary>
    /// A new frequency clears the fields that belonged to the old one.
    /// </summary>
    public PaydayFrequency? Frequency {
      get { return frequency; }
      set {
        if(frequency != value) {
          frequency = value;
          dayOfWeek = null;
          nextOccurrence = null;
          dayOfMonth = null;
          oneTimeDate = null;
          dayOfMonth1 = null;
          dayOfMonth2 = null;
          // The empty name refreshes every binding, because all the visibility flags, the date
          // strings and CanSubmit depend on the frequency or on the fields just cleared. For
          // example, switching from Monthly to Semimonthly drops the day-of-month rule and both
          // days, so the user starts the semimonthly days from empty.
          OnPropertyChanged("");
        }
      }
    }

    public PaydayDayOfWeek? DayOfWeek {
      get { return dayOfWeek; }
      set {
        if(dayOfWeek != value) {
          dayOfWeek = value;
          // The next biweekly payday has to fall on the chosen weekday.
          nextOccurrence = null;
          // The empty name is needed because IsNextOccurrenceVisible depends on dayOfWeek, and
          // NextOccurrence has just been cleared.
          OnPropertyChanged("");
        }
      }
    }

    public DateTime? NextOccurrence {
      get { return nextOccurrence; }
      set {
        if(nextOccurrence != value) {
          nextOccurrence = value;
          OnPropertyChanged("NextOccurrence");
        }
      }
    }

    public PaydayDayOfMonth? DayOfMonth {
      get { return dayOfMonth; }
      set {
        if(dayOfMonth != value) {
          dayOfMonth = value;
          // Under a monthly schedule the first day only means something with SpecificDay. For
          // example, the 15th chosen under SpecificDay is dropped when the rule changes to
          // LastFriday, and CanSubmit then needs only the rule.
          if(dayOfMonth != PaydayDayOfMonth.SpecificDay) {
            dayOfMonth1 = null;
          }
          // Refreshes all bindings because IsDayOfMonth1Visible, DayOfMonth1String and CanSubmit
          // may all have changed.
          OnPropertyChanged("");
        }
      }
    }

    public decimal Amount {
      get { return amount; }
      set {
        if(amount != value) {
          amount = value;
          OnPropertyChanged("Amount");
        }
      }
    }

    public bool IsDayOfWeekVisible {
      get { return frequency == PaydayFrequency.Weekly || frequency == PaydayFrequency.Biweekly; }
    }

    public bool IsNextOccurrenceVisible {
      get { return frequency == PaydayFrequency.Biweekly && dayOfWeek != null; }
    }

    public bool IsDayOfMonthVisible {
      get { return frequency == PaydayFrequency.Monthly; }
    }

    public bool IsOneTimeDateVisible {
      get { return frequency == PaydayFrequency.OneTime; }
    }

    /// <summary>
    /// The same field shows for both semimonthly pay and a monthly SpecificDay rule, which matches
    /// how ChooseDay(true) picks its header.
    /// </summary>
    public bool IsDayOfMonth1Visible {
      get { return frequency == PaydayFrequency.Semimonthly || (frequency == PaydayFrequency.Monthly && dayOfMonth == PaydayDayOfMonth.SpecificDay); }
    }

    public bool IsDayOfMonth2Visible {
      get { return frequency == PaydayFrequency.Semimonthly; }
    }

    /// <summary>
    /// Returns null until a date is picked, so the bound text stays empty rather than showing a
    /// default date.
    /// </summary>
    public string OneTimeDateString {
      get { return oneTimeDate != null ? oneTimeDate.Value.ToString(Strings.PaydayNextOccurrenceFormat) : null; }
    }

    public string DayOfMonth1String {
      get { return dayOfMonth1 != null ? dayOfMonth1.Value.ToOrdinal() : null; }
    }

    public string DayOfMonth2String {
      get { return dayOfMonth2 != null ? dayOfMonth2.Value.ToOrdinal() : null; }
    }

    /// <summary>
    /// True once every field the chosen frequency needs has been filled in.
    /// </summary>
    public bool CanSubmit {
      get {
        // IsBusy is true while an add or skip request is pending. Because Submit starts by
        // checking CanSubmit, this blocks a second submission during that time.
        if(frequency == null || HasErrors || IsBusy || IsDisposed) {
          return false;
        }
        switch(frequency.Value) {
          case PaydayFrequency.Weekly:
            return dayOfWeek != null;
          case PaydayFrequency.Biweekly:
            return dayOfWeek != null && nextOccurrence != null;
          case PaydayFrequency.Semimonthly:
            return dayOfMonth1 != null && dayOfMonth2 != null;
          case PaydayFrequency.Monthly:
            // Traced: Monthly with SpecificDay and no day gives false; SpecificDay with the 15th
            // gives true; LastFriday gives true with or without a day.
            return dayOfMonth != null && (dayOfMonth != PaydayDayOfMonth.SpecificDay || dayOfMonth1 != null);
          case PaydayFrequency.OneTime:
            return oneTimeDate != null;
        }
        // Reached only for a frequency value that none of the cases lists.
        return false;
      }
    }

    #endregion

    #region Methods

    /// <summary>
    /// Any setter that raises a notification also refreshes CanSubmit. This includes the
    /// hand-raised string notifications from the pickers, which never name CanSubmit themselves.
    /// </summary>
    protected override void OnPropertyChanged(string propertyName) {
      base.OnPropertyChanged(propertyName);
      base.OnPropertyChanged("CanSubmit");
    }

    private void Submit() {
      if(!CanSubmit) {
        return;
      }

      // Only one-time pay uses its own date. Every other frequency sends nextOccurrence, which the
      // Frequency and DayOfWeek setters reset to null, and which only the next-payday picker fills
      // in.
      var startDate = frequency == PaydayFrequency.OneTime ? oneTimeDate : nextOccurrence;
      IsBusy = true;
      // Unset enum fields go out as None, a zero amount goes out as null, and the nickname may
      // still be null in the first run, where its field is hidden.
      Client.AddPayday(
        frequency.Value,
        dayOfWeek ?? PaydayDayOfWeek.None,
        dayOfMonth ?? PaydayDayOfMonth.None,
        startDate,
        dayOfMonth1,
        dayOfMonth2,
        amount != 0 ? amount : (decimal?)null,
        nickname,
        delegate(ServiceError error) {
          // A screen that was closed while the request was pending takes no further action.
          if(IsDisposed) {
            return;
          }

          // Clearing IsBusy on error makes CanSubmit true again, so the user can retry with the
          // same fields.
          if(error != null) {
            IsBusy = false;
            MessageBox.ShowError(error);
            return;
          }

          Analytics.OnAddPaydayCompleted();
          // The payday notice and the first-run step both end once a payday exists.
          Client.UpdateSettings(addPaydayViewed: true, firstRunAddPaydayViewed: IsFirstRun ? true : (bool?)null, callback: settingsError => {
            // The settings result is not inspected: the payday already exists, so the toast
            // follows either way.
            IsBusy = false;
            if(IsDisposed) {
              return;
            }
            // Close is the toast's callback, so the screen is left only after the toast is
            // dismissed.
            Notifications.ShowNotificationToast(Strings.AddPaydayCompletedTitle, Strings.AddPaydayCompletedDescription, Close);
          });
        });
    }

    /// <summary>
    /// Skipping is only offered in the first run, and marks the step as seen so the first run
    /// moves on.
    /// </summary>
    private void Skip() {
      // On error the screen stays open with the message shown; only a successful settings update
      // closes it.
      IsBusy = true;
      Client.UpdateSettings(firstRunAddPaydayViewed: true, callback: error => {
        IsBusy = false;
        if(IsDisposed) {
          return;
        }
        if(error != null) {
          MessageBox.ShowError(error);
          return;
        }
        Close();
      });
    }

    /// <summary>
    /// In the first run this returns to the first-run flow or the entry point, instead of one page
    /// back.
    /// </summary>
    private void Close() {
      if(IsFirstRun) {
        Navigator.BackToFirstRunOrEntryPoint();
      } else {
        Navigator.Back();
      }
    }

    /// <summary>
    /// Opens the help topic for adding a payday.
    /// </summary>
    private void Help() {
      Navigator.ViewHelpTopic(new HelpTopic { Id = HelpTopics.AddPayday });
    }

    // The pickers share one flag, so only one can be open at a time; both ways out clear it.
    private void ChooseFrequency() {
      if(isPickerVisible) {
        return;
      }
      isPickerVisible = true;
      // The current value is passed as the picker's starting point. The result goes through the
      // Frequency setter, so the dependent fields are cleared and the bindings refresh.
      Navigator.ChoosePaydayFrequency(frequency, value => {
        Frequency = value;
        isPickerVisible = false;
      }, () => isPickerVisible = false);
    }

    private void ChooseDayOfWeek() {
      if(isPickerVisible) {
        return;
      }
      isPickerVisible = true;
      Navigator.ChoosePaydayDayOfWeek(dayOfWeek, value => {
        DayOfWeek = value;
        isPickerVisible = false;
      }, () => isPickerVisible = false);
    }

    private void ChooseNextOccurence() {
      // The picker offers dates on the chosen weekday, so it cannot open until one has been
      // chosen.
      if(isPickerVisible || dayOfWeek == null) {
        return;
      }
      isPickerVisible = true;
      Navigator.ChoosePaydayNextOccurence(nextOccurrence, dayOfWeek.Value, value => {
        NextOccurrence = value;
        isPickerVisible = false;
      }, () => isPickerVisible = false);
    }

    private void ChooseDayOfMonth() {
      if(isPickerVisible) {
        return;
      }
      isPickerVisible = true;
      Navigator.ChoosePaydayDayOfMonth(dayOfMonth, value => {
        DayOfMonth = value;
        isPickerVisible = false;
      }, () => isPickerVisible = false);
    }

    private void ChooseOneTimeDate() {
      if(isPickerVisible) {
        return;
      }
      isPickerVisible = true;
      Navigator.ChooseDate(
        Strings.PaydayNextOccurrence,
        DateTime.Today,
        null,
        DateTime.Today,
        Strings.CalendarToday,
        null,
        null,
        oneTimeDate,
        value => {
          // The field is set directly rather than through a property, so the date string is raised
          // by hand below. The override then adds CanSubmit.
          oneTimeDate = value;
          isPickerVisible = false;
          OnPropertyChanged("OneTimeDateString");
        },
        () => isPickerVisible = false);
    }

    /// <summary>
    /// The two semimonthly days cannot be the same, so the other one is disabled in the picker.
    /// </summary>
    private void ChooseDay(bool first) {
      if(isPickerVisible) {
        return;
      }
      isPickerVisible = true;
      // The header names the field for what it means under the current frequency: a single day for
      // monthly pay, the first of two days for semimonthly pay.
      var header = first
        ? (frequency == PaydayFrequency.Monthly ? Strings.PaydayDay : Strings.PaydayDayOfMonth1)
        : Strings.PaydayDayOfMonth2;
      // The picker receives the field's current value, followed by the other day's value.
      Navigator.ChooseDayOfMonth(header, first ? dayOfMonth1 : dayOfMonth2, first ? dayOfMonth2 : dayOfMonth1, value => {
        if(first) {
          dayOfMonth1 = value;
        } else {
          dayOfMonth2 = value;
        }
        isPickerVisible = false;
        // Only the matching string is named here; CanSubmit and the visibility flags are left to
        // the override and to their own triggers.
        OnPropertyChanged(first ? "DayOfMonth1String" : "DayOfMonth2String");
      }, () => isPickerVisible = false);
    }

    #endregion
  }
}

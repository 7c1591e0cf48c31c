/*
 * Drives an auto-pay settings screen for one biller, or for one sub-service of a biller.
 * OnInitialized refreshes the biller through Client callbacks and seeds the amount, date and mode
 * from stored settings. On the sub-service path it also loads the latest payable and fills the
 * account list from it. Commands change private fields and then call OnPropertyChanged(""), so the
 * view re-reads the many computed getters. Save checks the choices, then for Prism runs
 * registration, biometrics and a queue of continuation-passing confirmation steps, while Mark only
 * confirms, before AutoPaySubmit sends the settings. Cancel confirms and calls CancelAutoPay;
 * isReady gates IsAutoPayDisabled and the logo load.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using Dorladex.Collections;
using Dorladex.Data;
using Dorladex.Models;
using Dorladex.Resources;
using Dorladex.ViewModels.Services.Bills;

namespace Dorladex.ViewModels.Main
{
    using Validator = Validator<String, String, Boolean>;

    /// <summary>
    /// Uses members it does not declare, such as Client, Navigator, Analytics, Defer,
    /// DeferActionStart, DeferActionEnd, DeferActionError, IsBusy, IsOperationPending, IsDisposed,
    /// parameters and the follow-up dialogs. Most flows here are asynchronous callbacks, so most
    /// callbacks first check IsDisposed before they touch state.
    /// </summary>
    public class AutoPaySettingsViewModel : FollowUpCapableViewModel
    {
        #region Member Variables

        /// <summary>
        /// Each command is built once in the constructor, exposed through a read-only property and
        /// wraps one private action method further down.
        /// </summary>
        private readonly ICommand selectCommand;
        private readonly ICommand selectDateCommand;
        private readonly ICommand selectAmountCommand;
        private readonly ICommand selectAccountCommand;
        private readonly ICommand saveCommand;
        private readonly ICommand cancelCommand;
        private readonly ICommand switchCommand;
        private readonly ICommand helpCommand;
        private readonly ICommand viewFilteredAccountsNoticeCommand;
        private readonly ICommand dateHelpCommand;

        /// <summary>
        /// Set in OnLoadServicePayableCompleted, which runs only on the sub-service path, and
        /// cleared in OnDisposed. It stays null on the biller-only path, and many getters branch on
        /// that to choose between payable-based and biller-based text.
        /// </summary>
        private Payable payable;
        /// <summary>
        /// Assigned from Client.Billers in the refresh callbacks of OnInitialized. It is null until
        /// the first refresh completes, so getters such as BillerDisplayName check it first.
        /// </summary>
        private Biller biller;
        /// <summary>
        /// Assigned only when the ServiceID/SubServiceID pair was passed in. It stays null on the
        /// biller-only path, and IsSwitchAvailable and the cancel path depend on that.
        /// </summary>
        private SubService subService;
        /// <summary>
        /// Cached result of Client.LoadLogo. Once set, the Logo getter returns it without loading
        /// again.
        /// </summary>
        private Logo logo;

        /// <summary>
        /// A projection of payable.AvailableAccounts in which each PayableAccount is wrapped in a
        /// PayBillAccountViewModel. It is built by PopulateAccounts and disposed in OnDisposed.
        /// </summary>
        private ProjectedObservableCollection<PayableAccount, PayBillAccountViewModel> accounts;
        /// <summary>
        /// Written both through the SelectedAccount setter, which also moves the PropertyChanged
        /// subscription, and directly by PopulateAccounts and SelectAccount, which do not
        /// subscribe.
        /// </summary>
        private PayBillAccountViewModel selectedAccount;
        /// <summary>
        /// Set to Required by ValidateSettings when Prism needs an account and cleared to Unknown
        /// on selection. A null value reads as Unknown through the getter.
        /// </summary>
        private PayableNoticeLevel? selectedAccountNoticeLevel;

        /// <summary>
        /// AutoPayAmountType.Unknown means nothing is chosen. It blocks Save through
        /// ValidateSettings and shows the prompt strings in the amount getters.
        /// </summary>
        private AutoPayAmountType selectedAmountType;
        private PayableNoticeLevel? selectedAmountNoticeLevel;
        /// <summary>
        /// Only shown or described when selectedAmountType is Custom. It is still passed to
        /// AutoPaySubmit whatever type is selected.
        /// </summary>
        private Decimal customAmount;

        /// <summary>
        /// AutoPayDateType.Unknown means nothing is chosen. Unknown and DueDate both map to zero
        /// days in GetDaysForDateType.
        /// </summary>
        private AutoPayDateType selectedDateType;
        private PayableNoticeLevel? selectedDateNoticeLevel;

        /// <summary>
        /// Set before LoadLogo starts and cleared in its callback, so repeated reads of Logo during
        /// the load do not start a second load.
        /// </summary>
        private Boolean logoLoading;
        /// <summary>
        /// Stays false until loading settles after a 500 ms deferral. While false,
        /// IsAutoPayDisabled returns true and Logo does not load.
        /// </summary>
        private Boolean isReady;
        /// <summary>
        /// The mode the screen is editing. OnInitialized and Switch assign it only Prism or Mark,
        /// and it picks the validation chain, texts, help topic and submit mode.
        /// </summary>
        private AutoPayType autoPayType;

        /// <summary>
        /// Reset to false at the start of AutoPayValidateBillDue and set to true only when the user
        /// chooses to pay the due bill. The processing-time and deadline checks read it, and it is
        /// sent with the submit.
        /// </summary>
        private Boolean payCurrentBill;
        /// <summary>
        /// Copied from IsEnabled in Save before any submit. It tells AutoPayValidateBillDue and
        /// AutoPayComplete whether settings already existed in the current mode.
        /// </summary>
        private Boolean isUpdate;

        #endregion

        public AutoPaySettingsViewModel()
        {
            // The typed commands receive their argument from the view's command parameter: a
            // sub-service row, a date type, an amount type or an account row.
            selectCommand = new Command<AutoPaySubServiceViewModel>(Select);
            selectDateCommand = new Command<AutoPayDateType>(SelectDate);
            selectAmountCommand = new Command<AutoPayAmountType>(SelectAmount);
            selectAccountCommand = new Command<PayBillAccountViewModel>(SelectAccount);
            saveCommand = new Command(Save);
            cancelCommand = new Command(Cancel);
            switchCommand = new Command(Switch);
            helpCommand = new Command(Help);
            viewFilteredAccountsNoticeCommand = new Command(ViewFilteredAccountsNotice);
            dateHelpCommand = new Command(ViewDateHelp);
        }

        #region Properties

        /// <summary>
        /// The ICommand properties hand out the fields built in the constructor, so the same
        /// instances are returned for the whole lifetime of the view model.
        /// </summary>
        public ICommand SelectCommand =>
            selectCommand;

        public ICommand SelectDateCommand =>
            selectDateCommand;

        public ICommand SelectAmountCommand =>
            selectAmountCommand;

        public ICommand SelectAccountCommand =>
            selectAccountCommand;

        public ICommand SaveCommand =>
            saveCommand;

        public ICommand CancelCommand =>
            cancelCommand;

        public ICommand SwitchCommand =>
            switchCommand;

        public ICommand HelpCommand =>
            helpCommand;

        public ICommand ViewFilteredAccountsNoticeCommand =>
            viewFilteredAccountsNoticeCommand;

        public ICommand DateHelpCommand =>
            dateHelpCommand;

        /// <summary>
        /// Returns null until PopulateAccounts has run, and always null on the biller-only path
        /// because no payable is loaded there.
        /// </summary>
        public ObservableCollection<PayBillAccountViewModel> Accounts =>
            accounts;

        /// <summary>
        /// Null until the biller refresh completes. Several String.Format calls embed this value,
        /// so their text lacks a biller name before loading finishes.
        /// </summary>
        public String BillerDisplayName =>
            biller == null ? null : biller.DisplayName;

        public String BillDisplayName =>
            payable == null ? null : payable.DisplayName;

        // Amount

        public String SelectedAmountTitle
        {
            // Custom shows the entered amount itself as currency instead of a label. Unknown and
            // any unlisted type fall to the select-amount prompt.
            get
            {
                switch (selectedAmountType)
                {
                    case AutoPayAmountType.AmountDue: return Strings.AutoPayAmountDue;
                    case AutoPayAmountType.MinimumDue: return Strings.AutoPayMinimumDue;
                    case AutoPayAmountType.Balance: return Strings.AutoPayBalance;
                    case AutoPayAmountType.Custom: return customAmount.ToCurrencyUsd();
                    default: return Strings.PayBillSelectAmount;
                }
            }
        }

        /// <summary>
        /// Picks its text in four stages: the Unknown prompt, then payable-based text, then
        /// biller-based text for the biller-only path, and an empty string when neither object is
        /// loaded.
        /// </summary>
        public String SelectedAmountDetails
        {
            get
            {
                if (selectedAmountType == AutoPayAmountType.Unknown)
                {
                    return Strings.PayBillSelectAmountDescription;
                }

                // A paid bill counts as past whatever its due date. An unpaid bill is past only
                // when it has a due date and that date IsPast; without a due date it is treated as
                // current.
                if (payable != null)
                {
                    var isPast = false;
                    if (payable.Paid)
                    {
                        isPast = true;
                    }
                    else if (payable.DueDate.HasValue)
                    {
                        isPast = payable.DueDate.Value.IsPast();
                    }

                    // amountText stays null when the payable lacks the matching amount, which
                    // sends the code to the no-amount formats below instead of the current or past
                    // formats.
                    String amountText = null;
                    String amountTypeText = null;

                    switch (selectedAmountType)
                    {
                        case AutoPayAmountType.AmountDue:
                            {
                                amountTypeText = Strings.AutoPayAmountDue;
                                if (payable.AmountDue.HasValue)
                                {
                                    amountText = payable.AmountDue.Value.ToCurrencyUsd();
                                }
                            }
                            break;
                        case AutoPayAmountType.MinimumDue:
                            {
                                amountTypeText = Strings.AutoPayMinimumDue;
                                if (payable.MinimumDue.HasValue)
                                {
                                    amountText = payable.MinimumDue.Value.ToCurrencyUsd();
                                }
                            }
                            break;
                        case AutoPayAmountType.Balance:
                            {
                                amountTypeText = Strings.AutoPayBalance;
                                if (payable.BalanceOutstanding.HasValue)
                                {
                                    amountText = payable.BalanceOutstanding.Value.ToCurrencyUsd();
                                }
                            }
                            break;
                        // Custom returns a fixed string at once and skips the past/current
                        // formatting, because customAmount is already shown by
                        // SelectedAmountTitle.
                        case AutoPayAmountType.Custom:
                            {
                                return Strings.ChooseAmountOther;
                            }
                    }

                    // Example: type MinimumDue, MinimumDue 25, unpaid, due date ahead. amountText
                    // is the formatted 25, isPast is false, and the current format gets the
                    // minimum-due label and that amount. Had the bill been paid, the past format
                    // would be used.
                    if (!String.IsNullOrEmpty(amountText))
                    {
                        if (!isPast)
                        {
                            return String.Format(
                                Strings.AutoPayAmountDetailsCurrentFormat,
                                amountTypeText,
                                amountText);
                        }

                        return String.Format(
                            Strings.AutoPayAmountDetailsPastFormat,
                            amountTypeText,
                            amountText);
                    }

                    // With no amount known, Prism and Mark use different no-amount formats.
                    // Balance also lands here whenever BalanceOutstanding has no value.
                    if (IsPrismAutoPay)
                    {
                        return String.Format(
                            Strings.AutoPayAmountDetailsNoAmountFormat,
                            amountTypeText);
                    }

                    return String.Format(
                        Strings.AutoPayAmountDetailsNoAmountMarkFormat,
                        amountTypeText);
                }

                // On the biller-only path only AmountDue and Custom produce text. MinimumDue and
                // Balance fall through to the empty string at the end.
                if (biller != null)
                {
                    switch (selectedAmountType)
                    {
                        case AutoPayAmountType.AmountDue:
                            {
                                // A zero ReminderAmountDue is treated as no amount, matching
                                // IsOtherAmountAvailable, which also tests for Decimal.Zero.
                                if (biller.ReminderAmountDue == Decimal.Zero)
                                {
                                    return String.Format(
                                        Strings.AutoPayAmountDetailsNoAmountFormat,
                                        Strings.AutoPayAmountDue);
                                }

                                return String.Format(
                                    Strings.AutoPayAmountDetailsReminderFormat,
                                    biller.ReminderAmountDue.ToCurrencyUsd());
                            }
                        case AutoPayAmountType.Custom:
                            {
                                return Strings.ChooseAmountOther;
                            }
                    }
                }

                return String.Empty;
            }
        }

        /// <summary>
        /// Null and Unknown both read as Unknown, so the view sees no notice until ValidateSettings
        /// sets Required.
        /// </summary>
        public PayableNoticeLevel SelectedAmountNoticeLevel =>
            selectedAmountNoticeLevel.HasValue ? selectedAmountNoticeLevel.Value : PayableNoticeLevel.Unknown;

        // Account

        public PayBillAccountViewModel SelectedAccount
        {
            get
            {
                return selectedAccount;
            }
            // Unsubscribing from the old row before subscribing to the new one keeps the view
            // refreshing only on changes of the current selection. Without the -= the old row
            // would keep raising refreshes.
            set
            {
                if (selectedAccount != null)
                {
                    selectedAccount.PropertyChanged -= OnSelectedAccountPropertyChanged;
                }
                selectedAccount = value;
                if (selectedAccount != null)
                {
                    selectedAccount.PropertyChanged += OnSelectedAccountPropertyChanged;
                }
                // An empty property name signals that every property changed, which makes the view
                // re-read all the derived titles, notices and flags that depend on the account.
                OnPropertyChanged("");
            }
        }

        public String SelectedAccountTitle
        {
            get
            {
                if (selectedAccount != null)
                {
                    return selectedAccount.Title;
                }

                return Strings.PayBillSelectAccount;
            }
        }

        public String SelectedAccountDetails
        {
            get
            {
                if (selectedAccount != null)
                {
                    return selectedAccount.Details;
                }

                return Strings.PayBillSelectAccountDescription;
            }
        }

        /// <summary>
        /// The account's own notice, from GetNotice(null), takes priority. Only when that is null
        /// or empty and a fee applies does the fees-possible message naming the biller appear.
        /// Without a selection it returns null.
        /// </summary>
        public String SelectedAccountNotice
        {
            get
            {
                if (selectedAccount != null)
                {
                    var notice = selectedAccount.GetNotice(null);
                    if (String.IsNullOrEmpty(notice))
                    {
                        if (selectedAccount.GetApplicableFee() != null)
                        {
                            return String.Format(
                                Strings.AutoPayFeesPossibleFormat,
                                BillerDisplayName);
                        }
                    }
                    return notice;
                }

                return null;
            }
        }

        /// <summary>
        /// Any applicable fee forces Warning and overrides a stored Required or Unknown. Otherwise
        /// the stored level is read, with null treated as Unknown.
        /// </summary>
        public PayableNoticeLevel SelectedAccountNoticeLevel
        {
            get
            {
                if (selectedAccount != null)
                {
                    if (selectedAccount.GetApplicableFee() != null)
                    {
                        return PayableNoticeLevel.Warning;
                    }
                }

                return selectedAccountNoticeLevel.HasValue ? selectedAccountNoticeLevel.Value : PayableNoticeLevel.Unknown;
            }
        }

        // Date

        public AutoPayDateType SelectedDateType
        {
            get
            {
                return selectedDateType;
            }
            // The equality check skips the all-properties refresh when the same value is set
            // again. SelectDate writes the field directly and refreshes unconditionally.
            set
            {
                if (selectedDateType != value)
                {
                    selectedDateType = value;
                    OnPropertyChanged("");
                }
            }
        }

        public String SelectedDateTitle
        {
            get
            {
                switch (selectedDateType)
                {
                    case AutoPayDateType.ThreeDaysBeforeDueDate: return Strings.PayBillDateThreeDaysBefore;
                    case AutoPayDateType.OneDayBeforeDueDate: return Strings.PayBillDateOneDayBefore;
                    case AutoPayDateType.DueDate: return Strings.AutoPayDueDate;
                    default: return Strings.PayBillSelectDate;
                }
            }
        }

        /// <summary>
        /// Unlike the amount details, a paid bill and a past due date combine with |=. A paid bill
        /// with no due date skips both date formats and falls to the no-amount formats below.
        /// </summary>
        public String SelectedDateDetails
        {
            get
            {
                if (selectedDateType == AutoPayDateType.Unknown)
                {
                    return Strings.PayBillSelectDateDescription;
                }

                if (payable != null)
                {
                    var isPast = false;
                    if (payable.Paid)
                    {
                        isPast = true;
                    }

                    // Example: unpaid bill due yesterday. isPast becomes true through IsPast and
                    // the past format shows yesterday's date. The same bill due next week gets the
                    // current format.
                    if (payable.DueDate.HasValue)
                    {
                        isPast |= payable.DueDate.Value.IsPast();

                        if (!isPast)
                        {
                            return String.Format(
                                Strings.AutoPayDateDetailsCurrentFormat,
                                payable.DueDate.Value.ToDateString());
                        }

                        return String.Format(
                                Strings.AutoPayDateDetailsPastFormat,
                                payable.DueDate.Value.ToDateString());
                    }

                    // No due date on the payable: the text describes the chosen timing through
                    // GetTextForDateType instead of a concrete date, in a Prism or Mark wording.
                    if (IsPrismAutoPay)
                    {
                        return String.Format(
                            Strings.AutoPayDateDetailsNoAmountFormat,
                            GetTextForDateType(selectedDateType));
                    }

                    return String.Format(
                        Strings.AutoPayDateDetailsNoAmountMarkFormat,
                        GetTextForDateType(selectedDateType));
                }

                // On the biller-only path the next reminder due date always uses the current
                // format. Without one the result is empty.
                if (biller != null)
                {
                    if (biller.NextReminderDueDate.HasValue)
                    {
                        return String.Format(
                            Strings.AutoPayDateDetailsCurrentFormat,
                            biller.NextReminderDueDate.Value.ToDateString());
                    }
                }

                return String.Empty;
            }
        }

        public PayableNoticeLevel SelectedDateNoticeLevel =>
            selectedDateNoticeLevel.HasValue ? selectedDateNoticeLevel.Value : PayableNoticeLevel.Unknown;

        /// <summary>
        /// Checked in priority order. A biller-side scheduled payment wins over everything, then a
        /// mode that is not yet enabled shows Enable, otherwise Update.
        /// </summary>
        public String SaveCommandText
        {
            get
            {
                if (IsScheduledAutomatic)
                {
                    return Strings.CommandDisabledBillerAutopay;
                }

                if (!IsEnabled)
                {
                    return Strings.CommandEnable;
                }

                return Strings.CommandUpdate;
            }
        }

        public Boolean IsReady =>
            isReady;

        public Boolean ShowAutoPayDisabledMessage =>
            IsAutoPayDisabled || IsScheduledAutomatic;

        /// <summary>
        /// True when the sub-service's stored type is one of the two biller-side types, BillerBank
        /// or BillerCard, or when the payable reports ScheduledAutomatic. Save then only syncs the
        /// service.
        /// </summary>
        public Boolean IsScheduledAutomatic
        {
            get
            {
                if (subService != null)
                {
                    if (subService.AutoPayType == AutoPayType.BillerBank || subService.AutoPayType == AutoPayType.BillerCard)
                    {
                        return true;
                    }
                }

                if (payable != null && payable.ScheduledAutomatic)
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// The checks run in order and the first match decides. Before isReady it always returns
        /// true, so the save button stays hidden during loading. Mark is never disabled once ready,
        /// and the remaining checks apply only to Prism.
        /// </summary>
        public Boolean IsAutoPayDisabled
        {
            get
            {
                if (!isReady)
                {
                    return true;
                }

                if (autoPayType != AutoPayType.Prism)
                {
                    return false;
                }

                // Example: a Prism sub-service whose stored type is UpdateCardCredentialsRqd
                // disables Prism auto-pay here, before the biller's scheduled payments or bills
                // are even inspected.
                if (subService != null)
                {
                    if (subService.AutoPayType == AutoPayType.BillerBank || subService.AutoPayType == AutoPayType.UpdateCardCredentialsRqd)
                    {
                        return true;
                    }
                }

                if (biller != null)
                {
                    // Any scheduled payment, or any scheduled bill in either the unpaid or the
                    // paid list, disables Prism setup for the whole biller.
                    if (biller.Payments.Any(p => p.Status == PaymentStatus.Scheduled))
                    {
                        return true;
                    }
                    if (biller.UnpaidBills.Any(b => b.Status == BillStatus.Scheduled) ||
                        biller.PaidBills.Any(b => b.Status == BillStatus.Scheduled))
                    {
                        return true;
                    }
                }

                if (payable != null)
                {
                    if (payable.Charged)
                    {
                        return true;
                    }

                    // IsNowOrSoon decides whether the due date is too close. A payable without a
                    // due date is never disabled by this check.
                    if (payable.DueDate.HasValue)
                    {
                        if (payable.DueDate.Value.IsNowOrSoon())
                        {
                            return true;
                        }
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// A BillerCard sub-service hides the save button outright. Otherwise visibility is the
        /// inverse of IsAutoPayDisabled, so the button also stays hidden until isReady.
        /// </summary>
        public Boolean IsSaveButtonVisible
        {
            get
            {
                if (subService != null && subService.AutoPayType == AutoPayType.BillerCard)
                {
                    return false;
                }

                return !IsAutoPayDisabled;
            }
        }

        /// <summary>
        /// The disabled message takes priority over the biller-side message, and the unsupported
        /// text names the biller. When neither applies it returns null.
        /// </summary>
        public String AutoPayDisabledMessage
        {
            get
            {
                if (IsAutoPayDisabled)
                {
                    return String.Format(Strings.AutoPayUnsupportedFormat, BillerDisplayName);
                }

                if (IsScheduledAutomatic)
                {
                    return Strings.AutoPayBillerAutopay;
                }

                return null;
            }
        }

        /// <summary>
        /// Compares the stored auto-pay type with the mode currently shown, so Switch can change
        /// the result without saving anything. Example: sub-service stored as Mark and mode Mark
        /// gives true; after Switch to Prism it gives false.
        /// </summary>
        public Boolean IsEnabled
        {
            get
            {
                if (autoPayType == AutoPayType.Prism)
                {
                    if (subService != null && subService.AutoPayType == AutoPayType.Prism)
                    {
                        return true;
                    }
                }
                else
                {
                    if (subService != null && subService.AutoPayType == AutoPayType.Mark)
                    {
                        return true;
                    }

                    if (biller != null && biller.AutoPayType == AutoPayType.Mark)
                    {
                        return true;
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// Prism looks only at the sub-service. Mark checks the sub-service when there is one and
        /// falls back to the biller only when there is none, whereas IsEnabled accepts either
        /// source.
        /// </summary>
        public String EnabledText
        {
            get
            {
                if (autoPayType == AutoPayType.Prism)
                {
                    if (!IsPrismAutoPayEnabled)
                    {
                        return Strings.AutoPayPrismDisabled;
                    }

                    return Strings.AutoPayPrismEnabled;
                }

                Boolean isEnabled = false;
                if (subService != null)
                {
                    isEnabled = subService.AutoPayType == AutoPayType.Mark;
                }
                else if (biller != null)
                {
                    isEnabled = biller.AutoPayType == AutoPayType.Mark;
                }

                if (!isEnabled)
                {
                    return Strings.AutoPayMarkDisabled;
                }

                return Strings.AutoPayMarkEnabled;
            }
        }

        /// <summary>
        /// Based on the stored types, not on the current mode, so the turn-off text matches what is
        /// actually active even after Switch. It returns an empty string when nothing applies.
        /// </summary>
        public String CancelText
        {
            get
            {
                if (subService != null)
                {
                    if (subService.AutoPayType == AutoPayType.Prism)
                    {
                        return Strings.AutoPayTurnOff;
                    }
                    else if (subService.AutoPayType == AutoPayType.Mark)
                    {
                        return Strings.AutoPayTurnOffMark;
                    }
                }

                if (biller != null && biller.AutoPayType == AutoPayType.Mark)
                {
                    return Strings.AutoPayTurnOffMark;
                }

                return String.Empty;
            }
        }

        /// <summary>
        /// Offered only on the sub-service path and only while the current mode is not the enabled
        /// one. Once a mode is active, switching away is hidden.
        /// </summary>
        public Boolean IsSwitchAvailable =>
            !IsEnabled && subService != null;

        /// <summary>
        /// Names the other mode, because the command toggles to it. An unset mode gives an empty
        /// string.
        /// </summary>
        public String SwitchText
        {
            get
            {
                if (autoPayType == AutoPayType.Prism)
                {
                    return Strings.AutoPaySwitchMark;
                }

                if (autoPayType == AutoPayType.Mark)
                {
                    return Strings.AutoPaySwitchPrism;
                }

                return String.Empty;
            }
        }

        public Boolean IsPrismAutoPay =>
            autoPayType == AutoPayType.Prism;

        public Boolean IsPrismAutoPayEnabled =>
            subService != null && subService.AutoPayType == AutoPayType.Prism;

        /// <summary>
        /// The account picker appears only for Prism and only when neither disabled condition
        /// applies, since Mark submits without an account.
        /// </summary>
        public Boolean IsAccountAvailable =>
            IsPrismAutoPay && !ShowAutoPayDisabledMessage;

        /// <summary>
        /// Biller-side scheduling hides the options. Otherwise they show when the current mode is
        /// enabled or the user can switch to it.
        /// </summary>
        public Boolean IsOptionsAvailable
        {
            get
            {
                if (IsScheduledAutomatic)
                {
                    return false;
                }

                return IsEnabled || IsSwitchAvailable;
            }
        }

        /// <summary>
        /// Also serves as the body of the AutoPayConfirm dialog. Prism needs an account, amount and
        /// date and returns null if any is missing; Mark needs only amount and date and has a
        /// fallback text.
        /// </summary>
        public String LearnMoreMessage
        {
            get
            {
                if (IsPrismAutoPay)
                {
                    if (selectedAccount == null ||
                        selectedAmountType == AutoPayAmountType.Unknown || 
                        selectedDateType == AutoPayDateType.Unknown)
                    {
                        return null;
                    }

                    return String.Format(
                        Strings.AutoPayPrismDetailsFormat,
                        BillerDisplayName,
                        GetTextForAmountType(selectedAmountType),
                        GetTextForDateType(selectedDateType),
                        selectedAccount.Title);
                }
                else
                {
                    if (selectedAmountType == AutoPayAmountType.Unknown ||
                        selectedDateType == AutoPayDateType.Unknown)
                    {
                        return Strings.AutoPayMarkNoDetails;
                    }

                    return String.Format(
                        Strings.AutoPayMarkDetailsFormat,
                        BillerDisplayName,
                        GetTextForAmountType(selectedAmountType),
                        GetTextForDateType(selectedDateType));
                }
            }
        }

        public Boolean IsReminder =>
            biller != null && biller.Type == BillerType.Reminder;

        /// <summary>
        /// Only a payable's MinimumDue makes the minimum option available, so the biller-only path
        /// never offers it.
        /// </summary>
        public Boolean IsMinimumAvailable
        {
            get
            {
                if (payable != null)
                {
                    return payable.MinimumDue.HasValue;
                }
                return false;
            }
        }

        public Boolean IsBalanceAvailable =>
            // Currently balance is not supported.
            false;

        /// <summary>
        /// Reminder billers offer another amount only when a non-zero reminder amount exists. Any
        /// other biller type, or no biller yet, always allows it.
        /// </summary>
        public Boolean IsOtherAmountAvailable
        {
            get
            {
                if (biller != null && biller.Type == BillerType.Reminder)
                {
                    return biller.ReminderAmountDue != Decimal.Zero;
                }

                return true;
            }
        }

        /// <summary>
        /// Loads lazily. The first read after isReady starts LoadLogo and returns null; the
        /// callback stores the result and raises a change for Logo, and the view reads it again.
        /// </summary>
        public Logo Logo
        {
            get
            {
                // logo == null stops a reload after success, and logoLoading stops parallel loads.
                // isReady and IsDisposed keep the load out of the startup and teardown windows.
                if (logo == null && biller != null && isReady && !logoLoading && !IsDisposed)
                {
                    logoLoading = true;
                    // The callback parameter hides the field, which is why the assignment below
                    // uses this.logo.
                    Client.LoadLogo(biller, logo =>
                        {
                            logoLoading = false;
                            this.logo = logo;
                            OnPropertyChanged("Logo");
                        });
                }
                return logo;
            }
        }

        #endregion

        /// <summary>
        /// Two start-up paths, chosen by whether a SubServiceID parameter exists. The sub-service
        /// path ends in the payable load and PopulateAccounts; the biller-only path forces Mark and
        /// sets isReady on its own after a deferral.
        /// </summary>
        protected override void OnInitialized()
        {
            IsOperationPending = false;
            var serviceId = GetParameter("ServiceID");

            // IsBusy stays set until OnLoadServicePayableCompleted on the sub-service path, or
            // until the biller refresh callback on the biller-only path.
            IsBusy = true;

            if (HasParameter("SubServiceID"))
            {
                var subServiceId = GetParameter("SubServiceID");
                // The serviceId goes into a different argument position of RefreshBiller than on
                // the biller-only path below.
                Client.RefreshBiller(true, serviceId, null, null, (error) =>
                    {
                        if (IsDisposed)
                        {
                            return;
                        }

                        // Navigating back does not return, so the callback returns explicitly
                        // after an error.
                        if (error != null)
                        {
                            Navigator.Back();
                            return;
                        }

                        // The biller and sub-service are looked up from the refreshed client state
                        // by id.
                        biller = Client.Billers.FirstOrDefault(b => b.Id == serviceId);
                        subService = biller.GetSubServiceById(subServiceId);

                        // Stored settings seed the selections. An Unknown stored value leaves the
                        // field at its default, so the user must choose it, and a Custom type
                        // without a stored amount keeps customAmount at zero.
                        if (subService.AutoPayAmountType != AutoPayAmountType.Unknown)
                        {
                            selectedAmountType = subService.AutoPayAmountType;
                            if (subService.AutoPayAmountType == AutoPayAmountType.Custom)
                            {
                                if (subService.AutoPayCustomAmount.HasValue)
                                {
                                    customAmount = subService.AutoPayCustomAmount.Value;
                                }
                            }
                        }
                        if (subService.AutoPayDateType != AutoPayDateType.Unknown)
                        {
                            selectedDateType = subService.AutoPayDateType;
                        }

                        // Storing the account id as a parameter lets PopulateAccounts select that
                        // account later instead of the payable's default account.
                        if (!String.IsNullOrEmpty(subService.AutoPayAccountId))
                        {
                            AddParameter("AccountID", subService.AutoPayAccountId);
                        }

                        // Every stored type other than Mark, including the biller-side and
                        // credential types, opens the screen in Prism mode.
                        if (subService.AutoPayType == AutoPayType.Mark)
                        {
                            autoPayType = AutoPayType.Mark;
                        }
                        else
                        {
                            autoPayType = AutoPayType.Prism;
                        }

                        Analytics.OnViewAutoPaySettings(biller.RecordId);

                        // The loaded payable arrives in OnLoadServicePayableCompleted, which
                        // clears IsBusy, subscribes to the payable and populates the accounts.
                        Client.LoadPayableForLatestBill(
                            true, 
                            biller.Id,
                            subService.Id,
                            OnLoadServicePayableCompleted);
                    });
            }
            else
            {
                // Biller-only path: no sub-service, no payable and no accounts, so the mode is
                // always Mark and no account is ever required.
                Client.RefreshBiller(true, null, serviceId, null,
                    (error) =>
                        {
                            if (IsDisposed)
                            {
                                return;
                            }

                            if (error != null)
                            {
                                Navigator.Back();
                                return;
                            }

                            biller = Client.Billers.FirstOrDefault(b => b.Id == serviceId);

                            if (biller.AutoPayAmountType != AutoPayAmountType.Unknown)
                            {
                                selectedAmountType = biller.AutoPayAmountType;
                                if (biller.AutoPayAmountType == AutoPayAmountType.Custom)
                                {
                                    if (biller.AutoPayCustomAmount.HasValue)
                                    {
                                        customAmount = biller.AutoPayCustomAmount.Value;
                                    }
                                }
                            }
                            if (biller.AutoPayDateType != AutoPayDateType.Unknown)
                            {
                                selectedDateType = biller.AutoPayDateType;
                            }

                            autoPayType = AutoPayType.Mark;

                            IsBusy = false;

                            Analytics.OnViewAutoPaySettings(biller.RecordId);

                            // isReady flips only after a 500 ms deferral, followed by an
                            // all-properties refresh, which also enables the disabled checks and
                            // the logo load.
                            Defer(TimeSpan.FromMilliseconds(500),
                                () =>
                                {
                                    isReady = true;
                                    OnPropertyChanged("");
                                });
                        });
            }
        }

        /// <summary>
        /// Unsubscribes from the payable and disposes the account projection before clearing
        /// isReady, so late payable changes cannot rebuild accounts on a disposed view model.
        /// </summary>
        protected override void OnDisposed()
        {
            if (payable != null)
            {
                payable.PropertyChanged -= OnPayablePropertyChanged;
                payable = null;
            }

            if (accounts != null)
            {
                accounts.Dispose();
                accounts = null;
            }

            isReady = false;

            base.OnDisposed();
        }

        /// <summary>
        /// Forwards to the base dialog with the caller's cancel action unchanged, without the
        /// AutoPayCancel hook that the overrides below add.
        /// </summary>
        protected void ShowYesNoFollowUp(String title, String message, String secondaryMessage, String confirmText, String cancelText, Action callback, Action callbackCancel)
        {
            base.ShowConfirmationFollowUp(title, message, secondaryMessage, confirmText, cancelText, callback, callbackCancel);
        }

        /// <summary>
        /// Every declined confirmation that goes through this override runs the caller's cancel
        /// action first and then AutoPayCancel, which clears IsOperationPending. Confirmations
        /// shown with the shorter helpers below pick this hook up too.
        /// </summary>
        protected override void ShowConfirmationFollowUp(String title, String message, String confirmText, String cancelText, Action callback, Action callbackCancel)
        {
            base.ShowConfirmationFollowUp(title, message, confirmText, cancelText, callback, () =>
                {
                    if (callbackCancel != null)
                    {
                        callbackCancel();
                    }
                    AutoPayCancel();
                });
        }

        /// <summary>
        /// Same cancel hook as the override above, for dialogs that carry a secondary message, such
        /// as the account-terms prompt.
        /// </summary>
        protected override void ShowConfirmationFollowUp(String title, String message, String secondaryMessage, String confirmText, String cancelText, Action callback, Action callbackCancel)
        {
            base.ShowConfirmationFollowUp(title, message, secondaryMessage, confirmText, cancelText, callback, () =>
                {
                    if (callbackCancel != null)
                    {
                        callbackCancel();
                    }
                    AutoPayCancel();
                });
        }

        /// <summary>
        /// Shows the same base dialog and wraps cancel the same way as the override without a
        /// secondary message.
        /// </summary>
        protected void ShowOptionalConfirmationFollowUp(String title, String message, String confirmText, String cancelText, Action callback, Action callbackCancel)
        {
            base.ShowConfirmationFollowUp(title, message, confirmText, cancelText, callback, () =>
                {
                    if (callbackCancel != null)
                    {
                        callbackCancel();
                    }
                    AutoPayCancel();
                });
        }

        /// <summary>
        /// Unlike the other wrappers, declining here runs only the caller's cancel action;
        /// AutoPayCancel is not added.
        /// </summary>
        protected void ShowOptionalConfirmationFollowUp(String title, String message, String secondaryMessage, String confirmText, String cancelText, Action callback, Action callbackCancel)
        {
            base.ShowConfirmationFollowUp(title, message, secondaryMessage, confirmText, cancelText, callback, () =>
            {
                if (callbackCancel != null)
                {
                    callbackCancel();
                }
            });
        }

        #region Methods

        /// <summary>
        /// Shared by the initial load and Repopulate. IsBusy is cleared before the disposed check,
        /// so the busy state ends even when the view is gone.
        /// </summary>
        private void OnLoadServicePayableCompleted(ServiceError error, Payable payable)
        {
            IsBusy = false;

            if (IsDisposed)
            {
                return;
            }

            if (error != null)
            {
                // A load error shows a message and only navigates back after it is dismissed,
                // leaving payable null.
                MessageBox.ShowError(error, () => Navigator.Back());
                return;
            }

            // The subscription lets an AvailableAccounts change rebuild the account list through
            // OnPayablePropertyChanged.
            this.payable = payable;
            this.payable.PropertyChanged += OnPayablePropertyChanged;

            // Populating is deferred rather than done inline. Passing false means an existing list
            // from an earlier load is kept.
            Defer(
                () => PopulateAccounts(false));
        }

        /// <summary>
        /// Marks an operation pending, which blocks Save, then reloads an empty payable for the
        /// same biller and sub-service through the normal completion handler.
        /// </summary>
        private void Repopulate()
        {
            IsOperationPending = true;
            Client.LoadEmptyServicePayable(true, null, biller.Id, subService.Id, null, OnLoadServicePayableCompleted);
        }

        /// <summary>
        /// Builds the account list at most once unless forced. When it does build, the selected
        /// account is chosen again and isReady is set after a deferral.
        /// </summary>
        private void PopulateAccounts(Boolean force = false)
        {
            if (accounts != null && !force)
            {
                // Note - By only populating accounts on the first load, we're
                // able to preserve the selected account as the collection gets
                // updated, which would otherwise reset the SelectedAccount property.
                return;
            }

            // The projection maps each PayableAccount to a new PayBillAccountViewModel.
            accounts = new ProjectedObservableCollection<PayableAccount, PayBillAccountViewModel>(
                payable.AvailableAccounts,
                a => new PayBillAccountViewModel(a));

            // A stored account id wins over the payable's default. If the id or the default is not
            // in the list, FirstOrDefault leaves no selection, which Prism validation then flags
            // as Required.
            if (HasParameter("AccountID"))
            {
                var accountId = GetParameter("AccountID");
                selectedAccount = accounts.FirstOrDefault(a => a.AccountId == accountId);
            }
            else
            {
                var selected = payable.GetDefaultAccount();
                if (selected != null)
                {
                    selectedAccount = accounts.FirstOrDefault(a => a.PayableAccount == selected);
                }
            }

            // After 500 ms, clearing IsOperationPending re-enables Save and isReady unlocks the
            // disabled checks. The all-properties refresh then updates the whole screen.
            Defer(TimeSpan.FromMilliseconds(500),
                () =>
                {
                    IsOperationPending = false;

                    isReady = true;
                    OnPropertyChanged("");
                });
        }

        #endregion

        #region Actions

        /// <summary>
        /// Choices are checked first, then a partial account is completed, then the mode picks the
        /// flow. Biller-side scheduled auto-pay bypasses all of it and only syncs the service.
        /// </summary>
        private void Save()
        {
            if (IsScheduledAutomatic)
            {
                IsBusy = true;
                Client.SyncService(biller, error =>
                    {
                        if (IsDisposed)
                        {
                            return;
                        }

                        // After the sync call returns, the service is monitored until it
                        // completes, and only then does the busy indicator clear.
                        Client.MonitorServiceUntilCompleted(biller, status =>
                            {
                                if (IsDisposed)
                                {
                                    return;
                                }

                                IsBusy = false;
                            });
                    });
                return;
            }

            // Runs before the pending check, so missing fields are flagged even while an operation
            // is pending.
            if (!ValidateSettings())
            {
                return;
            }

            // IsOperationPending is set by Repopulate and cleared by PopulateAccounts and
            // AutoPayCancel, so a second tap during loading or a running chain does nothing.
            if (IsOperationPending)
            {
                return;
            }

            // A partial account is completed first. On success it is selected again by id through
            // the setter, which subscribes to it, and Save runs again after 500 ms. Any failure or
            // cancel ends in Reset.
            if (selectedAccount != null && selectedAccount.IsPartial)
            {
                // Re-validate/complete the selected account.
                Navigator.UpdateAccountForPayBill(
                    selectedAccount.PayableAccount,
                    account =>
                    {
                        if (IsDisposed)
                        {
                            return;
                        }

                        var selected = accounts.FirstOrDefault(a => a.AccountId == account.Id);
                        if (selected != null)
                        {
                            SelectedAccount = selected;
                            Defer(TimeSpan.FromMilliseconds(500),
                                () => Save());
                        }
                        else
                        {
                            Reset();
                        }
                    },
                    () => Reset());
                return;
            }

            // Captured here because the submit changes the stored type. AutoPayComplete then still
            // knows whether this was an enable or an update.
            isUpdate = IsEnabled;

            // Prism runs the full chain from registration to submit. Mark only shows
            // AutoPayConfirm and submits on confirm.
            if (autoPayType == AutoPayType.Prism)
            {
                AutoPayValidateRegistered();
            }
            else
            {
                DeferActionStart(Strings.BillOperationPending, () => AutoPayConfirm(confirmed =>
                {
                    if (confirmed)
                    {
                        AutoPaySubmit();
                    }
                    else
                    {
                        Reset();
                    }

                }));
            }
        }

        /// <summary>
        /// After the general confirm, a Prism sub-service with a scheduled payable gets a second
        /// question about also cancelling the scheduled bill. The answer becomes the
        /// cancelCurrentBill flag.
        /// </summary>
        private void Cancel()
        {
            DeferActionStart(Strings.BillOperationPending, () =>
                {
                    AutoPayCancelConfirm(confirmed =>
                        {
                            if (confirmed)
                            {
                                if (subService != null && subService.AutoPayType == AutoPayType.Prism && payable != null && payable.Scheduled)
                                {
                                    // Assumes a scheduled payable carries both ScheduledDate and
                                    // AmountPaid, since both are read with .Value. Declining goes
                                    // through the override, so it also runs AutoPayCancel before
                                    // CancelAutoPay(false).
                                    ShowConfirmationFollowUp(
                                        Strings.CancelBillAutoPayConfirm,
                                        String.Format(
                                            Strings.AutoPayCancelBillFormat,
                                            payable.BillerDisplayName,
                                            payable.ScheduledDate.Value.ToDateString(),
                                            payable.AmountPaid.Value.ToCurrencyUsd()),
                                        Strings.CommandYes,
                                        Strings.CommandNo,
                                        () =>
                                        {
                                            CancelAutoPay(true);
                                        },
                                        () =>
                                        {
                                            CancelAutoPay(false);
                                        });
                                }
                                else
                                {
                                    CancelAutoPay(false);
                                }
                            }
                            else
                            {
                                Reset();
                            }
                        });
                });
        }

        /// <summary>
        /// The wording depends on the mode. Both answers go through the ShowConfirmationFollowUp
        /// override, so No also clears IsOperationPending before the caller's Reset.
        /// </summary>
        private void AutoPayCancelConfirm(Action<Boolean> callback)
        {
            ShowConfirmationFollowUp(
                Strings.AreYouSure,
                autoPayType == AutoPayType.Prism
                    ? Strings.AutoPayDisableConfirmation
                    : Strings.AutoPayMarkDisableConfirmation,
                Strings.CommandYes,
                Strings.CommandNo,
                () => callback(true),
                () => callback(false));
        }

        /// <summary>
        /// The reminder id is sent only for reminder-type billers. The cancel description depends
        /// on the mode, and the screen closes only when the cancel succeeds.
        /// </summary>
        private void CancelAutoPay(Boolean cancelCurrentBill)
        {
            // Analytics are recorded before the request, so they are logged whether the cancel
            // succeeds or fails.
            Analytics.OnCancelAutoPay(autoPayType, biller.RecordId, cancelCurrentBill);

            Client.CancelAutoPay(
                biller.Id,
                subService == null ? null : subService.Id,
                biller.Type == BillerType.Reminder ? biller.Id : null,
                cancelCurrentBill,
                error =>
                    {
                        // On error the screen stays open through DeferActionError. On success
                        // DeferActionEnd shows a mode-specific message and then returns to the
                        // auto-pay list or the entry point.
                        if (error != null)
                        {
                            DeferActionError(error, null);
                            return;
                        }

                        String message = null;
                        if (autoPayType == AutoPayType.Prism)
                        {
                            message = Strings.AutoPayCancelPrismDescription;
                        }
                        else
                        {
                            message = Strings.AutoPayCancelMarkDescription;
                        }
                        DeferActionEnd(
                            null,
                            message,
                            null,
                            () => Navigator.BackToAutoPayOrEntryPoint());
                    });
        }

        /// <summary>
        /// Only the local mode changes; nothing is saved until Save. The all-properties refresh is
        /// needed because IsEnabled, the texts and IsAccountAvailable all depend on it.
        /// </summary>
        private void Switch()
        {
            if (autoPayType == AutoPayType.Prism)
            {
                autoPayType = AutoPayType.Mark;
            }
            else
            {
                autoPayType = AutoPayType.Prism;
            }

            OnPropertyChanged("");
        }

        /// <summary>
        /// Opens settings for another sub-service of the same list row.
        /// </summary>
        private void Select(AutoPaySubServiceViewModel model)
        {
            Navigator.ViewAutoPaySettings(model.Biller, model.SubService);
        }

        /// <summary>
        /// Choosing any date clears a Required notice shown earlier by ValidateSettings.
        /// </summary>
        private void SelectDate(AutoPayDateType dateType)
        {
            selectedDateType = dateType;
            selectedDateNoticeLevel = PayableNoticeLevel.Unknown;

            OnPropertyChanged("");
        }

        /// <summary>
        /// Non-custom types apply at once. Custom opens an amount chooser whose callbacks set the
        /// type later, so the refresh at the end runs before the user has picked an amount.
        /// </summary>
        private void SelectAmount(AutoPayAmountType amountType)
        {
            // On the biller-only path this value is used as both the soft and the hard minimum.
            const Decimal stubMinimumAmount = Decimal.One;

            selectedAmountNoticeLevel = PayableNoticeLevel.Unknown;
            if (amountType == AutoPayAmountType.Custom)
            {
                Decimal? amountDue = null;
                Decimal? suggestedAmount = null;
                Decimal? minimumAmount = null;
                Decimal? maximumAmount = null;

                var allowLessThanDue = true;
                var allowMoreThanDue = true;

                if (payable != null)
                {
                    // Each bound comes from the payable's available amounts by type. A missing
                    // entry leaves that bound null.
                    var amountDueAvailable = payable.AvailableAmounts.FirstOrDefault(a => a.Type == PayableAmountType.AmountDue);
                    if (amountDueAvailable != null)
                    {
                        amountDue = amountDueAvailable.Amount;
                    }

                    var suggestedAmountAvailable = payable.AvailableAmounts.FirstOrDefault(a => a.Type == PayableAmountType.Custom);
                    if (suggestedAmountAvailable != null)
                    {
                        suggestedAmount = suggestedAmountAvailable.Amount;
                    }

                    minimumAmount = payable.MinimumPaymentAmount;
                    maximumAmount = payable.HardMaximumPaymentAmount;

                    // The payable's disabled flags are inverted into the allow flags the chooser
                    // takes.
                    allowLessThanDue = !payable.LessThanDuePaymentAmountDisabled;
                    allowMoreThanDue = !payable.MoreThanDuePaymentAmountDisabled;
                }
                else if (biller != null)
                {
                    // Example for a reminder biller with ReminderAmountDue 40: soft minimum 1,
                    // soft maximum 80, hard minimum 1, and no hard maximum because maximumAmount
                    // stays null.
                    amountDue = stubMinimumAmount;
                    suggestedAmount = biller.ReminderAmountDue * 2;
                    minimumAmount = stubMinimumAmount;
                    suggestedAmount = biller.ReminderAmountDue * 2;
                }

                // Soft bounds carry the amount due and the suggested amount, hard bounds the
                // payment limits. Choosing an amount sets Custom; cancelling sets the type back to
                // Unknown, so a Custom choice made earlier is dropped.
                Navigator.ChooseAmount(
                    null,
                    null,
                    softMinAmount: amountDue,
                    softMaxAmount: suggestedAmount,
                    hardMinAmount: minimumAmount,
                    hardMaxAmount: maximumAmount,
                    lessThanMinimumAllowed: allowLessThanDue,
                    moreThanMaximumAllowed: allowMoreThanDue,
                    helpText: Strings.CommandWhyCantIPayMore,
                    helpTopicId: "406428c2a2d442ad9b3ca59e7b431ada",
                    callback: amount =>
                    {
                        selectedAmountType = AutoPayAmountType.Custom;
                        customAmount = amount;
                        OnPropertyChanged("");
                    },
                    callbackCancel: () =>
                    {
                        selectedAmountType = AutoPayAmountType.Unknown;
                        OnPropertyChanged("");
                    });
            }
            else
            {
                selectedAmountType = amountType;
            }

            OnPropertyChanged("");
        }

        /// <summary>
        /// A row with a null AccountId stands for adding a new account of its Subtype. Any other
        /// row is selected directly.
        /// </summary>
        private void SelectAccount(PayBillAccountViewModel account)
        {
            if (account != null)
            {
                selectedAccountNoticeLevel = PayableNoticeLevel.Unknown;
            }

            if (account.AccountId == null)
            {
                Analytics.OnPayBillChooseNewAccount();

                // After the new account is created it is looked up by id in the current list. If
                // it is not there yet, selectedAccount becomes null. The cancel callback does
                // nothing.
                Navigator.AddAccountForPayBill(
                    account.Subtype,
                    payable,
                    newAccount =>
                    {
                        selectedAccount = accounts.FirstOrDefault(a => a.AccountId == newAccount.Id);
                        OnPropertyChanged("");
                    },
                    () => { });
            }
            else
            {
                // Assigns the field, not the property, so no PropertyChanged subscription is added
                // for this row.
                selectedAccount = account;

                OnPropertyChanged("");
            }
        }

        /// <summary>
        /// Each mode opens its own help topic popup.
        /// </summary>
        private void Help()
        {
            if (autoPayType == AutoPayType.Mark)
            {
                Navigator.ViewHelpTopicPopup("6a713c8f4d0448ce8f6b79a9f2bcbf58");
            }
            else
            {
                Navigator.ViewHelpTopicPopup("06b86150d6514f4b8b5ddbfc1f6a43db");
            }
        }

        /// <summary>
        /// Toggling isReady to false and back, with a notification after each change, makes
        /// bindings on IsReady register a change. CanSubmit is raised as well. IsOperationPending
        /// is left as it is.
        /// </summary>
        private void Reset()
        {
            isReady = false;
            OnPropertyChanged("IsReady");

            isReady = true;
            OnPropertyChanged("CanSubmit");
            OnPropertyChanged("IsReady");
        }

        #region Validation

        /// <summary>
        /// Registration is checked only when the settings require it. An unregistered user signs up
        /// first; finishing continues to biometrics and cancelling resets.
        /// </summary>
        private void AutoPayValidateRegistered()
        {
            var settings = Client.Settings;
            if (settings.PayBillRegistrationRequired)
            {
                if (!settings.IsRegistered)
                {
                    Navigator.SignUp(
                        String.Format(Strings.PayBillRegistrationRequired, BillerDisplayName),
                        false,
                        () =>
                        {
                            Analytics.OnPayBillRegistrationCompleted();
                            AutoPayValidateBiometrics();
                        },
                        () =>
                        {
                            Analytics.OnPayBillRegistrationCanceled();
                            Reset();
                        });
                    return;
                }
            }

            AutoPayValidateBiometrics();
        }

        /// <summary>
        /// Adapts the callback form: success moves on to the condition queue, and failure resets
        /// the screen.
        /// </summary>
        private void AutoPayValidateBiometrics()
        {
            AutoPayValidateBiometrics(validated =>
            {
                if (validated)
                {
                    AutoPayValidateConditions();
                }
                else
                {
                    Reset();
                }
            });
        }

        /// <summary>
        /// Runs the pre-save checks in a fixed order, each one a step that gets a continuation. The
        /// order matters. AutoPayValidateBillDue sets payCurrentBill, so it runs before
        /// ProcessingTime and Deadline, which read payCurrentBill for their pay-now checks.
        /// </summary>
        private void AutoPayValidateConditions()
        {
            // Steps run in queue order. Each gets the shared callback as its continuation and must
            // call it exactly once to go on.
            var validators = new Queue<Action<Action<Boolean>>>();
            validators.Enqueue(AutoPayConfirm);
            validators.Enqueue(AutoPayValidateAccountTerms);
            validators.Enqueue(AutoPayValidateRenamedAccount);
            validators.Enqueue(AutoPayValidateBillDue);
            validators.Enqueue(AutoPayValidateProcessingTime);
            validators.Enqueue(AutoPayValidateDeadline);
            validators.Enqueue(AutoPayValidateAccountHoldersName);

            // Declared as null first so the lambda can pass itself to each dequeued step.
            Action<Boolean> callback = null;
            callback = result =>
                {
                    // A false result or disposal ends the chain quietly without submitting. Any
                    // reset or message is up to the step that returned false.
                    if (IsDisposed || !result)
                    {
                        return;
                    }

                    if (validators.Count > 0)
                    {
                        validators.Dequeue()(callback);
                    }
                    else
                    {
                        AutoPaySubmit();
                    }
                };

            // The chain starts with a true result inside DeferActionStart, which shows the pending
            // text. The last step's true result leads to AutoPaySubmit.
            DeferActionStart(Strings.BillOperationPending, () => callback(true));
        }

        /// <summary>
        /// Biometric or PIN checks are needed only when a PIN is enabled locally and the settings
        /// require biometrics for payments. Otherwise the check passes at once.
        /// </summary>
        private void AutoPayValidateBiometrics(Action<Boolean> callback)
        {
            var settings = Client.Settings;
            if (Client.LocalSettings.PinEnabled && settings.PaymentBiometricsRequired)
            {
                Authentication.AuthenticateForPayBill(
                    () => callback(true),
                    () => callback(false));
            }
            else
            {
                callback(true);
            }
        }

        /// <summary>
        /// The body is LearnMoreMessage. Declining returns false and, through the override, also
        /// runs AutoPayCancel.
        /// </summary>
        private void AutoPayConfirm(Action<Boolean> callback)
        {
            ShowConfirmationFollowUp(
                Strings.AutoPayConfirmTitle,
                LearnMoreMessage,
                Strings.CommandEnable,
                Strings.CommandCancel,
                () => callback(true),
                () => callback(false));
        }

        /// <summary>
        /// Offers to pay the current bill once when new auto-pay would already be late for it. Both
        /// answers continue the chain; only Pay sets payCurrentBill.
        /// </summary>
        private void AutoPayValidateBillDue(Action<Boolean> callback)
        {
            payCurrentBill = false;

            var selectedDateDays = GetDaysForDateType(selectedDateType);
            // Zero days, for DueDate or Unknown, compares the due date itself. A null DueDate
            // makes the lifted <= comparison false, so no prompt appears.
            var dueDate = selectedDateDays <= 0 ? payable.DueDate : payable.DueDate?.GetBusinessDaysBefore(selectedDateDays);

            // Example: the date type is OneDayBeforeDueDate and the bill is due today. The due
            // date minus one business day falls before today, the bill is unpaid and this is a new
            // setup, so the prompt appears. An update never prompts.
            if (!isUpdate && payable.Unpaid && dueDate <= DateTime.Today)
            {
                ShowConfirmationFollowUp(
                    Strings.AutoPayDueBillTitle,
                    Strings.AutoPayDueBillDescription,
                    Strings.CommandPayBill,
                    Strings.CommandNoThanks,
                    () =>
                    {
                        payCurrentBill = true;
                        callback(true);
                    },
                    () => callback(true));
            }
            else
            {
                callback(true);
            }
        }

        /// <summary>
        /// Only accounts of type Account with no TermsAccepted value ask for the terms. Other
        /// accounts pass straight through.
        /// </summary>
        private void AutoPayValidateAccountTerms(Action<Boolean> callback)
        {
            var account = selectedAccount.PayableAccount;
            if (account.Type == PayableAccountType.Account)
            {
                if (!account.TermsAccepted.HasValue)
                {
                    // The company name in settings picks one of two entity strings, which then
                    // carries the biller name.
                    var entitiesName = Client.Settings.CompanyName == "CaldeRen, Inc. "
                                           ? Strings.PayBillAcceptTermsEntitiesVALRIVIK
                                           : Strings.PayBillAcceptTermsEntities;
                    var name = String.Format(
                        entitiesName,
                        payable.BillerDisplayName);

                    // The description strips everything but digits from the account number, and
                    // its wording differs for bank and card accounts.
                    var description = String.Format(
                        account.AccountType == AccountType.Bank
                            ? Strings.AutoPayAcceptTermsBankDescription
                            : Strings.AutoPayAcceptTermsCardDescription,
                        RegexUtility.Replace(account.Number, "[^\\d]", ""),
                        name,
                        GetTextForAmountType(selectedAmountType));

                    ShowConfirmationFollowUp(
                        Strings.PayBillAcceptTermsTitle,
                        description,
                        Strings.PayBillAcceptTermsWontAskAgain,
                        Strings.CommandAgree,
                        Strings.CommandCancel,
                        () =>
                        {
                            Analytics.OnPayBillAcceptTermsCompleted();
                            // Agreeing records the terms through the client. An error is shown and
                            // then fails the chain; success continues it.
                            Client.AcceptAccountTerms(
                                account,
                                error =>
                                {
                                    if (IsDisposed)
                                    {
                                        return;
                                    }

                                    if (error != null)
                                    {
                                        DeferActionError(error, () => callback(false));
                                    }
                                    else
                                    {
                                        callback(true);
                                    }
                                });
                        },
                        () =>
                        {
                            Analytics.OnPayBillAcceptTermsCanceled();
                            callback(false);
                        });
                    return;
                }
            }

            callback(true);
        }

        /// <summary>
        /// A renamed account needs one extra confirmation, worded for card or bank.
        /// </summary>
        private void AutoPayValidateRenamedAccount(Action<Boolean> callback)
        {
            var account = selectedAccount.PayableAccount;
            if (account.Renamed)
            {
                var descriptionFormat = account.AccountType == AccountType.Card
                                            ? Strings.PayAccountRenamedCardDescription
                                            : Strings.PayAccountRenamedBankDescription;
                var description = String.Format(descriptionFormat, BillerDisplayName);
                ShowConfirmationFollowUp(
                    Strings.PayBillPayTitle,
                    description,
                    Strings.PayAccountRenamedPayBill,
                    Strings.CommandCancel,
                    () => callback(true),
                    () => callback(false));
                return;
            }

            callback(true);
        }

        /// <summary>
        /// Checked only when the current bill is being paid. If the fee's delay in business days
        /// lands after the due date, the user must confirm.
        /// </summary>
        private void AutoPayValidateProcessingTime(Action<Boolean> callback)
        {
            if (payCurrentBill)
            {
                var fee = selectedAccount.GetApplicableFee();
                if (fee != null)
                {
                    if (fee.Delay.HasValue)
                    {
                        var delay = fee.Delay.Value;
                        // Example: delay 2 with the bill due tomorrow. The processing date is two
                        // business days after today, later than the due date, so the notice shows
                        // the plural days text with 2. A delay of 1 uses the single-day text.
                        var processingDate = DateTime.Today.GetBusinessDaysAfter(delay);

                        if (payable.DueDate.HasValue && processingDate > payable.DueDate.Value)
                        {
                            var delayText = delay == 1 ? Strings.PayBillDelayDay : String.Format(Strings.PayBillDelayDays, delay);
                            ShowConfirmationFollowUp(String.Format(Strings.PayBillDelayNotice, delayText), () => callback(true), () => callback(false));
                            return;
                        }
                    }
                }
            }

            callback(true);
        }

        /// <summary>
        /// Shows the possible-fees notice with the biller name when the selected account has a fee,
        /// and continues otherwise.
        /// </summary>
        private void AutoPayValidateFees(Action<Boolean> callback)
        {
            if (selectedAccount.GetApplicableFee() != null)
            {
                ShowConfirmationFollowUp(
                    String.Format(
                        Strings.AutoPayFeesPossibleFormat,
                        BillerDisplayName),
                    () => callback(true),
                    () => callback(false));
                return;
            }

            callback(true);
        }

        /// <summary>
        /// Applies only when paying the current bill. It warns in the hour before the payment
        /// deadline, after converting it with ToDisplayTime.
        /// </summary>
        private void AutoPayValidateDeadline(Action<Boolean> callback)
        {
            if (payCurrentBill)
            {
                if (payable.PaymentDeadlineTime.HasValue)
                {
                    var deadline = payable.PaymentDeadlineTime.Value.ToDisplayTime();
                    var now = DateTime.Now;
                    // Example: deadline 17:00. At 16:30, now is before the deadline and now + 60
                    // minutes is after it, so the warning shows. At 15:30 or at 17:05 it does not.
                    if (now < deadline && now.AddMinutes(60) > deadline)
                    {
                        ShowConfirmationFollowUp(
                            Strings.PayBillNearDeadline,
                            () => callback(true),
                            () => callback(false));
                        return;
                    }
                }
            }

            callback(true);
        }

        /// <summary>
        /// A suspicious holder name must be corrected before submit. After each update the check
        /// runs again until the flag clears or the user cancels.
        /// </summary>
        private void AutoPayValidateAccountHoldersName(Action<Boolean> callback)
        {
            var account = selectedAccount.PayableAccount;
            if (account.AccountHoldersNameSuspicious)
            {
                // Dropping the X characters turns the masked number into the visible digits for
                // the description.
                var accountNumber = account.AccountNumber.Replace("X", "");
                var description = String.Format(Strings.UpdateBankAccountAccountHoldersNameDescription, account.DisplayName, accountNumber);

                ShowTextInputFollowUp(
                    Strings.UpdateBankAccountAccountHoldersNameTitle,
                    description,
                    Strings.AccountAccountHoldersNameShort,
                    Dorladex.Models.Account.MaxAccountHoldersNameLength,
                    Dorladex.Models.Account.IsAccountHoldersNameValid,
                    accountHoldersName =>
                    {
                        var start = DateTime.UtcNow;
                        Client.UpdateBankAccountHoldersName(
                            account,
                            accountHoldersName,
                            error =>
                            {
                                if (IsDisposed)
                                {
                                    return;
                                }

                                if (error != null)
                                {
                                    DeferActionError(error, () => callback(false));
                                }
                                else
                                {
                                    // Waits at least two seconds from the start of the request
                                    // before re-reading the flag.
                                    DeferAtLeast(TimeSpan.FromSeconds(2), start, () =>
                                    {
                                        if (account.AccountHoldersNameSuspicious)
                                        {
                                            AutoPayValidateAccountHoldersName(callback);
                                        }
                                        else
                                        {
                                            callback(true);
                                        }
                                    });
                                }
                            });
                    },
                    () => callback(false));
                return;
            }

            callback(true);
        }

        /// <summary>
        /// Asks only for first and last name. Saving updates the profile and then submits directly;
        /// cancelling runs AutoPayCancel.
        /// </summary>
        private void AutoPayNameVerification()
        {
            var fields =
                ProfileFields.FirstName |
                ProfileFields.LastName;

            ShowProfileFollowUp(
                Strings.PayBillProfileTitle,
                Strings.PayBillNameVerification,
                Strings.CommandSave,
                Strings.CommandCancel,
                fields,
                profile =>
                {
                    Analytics.OnPayBillProfileNeededUpdated();
                    Client.UpdateProfile(
                        profile.Name,
                        null,
                        null,
                        null,
                        null,
                        null,
                        null,
                        null,
                        null,
                        true,
                        error =>
                        {
                            if (!IsDisposed)
                            {
                                if (error != null)
                                {
                                    DeferActionError(error, null);
                                }
                                else
                                {
                                    AutoPaySubmit();
                                }
                            }
                        });
                },
                () =>
                {
                    Analytics.OnPayBillProfileNeededCanceled();
                    AutoPayCancel();
                });
        }

        /// <summary>
        /// A NameVerification request asks for confirmation and opens the profile screen. Any other
        /// field set is collected in place, saved, and then submitted.
        /// </summary>
        private void AutoPayUpdateProfile(ProfileFields fields, Boolean required)
        {
            Analytics.OnPayBillProfileNeeded(fields);

            var settings = Client.Settings;
            if (fields.HasFlag(ProfileFields.NameVerification))
            {
                ShowOptionalConfirmationFollowUp(
                    Strings.PayBillProfileTitle,
                    Strings.PayBillProfileDescription,
                    Strings.CommandOkay,
                    Strings.CommandCancel,
                    () => Navigator.UpdateProfileForPayBill(),
                    () =>
                    {
                        Analytics.OnPayBillProfileNeededCanceled();
                        AutoPayCancel();
                    });
            }
            else
            {
                ShowProfileFollowUp(
                    Strings.PayBillProfileTitle,
                    Strings.PayBillProfileDescription,
                    Strings.CommandSave,
                    Strings.CommandCancel,
                    fields,
                    profile =>
                    {
                        Analytics.OnPayBillProfileNeededUpdated();
                        // Passes the name, birth year and social security number, with the other
                        // profile arguments left null.
                        Client.UpdateProfile(
                            profile.Name,
                            profile.BirthYear,
                            null, null, null, null, null, null,
                            profile.SocialSecurityNumber,
                            true,
                            error =>
                            {
                                if (!IsDisposed)
                                {
                                    if (error != null)
                                    {
                                        DeferActionError(error, null);
                                    }
                                    else
                                    {
                                        AutoPaySubmit();
                                    }
                                }
                            });
                    },
                    () =>
                    {
                        Analytics.OnPayBillProfileNeededCanceled();
                        AutoPayCancel();
                    });
            }
        }

        /// <summary>
        /// Asks for the card's security code. The maximum length comes from the card subtype, and
        /// after saving the submit runs again.
        /// </summary>
        private void AutoPayUpdateSecurityCode()
        {
            var account = selectedAccount.PayableAccount;

            var descriptionFormat = account.AccountSubtype == AccountSubtype.CreditCardAmex ? Strings.UpdateCardSecurityCodeDescriptionAmexFormat : Strings.UpdateCardSecurityCodeDescriptionFormat;
            // Uses the last four characters of CardNumber, so CardNumber must be at least four
            // characters long or Substring throws.
            var description = String.Format(descriptionFormat, account.CardNumber.Substring(account.CardNumber.Length - 4));

            ShowNumericInputFollowUp(
                Strings.UpdateCardSecurityCodeTitle,
                description,
                Strings.AccountSecurityCode,
                Dorladex.Models.Account.GetSecurityCodeMaxLength(account.AccountSubtype),
                Dorladex.Models.Account.IsSecurityCodeValid,
                securityCode =>
                {
                    Client.UpdateAccountSecurityCode(
                        selectedAccount.PayableAccount,
                        securityCode,
                        error =>
                        {
                            if (IsDisposed)
                            {
                                return;
                            }

                            if (error != null)
                            {
                                DeferActionError(error, null);
                            }
                            else
                            {
                                AutoPaySubmit();
                            }
                        });
                },
                () =>
                {
                    AutoPayCancel();
                });
        }

        /// <summary>
        /// An error is shown to the user. Completion follows only a successful call.
        /// </summary>
        private void AutoPaySubmit()
        {
            // The sub-service id is null on the biller-only path, and the reminder id is the
            // biller id only for reminder billers. The account id is null when nothing is
            // selected, which Mark allows.
            Client.UpdateAutoPaySettings(
                biller.Id,
                subService?.Id,
                biller.Type == BillerType.Reminder ? biller.Id : null,
                autoPayType,
                selectedAccount?.AccountId,
                selectedAmountType,
                customAmount,
                selectedDateType,
                payCurrentBill,
                error =>
                {
                    if (error != null)
                    {
                        DeferActionError(error, null);
                        return;
                    }

                    AutoPayComplete();
                });
        }

        /// <summary>
        /// Only clears IsOperationPending so Save can run again. isReady and the selections are
        /// left unchanged.
        /// </summary>
        private void AutoPayCancel()
        {
            IsOperationPending = false;
        }

        /// <summary>
        /// Records an update or an enable according to isUpdate. Only an enable also logs whether
        /// the current bill was paid.
        /// </summary>
        private void AutoPayComplete()
        {
            if (isUpdate)
            {
                // Analytics: Auto Pay Updated
                Analytics.OnUpdateAutoPay(autoPayType, BillerDisplayName, biller.RecordId, selectedAmountType, selectedDateType);
            }
            else
            {
                // Analytics: Auto Pay Enabled
                Analytics.OnEnableAutoPay(autoPayType, BillerDisplayName, biller.RecordId, selectedAmountType, selectedDateType, payCurrentBill);
            }

            String notice = null;
            // The extra notice appears only when the user chose to pay the due bill during
            // validation.
            if (payCurrentBill)
            {
                notice = Strings.BillPaidCancelToday;
            }

            String message = null;
            if (autoPayType == AutoPayType.Prism)
            {
                message = Strings.BillPaidDescription;
            }
            else
            {
                message = Strings.AutoPayMarkAsPaidCompleteDescription;
            }

            DeferActionEnd(
                null,
                message,
                notice,
                () => Navigator.BackToAutoPayOrEntryPoint());
        }

        /// <summary>
        /// Does nothing without a payable. The text depends on whether accounts were filtered as
        /// external or as unsupported, and names the sub-service.
        /// </summary>
        private void ViewFilteredAccountsNotice()
        {
            if (payable != null)
            {
                var descriptionFormat = payable.AvailableAccountsFilteredExternal ? Strings.PayBillFilteredAccountNoticeExternal : Strings.PayBillFilteredAccountNoticeUnsupported;
                MessageBox.ShowMessage(
                    Strings.PayBillFilteredAccountNoticeTitle,
                    String.Format(
                        descriptionFormat,
                        payable.SubServiceDisplayName),
                    null);
            }
        }

        private void ViewDateHelp()
        {
            MessageBox.ShowMessage(
                Strings.BusinessDays, 
                Strings.AutoPayDateHelp, 
                null);
        }

        /// <summary>
        /// Fills in the default auto-pay title for message-only confirmations such as the
        /// processing-time notice.
        /// </summary>
        private void ShowConfirmationFollowUp(String message, Action callback, Action callbackCancel)
        {
            ShowConfirmationFollowUp(Strings.AutoPayConfirmTitle, message, callback, callbackCancel);
        }

        private void ShowConfirmationFollowUp(String title, String message, Action callback)
        {
            ShowConfirmationFollowUp(title, message, Strings.CommandFinish, Strings.CommandCancel, callback);
        }

        /// <summary>
        /// Adds the default Finish and Cancel labels and calls the six-argument override, so
        /// declining also runs AutoPayCancel.
        /// </summary>
        private void ShowConfirmationFollowUp(String title, String message, Action callback, Action callbackCancel)
        {
            ShowConfirmationFollowUp(title, message, Strings.CommandFinish, Strings.CommandCancel, callback, callbackCancel);
        }
        #endregion

        #region Check

        /// <summary>
        /// Every check runs instead of stopping at the first failure, so all missing fields are
        /// flagged in one pass. An account is required only in Prism mode.
        /// </summary>
        private Boolean ValidateSettings()
        {
            var valid = true;

            if (selectedAmountType == AutoPayAmountType.Unknown)
            {
                selectedAmountNoticeLevel = PayableNoticeLevel.Required;
                OnPropertyChanged("SelectedAmountNoticeLevel");
                valid = false;
            }

            if (selectedDateType == AutoPayDateType.Unknown)
            {
                selectedDateNoticeLevel = PayableNoticeLevel.Required;
                OnPropertyChanged("SelectedDateNoticeLevel");
                valid = false;
            }

            if (selectedAccount == null && autoPayType == AutoPayType.Prism)
            {
                selectedAccountNoticeLevel = PayableNoticeLevel.Required;
                OnPropertyChanged("SelectedAccountNoticeLevel");
                valid = false;
            }

            return valid;
        }

        #endregion

        private String GetTextForAmountType(AutoPayAmountType amountType)
        {
            switch (amountType)
            {
                case AutoPayAmountType.AmountDue: return Strings.AutoPayAmountDueText;
                case AutoPayAmountType.MinimumDue: return Strings.AutoPayMinimumDueText;
                case AutoPayAmountType.Balance: return Strings.AutoPayBalanceText;
                // Custom uses the dollars format for running text, unlike the currency format in
                // SelectedAmountTitle.
                case AutoPayAmountType.Custom: return customAmount.ToCurrencyUsdDollars();
                default: return null;
            }
        }

        private String GetTextForDateType(AutoPayDateType dateType)
        {
            switch (dateType)
            {
                case AutoPayDateType.ThreeDaysBeforeDueDate: return Strings.AutoPayThreeDaysText;
                case AutoPayDateType.OneDayBeforeDueDate: return Strings.AutoPayOneDayText;
                case AutoPayDateType.DueDate: return Strings.AutoPayDueDateText;
                default: return null;
            }
        }

        /// <summary>
        /// Gives business days before the due date for AutoPayValidateBillDue.
        /// ThreeDaysBeforeDueDate gives 3 and OneDayBeforeDueDate gives 1; DueDate and Unknown both
        /// give 0, which uses the due date itself.
        /// </summary>
        private Int32 GetDaysForDateType(AutoPayDateType dateType)
        {
            switch (dateType)
            {
                case AutoPayDateType.ThreeDaysBeforeDueDate: return 3;
                case AutoPayDateType.OneDayBeforeDueDate: return 1;
                case AutoPayDateType.DueDate: return 0;
                default: return 0;
            }
        }
        #endregion

        #region EventHandlers

        /// <summary>
        /// Any change in the collection refreshes every property.
        /// </summary>
        private void OnBillerCollectionChanged(Object sender, NotifyCollectionChangedEventArgs e)
        {
            OnPropertyChanged("");
        }

        /// <summary>
        /// A change to AvailableAccounts forces a rebuild of the list, which also re-selects the
        /// account from the parameter or the default. Every payable change then refreshes all
        /// properties.
        /// </summary>
        private void OnPayablePropertyChanged(Object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "AvailableAccounts":
                    PopulateAccounts(true);
                    break;
            }
            OnPropertyChanged("");
        }

        /// <summary>
        /// Changes inside the selected row, such as its notice or fee, refresh the title, details
        /// and notice getters that read from it.
        /// </summary>
        private void OnSelectedAccountPropertyChanged(Object sender, PropertyChangedEventArgs e)
        {
            OnPropertyChanged("");
        }
        #endregion
    }
}

/*
 * Runs one step of a guided support flow: it wraps a SupportTreeItem and exposes whichever input
 * that step needs, be it a picker, a choice list, a free-text field, help topics, a biller issue
 * or a support message. Picker and popup commands hand work to the Navigator and get the user's
 * selection back through callbacks, which store it, mark the step completed and refresh bindings.
 * The stored selections feed Format, which replaces {Source.Property} tokens in the item's texts,
 * URLs and choice conditions. Because of this, the selections set on this instance before
 * OnInitialized decide which choices survive filtering. NextId and ToAnswer then read the same
 * selections to pick the following step and to build the answer object.
 */
namespace Dorladex.ViewModels.Support
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;
    using System.Windows;
    using System.Text.RegularExpressions;
    using Dorladex.Data;
    using Dorladex.Models;
    using Dorladex.Resources;

    /// <summary>
    /// Provides a view model for problem resolution screens.
    /// </summary>
    public class SupportTreeItemViewModel : ViewModel
    {
        /// <summary>The text replacement regex.</summary>
        private static readonly Regex ReplacementRegex = RegexUtility.Create(
            @"{(" +
            @"Account\.(DisplayName|Id)" +
            @"|Balance\.(DisplayName|Id)" +
            @"|Bill\.(Id|IsDismissed|IsPaid|IsSkipped|Status|VirtualBankUsed|VirtualCardUsed)" +
            @"|Biller\.(CreateAccountUrl|DisplayName|Id|LoginUrl|ResetPasswordUrl|SyncStatus|Type|WebsiteUrl)" +
            @"|Payday\.(DisplayName|Id)" +
            @"|Receipt\.(BillDisplayName|BillerDisplayName|Hold|Id|Status|VirtualBankUsed|VirtualCardUsed)" +
            @")}");

        /// <summary>The condition regex.</summary>
        private static readonly Regex ConditionRegex = RegexUtility.Create(@"^(.*?)(==|!=)(.*?)$");

        /// <summary>
        /// Takes the HelpTopic to open as its command parameter; of the other commands, only the
        /// issue command also takes a parameter.
        /// </summary>
        private readonly ICommand commandHelp;

        /// <summary>
        /// Runs Navigate, which opens the item's formatted NavigationUrl.
        /// </summary>
        private readonly ICommand commandNavigate;

        /// <summary>
        /// Runs Picker, which opens the chooser that matches the item type and does nothing for
        /// non-picker types.
        /// </summary>
        private readonly ICommand commandPicker;

        /// <summary>
        /// Bound to Submit; the pick callbacks call Submit directly instead of going through this
        /// command.
        /// </summary>
        private readonly ICommand commandSubmit;

        /// <summary>
        /// Runs Rewind, which logs the rewind and then clears IsCompleted.
        /// </summary>
        private readonly ICommand commandRewind;

        /// <summary>
        /// Takes the BillerIssue to show as its parameter and passes it straight to the Navigator.
        /// </summary>
        private readonly ICommand commandIssue;

        /// <summary>
        /// Runs AddMessage, the popup-based path for writing the support message.
        /// </summary>
        private readonly ICommand commandAddMessage;

        /// <summary>
        /// The tree node this instance wraps, assigned once in the constructor; almost every getter
        /// reads its Type to decide what to return.
        /// </summary>
        private SupportTreeItem item;

        /// <summary>
        /// The selected fields hold one object per kind. This instance's pickers fill only the one
        /// that matches item.Type, but Format, PickerText and NextId read any of them, so the
        /// others may be set through the internal setters.
        /// </summary>
        private Account selectedAccount;

        private Balance selectedBalance;

        private Bill selectedBill;

        private Biller selectedBiller;

        private Payday selectedPayday;

        private BillReceipt selectedReceipt;

        /// <summary>
        /// Set by PickChoice. For a ChoicePicker item its NextId picks the next step, and its raw
        /// Description is what ToAnswer sends.
        /// </summary>
        private SupportTreeItemChoice selectedChoice;

        /// <summary>
        /// Backs IsCompleted. It becomes true once the user submits or picks, and false again after
        /// Rewind.
        /// </summary>
        private bool completed;

        /// <summary>
        /// Free text for the support message; for every non-input item it also gates
        /// IsSubmitEnabled.
        /// </summary>
        private string supportMessage;

        /// <summary>
        /// Text typed into an InputField item; it is validated on every change and sent as the
        /// answer text.
        /// </summary>
        private string inputText;

        /// <summary>
        /// Filled only by OnInitialized for HelpTopics items and stays null for other types.
        /// </summary>
        private ObservableCollection<HelpTopic> helpTopics;

        /// <summary>
        /// Set the first time Help runs and never cleared.
        /// </summary>
        private bool helpViewed;

        /// <summary>
        /// Looked up in OnInitialized for BillerIssue items and stays null for other types.
        /// </summary>
        private BillerIssue billerIssue;

        /// <summary>
        /// Built by PopulateChoices for ChoicePicker items and stays null for other types.
        /// </summary>
        private ObservableCollection<SupportTreeItemChoice> choices;

        /// <summary>Initializes a new instance of the <see cref="SupportTreeItemViewModel"/> class.</summary>
        /// <param name="item">The item to view.</param>
        public SupportTreeItemViewModel(SupportTreeItem item)
        {
            // The constructor only creates the commands and stores the item; lookups that need
            // Client data or the selections are done in OnInitialized.
            this.commandIssue = new Command<BillerIssue>(this.ShowIssue);
            this.commandHelp = new Command<HelpTopic>(this.Help);
            this.commandNavigate = new Command(this.Navigate);
            this.commandPicker = new Command(this.Picker);
            this.commandRewind = new Command(this.Rewind);
            this.commandSubmit = new Command(this.Submit);
            this.commandAddMessage = new Command(this.AddMessage);
            this.item = item;
        }

        /// <summary>Gets a command for viewing a biller issue.</summary>
        public ICommand IssueCommand
        {
            get
            {
                return this.commandIssue;
            }
        }

        /// <summary>Gets a command for accessing help.</summary>
        public ICommand HelpCommand
        {
            get
            {
                return this.commandHelp;
            }
        }

        /// <summary>Gets a command for navigation.</summary>
        public ICommand NavigateCommand
        {
            get
            {
                return this.commandNavigate;
            }
        }

        /// <summary>Gets a command for displaying the picker.</summary>
        public ICommand PickerCommand
        {
            get
            {
                return this.commandPicker;
            }
        }

        /// <summary>Gets a command for submitting the answer.</summary>
        public ICommand SubmitCommand
        {
            get
            {
                return this.commandSubmit;
            }
        }

        /// <summary>Gets a command for going to the previous question.</summary>
        public ICommand RewindCommand
        {
            get
            {
                return this.commandRewind;
            }
        }

        /// <summary>
        /// Exposes AddMessage for binding; like the other command properties, it returns the
        /// instance built in the constructor.
        /// </summary>
        public ICommand AddMessageCommand
        {
            get
            {
                return this.commandAddMessage;
            }
        }

        /// <summary>Gets an optional identifier.</summary>
        public string Id
        {
            get
            {
                return this.item.Id;
            }
        }

        /// <summary>Gets a value indicating whether submit is enabled.</summary>
        public bool IsSubmitEnabled
        {
            get
            {
                // For an InputField the typed text must pass IsTextValid, and its message output
                // is discarded. Every other type needs a support message with at least one
                // non-whitespace character, so null, empty or whitespace-only text keeps submit
                // disabled.
                switch (this.item.Type)
                {
                    case SupportTreeItemType.InputField:
                        string message;
                        return SupportTreeItemAnswer.IsTextValid(this.inputText, out message);
                    default:
                        return !string.IsNullOrWhiteSpace(this.supportMessage);
                }
            }
        }

        /// <summary>Gets a value indicating whether submit is visible.</summary>
        public bool IsSubmitVisible
        {
            get
            {
                // Only InputField items show the submit button; picker items complete through
                // their pick callbacks instead.
                switch (this.item.Type)
                {
                    case SupportTreeItemType.InputField:
                        return true;
                    default:
                        return false;
                }
            }
        }

        /// <summary>
        /// Gates the support-message entry. An InputField item needs valid typed text first, while
        /// every other type allows it at once.
        /// </summary>
        public bool IsSupportMessageEnabled
        {
            get
            {
                switch (this.item.Type)
                {
                    case SupportTreeItemType.InputField:
                        string message;
                        return SupportTreeItemAnswer.IsTextValid(this.inputText, out message);
                    default:
                        return true;
                }
            }
        }

        /// <summary>Gets or sets a value indicating whether the flow has been completed.</summary>
        public bool IsCompleted
        {
            get
            {
                return this.completed;
            }

            set
            {
                // Setting the same value twice raises nothing, so listeners only see real
                // transitions between open and completed.
                if (this.completed != value)
                {
                    this.completed = value;
                    this.OnPropertyChanged("IsCompleted");
                }
            }
        }

        /// <summary>Gets a value indicating whether this is the first item.</summary>
        public bool IsStart
        {
            get
            {
                return this.item.Start;
            }
        }

        /// <summary>Gets a value indicating whether this is the last item.</summary>
        public bool IsFinal
        {
            get
            {
                return this.item.Final;
            }
        }

        /// <summary>Gets the item type.</summary>
        public SupportTreeItemType Type
        {
            get
            {
                return this.item.Type;
            }
        }

        /// <summary>Gets the item description.</summary>
        public string Description
        {
            get
            {
                // Description and the other text getters below pass item text through Format, so
                // {Source.Property} tokens show the current selection.
                return this.Format(this.item.Description);
            }
        }

        /// <summary>Gets the item summary.</summary>
        public string Summary
        {
            get
            {
                // Every type the IsPicker check accepts is summarised by its PickerText; the
                // switch below handles only the remaining types.
                if (this.item.Type.IsPicker())
                {
                    return this.PickerText;
                }

                switch (this.item.Type)
                {
                    case SupportTreeItemType.InputField:
                        return this.InputText;
                    case SupportTreeItemType.BillerIssue:
                        // A BillerIssue item with no loaded issue falls through to null, as do all
                        // other unlisted types.
                        if (this.billerIssue != null)
                        {
                            return this.billerIssue.Summary;
                        }
                        break;
                }

                return null;
            }
        }

        /// <summary>Gets the navigation text.</summary>
        public string NavigationText
        {
            get
            {
                return this.Format(this.item.NavigationText);
            }
        }

        /// <summary>Gets the picker placeholder.</summary>
        public string PickerPlaceholder
        {
            get
            {
                // PickerPlaceholder and InputPlaceholder both format the same PlaceholderText.
                return this.Format(this.item.PlaceholderText);
            }
        }

        /// <summary>Gets the picker text.</summary>
        public string PickerText
        {
            get
            {
                // Each picker type shows a name taken from its selection. BalancePicker and
                // BillPicker fall back to item.FallbackText when nothing is selected; the other
                // pickers return null.
                switch (this.item.Type)
                {
                    case SupportTreeItemType.AccountPicker:
                        return this.selectedAccount == null ? null : this.selectedAccount.DisplayName;
                    case SupportTreeItemType.BalancePicker:
                        return (this.selectedBalance == null ? null : this.selectedBalance.DisplayName) ?? this.item.FallbackText;
                    case SupportTreeItemType.BillPicker:
                        string name = this.selectedBill == null ? null : this.selectedBill.DisplayName;
                        // Bill text tries DisplayName first. If that is null or empty, the bill's
                        // due date, converted by ToDisplayTime, is shown as the full month name
                        // and a four-digit year. FallbackText applies only when no bill is
                        // selected at all.
                        return (string.IsNullOrEmpty(name) ? (this.selectedBill == null ? null : this.selectedBill.DueDate.ToDisplayTime().ToString("MMMM yyyy")) : name) ?? this.item.FallbackText;
                    case SupportTreeItemType.BillerPicker:
                        return this.selectedBiller == null ? null : this.selectedBiller.DisplayName;
                    case SupportTreeItemType.ChoicePicker:
                        // Shows the formatted description, so tokens inside a choice's text read
                        // the same here as in the chooser list.
                        return this.Format(this.selectedChoice == null ? null : this.selectedChoice.Description);
                    case SupportTreeItemType.PaydayPicker:
                        return this.selectedPayday == null ? null : this.selectedPayday.DisplayName;
                    case SupportTreeItemType.BillPayReceiptPicker:
                        return this.selectedReceipt == null ? null : this.selectedReceipt.BillerDisplayName;
                }

                return null;
            }
        }

        /// <summary>Gets the choices.</summary>
        public ObservableCollection<SupportTreeItemChoice> Choices
        {
            get
            {
                return this.choices;
            }
        }

        /// <summary>Gets the input field placeholder.</summary>
        public string InputPlaceholder
        {
            get
            {
                return this.Format(this.item.PlaceholderText);
            }
        }

        /// <summary>Gets or sets the input text.</summary>
        public string InputText
        {
            get
            {
                return this.inputText;
            }

            set
            {
                if (this.inputText != value)
                {
                    this.inputText = value;
                    // Validate is given the same IsTextValid check that IsSubmitEnabled and
                    // IsSupportMessageEnabled use, so all three agree on what counts as valid
                    // text.
                    this.Validate("InputText", this.inputText, SupportTreeItemAnswer.IsTextValid);
                    this.OnPropertyChanged("InputText");
                    // Summary returns InputText for InputField items, so it is refreshed too; the
                    // two enable flags follow through the OnPropertyChanged override.
                    this.OnPropertyChanged("Summary");
                }
            }
        }

        /// <summary>Gets the input field maximum length.</summary>
        public int InputMaxLength
        {
            get
            {
                return SupportTreeItemAnswer.MaxTextLength;
            }
        }

        /// <summary>Gets the help topics.</summary>
        public ObservableCollection<HelpTopic> HelpTopics
        {
            get
            {
                return this.helpTopics;
            }
        }

        /// <summary>Gets a value indicating whether the user has viewed at least one help topic.</summary>
        internal bool HelpViewed
        {
            get
            {
                return this.helpViewed;
            }
        }

        /// <summary>
        /// The open issue found for the selected biller during OnInitialized; it stays null for
        /// other item types.
        /// </summary>
        public BillerIssue BillerIssue
        {
            get
            {
                return this.billerIssue;
            }
        }

        /// <summary>Gets the selected account.</summary>
        internal Account SelectedAccount
        {
            get
            {
                return this.selectedAccount;
            }

            set
            {
                // Raises a change with an empty name, meaning all properties, because PickerText
                // reads this selection and Format can place it into Description, NavigationText
                // and the placeholders.
                if (this.selectedAccount != value)
                {
                    this.selectedAccount = value;
                    this.OnPropertyChanged(string.Empty);
                }
            }
        }

        /// <summary>Gets the selected biller.</summary>
        internal Biller SelectedBiller
        {
            get
            {
                return this.selectedBiller;
            }

            set
            {
                if (this.selectedBiller != value)
                {
                    this.selectedBiller = value;
                    this.OnPropertyChanged(string.Empty);
                }
            }
        }

        /// <summary>Gets the selected balance.</summary>
        internal Balance SelectedBalance
        {
            get
            {
                return this.selectedBalance;
            }

            set
            {
                if (this.selectedBalance != value)
                {
                    // For balances, this full refresh also covers NextId, which switches between
                    // item.NextId and FallbackId depending on whether a balance is set.
                    this.selectedBalance = value;
                    this.OnPropertyChanged(string.Empty);
                }
            }
        }

        /// <summary>Gets the selected bill.</summary>
        internal Bill SelectedBill
        {
            get
            {
                return this.selectedBill;
            }

            set
            {
                if (this.selectedBill != value)
                {
                    // As with balances, the refresh updates NextId, which takes FallbackId while
                    // no bill is selected.
                    this.selectedBill = value;
                    this.OnPropertyChanged(string.Empty);
                }
            }
        }

        /// <summary>Gets the selected choice.</summary>
        internal SupportTreeItemChoice SelectedChoice
        {
            get
            {
                return this.selectedChoice;
            }

            set
            {
                if (this.selectedChoice != value)
                {
                    // The choice's own NextId becomes this view model's NextId, so changing the
                    // choice redirects the flow.
                    this.selectedChoice = value;
                    this.OnPropertyChanged(string.Empty);
                }
            }
        }

        /// <summary>Gets the selected pay date.</summary>
        internal Payday SelectedPayday
        {
            get
            {
                return this.selectedPayday;
            }

            set
            {
                if (this.selectedPayday != value)
                {
                    this.selectedPayday = value;
                    this.OnPropertyChanged(string.Empty);
                }
            }
        }

        /// <summary>Gets the selected receipt.</summary>
        internal BillReceipt SelectedReceipt
        {
            get
            {
                return this.selectedReceipt;
            }

            set
            {
                if (this.selectedReceipt != value)
                {
                    this.selectedReceipt = value;
                    this.OnPropertyChanged(string.Empty);
                }
            }
        }

        /// <summary>
        /// Written by the AddMessage popup callback or by bindings; every change also re-raises
        /// both enable flags through the override.
        /// </summary>
        public string SupportMessage
        {
            get
            {
                return this.supportMessage;
            }

            set
            {
                if (this.supportMessage != value)
                {
                    this.supportMessage = value;
                    this.OnPropertyChanged("SupportMessage");
                }
            }
        }

        /// <summary>
        /// A fixed cap for the support message, separate from InputMaxLength, which applies to the
        /// input field.
        /// </summary>
        public int SupportMessageMaxLength
        {
            get
            {
                return 5000;
            }
        }

        /// <summary>Gets the next item identifier.</summary>
        internal string NextId
        {
            get
            {
                // ChoicePicker follows the chosen option and yields null while nothing is chosen.
                // BalancePicker and BillPicker go to FallbackId when nothing is picked; for
                // example, a bill step left empty takes the fallback branch. Every other type uses
                // item.NextId whatever is selected.
                switch (this.item.Type)
                {
                    case SupportTreeItemType.ChoicePicker:
                        return this.selectedChoice == null ? null : this.selectedChoice.NextId;
                    case SupportTreeItemType.BalancePicker:
                        return this.selectedBalance == null ? this.item.FallbackId : this.item.NextId;
                    case SupportTreeItemType.BillPicker:
                        return this.selectedBill == null ? this.item.FallbackId : this.item.NextId;
                    default:
                        return this.item.NextId;
                }
            }
        }

        /// <summary>Converts to a corresponding answer so it can be sent to the server.</summary>
        /// <returns>The answer.</returns>
        public SupportTreeItemAnswer ToAnswer()
        {
            // These three types produce no answer, so callers of ToAnswer must handle null.
            switch (this.item.Type)
            {
                case SupportTreeItemType.SupportMessageField:
                case SupportTreeItemType.BillerIssue:
                case SupportTreeItemType.HelpTopics:
                    return null;
            }

            // Every other type gets an answer carrying the item Id plus the one field that matches
            // its type; an empty selection leaves that field null.
            SupportTreeItemAnswer answer = new SupportTreeItemAnswer { Id = this.item.Id };
            switch (this.item.Type)
            {
                case SupportTreeItemType.AccountPicker:
                    answer.AccountId = this.selectedAccount == null ? null : this.selectedAccount.Id;
                    break;
                case SupportTreeItemType.BalancePicker:
                    answer.BalanceId = this.selectedBalance == null ? null : this.selectedBalance.Id;
                    break;
                case SupportTreeItemType.BillPicker:
                    answer.BillId = this.selectedBill == null ? null : this.selectedBill.Id;
                    break;
                case SupportTreeItemType.BillerPicker:
                    if (this.selectedBiller != null)
                    {
                        // The biller's type decides which id field is filled. List, checking,
                        // savings and windfall billers go to SuggestionId, reminders to ReminderId
                        // and services to ServiceId; any other biller type fills none of them.
                        switch (this.selectedBiller.Type)
                        {
                            case BillerType.BillList:
                            case BillerType.CheckingAccount:
                            case BillerType.Savings:
                            case BillerType.WindfallPurchase:
                                answer.SuggestionId = this.selectedBiller.Id;
                                break;
                            case BillerType.Reminder:
                                answer.ReminderId = this.selectedBiller.Id;
                                break;
                            case BillerType.Service:
                                answer.ServiceId = this.selectedBiller.Id;
                                break;
                        }
                    }

                    break;
                case SupportTreeItemType.ChoicePicker:
                    // Sends the raw description, with its tokens unreplaced, rather than the
                    // formatted text the user saw.
                    answer.Choice = this.selectedChoice == null ? null : this.selectedChoice.Description;
                    break;
                case SupportTreeItemType.PaydayPicker:
                    answer.PaydayId = this.selectedPayday == null ? null : this.selectedPayday.Id;
                    break;
                case SupportTreeItemType.BillPayReceiptPicker:
                    answer.ReceiptId = this.selectedReceipt == null ? null : this.selectedReceipt.Id;
                    break;
                case SupportTreeItemType.InputField:
                    // The typed text is sent exactly as stored, without trimming.
                    answer.Text = this.inputText;
                    break;
            }

            return answer;
        }

        /// <inheritdoc />
        protected override void OnInitialized()
        {
            // Loads the data each type needs from Client. The selections must already be in place,
            // because the BillerIssue branch reads selectedBiller.RecordId and choice conditions
            // are formatted from the current selections.
            switch (this.item.Type)
            {
                case SupportTreeItemType.HelpTopics:
                    this.helpTopics = new ObservableCollection<HelpTopic>();
                    // Topic ids for which GetById returns null are skipped; the topics that are
                    // found keep the order of HelpTopicIds.
                    foreach (string id in this.item.HelpTopicIds)
                    {
                        HelpTopic topic = Client.HelpTopics.GetById(id);
                        if (topic != null)
                        {
                            this.helpTopics.Add(topic);
                        }
                    }

                    break;
                case SupportTreeItemType.BillerIssue:
                    this.billerIssue = Client.BillerIssues.GetOpenByRecordId(this.selectedBiller.RecordId);
                    break;
                case SupportTreeItemType.ChoicePicker:
                    this.PopulateChoices();
                    break;
            }

            // An empty property name refreshes every binding, so the collections and issue built
            // above appear.
            this.OnPropertyChanged(string.Empty);
        }

        /// <inheritdoc />
        protected override void OnPropertyChanged(string propertyName)
        {
            // Every notification also re-raises the two derived enable flags. They are sent
            // through base so that this override does not call itself again without end.
            base.OnPropertyChanged(propertyName);
            base.OnPropertyChanged("IsSubmitEnabled");
            base.OnPropertyChanged("IsSupportMessageEnabled");
        }

        /// <summary>Populates the <see cref="choices"/>.</summary>
        private void PopulateChoices()
        {
            // Works on a copy, so removals never touch item.Choices. The loop runs from the end so
            // that RemoveAt does not shift entries still to be visited.
            var source = new List<SupportTreeItemChoice>(this.item.Choices);
            for (int i = source.Count - 1; i >= 0; i--)
            {
                SupportTreeItemChoice option = source[i];
                SupportTreeItem next = Client.SupportTree.GetById(option.NextId);
                // An option is dropped when it leads to an account, payday, biller or receipt
                // picker whose Client collection is empty. For example, a choice leading to an
                // AccountPicker disappears while Client.Accounts.Count is 0. A next id that
                // resolves to no item keeps the option.
                if (next != null && ((next.Type == SupportTreeItemType.AccountPicker && Client.Accounts.Count == 0) || (next.Type == SupportTreeItemType.PaydayPicker && Client.Paydays.Count == 0) || (next.Type == SupportTreeItemType.BillerPicker && Client.Billers.Count == 0) || (next.Type == SupportTreeItemType.BillPayReceiptPicker && Client.Receipts.Count == 0)))
                {
                    source.RemoveAt(i);
                    continue;
                }
                else if (!string.IsNullOrEmpty(option.Condition))
                {
                    // The first group is lazy, so a condition splits at its first == or !=. For
                    // {Bill.IsPaid}==True, the left side {Bill.IsPaid} is formatted to True or
                    // False by bool.ToString and compared with the literal right side True.
                    Match match = ConditionRegex.Match(option.Condition);
                    if (match != null)
                    {
                        string value = this.Format(match.Groups[1].Value);
                        string operand = match.Groups[3].Value;
                        string operation = match.Groups[2].Value;
                        // The comparison is ordinal and case-sensitive, and nothing is trimmed, so
                        // spaces around the operator become part of both sides. An == condition
                        // drops the option on a mismatch; a != condition drops it on a match.
                        if ((operation == "==" && value != operand) || (operation == "!=" && value == operand))
                        {
                            source.RemoveAt(i);
                        }
                    }
                }
            }

            // Replaces the collection instead of editing it; the full refresh at the end of
            // OnInitialized tells bindings about the new instance.
            this.choices = new ObservableCollection<SupportTreeItemChoice>(source);
        }

        /// <summary>Called when the user wants help.</summary>
        /// <param name="topic">The topic to display.</param>
        private void Help(HelpTopic topic)
        {
            // Records that help was opened before logging the topic id and showing the topic;
            // HelpViewed exposes this flag.
            this.helpViewed = true;
            this.Analytics.OnSupportTreeViewedHelp(topic.Id);
            this.Navigator.ViewHelpTopic(topic);
        }

        private void ShowIssue(BillerIssue issue)
        {
            // Hands the issue straight to the Navigator without any analytics call.
            Navigator.ViewBillerIssue(issue);
        } 

        /// <summary>Called when the user wants to navigate within the application.</summary>
        private void Navigate()
        {
            // The URL is formatted first so that tokens such as {Biller.LoginUrl} can supply the
            // address; analytics logs the formatted value.
            string url = this.Format(this.item.NavigationUrl);
            this.Analytics.OnSupportTreeNavigated(url);
            // Only an http or https prefix, matched ignoring case, opens outside the app through
            // Launch; anything else goes to in-app navigation by URI.
            if (url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || url.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
            {
                this.Navigator.Launch(url);
                return;
            }

            this.Navigator.ViewNavigationUri(url, true);
        }

        /// <summary>Called when the user wants to submit the answer and move on.</summary>
        private void Submit()
        {
            // Only sets IsCompleted and does no validation itself; the pick callbacks call it
            // directly after storing a selection.
            this.IsCompleted = true;
        }

        private void AddMessage()
        {
            // Opens the popup with the current message. The first callback saves the returned
            // message and completes the step; the second handles cancel and reacts only when text
            // was entered.
            Navigator.ViewSupportInputPopup(this.supportMessage, message =>
            {
                this.SupportMessage = message;
                this.IsCompleted = true;
            }, message =>
            {
                if (!string.IsNullOrEmpty(message))
                {
                    // Cancelling with text asks for confirmation. Declining the discard keeps the
                    // text and reopens the popup with it by calling AddMessage again; accepting
                    // clears the message.
                    MessageBox.ShowConfirmation(Strings.Cancel, Strings.DiscardMessageConfirmation, Strings.CommandYes, Strings.CommandNo, confirm =>
                    {
                        if (!confirm)
                        {
                            // Writes the field rather than the property, so no change is raised
                            // here; the value only seeds the reopened popup.
                            this.supportMessage = message;
                            this.AddMessage();
                        }
                        else
                        {
                            this.supportMessage = string.Empty;
                        }
                    });
                }
            });
        }

        /// <summary>Called when the user wants to go to the previous question.</summary>
        private void Rewind()
        {
            // Logs before clearing IsCompleted. Selections and typed text are left as they were,
            // so returning to this step shows the earlier answer.
            this.Analytics.OnSupportTreeRewind();
            this.IsCompleted = false;
        }

        /// <summary>Called when the user wants to pick an object.</summary>
        private void Picker()
        {
            // Picks the chooser by item type; non-picker types fall to the default branch and
            // nothing opens.
            switch (this.item.Type)
            {
                case SupportTreeItemType.AccountPicker:
                    this.PickAccount();
                    break;
                case SupportTreeItemType.BalancePicker:
                    this.PickBalance();
                    break;
                case SupportTreeItemType.BillPicker:
                    this.PickBill();
                    break;
                case SupportTreeItemType.ChoicePicker:
                    this.PickChoice();
                    break;
                case SupportTreeItemType.PaydayPicker:
                    this.PickPayday();
                    break;
                case SupportTreeItemType.BillerPicker:
                    this.PickBiller();
                    break;
                case SupportTreeItemType.BillPayReceiptPicker:
                    this.PickReceipt();
                    break;
                default:
                    break;
            }
        }

        /// <summary>Picks an account.</summary>
        private void PickAccount()
        {
            // Opens the account chooser with the current account preselected. The callback sets
            // the field directly, completes the step, and then runs the full refresh that updates
            // PickerText, Summary and formatted text.
            this.Navigator.ChooseSupportAccount(
                this.selectedAccount,
                account =>
                {
                    this.selectedAccount = account;
                    this.Submit();
                    this.OnPropertyChanged(string.Empty);
                },
                null);
        }

        /// <summary>Picks a biller.</summary>
        private void PickBiller()
        {
            // Same pattern for billers. The chosen biller then drives the Biller tokens and is the
            // biller passed to the balance and bill choosers.
            this.Navigator.ChooseSupportBiller(
                this.selectedBiller,
                biller =>
                {
                    this.selectedBiller = biller;
                    this.Submit();
                    this.OnPropertyChanged(string.Empty);
                },
                null);
        }

        /// <summary>Picks a balance.</summary>
        private void PickBalance()
        {
            // Passes the biller selected on this instance along with the current balance; if no
            // biller was set, the chooser receives null for it.
            this.Navigator.ChooseSupportBalance(
                this.selectedBiller,
                this.selectedBalance,
                balance =>
                {
                    this.selectedBalance = balance;
                    this.Submit();
                    this.OnPropertyChanged(string.Empty);
                },
                null);
        }

        /// <summary>Picks a bill.</summary>
        private void PickBill()
        {
            // Like PickBalance, passes the selected biller and the current bill; the chosen bill
            // also decides whether NextId uses FallbackId.
            this.Navigator.ChooseSupportBill(
                this.selectedBiller,
                this.selectedBill,
                bill =>
                {
                    this.selectedBill = bill;
                    this.Submit();
                    this.OnPropertyChanged(string.Empty);
                },
                null);
        }

        /// <summary>Picks a pay date.</summary>
        private void PickPayday()
        {
            // Same store, complete and refresh pattern, applied to pay dates.
            this.Navigator.ChooseSupportPayday(
                this.selectedPayday,
                payday =>
                {
                    this.selectedPayday = payday;
                    this.Submit();
                    this.OnPropertyChanged(string.Empty);
                },
                null);
        }

        /// <summary>Picks a receipt.</summary>
        private void PickReceipt()
        {
            // Same pattern for receipts; the chosen receipt feeds the Receipt tokens and the
            // ReceiptId in ToAnswer.
            this.Navigator.ChooseSupportReceipt(
                this.selectedReceipt,
                receipt =>
                {
                    this.selectedReceipt = receipt;
                    this.Submit();
                    this.OnPropertyChanged(string.Empty);
                },
                null);
        }

        /// <summary>Picks a choice.</summary>
        private void PickChoice()
        {
            // The chooser receives formatted descriptions in the filtered order built by
            // PopulateChoices.
            string[] descriptions = this.choices.Select(c => this.Format(c.Description)).ToArray();
            this.Navigator.ChooseSupportChoice(
                descriptions,
                this.selectedChoice == null ? null : this.selectedChoice.Description,
                desc =>
                {
                    // Maps the picked text back by formatting each choice again and taking the
                    // first match. Two choices that format to the same text resolve to the earlier
                    // one, and no match leaves selectedChoice null.
                    this.selectedChoice = this.choices.FirstOrDefault(c => this.Format(c.Description) == desc);
                    this.Submit();
                    this.OnPropertyChanged(string.Empty);
                },
                null);
        }

        /// <summary>Formats replacement text by substituting account, bill, or payday information.</summary>
        /// <param name="text">The text to format.</param>
        /// <returns>The output string.</returns>
        private string Format(string text)
        {
            // Null or empty text is returned unchanged without running the regex.
            if (string.IsNullOrEmpty(text))
            {
                return text;
            }

            // Only the source and property pairs listed in ReplacementRegex are replaced, such as
            // {Bill.Status}; braces around any other name stay in the text as written.
            return ReplacementRegex.Replace(
                text,
                match =>
                {
                    // For {Biller.LoginUrl}, the braces are trimmed and the text is split at the
                    // first dot into at most two parts. This yields Biller and LoginUrl, which
                    // choose the formatter and the property.
                    string[] parts = match.Value.Trim('{', '}').Split(new[] { '.' }, 2);
                    switch (parts[0])
                    {
                        case "Account":
                            return this.FormatAccountProperty(parts[1]);
                        case "Balance":
                            return this.FormatBalanceProperty(parts[1]);
                        case "Bill":
                            return this.FormatBillProperty(parts[1]);
                        case "Biller":
                            return this.FormatBillerProperty(parts[1]);
                        case "Payday":
                            return this.FormatPaydayProperty(parts[1]);
                        case "Receipt":
                            return this.FormatReceiptProperty(parts[1]);
                        default:
                            // Logs a warning and substitutes an empty string when the source name
                            // has no formatter.
                            this.LogWarning("Unknown source in support problem text: {0}", parts[0]);
                            return string.Empty;
                    }
                });
        }

        /// <summary>Formats a property from the account.</summary>
        /// <param name="property">The property to format.</param>
        /// <returns>The output string.</returns>
        private string FormatAccountProperty(string property)
        {
            // Each formatter returns null when its selection is not set. For a property name it
            // does not know, it logs a warning and returns an empty string.
            switch (property)
            {
                case "DisplayName":
                    return this.selectedAccount == null ? null : this.selectedAccount.DisplayName;
                case "Id":
                    return this.selectedAccount == null ? null : this.selectedAccount.Id;
                default:
                    this.LogWarning("Unknown formatter in support problem text: {0}", property);
                    return string.Empty;
            }
        }

        /// <summary>Formats a property from the biller.</summary>
        /// <param name="property">The property to format.</param>
        /// <returns>The output string.</returns>
        private string FormatBillerProperty(string property)
        {
            switch (property)
            {
                case "CreateAccountUrl":
                    // URL properties come from the biller's own getters, so Navigate can open them
                    // once Format has replaced the token.
                    return this.selectedBiller == null ? null : this.selectedBiller.GetCreateAccountUrl();
                case "DisplayName":
                    return this.selectedBiller == null ? null : this.selectedBiller.DisplayName;
                case "Id":
                    return this.selectedBiller == null ? null : this.selectedBiller.Id;
                case "LoginUrl":
                    return this.selectedBiller == null ? null : this.selectedBiller.GetLoginUrl();
                case "ResetPasswordUrl":
                    return this.selectedBiller == null ? null : this.selectedBiller.GetResetPasswordUrl();
                case "SyncStatus":
                    // Enum values render through ToString as their member names, which condition
                    // operands must match exactly.
                    return this.selectedBiller == null ? null : this.selectedBiller.SyncStatus.ToString();
                case "Type":
                    return this.selectedBiller == null ? null : this.selectedBiller.Type.ToString();
                case "WebsiteUrl":
                    return this.selectedBiller == null ? null : this.selectedBiller.GetWebsiteUrl();
                default:
                    this.LogWarning("Unknown formatter in support problem text: {0}", property);
                    return string.Empty;
            }
        }

        /// <summary>Formats a property of a balance.</summary>
        /// <param name="property">The property to format.</param>
        /// <returns>The output string.</returns>
        private string FormatBalanceProperty(string property)
        {
            switch (property)
            {
                case "DisplayName":
                    return this.selectedBalance == null ? null : this.selectedBalance.DisplayName;
                case "Id":
                    return this.selectedBalance == null ? null : this.selectedBalance.Id;
                default:
                    this.LogWarning("Unknown formatter in support problem text: {0}", property);
                    return string.Empty;
            }
        }

        /// <summary>Formats a property of a bill.</summary>
        /// <param name="property">The property to format.</param>
        /// <returns>The output string.</returns>
        private string FormatBillProperty(string property)
        {
            switch (property)
            {
                case "Id":
                    return this.selectedBill == null ? null : this.selectedBill.Id;
                case "IsDismissed":
                    // Bool properties render as True or False. For example, {Bill.IsPaid}==True
                    // keeps a choice only when the selected bill reports being paid.
                    return this.selectedBill == null ? null : this.selectedBill.Dismissed.ToString();
                case "IsPaid":
                    return this.selectedBill == null ? null : this.selectedBill.IsPaid().ToString();
                case "IsSkipped":
                    return this.selectedBill == null ? null : this.selectedBill.Skipped.ToString();
                case "Status":
                    return this.selectedBill == null ? null : this.selectedBill.Status.ToString();
                case "VirtualBankUsed":
                    return this.selectedBill == null ? null : this.selectedBill.VirtualBankUsed.ToString();
                case "VirtualCardUsed":
                    return this.selectedBill == null ? null : this.selectedBill.VirtualCardUsed.ToString();
                default:
                    this.LogWarning("Unknown formatter in support problem text: {0}", property);
                    return string.Empty;
            }
        }

        /// <summary>Formats a property of pay dates.</summary>
        /// <param name="property">The property to format.</param>
        /// <returns>The output string.</returns>
        private string FormatPaydayProperty(string property)
        {
            switch (property)
            {
                case "DisplayName":
                    // Pay dates expose only their display name and id to tokens.
                    return this.selectedPayday == null ? null : this.selectedPayday.DisplayName;
                case "Id":
                    return this.selectedPayday == null ? null : this.selectedPayday.Id;
                default:
                    this.LogWarning("Unknown formatter in support problem text: {0}", property);
                    return string.Empty;
            }
        }

        /// <summary>Formats a property of a receipt.</summary>
        /// <param name="property">The property to format.</param>
        /// <returns>The output string.</returns>
        private string FormatReceiptProperty(string property)
        {
            switch (property)
            {
                case "BillDisplayName":
                    return this.selectedReceipt == null ? null : this.selectedReceipt.BillDisplayName;
                case "BillerDisplayName":
                    return this.selectedReceipt == null ? null : this.selectedReceipt.BillerDisplayName;
                case "Hold":
                    // Hold, Status and the usage flags of a receipt are rendered through ToString,
                    // the same way as the bill flags.
                    return this.selectedReceipt == null ? null : this.selectedReceipt.Hold.ToString();
                case "Id":
                    return this.selectedReceipt == null ? null : this.selectedReceipt.Id;
                case "Status":
                    return this.selectedReceipt == null ? null : this.selectedReceipt.Status.ToString();
                case "VirtualBankUsed":
                    return this.selectedReceipt == null ? null : this.selectedReceipt.VirtualBankUsed.ToString();
                case "VirtualCardUsed":
                    return this.selectedReceipt == null ? null : this.selectedReceipt.VirtualCardUsed.ToString();
                default:
                    this.LogWarning("Unknown formatter in support problem text: {0}", property);
                    return string.Empty;
            }
        }
    }
}

/*
 * Presents one step of a support tree as a bindable control that wraps an MBSupportTreeStepView.
 * The constructor stores the step type and then builds three child areas once: the main form, a
 * completed summary row and a progress spinner, with the form's middle block chosen by the type.
 * Each value property stores a field and raises a change notification. Its paired Binding property
 * makes this control the binding's target, so an outside source can feed that value, and the child
 * controls bind back to these properties by name. Taps on child controls run the command
 * properties through a helper that tolerates null. Disposal releases every value binding before
 * the base disposal runs.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using Dorladex;
using Dorladex.Data;
using Dorladex.Models;
using Dorladex.Resources;

namespace Dorladex.Controls.Specialized
{
    /// <summary>
    /// Almost every value property comes as a pair: a plain property that child controls bind to,
    /// and a ...Binding property through which a source outside pushes values in. Each setter
    /// compares with the stored value and returns early when nothing changed, so a repeated
    /// assignment raises no notification.
    /// </summary>
    internal class SupportTreeStepView : Control<MBSupportTreeStepView>
    {
        #region Constructors
        /// <summary>
        /// The base receives a newly created MBSupportTreeStepView, and View refers to it from then
        /// on. Nothing is laid out until InitializeTheme runs at the end of this constructor.
        /// </summary>
        public SupportTreeStepView(SupportTreeItemType type)
            : base(new MBSupportTreeStepView())
        {
            // The type must be stored before InitializeTheme, because InitializeContent switches
            // on it to pick the step body. If these two lines were swapped, every step would be
            // built from whatever value the field held by default.
            this.type = type;
            InitializeTheme();
        }
        #endregion

        #region Properties
        /// <summary>
        /// Tapping the completed summary row runs this command. The row's lambda reads the
        /// rewindCommand field at tap time, so a command assigned after construction still takes
        /// effect, and leaving it null makes the tap do nothing.
        /// </summary>
        public ICommand RewindCommand
        {
            get
            {
                return rewindCommand;
            }
            set
            {
                if (rewindCommand != value)
                {
                    rewindCommand = value;
                    OnPropertyChanged("RewindCommand");
                }
            }
        }

        /// <summary>
        /// The navigation link's lambda reads this field when the link is tapped and passes null as
        /// the parameter. The link itself is hidden through NavigationText, not through this
        /// command.
        /// </summary>
        public ICommand NavigationCommand
        {
            get
            {
                return navigationCommand;
            }
            set
            {
                if (navigationCommand != value)
                {
                    navigationCommand = value;
                    OnPropertyChanged("NavigationCommand");
                }
            }
        }

        /// <summary>
        /// Only the picker-style step types build the button that runs this command, so on Help,
        /// Input or BillerIssue steps a value assigned here is stored but no tap reaches it.
        /// </summary>
        public ICommand PickerCommand
        {
            get
            {
                return pickerCommand;
            }
            set
            {
                if (pickerCommand != value)
                {
                    pickerCommand = value;
                    OnPropertyChanged("PickerCommand");
                }
            }
        }

        /// <summary>
        /// The submit button runs this command with a null parameter. Whether the tap can happen at
        /// all depends on IsSubmitVisible and IsSubmitEnabled, not on the command.
        /// </summary>
        public ICommand SubmitCommand
        {
            get
            {
                return submitCommand;
            }
            set
            {
                if (submitCommand != value)
                {
                    submitCommand = value;
                    OnPropertyChanged("SubmitCommand");
                }
            }
        }

        /// <summary>
        /// Unlike the other commands, this one receives an argument: the HelpTopic of the table row
        /// that was tapped. Only Help steps build that table.
        /// </summary>
        public ICommand HelpCommand
        {
            get
            {
                return helpCommand;
            }
            set
            {
                if (helpCommand != value)
                {
                    helpCommand = value;
                    OnPropertyChanged("HelpCommand");
                }
            }
        }

        /// <summary>
        /// The Learn more button in the biller issue notice runs this command with the current
        /// BillerIssue value as its parameter.
        /// </summary>
        public ICommand IssueCommand
        {
            get
            {
                return issueCommand;
            }
            set
            {
                if (issueCommand != value)
                {
                    issueCommand = value;
                    OnPropertyChanged("IssueCommand");
                }
            }
        }

        /// <summary>
        /// This is the only command that the child controls reach through a CommandBinding rather
        /// than a lambda, so the message button depends on the change notification raised here to
        /// pick up a new value.
        /// </summary>
        public ICommand AddMessageCommand
        {
            get
            {
                return addMessageCommand;
            }
            set
            {
                if (addMessageCommand != value)
                {
                    addMessageCommand = value;
                    OnPropertyChanged("AddMessageCommand");
                }
            }
        }

        /// <summary>
        /// A reference comparison decides whether to notify, so assigning the same BillerIssue
        /// object again does nothing. The value is read when Learn more is tapped.
        /// </summary>
        public BillerIssue BillerIssue
        {
            get
            {
                return billerIssue;
            }
            set
            {
                if (billerIssue != value)
                {
                    billerIssue = value;
                    OnPropertyChanged("BillerIssue");
                }
            }
        }

        public Binding BillerIssueBinding
        {
            get
            {
                return billerIssueBinding;
            }
            set
            {
                if (billerIssueBinding != value)
                {
                    // The old binding is disposed before it is replaced, so it stops pushing
                    // values into this control. Assigning null only detaches it, and the
                    // BillerIssue value stays as it was.
                    if (billerIssueBinding != null) { billerIssueBinding.Dispose(); }
                    billerIssueBinding = value;
                    if (billerIssueBinding != null)
                    {
                        // Target and TargetPath must be set before UpdateTarget, or the first pull
                        // of the source value would have nowhere to go. UpdateTarget copies the
                        // current source value in at once, so the property is correct before any
                        // source change fires.
                        billerIssueBinding.Target = this;
                        billerIssueBinding.TargetPath = "BillerIssue";
                        billerIssueBinding.UpdateTarget();
                    }
                    // The notification is also raised when null is assigned, so observers learn
                    // that the binding was removed as well as replaced.
                    OnPropertyChanged("BillerIssueBinding");
                }
            }
        }

        /// <summary>
        /// Only replacing the whole collection goes through this setter. Adding or removing items
        /// in the same ObservableCollection raises no HelpTopics change here. The help table's
        /// ItemsBinding is the only consumer.
        /// </summary>
        public ObservableCollection<HelpTopic> HelpTopics
        {
            get
            {
                return helpTopics;
            }
            set
            {
                if (helpTopics != value)
                {
                    helpTopics = value;
                    OnPropertyChanged("HelpTopics");
                }
            }
        }

        /// <summary>
        /// This follows the same dispose, attach and pull order as BillerIssueBinding. The pulled
        /// collection then reaches the help table through the HelpTopics notification.
        /// </summary>
        public Binding HelpTopicsBinding
        {
            get
            {
                return helpTopicsBinding;
            }
            set
            {
                if (helpTopicsBinding != value)
                {
                    if (helpTopicsBinding != null) { helpTopicsBinding.Dispose(); }
                    helpTopicsBinding = value;
                    if (helpTopicsBinding != null)
                    {
                        helpTopicsBinding.Target = this;
                        helpTopicsBinding.TargetPath = "HelpTopics";
                        helpTopicsBinding.UpdateTarget();
                    }
                    OnPropertyChanged("HelpTopicsBinding");
                }
            }
        }

        /// <summary>
        /// The question text for this step. Two controls bind to it: the centred label at the top
        /// of the form and the title of the completed summary row, so a single assignment updates
        /// both.
        /// </summary>
        public string Description
        {
            get
            {
                return description;
            }
            set
            {
                if (description != value)
                {
                    description = value;
                    OnPropertyChanged("Description");
                }
            }
        }

        public Binding DescriptionBinding
        {
            get
            {
                return descriptionBinding;
            }
            set
            {
                if (descriptionBinding != value)
                {
                    if (descriptionBinding != null) { descriptionBinding.Dispose(); }
                    descriptionBinding = value;
                    if (descriptionBinding != null)
                    {
                        descriptionBinding.Target = this;
                        descriptionBinding.TargetPath = "Description";
                        descriptionBinding.UpdateTarget();
                    }
                    OnPropertyChanged("DescriptionBinding");
                }
            }
        }

        /// <summary>
        /// Two places show this value: the subtitle of the completed summary row, cut to one line,
        /// and the text of the biller issue notice on BillerIssue steps.
        /// </summary>
        public string Summary
        {
            get
            {
                return summary;
            }
            set
            {
                if (summary != value)
                {
                    summary = value;
                    OnPropertyChanged("Summary");
                }
            }
        }

        public Binding SummaryBinding
        {
            get
            {
                return summaryBinding;
            }
            set
            {
                if (summaryBinding != value)
                {
                    if (summaryBinding != null) { summaryBinding.Dispose(); }
                    summaryBinding = value;
                    if (summaryBinding != null)
                    {
                        summaryBinding.Target = this;
                        summaryBinding.TargetPath = "Summary";
                        summaryBinding.UpdateTarget();
                    }
                    OnPropertyChanged("SummaryBinding");
                }
            }
        }

        public int InputMaxLength
        {
            get
            {
                return inputMaxLength;
            }
            set
            {
                if (inputMaxLength != value)
                {
                    inputMaxLength = value;
                    OnPropertyChanged("InputMaxLength");
                }
            }
        }

        public Binding InputMaxLengthBinding
        {
            get
            {
                return inputMaxLengthBinding;
            }
            set
            {
                if (inputMaxLengthBinding != value)
                {
                    if (inputMaxLengthBinding != null) { inputMaxLengthBinding.Dispose(); }
                    inputMaxLengthBinding = value;
                    if (inputMaxLengthBinding != null)
                    {
                        inputMaxLengthBinding.Target = this;
                        inputMaxLengthBinding.TargetPath = "InputMaxLength";
                        inputMaxLengthBinding.UpdateTarget();
                    }
                    OnPropertyChanged("InputMaxLengthBinding");
                }
            }
        }

        /// <summary>
        /// Only Input steps bind this property, and they bind it two ways. The inequality check
        /// ends the round trip: when the field writes a value that equals the stored one, the
        /// setter returns without a notification, so the field and this property do not keep
        /// echoing each other.
        /// </summary>
        public string InputText
        {
            get
            {
                return inputText;
            }
            set
            {
                if (inputText != value)
                {
                    inputText = value;
                    OnPropertyChanged("InputText");
                }
            }
        }

        public Binding InputTextBinding
        {
            get
            {
                return inputTextBinding;
            }
            set
            {
                if (inputTextBinding != value)
                {
                    if (inputTextBinding != null) { inputTextBinding.Dispose(); }
                    inputTextBinding = value;
                    if (inputTextBinding != null)
                    {
                        inputTextBinding.Target = this;
                        inputTextBinding.TargetPath = "InputText";
                        inputTextBinding.UpdateTarget();
                    }
                    OnPropertyChanged("InputTextBinding");
                }
            }
        }

        /// <summary>
        /// Shown as the placeholder of the input field on Input steps.
        /// </summary>
        public string InputPlaceholder
        {
            get
            {
                return inputPlaceholder;
            }
            set
            {
                if (inputPlaceholder != value)
                {
                    inputPlaceholder = value;
                    OnPropertyChanged("InputPlaceholder");
                }
            }
        }

        public Binding InputPlaceholderBinding
        {
            get
            {
                return inputPlaceholderBinding;
            }
            set
            {
                if (inputPlaceholderBinding != value)
                {
                    if (inputPlaceholderBinding != null) { inputPlaceholderBinding.Dispose(); }
                    inputPlaceholderBinding = value;
                    if (inputPlaceholderBinding != null)
                    {
                        inputPlaceholderBinding.Target = this;
                        inputPlaceholderBinding.TargetPath = "InputPlaceholder";
                        inputPlaceholderBinding.UpdateTarget();
                    }
                    OnPropertyChanged("InputPlaceholderBinding");
                }
            }
        }

        /// <summary>
        /// IsCompleted and IsFinal together decide what the progress area shows: the spinner is
        /// visible only when both are true. For example, a completed step that is not final keeps
        /// the spinner hidden.
        /// </summary>
        public bool IsCompleted
        {
            get
            {
                return isCompleted;
            }
            set
            {
                if (isCompleted != value)
                {
                    isCompleted = value;
                    // The wrapped view is told directly, not through a binding, so its completed
                    // layout switches as soon as this property changes, while controls bound to
                    // IsCompleted hear of it only afterwards through OnPropertyChanged.
                    View.IsCompleted = value;
                    OnPropertyChanged("IsCompleted");
                }
            }
        }

        public Binding IsCompletedBinding
        {
            get
            {
                return isCompletedBinding;
            }
            set
            {
                if (isCompletedBinding != value)
                {
                    if (isCompletedBinding != null) { isCompletedBinding.Dispose(); }
                    isCompletedBinding = value;
                    if (isCompletedBinding != null)
                    {
                        isCompletedBinding.Target = this;
                        isCompletedBinding.TargetPath = "IsCompleted";
                        isCompletedBinding.UpdateTarget();
                    }
                    OnPropertyChanged("IsCompletedBinding");
                }
            }
        }

        /// <summary>
        /// IsFinal drives several parts of the form. When true it shows the message box and, if
        /// NavigationText also passes, the "or" divider. It also switches the submit label from
        /// Next to the send-message text and is one of the two conditions for the spinner.
        /// </summary>
        public bool IsFinal
        {
            get
            {
                return isFinal;
            }
            set
            {
                if (isFinal != value)
                {
                    isFinal = value;
                    // As with IsCompleted, the wrapped view gets the final flag directly before
                    // listeners are notified, so view state and bound controls both see the same
                    // value.
                    View.IsFinal = value;
                    OnPropertyChanged("IsFinal");
                }
            }
        }

        public Binding IsFinalBinding
        {
            get
            {
                return isFinalBinding;
            }
            set
            {
                if (isFinalBinding != value)
                {
                    if (isFinalBinding != null) { isFinalBinding.Dispose(); }
                    isFinalBinding = value;
                    if (isFinalBinding != null)
                    {
                        isFinalBinding.Target = this;
                        isFinalBinding.TargetPath = "IsFinal";
                        isFinalBinding.UpdateTarget();
                    }
                    OnPropertyChanged("IsFinalBinding");
                }
            }
        }

        /// <summary>
        /// The submit button's enabled state is bound to this value. While it is false, the button
        /// cannot be tapped and SubmitCommand does not run from the form.
        /// </summary>
        public bool IsSubmitEnabled
        {
            get
            {
                return isSubmitEnabled;
            }
            set
            {
                if (isSubmitEnabled != value)
                {
                    isSubmitEnabled = value;
                    OnPropertyChanged("IsSubmitEnabled");
                }
            }
        }

        public Binding IsSubmitEnabledBinding
        {
            get
            {
                return isSubmitEnabledBinding;
            }
            set
            {
                if (isSubmitEnabledBinding != value)
                {
                    if (isSubmitEnabledBinding != null) { isSubmitEnabledBinding.Dispose(); }
                    isSubmitEnabledBinding = value;
                    if (isSubmitEnabledBinding != null)
                    {
                        isSubmitEnabledBinding.Target = this;
                        isSubmitEnabledBinding.TargetPath = "IsSubmitEnabled";
                        isSubmitEnabledBinding.UpdateTarget();
                    }
                    OnPropertyChanged("IsSubmitEnabledBinding");
                }
            }
        }

        /// <summary>
        /// The message box button's enabled state is bound to this value. When it is false,
        /// AddMessageCommand cannot be reached even though the box is still shown on final steps.
        /// </summary>
        public bool IsSupportMessageEnabled
        {
            get
            {
                return isSupportMessageEnabled;
            }
            set
            {
                if (isSupportMessageEnabled != value)
                {
                    isSupportMessageEnabled = value;
                    OnPropertyChanged("IsSupportMessageEnabled");
                }
            }
        }

        public Binding IsSupportMessageEnabledBinding
        {
            get
            {
                return isSupportMessageEnabledBinding;
            }
            set
            {
                if (isSupportMessageEnabledBinding != value)
                {
                    if (isSupportMessageEnabledBinding != null) { isSupportMessageEnabledBinding.Dispose(); }
                    isSupportMessageEnabledBinding = value;
                    if (isSupportMessageEnabledBinding != null)
                    {
                        isSupportMessageEnabledBinding.Target = this;
                        isSupportMessageEnabledBinding.TargetPath = "IsSupportMessageEnabled";
                        isSupportMessageEnabledBinding.UpdateTarget();
                    }
                    OnPropertyChanged("IsSupportMessageEnabledBinding");
                }
            }
        }

        /// <summary>
        /// The visibility binding sits on the whole submit grid, so hiding it removes the 20-unit
        /// spacer and the padding along with the button.
        /// </summary>
        public bool IsSubmitVisible
        {
            get
            {
                return isSubmitVisible;
            }
            set
            {
                if (isSubmitVisible != value)
                {
                    isSubmitVisible = value;
                    OnPropertyChanged("IsSubmitVisible");
                }
            }
        }

        public Binding IsSubmitVisibleBinding
        {
            get
            {
                return isSubmitVisibleBinding;
            }
            set
            {
                if (isSubmitVisibleBinding != value)
                {
                    if (isSubmitVisibleBinding != null) { isSubmitVisibleBinding.Dispose(); }
                    isSubmitVisibleBinding = value;
                    if (isSubmitVisibleBinding != null)
                    {
                        isSubmitVisibleBinding.Target = this;
                        isSubmitVisibleBinding.TargetPath = "IsSubmitVisible";
                        isSubmitVisibleBinding.UpdateTarget();
                    }
                    OnPropertyChanged("IsSubmitVisibleBinding");
                }
            }
        }

        /// <summary>
        /// The navigation text is bound twice. It supplies the link's label and, through
        /// EmptyToHiddenConverter, the visibility of the navigation row and one input of the "or"
        /// divider's visibility.
        /// </summary>
        public string NavigationText
        {
            get
            {
                return navigationText;
            }
            set
            {
                if (navigationText != value)
                {
                    navigationText = value;
                    OnPropertyChanged("NavigationText");
                }
            }
        }

        public Binding NavigationTextBinding
        {
            get
            {
                return navigationTextBinding;
            }
            set
            {
                if (navigationTextBinding != value)
                {
                    if (navigationTextBinding != null) { navigationTextBinding.Dispose(); }
                    navigationTextBinding = value;
                    if (navigationTextBinding != null)
                    {
                        navigationTextBinding.Target = this;
                        navigationTextBinding.TargetPath = "NavigationText";
                        navigationTextBinding.UpdateTarget();
                    }
                    OnPropertyChanged("NavigationTextBinding");
                }
            }
        }

        public string PickerText
        {
            get
            {
                return pickerText;
            }
            set
            {
                if (pickerText != value)
                {
                    pickerText = value;
                    OnPropertyChanged("PickerText");
                }
            }
        }

        public Binding PickerTextBinding
        {
            get
            {
                return pickerTextBinding;
            }
            set
            {
                if (pickerTextBinding != value)
                {
                    if (pickerTextBinding != null) { pickerTextBinding.Dispose(); }
                    pickerTextBinding = value;
                    if (pickerTextBinding != null)
                    {
                        pickerTextBinding.Target = this;
                        pickerTextBinding.TargetPath = "PickerText";
                        pickerTextBinding.UpdateTarget();
                    }
                    OnPropertyChanged("PickerTextBinding");
                }
            }
        }

        /// <summary>
        /// This is the placeholder text of the picker button that the picker-style step types
        /// build.
        /// </summary>
        public string PickerPlaceholder
        {
            get
            {
                return pickerPlaceholder;
            }
            set
            {
                if (pickerPlaceholder != value)
                {
                    pickerPlaceholder = value;
                    OnPropertyChanged("PickerPlaceholder");
                }
            }
        }

        public Binding PickerPlaceholderBinding
        {
            get
            {
                return pickerPlaceholderBinding;
            }
            set
            {
                if (pickerPlaceholderBinding != value)
                {
                    if (pickerPlaceholderBinding != null) { pickerPlaceholderBinding.Dispose(); }
                    pickerPlaceholderBinding = value;
                    if (pickerPlaceholderBinding != null)
                    {
                        pickerPlaceholderBinding.Target = this;
                        pickerPlaceholderBinding.TargetPath = "PickerPlaceholder";
                        pickerPlaceholderBinding.UpdateTarget();
                    }
                    OnPropertyChanged("PickerPlaceholderBinding");
                }
            }
        }

        /// <summary>
        /// Derived only from the type passed to the constructor, so it never changes and raises no
        /// change notification. Only Input steps treat the extra message as optional, and the
        /// message box label switches its text on this.
        /// </summary>
        public bool IsSupportMessageOptional
        {
            get
            {
                // For example, an Input step returns true and the message label reads the optional
                // prompt, while a Picker or Help step returns false and reads the plain prompt.
                // Because the value is fixed, the label's binding only needs its first read.
                switch (type)
                {
                    case SupportTreeItemType.Input:
                        return true;
                    default:
                        return false;
                }
            }
        }

        public string SupportMessage
        {
            get
            {
                return supportMessage;
            }
            set
            {
                if (supportMessage != value)
                {
                    supportMessage = value;
                    OnPropertyChanged("SupportMessage");
                }
            }
        }

        public Binding SupportMessageBinding
        {
            get
            {
                return supportMessageBinding;
            }
            set
            {
                if (supportMessageBinding != value)
                {
                    if (supportMessageBinding != null) { supportMessageBinding.Dispose(); }
                    supportMessageBinding = value;
                    if (supportMessageBinding != null)
                    {
                        supportMessageBinding.Target = this;
                        supportMessageBinding.TargetPath = "SupportMessage";
                        supportMessageBinding.UpdateTarget();
                    }
                    OnPropertyChanged("SupportMessageBinding");
                }
            }
        }

        public int SupportMessageMaxLength
        {
            get
            {
                return supportMessageMaxLength;
            }
            set
            {
                if (supportMessageMaxLength != value)
                {
                    supportMessageMaxLength = value;
                    OnPropertyChanged("SupportMessageMaxLength");
                }
            }
        }

        public Binding SupportMessageMaxLengthBinding
        {
            get
            {
                return supportMessageMaxLengthBinding;
            }
            set
            {
                if (supportMessageMaxLengthBinding != value)
                {
                    if (supportMessageMaxLengthBinding != null) { supportMessageMaxLengthBinding.Dispose(); }
                    supportMessageMaxLengthBinding = value;
                    if (supportMessageMaxLengthBinding != null)
                    {
                        supportMessageMaxLengthBinding.Target = this;
                        supportMessageMaxLengthBinding.TargetPath = "SupportMessageMaxLength";
                        supportMessageMaxLengthBinding.UpdateTarget();
                    }
                    OnPropertyChanged("SupportMessageMaxLengthBinding");
                }
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Every value binding is set to null, which disposes it through its setter, so no source
        /// can keep writing into a disposed control. The command properties hold plain references
        /// with no binding to release.
        /// </summary>
        protected override void OnDisposed()
        {
            BillerIssueBinding = null;
            DescriptionBinding = null;
            HelpTopicsBinding = null;
            InputMaxLengthBinding = null;
            InputPlaceholderBinding = null;
            InputTextBinding = null;
            IsCompletedBinding = null;
            IsFinalBinding = null;
            IsSubmitEnabledBinding = null;
            IsSupportMessageEnabledBinding = null;
            IsSubmitVisibleBinding = null;
            NavigationTextBinding = null;
            PickerPlaceholderBinding = null;
            PickerTextBinding = null;
            SummaryBinding = null;
            SupportMessageBinding = null;
            // Each assignment goes through the matching setter, which disposes the old binding and
            // then raises a change notification for the binding property.
            SupportMessageMaxLengthBinding = null;
            
            // The base disposal runs last, so bindings are released while the child controls still
            // exist.
            base.OnDisposed();
        }

        /// <summary>
        /// Any command may be unset, and a null command makes the tap do nothing instead of
        /// throwing.
        /// </summary>
        private void ExecuteCommand(ICommand command, object parameter)
        {
            if (command != null)
            {
                command.Execute(parameter);
            }
        }

        /// <summary>
        /// The three child controls are created and registered before any content is built, because
        /// the Initialize methods add rows to content and set up contentCompleted and
        /// contentProgress, which would be null otherwise.
        /// </summary>
        private void InitializeTheme()
        {
            // content and contentProgress are stored in Grid-typed fields. Later code uses only
            // the grid Add calls on them, so the concrete FormGrid and VerticalGrid types matter
            // only here.
            contentCompleted = new FormButton();
            contentProgress = new VerticalGrid();
            content = new FormGrid();
            // AddControl registers each child with this control, and AddContent,
            // AddCompletedContent and AddProgressContent place their views into the three areas of
            // the wrapped view. The view shows one area or another depending on IsCompleted and
            // IsFinal.
            AddControl(content);
            AddControl(contentCompleted);
            AddControl(contentProgress);
            View.AddContent(content.View);
            View.AddCompletedContent(contentCompleted.View);
            View.AddProgressContent(contentProgress.View);
            // Each Initialize call fills only its own child: content, contentCompleted or
            // contentProgress. None of them adds rows to another child.
            InitializeContent();
            InitializeCompletedContent();
            InitializeProgressContent();
        }

        /// <summary>
        /// Rows are stacked in the order they are added, so the order of the calls below is the
        /// order on screen: question text, navigation link, "or" image, the type-specific block,
        /// message box, then submit button.
        /// </summary>
        private void InitializeContent()
        {
            // A fixed 15-unit spacer sits above the question label at the top of the form.
            content.Add(MBGridSizing.Fixed, 15);
            content.Add(MBGridSizing.Auto, new Label()
            {
                Font = Fonts.FontNormal,
                Padding = new MBThickness(0, 20, 0, Paddings.PageRight),
                TextAlignment = MBTextAlignment.Center,
                TextBinding = new Binding(this, "Description"),
            });
            // The visibility binding sits on the whole grid, so when the converter hides it, the
            // 20-unit spacer above the link disappears too.
            VerticalGrid navigationGrid = new VerticalGrid()
            {
                IsVisibleBinding = new Binding(this, "NavigationText", new EmptyToHiddenConverter()),
            };
            navigationGrid.Add(MBGridSizing.Fixed, 20);
            navigationGrid.Add(MBGridSizing.Auto, MBGridAlignment.Center, new TextButton()
            {
                Command = new Command(() =>
                {
                    // The lambda reads the navigationCommand field when the link is tapped, not
                    // when it is built, so a command assigned later is still the one that runs.
                    ExecuteCommand(navigationCommand, null);
                }),
                Font = Fonts.FontNormalBold,
                TextBinding = new Binding(this, "NavigationText"),
            });
            content.Add(MBGridSizing.Auto, navigationGrid);
            // The "or" divider shows only when the step is final and also has a navigation link,
            // because it separates the link from the message and send controls below.
            VerticalGrid orGrid = new VerticalGrid()
            {
                IsVisibleBinding = new MultiBinding(new Binding[]
                    {
                        new Binding(this, "IsFinal"),
                        new Binding(this, "NavigationText", new EmptyToHiddenConverter()),
                    },
                    new MultiBooleanAndToBooleanConverter()),
            };
            orGrid.Add(MBGridSizing.Fixed, 20);
            orGrid.Add(MBGridSizing.Auto, MBGridAlignment.Center, new ImageView()
            {
                Image = new MBImage("Images/or"),
                ImageColor = Colors.BlackText,
            });
            content.Add(MBGridSizing.Auto, orGrid);
            // Only one type-specific block is added. A type not listed here, for example one added
            // later, gets no body and goes straight from the header rows to the message box.
            switch (type)
            {
                // Help steps get the topic table and a second "or" image, which sits just above
                // the message box row.
                case SupportTreeItemType.Help:
                    InitializeHelpContent();
                    break;
                // These seven types share one body, a single picker button. For example, a
                // Timezone step and a Payment step look the same, and only the placeholder text
                // and the command the button runs can differ between them.
                case SupportTreeItemType.Airline:
                case SupportTreeItemType.Checklist:
                case SupportTreeItemType.Payment:
                case SupportTreeItemType.Picker:
                case SupportTreeItemType.Source:
                case SupportTreeItemType.Timezone:
                case SupportTreeItemType.Tips:
                    InitializePickerContent();
                    break;
                // Only Input steps get a text field, and only they make IsSupportMessageOptional
                // true.
                case SupportTreeItemType.Input:
                    InitializeTextInputContent();
                    break;
                // BillerIssue steps show the notice with its Learn more link and a 20-unit spacer
                // below it.
                case SupportTreeItemType.BillerIssue:
                    InitializeBillerIssueContent();
                    break;
            }
            // The message box is added after the type-specific block and before the submit button
            // for every step type. It is itself shown only on final steps.
            InitializeSupportContent();
            VerticalGrid submitGrid = new VerticalGrid()
            {
                Padding = new MBThickness(0, 20, 0, Paddings.PageRight),
                IsVisibleBinding = new Binding(this, "IsSubmitVisible"),
            };
            submitGrid.Add(MBGridSizing.Fixed, 20);
            submitGrid.Add(MBGridSizing.Auto, new Button(MBButtonStyle.Theme)
            {
                Command = new Command(() =>
                {
                    ExecuteCommand(submitCommand, null);
                }),
                IsEnabledBinding = new Binding(this, "IsSubmitEnabled"),
                TextBinding = new Binding(this, "IsFinal", new BooleanToStringConverter(Strings.CommandSendMessage, Strings.CommandNext)),
            });
            // Because this row is added last, the submit button is always the bottom row of the
            // form, whatever the step type.
            content.Add(MBGridSizing.Auto, submitGrid);
        }

        /// <summary>
        /// Builds the message box from the inside out: a label between two star rows in a grid, the
        /// grid inside a transparent button, and the button inside a bordered frame with square
        /// corners. The frame goes into a 60-unit row.
        /// </summary>
        private void InitializeSupportContent()
        {
            // The whole message area shows only when IsFinal is true, even though its row of fixed
            // height stays in the grid.
            Border supportBorder = new Border()
            {
                BorderThickness = new MBThickness(0.5f, 0.5f, 0.5f, 0.5f),
                BorderColor = Colors.InputFieldBorder,
                IsVisibleBinding = new Binding(this, "IsFinal"),
                Corners = MBCorners.None,
            };
            // The message box is a button that opens the message entry through AddMessageCommand.
            // It does not contain a text field, so SupportMessage is not edited here.
            Button supportButton = new Button(MBButtonStyle.ContentTransparent)
            {
                CommandBinding = new Binding(this, "AddMessageCommand"),
                IsEnabledBinding = new Binding(this, "IsSupportMessageEnabled"),
            };
            VerticalGrid supportGrid = new VerticalGrid();
            // The star rows above and below the label centre the prompt vertically in the 60-unit
            // box.
            supportGrid.Add(MBGridSizing.Star, 1);
            // The label is aligned to the start of its row, and its text is left aligned, so the
            // prompt lines up with the left edge of the box.
            supportGrid.Add(MBGridSizing.Auto, MBGridAlignment.Start,
                new Label()
            {
                TextBinding = new Binding(this, "IsSupportMessageOptional", new BooleanToStringConverter(Strings.TypeAMessageOptional, Strings.TypeAMessage)),
                Font = Fonts.FontNormal,
                TextColor = Colors.GrayText,
                TextAlignment = MBTextAlignment.Left,
                Padding = new MBThickness(0, 10, 0, 10),

            });
            supportGrid.Add(MBGridSizing.Star, 1);
            // The nesting has to be done in this order: the grid goes into the button, and the
            // filled button goes into the border, before the border is added to content below.
            supportButton.AddControlView(supportGrid);
            supportBorder.AddControlView(supportButton);
            // A 20-unit gap, then a fixed 60-unit row for the message box. Both rows are added
            // even when the border is hidden.
            content.Add(MBGridSizing.Fixed, 20);
            content.Add(MBGridSizing.Fixed, 60, supportBorder);
            
        }

        /// <summary>
        /// Help steps list the topics in a table that does not scroll, so the outer page does the
        /// scrolling, and then add a second "or" image so the message area below reads as the
        /// alternative.
        /// </summary>
        private void InitializeHelpContent()
        {
            // The Help block starts with a 20-unit gap, then the topics heading with 20 more units
            // of top padding, then 15 units before the table.
            content.Add(MBGridSizing.Fixed, 20);
            content.Add(MBGridSizing.Auto, new Label()
            {
                Font = Fonts.FontSmallBold,
                Padding = new MBThickness(0, 20, 0, 0),
                Text = Strings.HelpTopics,
            });
            content.Add(MBGridSizing.Fixed, 15);
            content.Add(MBGridSizing.Auto, new TableView<HelpTopic>()
            {
                Command = new Command<HelpTopic>((HelpTopic topic) =>
                {
                    // The tapped topic is passed on as the command parameter. Every other tap in
                    // this control passes null or the current biller issue.
                    ExecuteCommand(helpCommand, topic);
                }),
                IsScrollEnabled = false,
                IsStandalone = false,
                ItemsBinding = new Binding(this, "HelpTopics"),
                RenderedCallback = (TableViewCell cell, HelpTopic topic) =>
                {
                    // The callback receives each cell together with the topic it shows. It sets
                    // the fixed icon and font, then binds the details text to the topic's Summary
                    // and the main text to its Subject, so the cell follows that topic's values.
                    cell.Image = new MBImage("Images/cell_icon_news");
                    cell.ImageColor = Colors.TableViewCellImage;
                    cell.TextFont = Fonts.FontMedium;
                    cell.UpdateDetailsTextBinding(topic, "Summary");
                    cell.UpdateTextBinding(topic, "Subject");
                },
            });
            // This second "or" image appears whenever the step type is Help, whatever the value of
            // IsFinal.
            content.Add(MBGridSizing.Fixed, 20);
            content.Add(MBGridSizing.Auto, MBGridAlignment.Center, new ImageView()
            {
                Image = new MBImage("Images/or"),
                ImageColor = Colors.BlackText,
            });
        }

        /// <summary>
        /// The notice draws only left and right border edges. Its label shows Summary, the same
        /// text the completed row uses as its subtitle.
        /// </summary>
        private void InitializeBillerIssueContent()
        {
            Border issueBorder = new Border()
            {
                BorderThickness = new MBThickness(0.5f, 0, 0.5f, 0),
                Corners = MBCorners.None,
                Padding = new MBThickness(10, 15, 10, 15),
            };
            HorizontalGrid issueGrid = new HorizontalGrid();
            // The icon sits in a 25-unit column and is capped at the scaled 25 width, so a large
            // image cannot widen the row.
            issueGrid.Add(MBGridSizing.Fixed, MBGridAlignment.Start, 25, new ImageView("Images/header_error")
            {
                MaxWidth = MBMetrics.Scale(25),
                Scaling = MBImageScaling.Contain,
            });
            // A 15-unit gap separates the icon column from the text column.
            issueGrid.Add(MBGridSizing.Fixed, 15);
            // The text column stacks the Summary label, a 10-unit gap and the Learn more button,
            // all aligned to the start.
            VerticalGrid labelGrid = new VerticalGrid();
            labelGrid.Add(MBGridSizing.Auto, MBGridAlignment.Start, new Label()
            {
                Font = Fonts.FontSmall,
                TextBinding = new Binding(this, "Summary"),
            });
            labelGrid.Add(MBGridSizing.Fixed, 10);
            labelGrid.Add(MBGridSizing.Auto, MBGridAlignment.Start, new TextButton()
            {
                Font = Fonts.FontSmallBold,
                Text = Strings.CommandLearnMore,
                Command = new Command<BillerIssue>((BillerIssue issue) =>
                {
                    // The lambda's own parameter is ignored and the current billerIssue field is
                    // always passed, so the command receives whatever BillerIssue the binding last
                    // set, which may be null if no biller issue binding was attached.
                    ExecuteCommand(issueCommand, billerIssue);
                })
            });
            // The star column takes the width left after the fixed columns of 25, 15 and 10 units.
            // For example, with 300 units inside the border padding, the text gets 250.
            issueGrid.Add(MBGridSizing.Star, MBGridAlignment.Start, 1, labelGrid);
            issueGrid.Add(MBGridSizing.Fixed, 10);
            issueBorder.AddControlView(issueGrid);
            content.Add(MBGridSizing.Auto, issueBorder);
            // The trailing 20-unit spacer separates the notice from the message box rows that
            // InitializeSupportContent adds next.
            content.Add(MBGridSizing.Fixed, 20);
        }

        /// <summary>
        /// The picker button binds only the placeholder text. PickerText is not bound here, and the
        /// actual choosing happens in whatever PickerCommand opens.
        /// </summary>
        private void InitializePickerContent()
        {
            content.Add(MBGridSizing.Fixed, 20);
            content.Add(MBGridSizing.Auto, new FormButton()
            {
                Command = new Command(() =>
                {
                    // The picker lambda reads pickerCommand when the button is tapped and passes
                    // null as the parameter.
                    ExecuteCommand(pickerCommand, null);
                }),
                PlaceholderTextBinding = new Binding(this, "PickerPlaceholder"),
            });
        }

        /// <summary>
        /// This is the only field bound TwoWay, so what the user types flows back into InputText,
        /// and from there to any source attached through InputTextBinding. InputMaxLength is not
        /// applied to the field here.
        /// </summary>
        private void InitializeTextInputContent()
        {
            content.Add(MBGridSizing.Fixed, 20);
            // The input field follows a 20-unit spacer and binds its placeholder to
            // InputPlaceholder.
            content.Add(MBGridSizing.Auto, new FormInputField()
            {
                PlaceholderTextBinding = new Binding(this, "InputPlaceholder"),
                TextBinding = new Binding(this, "InputText", BindingMode.TwoWay),
            });
        }

        /// <summary>
        /// Tapping the completed summary runs RewindCommand, so the user can return to this step.
        /// The row shows the question as its title and the answer summary in a single truncated
        /// line.
        /// </summary>
        private void InitializeCompletedContent()
        {
            contentCompleted.Command = new Command(() =>
            {
                ExecuteCommand(rewindCommand, null);
            });
            // The completed row uses the completed icon tinted with the theme colour.
            contentCompleted.Image = new MBImage("Images/cell_icon_completed");
            contentCompleted.ImageColor = Colors.Theme;
            // The pressed colours of the image and subtitle equal their normal colours, so
            // pressing the row does not recolour them. Only the title gets an explicit pressed
            // colour.
            contentCompleted.ImagePressColor = Colors.Theme;
            contentCompleted.IsAdornerVisible = false;
            contentCompleted.Font = Fonts.FontSmallBold;
            contentCompleted.SubtitleBinding = new Binding(this, "Summary");
            contentCompleted.SubtitleFont = Fonts.FontNormal;
            contentCompleted.SubtitleColor = Colors.BlackText;
            contentCompleted.SubtitlePressColor = Colors.BlackText;
            // Truncation keeps a long summary on one line, so the completed row stays compact.
            contentCompleted.SubtitleTextFlow = MBTextFlow.Truncate;
            contentCompleted.TextBinding = new Binding(this, "Description");
            contentCompleted.TextPressColor = Colors.BlackText;
        }

        /// <summary>
        /// The spinner shows only when the step is both completed and final. The star rows on each
        /// side centre it vertically.
        /// </summary>
        private void InitializeProgressContent()
        {
            contentProgress.Add(MBGridSizing.Star, 1);
            contentProgress.Add(MBGridSizing.Auto, MBGridAlignment.Center, new ProgressCircle()
            {
                IsVisibleBinding = new MultiBinding(new Binding[]
                    {
                        new Binding(this, "IsCompleted"),
                        new Binding(this, "IsFinal"),
                    },
                    new MultiBooleanAndToBooleanConverter()),
                SquareSize = MBMetrics.Scale(50),
            });
            contentProgress.Add(MBGridSizing.Star, 1);
        }
        #endregion

        #region Members
        /// <summary>
        /// This is fixed at construction time, and it decides which content InitializeContent
        /// builds and the result of IsSupportMessageOptional.
        /// </summary>
        private SupportTreeItemType type;
        
        /// <summary>
        /// These three children are created in InitializeTheme and registered there with
        /// AddControl. Each Initialize method writes to exactly one of them.
        /// </summary>
        private Grid content;
        private FormButton contentCompleted;
        private Grid contentProgress;

        private string description;
        /// <summary>
        /// Every Binding field below is owned by this control. Its setter disposes the previous
        /// binding on replacement, and OnDisposed sets each one to null, which disposes it.
        /// </summary>
        private Binding descriptionBinding;
        private string summary;
        private Binding summaryBinding;

        private int inputMaxLength;
        private Binding inputMaxLengthBinding;
        /// <summary>
        /// This field is written both from outside through InputTextBinding and by the input
        /// field's two-way binding on Input steps.
        /// </summary>
        private string inputText;
        private Binding inputTextBinding;
        private string inputPlaceholder;
        private Binding inputPlaceholderBinding;

        private bool isCompleted;
        private Binding isCompletedBinding;
        /// <summary>
        /// Besides being stored here, this value and isCompleted are copied straight into the
        /// wrapped view by their setters.
        /// </summary>
        private bool isFinal;
        private Binding isFinalBinding;
        private bool isSubmitEnabled;
        private Binding isSubmitEnabledBinding;
        private bool isSubmitVisible;
        private Binding isSubmitVisibleBinding;

        private string navigationText;
        private Binding navigationTextBinding;
        private string pickerText;
        private Binding pickerTextBinding;
        private string pickerPlaceholder;
        private Binding pickerPlaceholderBinding;

        private string supportMessage;
        private Binding supportMessageBinding;
        private int supportMessageMaxLength;
        private Binding supportMessageMaxLengthBinding;
        private bool isSupportMessageEnabled;
        private Binding isSupportMessageEnabledBinding;

        /// <summary>
        /// Holds the reference last assigned. Changes inside the collection do not pass through
        /// this control.
        /// </summary>
        private ObservableCollection<HelpTopic> helpTopics;
        private Binding helpTopicsBinding;

        private BillerIssue billerIssue;
        private Binding billerIssueBinding;

        /// <summary>
        /// The button lambdas read these command fields each time they run, so the last value
        /// assigned always applies. addMessageCommand is the exception: the message button reaches
        /// it through its CommandBinding on AddMessageCommand.
        /// </summary>
        private ICommand helpCommand;
        private ICommand navigationCommand;
        private ICommand pickerCommand;
        private ICommand submitCommand;
        private ICommand rewindCommand;
        private ICommand issueCommand;
        private ICommand addMessageCommand;
        #endregion
    }
}

/*
 * Builds a reminder entry form as a vertical grid, and exposes the values it edits as
 * change-notifying properties that outside code feeds through Binding objects. The constructor
 * lays out all child controls once, and each child binds back to a property of this form by its
 * name string. So a value, command or colour goes from an assigned *Binding into a property of
 * this form and from there out to the child controls. Each *Binding setter disposes the binding it
 * replaces, points the new one at the matching property and updates it at once; the date,
 * frequency and interval bindings also pass on their validation errors. IsBranded switches a set
 * of private colour properties between white variants and the regular theme and input-field
 * colours.
 */
using System;
using Dorladex.Controls;
using Dorladex.Data;
using Dorladex.Models;
using Dorladex.Resources;

namespace Dorladex.Controls.Specialized
{
	/// <summary>
	/// Serves both as the layout container and as the binding source for its own children. The
	/// children bind to it with `new Binding (this, "...")`, so each property name used as a string
	/// in the builder methods must match a property declared here.
	/// </summary>
	internal class AddReminderBrandedForm : VerticalGrid
	{
		/// <summary>
		/// Builds the whole control tree before any outside binding is assigned. That way the
		/// children's bindings to this form already exist when a *Binding setter later pushes a
		/// value into a property.
		/// </summary>
		public AddReminderBrandedForm ()
		{
			InitializeTheme ();
		}

		#region ViewModel Properties

		/// <summary>
		/// Commands have no *Binding counterpart: the owner assigns them directly, and the setter
		/// only raises a change when a different instance is given.
		/// </summary>
		private ICommand addCommand;

		/// <summary>
		/// Bound to the large button added in InitializeTheme through its CommandBinding.
		/// </summary>
		public ICommand AddCommand
		{
			get
			{
				return addCommand;
			}
			set
			{
				if (addCommand != value)
				{
					addCommand = value;

					OnPropertyChanged ("AddCommand");
				}
			}
		}

		/// <summary>
		/// Caption of the add button; the button reads it through a binding on "AddCommandText".
		/// </summary>
		private String addCommandText;

		public String AddCommandText
		{
			get
			{
				return addCommandText;
			}
			set
			{
				if (addCommandText != value)
				{
					addCommandText = value;

					OnPropertyChanged ("AddCommandText");
				}
			}
		}

		/// <summary>
		/// Holds the binding that feeds AddCommandText. It is owned by this form from assignment
		/// until it is replaced, cleared or the form is disposed.
		/// </summary>
		private Binding addCommandTextBinding;

		/// <summary>
		/// Every *Binding setter in this class follows the same steps. It ignores a reassignment of
		/// the same instance, disposes the previous binding, wires the new one to the matching
		/// property on this form, calls UpdateTarget, and then announces that the binding itself
		/// changed. Assigning null disposes the old binding and leaves the property at its last
		/// value.
		/// </summary>
		public Binding AddCommandTextBinding
		{
			get
			{
				return addCommandTextBinding;
			}
			set
			{
				if (addCommandTextBinding != value)
				{
					// The old binding is disposed before the field is overwritten. Without this it
					// would stay alive and keep writing into AddCommandText alongside its
					// replacement.
					if (addCommandTextBinding != null)
					{
						addCommandTextBinding.Dispose ();
					}

					addCommandTextBinding = value;

					if (addCommandTextBinding != null)
					{
						// Target and TargetPath are set before UpdateTarget, so the first update
						// already runs against this form and the named property.
						addCommandTextBinding.Target = this;
						addCommandTextBinding.TargetPath = "AddCommandText";

						// Called at assignment time, so the property takes its value without
						// waiting for a later change in the source.
						addCommandTextBinding.UpdateTarget ();
					}

					OnPropertyChanged ("AddCommandTextBinding");
				}
			}
		}

		/// <summary>
		/// Drives the progress indicator of the add button, through IsProgressVisibleBinding in
		/// InitializeTheme.
		/// </summary>
		private Boolean isAddCommandProgressVisible;

		public Boolean IsAddCommandProgressVisible
		{
			get
			{
				return isAddCommandProgressVisible;
			}
			set
			{
				if (isAddCommandProgressVisible != value)
				{
					isAddCommandProgressVisible = value;

					OnPropertyChanged ("IsAddCommandProgressVisible");
				}
			}
		}

		/// <summary>
		/// Typed as BindingBase rather than Binding, unlike its siblings. The setter uses only
		/// Dispose, Target, TargetPath and UpdateTarget, so any BindingBase works here.
		/// </summary>
		private BindingBase isAddCommandProgressVisibleBinding;

		public BindingBase IsAddCommandProgressVisibleBinding
		{
			get
			{
				return isAddCommandProgressVisibleBinding;
			}
			set
			{
				if (isAddCommandProgressVisibleBinding != value)
				{
					if (isAddCommandProgressVisibleBinding != null)
					{
						isAddCommandProgressVisibleBinding.Dispose ();
					}

					isAddCommandProgressVisibleBinding = value;

					if (isAddCommandProgressVisibleBinding != null)
					{
						isAddCommandProgressVisibleBinding.Target = this;
						isAddCommandProgressVisibleBinding.TargetPath = "IsAddCommandProgressVisible";

						isAddCommandProgressVisibleBinding.UpdateTarget ();
					}

					OnPropertyChanged ("IsAddCommandProgressVisibleBinding");
				}
			}
		}

		/// <summary>
		/// Bound to IsEnabledBinding of the add button, so the owner can keep the button disabled
		/// while the form is incomplete.
		/// </summary>
		private Boolean isAddCommandEnabled;

		public Boolean IsAddCommandEnabled
		{
			get
			{
				return isAddCommandEnabled;
			}
			set
			{
				if (isAddCommandEnabled != value)
				{
					isAddCommandEnabled = value;

					OnPropertyChanged ("IsAddCommandEnabled");
				}
			}
		}

		private Binding isAddCommandEnabledBinding;

		public Binding IsAddCommandEnabledBinding
		{
			get
			{
				return isAddCommandEnabledBinding;
			}
			set
			{
				if (isAddCommandEnabledBinding != value)
				{
					if (isAddCommandEnabledBinding != null)
					{
						isAddCommandEnabledBinding.Dispose ();
					}

					isAddCommandEnabledBinding = value;

					if (isAddCommandEnabledBinding != null)
					{
						isAddCommandEnabledBinding.Target = this;
						isAddCommandEnabledBinding.TargetPath = "IsAddCommandEnabled";

						isAddCommandEnabledBinding.UpdateTarget ();
					}

					OnPropertyChanged ("IsAddCommandEnabledBinding");
				}
			}
		}

		private ICommand chooseAmountCommand;

		public ICommand ChooseAmountCommand
		{
			get
			{
				return chooseAmountCommand;
			}
			set
			{
				if (chooseAmountCommand != value)
				{
					chooseAmountCommand = value;

					OnPropertyChanged ("ChooseAmountCommand");
				}
			}
		}

		private ICommand chooseCategoryCommand;

		public ICommand ChooseCategoryCommand
		{
			get
			{
				return chooseCategoryCommand;
			}
			set
			{
				if (chooseCategoryCommand != value)
				{
					chooseCategoryCommand = value;

					OnPropertyChanged ("ChooseCategoryCommand");
				}
			}
		}

		private ICommand chooseFrequencyCommand;

		public ICommand ChooseFrequencyCommand
		{
			get
			{
				return chooseFrequencyCommand;
			}
			set
			{
				if (chooseFrequencyCommand != value)
				{
					chooseFrequencyCommand = value;

					OnPropertyChanged ("ChooseFrequencyCommand");
				}
			}
		}

		private ICommand chooseIntervalCommand;

		public ICommand ChooseIntervalCommand
		{
			get
			{
				return chooseIntervalCommand;
			}
			set
			{
				if (chooseIntervalCommand != value)
				{
					chooseIntervalCommand = value;

					OnPropertyChanged ("ChooseIntervalCommand");
				}
			}
		}

		private ICommand chooseNextOccurrenceCommand;

		public ICommand ChooseNextOccurrenceCommand
		{
			get
			{
				return chooseNextOccurrenceCommand;
			}
			set
			{
				if (chooseNextOccurrenceCommand != value)
				{
					chooseNextOccurrenceCommand = value;

					OnPropertyChanged ("ChooseNextOccurrenceCommand");
				}
			}
		}

		/// <summary>
		/// Decimal amount shown in the currency input field; the field reads it through
		/// AmountBinding.
		/// </summary>
		private Decimal amountDue;

		public Decimal AmountDue
		{
			get
			{
				return amountDue;
			}
			set
			{
				if (amountDue != value)
				{
					amountDue = value;

					OnPropertyChanged ("AmountDue");
				}
			}
		}

		private Binding amountDueBinding;

		public Binding AmountDueBinding
		{
			get
			{
				return amountDueBinding;
			}
			set
			{
				if (amountDueBinding != value)
				{
					if (amountDueBinding != null)
					{
						amountDueBinding.Dispose ();
					}

					amountDueBinding = value;

					if (amountDueBinding != null)
					{
						amountDueBinding.Target = this;
						amountDueBinding.TargetPath = "AmountDue";

						amountDueBinding.UpdateTarget ();
					}

					OnPropertyChanged ("AmountDueBinding");
				}
			}
		}

		/// <summary>
		/// Nullable, so a form with no category chosen holds null. The lifted != on the nullable
		/// enum treats null to null as no change, and null to a value as a change.
		/// </summary>
		private BillerCategory? category;

		public BillerCategory? Category
		{
			get
			{
				return category;
			}
			set
			{
				if (category != value)
				{
					category = value;

					OnPropertyChanged ("Category");
				}
			}
		}

		/// <summary>
		/// Feeds Category, which the category button shows as text through
		/// ReminderCategoryToStringConverter.
		/// </summary>
		private Binding categoryBinding;

		public Binding CategoryBinding
		{
			get
			{
				return categoryBinding;
			}
			set
			{
				if (categoryBinding != value)
				{
					if (categoryBinding != null)
					{
						categoryBinding.Dispose ();
					}

					categoryBinding = value;

					if (categoryBinding != null)
					{
						categoryBinding.Target = this;
						categoryBinding.TargetPath = "Category";

						categoryBinding.UpdateTarget ();
					}

					OnPropertyChanged ("CategoryBinding");
				}
			}
		}

		/// <summary>
		/// The next occurrence arrives already formatted as text, and the next-occurrence button
		/// shows it unchanged.
		/// </summary>
		private String dueDateString;

		public String DueDateString
		{
			get
			{
				return dueDateString;
			}
			set
			{
				if (dueDateString != value)
				{
					dueDateString = value;

					OnPropertyChanged ("DueDateString");
				}
			}
		}

		private Binding dueDateStringBinding;

		public Binding DueDateStringBinding
		{
			get
			{
				return dueDateStringBinding;
			}
			set
			{
				if (dueDateStringBinding != value)
				{
					// The handler is detached before Dispose, so a binding that has been discarded
					// can no longer report errors against DueDateString.
					if (dueDateStringBinding != null)
					{
						dueDateStringBinding.ValidationError -= OnDueDateValidationError;
						dueDateStringBinding.Dispose ();
					}

					dueDateStringBinding = value;

					if (dueDateStringBinding != null)
					{
						// Validation notifications are switched on for this binding only. The
						// property-wide handler then reports them under the name "DueDateString",
						// and the next-occurrence button, which has IsValidationEnabled, can show
						// them.
						dueDateStringBinding.NotifyOnValidationError = true;
						dueDateStringBinding.ValidationError += OnDueDateValidationError;

						dueDateStringBinding.Target = this;
						dueDateStringBinding.TargetPath = "DueDateString";

						dueDateStringBinding.UpdateTarget ();
					}

					OnPropertyChanged ("DueDateStringBinding");
				}
			}
		}

		/// <summary>
		/// Nullable frequency. The frequency button shows it as text, and it also decides through
		/// ReminderFrequencyToVisibilityConverter whether the interval button is visible.
		/// </summary>
		private ReminderFrequency? frequency;

		public ReminderFrequency? Frequency
		{
			get
			{
				return frequency;
			}
			set
			{
				if (frequency != value)
				{
					frequency = value;

					OnPropertyChanged ("Frequency");
				}
			}
		}

		private Binding frequencyBinding;

		public Binding FrequencyBinding
		{
			get
			{
				return frequencyBinding;
			}
			set
			{
				if (frequencyBinding != value)
				{
					// Same order as the due date binding: unhook OnFrequencyValidationError, then
					// dispose. A second assignment therefore never leaves two handlers attached.
					if (frequencyBinding != null)
					{
						frequencyBinding.ValidationError -= OnFrequencyValidationError;
						frequencyBinding.Dispose ();
					}

					frequencyBinding = value;

					if (frequencyBinding != null)
					{
						frequencyBinding.NotifyOnValidationError = true;
						frequencyBinding.ValidationError += OnFrequencyValidationError;

						frequencyBinding.Target = this;
						frequencyBinding.TargetPath = "Frequency";

						frequencyBinding.UpdateTarget ();
					}

					OnPropertyChanged ("FrequencyBinding");
				}
			}
		}

		/// <summary>
		/// Nullable interval shown by the interval button. That button is only visible when the
		/// frequency converter allows it.
		/// </summary>
		private ReminderInterval? interval;

		public ReminderInterval? Interval
		{
			get
			{
				return interval;
			}
			set
			{
				if (interval != value)
				{
					interval = value;

					OnPropertyChanged ("Interval");
				}
			}
		}

		private Binding intervalBinding;

		public Binding IntervalBinding
		{
			get
			{
				return intervalBinding;
			}
			set
			{
				if (intervalBinding != value)
				{
					// Unhooks OnIntervalValidationError before disposing, mirroring the due date
					// and frequency bindings.
					if (intervalBinding != null)
					{
						intervalBinding.ValidationError -= OnIntervalValidationError;
						intervalBinding.Dispose ();
					}

					intervalBinding = value;

					if (intervalBinding != null)
					{
						intervalBinding.NotifyOnValidationError = true;
						intervalBinding.ValidationError += OnIntervalValidationError;

						intervalBinding.Target = this;
						intervalBinding.TargetPath = "Interval";

						intervalBinding.UpdateTarget ();
					}

					OnPropertyChanged ("IntervalBinding");
				}
			}
		}

		/// <summary>
		/// The nickname field binds to this property TwoWay, so typing in the field writes back
		/// here and raises the "Nickname" change.
		/// </summary>
		private String nickname;

		public String Nickname
		{
			get
			{
				return nickname;
			}
			set
			{
				if (nickname != value)
				{
					nickname = value;

					OnPropertyChanged ("Nickname");
				}
			}
		}

		private Binding nicknameBinding;

		public Binding NicknameBinding
		{
			get
			{
				return nicknameBinding;
			}
			set
			{
				if (nicknameBinding != value)
				{
					if (nicknameBinding != null)
					{
						nicknameBinding.Dispose ();
					}

					nicknameBinding = value;

					if (nicknameBinding != null)
					{
						nicknameBinding.Target = this;
						nicknameBinding.TargetPath = "Nickname";

						nicknameBinding.UpdateTarget ();
					}

					OnPropertyChanged ("NicknameBinding");
				}
			}
		}

		/// <summary>
		/// Also bound TwoWay from its field, which uses the URL keyboard type.
		/// </summary>
		private String websiteUrl;

		public String WebsiteUrl
		{
			get
			{
				return websiteUrl;
			}
			set
			{
				if (websiteUrl != value)
				{
					websiteUrl = value;

					OnPropertyChanged ("WebsiteUrl");
				}
			}
		}

		private Binding websiteUrlBinding;

		public Binding WebsiteUrlBinding
		{
			get
			{
				return websiteUrlBinding;
			}
			set
			{
				if (websiteUrlBinding != value)
				{
					if (websiteUrlBinding != null)
					{
						websiteUrlBinding.Dispose ();
					}

					websiteUrlBinding = value;

					if (websiteUrlBinding != null)
					{
						websiteUrlBinding.Target = this;
						websiteUrlBinding.TargetPath = "WebsiteUrl";

						websiteUrlBinding.UpdateTarget ();
					}

					OnPropertyChanged ("WebsiteUrlBinding");
				}
			}
		}

		/// <summary>
		/// When true, the category, nickname and website grid is hidden, because
		/// AddCategoryNameWebsite binds its visibility through InvertBooleanConverter. For example,
		/// true hides that grid and false shows it.
		/// </summary>
		private Boolean isKnownReminder;

		public Boolean IsKnownReminder
		{
			get
			{
				return isKnownReminder;
			}
			set
			{
				if (isKnownReminder != value)
				{
					isKnownReminder = value;

					OnPropertyChanged ("IsKnownReminder");
				}
			}
		}

		private Binding isKnownReminderBinding;

		public Binding IsKnownReminderBinding
		{
			get
			{
				return isKnownReminderBinding;
			}
			set
			{
				if (isKnownReminderBinding != value)
				{
					if (isKnownReminderBinding != null)
					{
						isKnownReminderBinding.Dispose ();
					}

					isKnownReminderBinding = value;

					if (isKnownReminderBinding != null)
					{
						isKnownReminderBinding.Target = this;
						isKnownReminderBinding.TargetPath = "IsKnownReminder";

						isKnownReminderBinding.UpdateTarget ();
					}

					OnPropertyChanged ("IsKnownReminderBinding");
				}
			}
		}

		/// <summary>
		/// Bound to MaxLengthBinding of the nickname field, so this value limits how many
		/// characters the field takes.
		/// </summary>
		private Int32 maxNicknameLength;

		public Int32 MaxNicknameLength
		{
			get
			{
				return maxNicknameLength;
			}
			set
			{
				if (maxNicknameLength != value)
				{
					maxNicknameLength = value;

					OnPropertyChanged ("MaxNicknameLength");
				}
			}
		}

		private Binding maxNicknameLengthBinding;

		public Binding MaxNicknameLengthBinding
		{
			get
			{
				return maxNicknameLengthBinding;
			}
			set
			{
				if (maxNicknameLengthBinding != value)
				{
					if (maxNicknameLengthBinding != null)
					{
						maxNicknameLengthBinding.Dispose ();
					}

					maxNicknameLengthBinding = value;

					if (maxNicknameLengthBinding != null)
					{
						maxNicknameLengthBinding.Target = this;
						maxNicknameLengthBinding.TargetPath = "MaxNicknameLength";

						maxNicknameLengthBinding.UpdateTarget ();
					}

					OnPropertyChanged ("MaxNicknameLengthBinding");
				}
			}
		}

		/// <summary>
		/// Chooses between the two colour sets returned by the private colour properties below.
		/// Those properties have no setters or notifications of their own; the only notifications
		/// that follow a change here are the two raised in this setter.
		/// </summary>
		private Boolean isBranded;

		public Boolean IsBranded
		{
			get
			{
				return isBranded;
			}
			set
			{
				if (isBranded != value)
				{
					isBranded = value;

					OnPropertyChanged ("IsBranded");
					// A second notification with an empty name follows the one for IsBranded.
					OnPropertyChanged ("");
				}
			}
		}

		private Binding isBrandedBinding;

		public Binding IsBrandedBinding
		{
			get
			{
				return isBrandedBinding;
			}
			set
			{
				if (isBrandedBinding != value)
				{
					if (isBrandedBinding != null)
					{
						isBrandedBinding.Dispose ();
					}

					isBrandedBinding = value;

					if (isBrandedBinding != null)
					{
						isBrandedBinding.Target = this;
						isBrandedBinding.TargetPath = "IsBranded";

						isBrandedBinding.UpdateTarget ();
					}

					OnPropertyChanged ("IsBrandedBinding");
				}
			}
		}

		/// <summary>
		/// Starts as Colors.Theme, assigned straight to the field in InitializeTheme, so the
		/// constructor raises no change for it.
		/// </summary>
		private MBColor brandAccentColor;

		public MBColor BrandAccentColor
		{
			get
			{
				return brandAccentColor;
			}
			set
			{
				// Compared with MBColor.Equals rather than !=, so the check goes by MBColor's own
				// equality and not by the operator.
				if (!MBColor.Equals (brandAccentColor, value))
				{
					brandAccentColor = value;

					OnPropertyChanged ("BrandAccentColor");
				}
			}
		}

		/// <summary>
		/// Feeds BackgroundColorBinding of the add button.
		/// </summary>
		private Binding brandAccentColorBinding;

		public Binding BrandAccentColorBinding
		{
			get
			{
				return brandAccentColorBinding;
			}
			set
			{
				if (brandAccentColorBinding != value)
				{
					if (brandAccentColorBinding != null)
					{
						brandAccentColorBinding.Dispose ();
					}

					brandAccentColorBinding = value;

					if (brandAccentColorBinding != null)
					{
						brandAccentColorBinding.Target = this;
						brandAccentColorBinding.TargetPath = "BrandAccentColor";

						brandAccentColorBinding.UpdateTarget ();
					}

					OnPropertyChanged ("BrandAccentColorBinding");
				}
			}
		}

		/// <summary>
		/// Starts as Colors.ThemeDark and is used as the pressed background of the add button.
		/// </summary>
		private MBColor brandAccentDarkColor;

		public MBColor BrandAccentDarkColor
		{
			get
			{
				return brandAccentDarkColor;
			}
			set
			{
				if (!MBColor.Equals (brandAccentDarkColor, value))
				{
					brandAccentDarkColor = value;

					OnPropertyChanged ("BrandAccentDarkColor");
				}
			}
		}

		private Binding brandAccentDarkColorBinding;

		public Binding BrandAccentDarkColorBinding
		{
			get
			{
				return brandAccentDarkColorBinding;
			}
			set
			{
				if (brandAccentDarkColorBinding != value)
				{
					if (brandAccentDarkColorBinding != null)
					{
						brandAccentDarkColorBinding.Dispose ();
					}

					brandAccentDarkColorBinding = value;

					if (brandAccentDarkColorBinding != null)
					{
						brandAccentDarkColorBinding.Target = this;
						brandAccentDarkColorBinding.TargetPath = "BrandAccentDarkColor";

						brandAccentDarkColorBinding.UpdateTarget ();
					}

					OnPropertyChanged ("BrandAccentDarkColorBinding");
				}
			}
		}

		/// <summary>
		/// Bound to the centred text button inside the switch grid built in InitializeTheme.
		/// </summary>
		private ICommand switchCommand;

		public ICommand SwitchCommand
		{
			get
			{
				return switchCommand;
			}
			set
			{
				if (switchCommand != value)
				{
					switchCommand = value;

					OnPropertyChanged ("SwitchCommand");
				}
			}
		}

		/// <summary>
		/// Shows or hides the whole switch grid, including its 15-unit spacer, so hiding it removes
		/// the gap as well.
		/// </summary>
		private Boolean isSwitchVisible;

		public Boolean IsSwitchVisible
		{
			get
			{
				return isSwitchVisible;
			}
			set
			{
				if (isSwitchVisible != value)
				{
					isSwitchVisible = value;

					OnPropertyChanged ("IsSwitchVisible");
				}
			}
		}

		private Binding isSwitchVisibleBinding;

		public Binding IsSwitchVisibleBinding
		{
			get
			{
				return isSwitchVisibleBinding;
			}
			set
			{
				if (isSwitchVisibleBinding != value)
				{
					if (isSwitchVisibleBinding != null)
					{
						isSwitchVisibleBinding.Dispose ();
					}

					isSwitchVisibleBinding = value;

					if (isSwitchVisibleBinding != null)
					{
						isSwitchVisibleBinding.Target = this;
						isSwitchVisibleBinding.TargetPath = "IsSwitchVisible";

						isSwitchVisibleBinding.UpdateTarget ();
					}

					OnPropertyChanged ("IsSwitchVisibleBinding");
				}
			}
		}

		/// <summary>
		/// The colour properties from here on are private and read only through binding path
		/// strings in the builder methods. Renaming one means changing the matching string passed
		/// to Binding. Each returns a white variant when IsBranded is true and a regular theme or
		/// input-field colour otherwise.
		/// </summary>
		private MBColor ButtonTextColor
		{
			get
			{
				if (IsBranded == true)
				{
					return Colors.WhiteText;
				}
				else
				{
					return Colors.Theme;
				}
			}
		}

		private MBColor ButtonTextPressColor
		{
			get
			{
				if (IsBranded == true)
				{
					return Colors.WhiteTransparentText;
				}
				else
				{
					return Colors.ThemeDark;
				}
			}
		}

		/// <summary>
		/// When branded, the placeholder is WhiteText both unfocused and focused. When not branded,
		/// focus switches it from InputFieldPlaceholder to InputFieldFocusPlaceholder.
		/// </summary>
		private MBColor PlaceholderTextColor
		{
			get
			{
				if (IsBranded == true)
				{
					return Colors.WhiteText;
				}
				else
				{
					return Colors.InputFieldPlaceholder;
				}
			}
		}

		private MBColor PlaceholderTextFocusColor
		{
			get
			{
				if (IsBranded == true)
				{
					return Colors.WhiteText;
				}
				else
				{
					return Colors.InputFieldFocusPlaceholder;
				}
			}
		}

		private MBColor ProofActionColor
		{
			get
			{
				if (IsBranded == true)
				{
					return Colors.WhiteText;
				}
				else
				{
					return Colors.InputFieldClear;
				}
			}
		}

		private MBColor ProofActionPressColor
		{
			get
			{
				if (IsBranded == true)
				{
					return Colors.WhiteTransparentText;
				}
				else
				{
					return Colors.InputFieldClearPress;
				}
			}
		}

		/// <summary>
		/// Branded fields get a transparent background, so the form's own backdrop shows through;
		/// unbranded fields use InputFieldBackground.
		/// </summary>
		private MBColor ProofBackgroundColor
		{
			get
			{
				if (IsBranded == true)
				{
					return Colors.Transparent;
				}
				else
				{
					return Colors.InputFieldBackground;
				}
			}
		}

		private MBColor ProofBackgroundPressColor
		{
			get
			{
				if (IsBranded == true)
				{
					return Colors.WhiteTransparentText;
				}
				else
				{
					return Colors.ButtonFormPressBackground;
				}
			}
		}

		private MBColor ProofBorderColor
		{
			get
			{
				if (IsBranded == true)
				{
					return Colors.White;
				}
				else
				{
					return Colors.InputFieldBorder;
				}
			}
		}

		private MBColor ProofBorderFocusColor
		{
			get
			{
				if (IsBranded == true)
				{
					return Colors.White;
				}
				else
				{
					return Colors.Theme;
				}
			}
		}

		private MBColor ProofCaretColor
		{
			get
			{
				if (IsBranded == true)
				{
					return Colors.WhiteText;
				}
				else
				{
					return Colors.Theme;
				}
			}
		}

		private MBColor ProofErrorActionColor
		{
			get
			{
				if (IsBranded == true)
				{
					return Colors.WhiteText;
				}
				else
				{
					return Colors.InputFieldClearError;
				}
			}
		}

		private MBColor ProofErrorActionPressColor
		{
			get
			{
				if (IsBranded == true)
				{
					return Colors.WhiteText;
				}
				else
				{
					return Colors.InputFieldClearErrorPress;
				}
			}
		}

		/// <summary>
		/// Branded error background is white at 0.25f. For example, IsBranded true returns
		/// Colors.White.Transparent (0.25f), and false returns Colors.InputFieldErrorBackground.
		/// </summary>
		private MBColor ProofErrorBackgroundColor
		{
			get
			{
				if (IsBranded == true)
				{
					return Colors.White.Transparent (0.25f);
				}
				else
				{
					return Colors.InputFieldErrorBackground;
				}
			}
		}

		/// <summary>
		/// The pressed error background uses 0.4f, stronger than the 0.25f idle value above, so a
		/// press on a field in error still changes its look when branded.
		/// </summary>
		private MBColor ProofErrorBackgroundPressColor
		{
			get
			{
				if (IsBranded == true)
				{
					return Colors.White.Transparent (0.4f);
				}
				else
				{
					return Colors.ButtonFormErrorPressBackground;
				}
			}
		}

		private MBColor ProofErrorBorderColor
		{
			get
			{
				if (IsBranded == true)
				{
					return Colors.White;
				}
				else
				{
					return Colors.InputFieldErrorBorder;
				}
			}
		}

		private MBColor ProofErrorTextColor
		{
			get
			{
				if (IsBranded == true)
				{
					return Colors.WhiteText;
				}
				else
				{
					return Colors.ErrorText;
				}
			}
		}

		private MBColor ProofSeparatorColor
		{
			get
			{
				if (IsBranded == true)
				{
					return Colors.White;
				}
				else
				{
					return Colors.Theme;
				}
			}
		}

		/// <summary>
		/// Branded mode picks the white progress circle colours, and unbranded mode the grey ones;
		/// the start colour below follows the same choice.
		/// </summary>
		private MBColor ProofLoadingEndColor
		{
			get
			{
				if (IsBranded == true)
				{
					return Colors.ProgressCircleWhiteEnd;
				}
				else
				{
					return Colors.ProgressCircleGrayEnd;
				}
			}
		}

		private MBColor ProofLoadingStartColor
		{
			get
			{
				if (IsBranded == true)
				{
					return Colors.ProgressCircleWhiteStart;
				}
				else
				{
					return Colors.ProgressCircleGrayStart;
				}
			}
		}

		/// <summary>
		/// Branded mode gives a plain white suggestion background; otherwise the colour meant for
		/// input fields shown in an overlay.
		/// </summary>
		private MBColor ProofSuggestionBackground
		{
			get
			{
				if (IsBranded == true)
				{
					return Colors.White;
				}
				else
				{
					return Colors.InputFieldInOverlayBackground;
				}
			}
		}

		/// <summary>
		/// Shared by text, adorner and pressed text of the form buttons, so in each mode a button
		/// keeps one text colour whether pressed or not.
		/// </summary>
		private MBColor TextColor
		{
			get
			{
				if (IsBranded == true)
				{
					return Colors.WhiteText;
				}
				else
				{
					return Colors.BlackText;
				}
			}
		}

		private MBColor TextHintColor
		{
			get
			{
				if (IsBranded == true)
				{
					return Colors.WhiteTransparentText;
				}
				else
				{
					return Colors.BlackText;
				}
			}
		}

		/// <summary>
		/// Setting each *Binding property to null goes through its setter. The setter disposes the
		/// held binding and, for due date, frequency and interval, detaches the validation handler
		/// first. This happens before base.OnDisposed runs, while the form is still intact.
		/// </summary>
		protected override void OnDisposed ()
		{
			AddCommandTextBinding = null;
			AmountDueBinding = null;
			BrandAccentColorBinding = null;
			BrandAccentDarkColorBinding = null;
			CategoryBinding = null;
			DueDateStringBinding = null;
			FrequencyBinding = null;
			IntervalBinding = null;
			IsAddCommandEnabledBinding = null;
			IsAddCommandProgressVisibleBinding = null;
			IsBrandedBinding = null;
			IsKnownReminderBinding = null;
			IsSwitchVisibleBinding = null;
			MaxNicknameLengthBinding = null;
			NicknameBinding = null;
			WebsiteUrlBinding = null;

			// Base cleanup runs last, after every binding that feeds this form has been released.
			base.OnDisposed ();
		}

		#endregion

		#region Private Members

		/// <summary>
		/// Builds the section for category, nickname and website, followed by a 20-unit spacer, and
		/// appends it to this grid. It is called first from InitializeTheme, so it sits at the top
		/// of the form.
		/// </summary>
		private void AddCategoryNameWebsite ()
		{
			var grid = new FormGrid ();

			// Visible only while IsKnownReminder is false.
			grid.IsVisibleBinding = new Binding (this, "IsKnownReminder", new InvertBooleanConverter ());

			// Tapping runs ChooseCategoryCommand. This button only shows Category as converted
			// text and does not write it back.
			grid.Add (MBGridSizing.Auto, new FormButton () {
				AdornerColorBinding = new Binding (this, "TextColor"),
				AdornerPressColorBinding = new Binding (this, "TextColor"),
				BackgroundColorBinding = new Binding (this, "ProofBackgroundColor"),
				BackgroundPressColorBinding = new Binding (this, "ProofBackgroundPressColor"),
				BorderColorBinding = new Binding (this, "ProofBorderColor"),
				BorderFocusColorBinding = new Binding (this, "ProofBorderFocusColor"),
				BorderStyle = MBFormBorderStyle.Bottom,
				CommandBinding = new Binding (this, "ChooseCategoryCommand"),
				ErrorBackgroundColorBinding = new Binding (this, "ProofErrorBackgroundColor"),
				ErrorBackgroundPressColorBinding = new Binding (this, "ProofErrorBackgroundPressColor"),
				ErrorBorderColorBinding = new Binding (this, "ProofErrorBorderColor"),
				ErrorTextColorBinding = new Binding (this, "ProofErrorTextColor"),
				Font = Fonts.FontNormal,
				Padding = new MBThickness (18f, 5f, 15f, 0f),
				PlaceholderText = Strings.ReminderCategory,
				PlaceholderTextColorBinding = new Binding (this, "PlaceholderTextColor"),
				TextBinding = new Binding (this, "Category", new ReminderCategoryToStringConverter ()),
				TextColorBinding = new Binding (this, "TextColor"),
				TextPressColorBinding = new Binding (this, "TextColor"),
			});

			// TabIndex 1 and 2 order keyboard focus from nickname to website.
			grid.Add (MBGridSizing.Auto, new FormInputField () {
				Font = Fonts.FontNormal,
				MaxLengthBinding = new Binding (this, "MaxNicknameLength"),
				PlaceholderText = Strings.ReminderNickname,
				PlaceholderTextColorBinding = new Binding (this, "PlaceholderTextColor"),
				PlaceholderTextFocusColorBinding = new Binding (this, "PlaceholderTextFocusColor"),
				TabIndex = 1,
				TextBinding = new Binding (this, "Nickname", BindingMode.TwoWay),
			});

			grid.Add (MBGridSizing.Auto, new FormInputField () {
				Font = Fonts.FontNormal,
				KeyboardType = MBKeyboardType.Url,
				PlaceholderText = Strings.ReminderWebsite,
				PlaceholderTextColorBinding = new Binding (this, "PlaceholderTextColor"),
				PlaceholderTextFocusColorBinding = new Binding (this, "PlaceholderTextFocusColor"),
				TabIndex = 2,
				TextBinding = new Binding (this, "WebsiteUrl", BindingMode.TwoWay),
			});

			// The fixed 20-unit row separates this section from the next one.
			grid.Add (MBGridSizing.Fixed, 20f);

			Add (MBGridSizing.Auto, grid);
		}

		/// <summary>
		/// Builds the section for next occurrence, frequency, amount and interval, and appends it
		/// below the first section. Three of its buttons turn on validation, which shows the errors
		/// reported through OnValidationError.
		/// </summary>
		private void AddDateFrequencyAmount ()
		{
			var grid = new FormGrid ();

			// Shows errors as both a background and a border indicator, combined with the bitwise
			// OR of the flags.
			grid.Add (MBGridSizing.Auto, new FormButton () {
				AdornerColorBinding = new Binding (this, "TextColor"),
				AdornerPressColorBinding = new Binding (this, "TextColor"),
				BackgroundColorBinding = new Binding (this, "ProofBackgroundColor"),
				BackgroundPressColorBinding = new Binding (this, "ProofBackgroundPressColor"),
				BorderColorBinding = new Binding (this, "ProofBorderColor"),
				BorderFocusColorBinding = new Binding (this, "ProofBorderFocusColor"),
				BorderStyle = MBFormBorderStyle.Bottom,
				CommandBinding = new Binding (this, "ChooseNextOccurrenceCommand"),
				ErrorAppearence = MBFormButtonErrorAppearence.BackgroundIndicator | MBFormButtonErrorAppearence.BorderIndicator,
				ErrorBackgroundColorBinding = new Binding (this, "ProofErrorBackgroundColor"),
				ErrorBackgroundPressColorBinding = new Binding (this, "ProofErrorBackgroundPressColor"),
				ErrorBorderColorBinding = new Binding (this, "ProofErrorBorderColor"),
				ErrorTextColorBinding = new Binding (this, "ProofErrorTextColor"),
				Font = Fonts.FontNormal,
				IsValidationEnabled = true,
				Padding = new MBThickness (18f, 5f, 15f, 0f),
				PlaceholderText = Strings.ReminderNextOccurrence,
				PlaceholderTextColorBinding = new Binding (this, "PlaceholderTextColor"),
				TextBinding = new Binding (this, "DueDateString"),
				TextColorBinding = new Binding (this, "TextColor"),
				TextPressColorBinding = new Binding (this, "TextColor"),
			});

			grid.Add (MBGridSizing.Auto, new FormButton () {
				AdornerColorBinding = new Binding (this, "TextColor"),
				AdornerPressColorBinding = new Binding (this, "TextColor"),
				BackgroundColorBinding = new Binding (this, "ProofBackgroundColor"),
				BackgroundPressColorBinding = new Binding (this, "ProofBackgroundPressColor"),
				BorderColorBinding = new Binding (this, "ProofBorderColor"),
				BorderFocusColorBinding = new Binding (this, "ProofBorderFocusColor"),
				BorderStyle = MBFormBorderStyle.Bottom,
				CommandBinding = new Binding (this, "ChooseFrequencyCommand"),
				ErrorAppearence = MBFormButtonErrorAppearence.BackgroundIndicator | MBFormButtonErrorAppearence.BorderIndicator,
				ErrorBackgroundColorBinding = new Binding (this, "ProofErrorBackgroundColor"),
				ErrorBackgroundPressColorBinding = new Binding (this, "ProofErrorBackgroundPressColor"),
				ErrorBorderColorBinding = new Binding (this, "ProofErrorBorderColor"),
				ErrorTextColorBinding = new Binding (this, "ProofErrorTextColor"),
				Font = Fonts.FontNormal,
				IsValidationEnabled = true,
				Padding = new MBThickness (18f, 5f, 15f, 0f),
				PlaceholderText = Strings.ReminderFrequency,
				PlaceholderTextColorBinding = new Binding (this, "PlaceholderTextColor"),
				TextBinding = new Binding (this, "Frequency", new ReminderFrequencyToStringConverter ()),
				TextColorBinding = new Binding (this, "TextColor"),
				TextPressColorBinding = new Binding (this, "TextColor"),
			});

			// The amount field has no command; it shows AmountDue through AmountBinding and has no
			// pressed colours bound, unlike the buttons.
			grid.Add (MBGridSizing.Auto, new FormCurrencyInputField () {
				BackgroundColorBinding = new Binding (this, "ProofBackgroundColor"),
				BorderColorBinding = new Binding (this, "ProofBorderColor"),

				BorderFocusColorBinding = new Binding (this, "ProofBorderFocusColor"),
				BorderStyle = MBFormBorderStyle.Bottom,
				ErrorBackgroundColorBinding = new Binding (this, "ProofErrorBackgroundColor"),
				ErrorBorderColorBinding = new Binding (this, "ProofErrorBorderColor"),
				ErrorTextColorBinding = new Binding (this, "ProofErrorTextColor"),
				Font = Fonts.FontNormal,
				Padding = new MBThickness (18f, 5f, 15f, 0f),
				PlaceholderText = Strings.ReminderAmount,
				PlaceholderTextColorBinding = new Binding (this, "PlaceholderTextColor"),
				AmountBinding = new Binding (this, "AmountDue"),
				TextColorBinding = new Binding (this, "TextColor"),
			});

			// Its visibility follows Frequency through ReminderFrequencyToVisibilityConverter, so
			// changing the frequency can show or hide the interval button without any code here.
			grid.Add (MBGridSizing.Auto, new FormButton () {
				AdornerColorBinding = new Binding (this, "TextColor"),
				AdornerPressColorBinding = new Binding (this, "TextColor"),
				BackgroundColorBinding = new Binding (this, "ProofBackgroundColor"),
				BackgroundPressColorBinding = new Binding (this, "ProofBackgroundPressColor"),
				BorderColorBinding = new Binding (this, "ProofBorderColor"),
				BorderFocusColorBinding = new Binding (this, "ProofBorderFocusColor"),
				BorderStyle = MBFormBorderStyle.Bottom,
				CommandBinding = new Binding (this, "ChooseIntervalCommand"),
				ErrorAppearence = MBFormButtonErrorAppearence.BackgroundIndicator | MBFormButtonErrorAppearence.BorderIndicator,
				ErrorBackgroundColorBinding = new Binding (this, "ProofErrorBackgroundColor"),
				ErrorBackgroundPressColorBinding = new Binding (this, "ProofErrorBackgroundPressColor"),
				ErrorBorderColorBinding = new Binding (this, "ProofErrorBorderColor"),
				ErrorTextColorBinding = new Binding (this, "ProofErrorTextColor"),
				Font = Fonts.FontNormal,
				IsValidationEnabled = true,
				IsVisibleBinding = new Binding (this, "Frequency", new ReminderFrequencyToVisibilityConverter ()),
				Padding = new MBThickness (18f, 5f, 15f, 0f),
				PlaceholderText = Strings.ReminderReminderInterval,
				PlaceholderTextColorBinding = new Binding (this, "PlaceholderTextColor"),
				TextBinding = new Binding (this, "Interval", new ReminderIntervalToStringConverter ()),
				TextColorBinding = new Binding (this, "TextColor"),
				TextPressColorBinding = new Binding (this, "TextColor"),
			});

			grid.Add (MBGridSizing.Fixed, 20f);

			Add (MBGridSizing.Auto, grid);
		}

		/// <summary>
		/// The three handlers differ only in the property name they pass, so each binding's errors
		/// are reported against the property that binding fills.
		/// </summary>
		private void OnDueDateValidationError (Object sender, ValidationErrorEventArgs e)
		{
			OnValidationError ("DueDateString", e.Errors);
		}

		private void OnFrequencyValidationError (Object sender, ValidationErrorEventArgs e)
		{
			OnValidationError ("Frequency", e.Errors);
		}

		private void OnIntervalValidationError (Object sender, ValidationErrorEventArgs e)
		{
			OnValidationError ("Interval", e.Errors);
		}

		#endregion

		#region Theme

		/// <summary>
		/// Sets 20 units of padding at top and bottom, seeds the brand colours, and adds the two
		/// form sections, the add button and the switch grid in that order from top to bottom.
		/// </summary>
		private void InitializeTheme ()
		{
			this.Padding = new MBThickness (0f, 20f, 0f, 20f);

			// Written to the fields, not the properties, so no change is raised during
			// construction; a later BrandAccentColorBinding can still replace these starting
			// colours.
			this.brandAccentColor = Colors.Theme;
			this.brandAccentDarkColor = Colors.ThemeDark;

			AddCategoryNameWebsite ();
			AddDateFrequencyAmount ();

			// The add button has a fixed height of 45. Its background, enabled state, progress
			// indicator and caption all come from this form's properties, and it runs AddCommand.
			Add (MBGridSizing.Fixed, 45f, new Button (MBButtonStyle.Theme) {
				BackgroundColorBinding = new Binding (this, "BrandAccentColor"),
				BackgroundPressColorBinding = new Binding (this, "BrandAccentDarkColor"),
				CommandBinding = new Binding (this, "AddCommand"),
				TextFont = Fonts.FontNormalNarrowBold,
				IsEnabledBinding = new Binding (this, "IsAddCommandEnabled"),
				IsProgressVisibleBinding = new Binding (this, "IsAddCommandProgressVisible"),
				TextBinding = new Binding (this, "AddCommandText"),
			});

			// A separate nested grid, so one visibility binding hides the spacer and the text
			// button together.
			var switchGrid = new VerticalGrid () {
				IsVisibleBinding = new Binding (this, "IsSwitchVisible"),
			};

			switchGrid.Add (MBGridSizing.Fixed, 15f);

			// Centred horizontally. Its text colour follows ButtonTextColor and
			// ButtonTextPressColor, which depend on IsBranded.
			switchGrid.Add (MBGridSizing.Auto, MBGridAlignment.Center, new TextButton () {
				CommandBinding = new Binding (this, "SwitchCommand"),
				Font = Fonts.FontSmallBold,
				Text = Strings.AddServiceAddService,
				TextColorBinding = new Binding (this, "ButtonTextColor"),
				TextPressColorBinding = new Binding (this, "ButtonTextPressColor"),
			});

			Add (MBGridSizing.Auto, switchGrid);
		}

		#endregion
	}
}

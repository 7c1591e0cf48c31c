/*
 * Holds the values a reminder entry form shows, each in a property that an optional Data.Binding
 * fills through its paired *Binding property, while the child buttons and input fields inside the
 * form bind back to those same properties. The constructor builds three FormGrid sections and
 * subscribes to the native view's add and switch button events. Clicks from the view and from the
 * child buttons all go through ExecuteCommand to whichever ICommand property is set at that
 * moment. Only the due date, frequency and interval bindings report validation errors, which are
 * raised again through OnValidationError. OnDisposed releases every binding and both view
 * subscriptions.
 */
using System;
using Dorladex.Models;
using Dorladex.Resources;
using Dorladex.Utilities;

namespace Dorladex.Controls.Specialized
{
	/// <summary>
	/// Reminder entry form. It is built from three grids in a fixed order, and every button press
	/// is routed to an optional command, so an unset command makes that button do nothing.
	/// </summary>
	internal class AddReminderForm : Control<MBAddReminderForm>
	{
		/// <summary>
		/// The command fields are read only when a button is pressed, so assigning a new command
		/// later takes effect on the next press without rewiring any handler.
		/// </summary>
		private ICommand addCommand;
		private ICommand switchCommand;
		private ICommand chooseAmountCommand;
		private ICommand chooseCategoryCommand;
		private ICommand chooseFrequencyCommand;
		private ICommand chooseIntervalCommand;
		private ICommand chooseNextOccurrenceCommand;
		/// <summary>
		/// Each value field below is paired with a Binding field: the value is what the child
		/// controls read, and the binding is what writes into it from outside.
		/// </summary>
		private string amountDueString;
		private Data.Binding amountDueStringBinding;
		private BillerCategory? category;
		private Data.Binding categoryBinding;
		private string dueDateString;
		private Data.Binding dueDateStringBinding;
		private ReminderFrequency? frequency;
		private Data.Binding frequencyBinding;
		private ReminderInterval? interval;
		private Data.Binding intervalBinding;
		private string nickname;
		private Data.Binding nicknameBinding;
		private string websiteUrl;
		private Data.Binding websiteUrlBinding;
		private bool isKnownReminder;
		private Data.Binding isKnownReminderBinding;
		private int maxNicknameLength;
		private Data.Binding maxNicknameLengthBinding;
		/// <summary>
		/// Unlike the other bindings, this one has no matching value field, because the value it
		/// drives is kept on the native view.
		/// </summary>
		private Data.Binding isSwitchCommandVisibleBinding;

		/// <summary>
		/// The native view is handed to the base first, because InitializeTheme works through
		/// this.View and would fail if it ran before the base constructor.
		/// </summary>
		public AddReminderForm()
			: base(new MBAddReminderForm())
		{
			// Sections and button handlers are created here, so the view already holds them before
			// any binding is assigned.
			this.InitializeTheme();
		}

		/// <summary>
		/// The check compares references, so assigning the same command instance again raises no
		/// notification.
		/// </summary>
		public ICommand AddCommand
		{
			get { return this.addCommand; }
			set
			{
				if (this.addCommand != value)
				{
					this.addCommand = value;
					this.OnPropertyChanged("AddCommand");
				}
			}
		}

		public ICommand SwitchCommand
		{
			get { return this.switchCommand; }
			set
			{
				if (this.switchCommand != value)
				{
					this.switchCommand = value;
					this.OnPropertyChanged("SwitchCommand");
				}
			}
		}

		/// <summary>
		/// ExecuteCommand runs this command from OnChooseAmountClicked, with the same null
		/// parameter as every other command.
		/// </summary>
		public ICommand ChooseAmountCommand
		{
			get { return this.chooseAmountCommand; }
			set
			{
				if (this.chooseAmountCommand != value)
				{
					this.chooseAmountCommand = value;
					this.OnPropertyChanged("ChooseAmountCommand");
				}
			}
		}

		public ICommand ChooseCategoryCommand
		{
			get { return this.chooseCategoryCommand; }
			set
			{
				if (this.chooseCategoryCommand != value)
				{
					this.chooseCategoryCommand = value;
					this.OnPropertyChanged("ChooseCategoryCommand");
				}
			}
		}

		public ICommand ChooseFrequencyCommand
		{
			get { return this.chooseFrequencyCommand; }
			set
			{
				if (this.chooseFrequencyCommand != value)
				{
					this.chooseFrequencyCommand = value;
					this.OnPropertyChanged("ChooseFrequencyCommand");
				}
			}
		}

		public ICommand ChooseIntervalCommand
		{
			get { return this.chooseIntervalCommand; }
			set
			{
				if (this.chooseIntervalCommand != value)
				{
					this.chooseIntervalCommand = value;
					this.OnPropertyChanged("ChooseIntervalCommand");
				}
			}
		}

		public ICommand ChooseNextOccurrenceCommand
		{
			get { return this.chooseNextOccurrenceCommand; }
			set
			{
				if (this.chooseNextOccurrenceCommand != value)
				{
					this.chooseNextOccurrenceCommand = value;
					this.OnPropertyChanged("ChooseNextOccurrenceCommand");
				}
			}
		}

		/// <summary>
		/// The amount is kept as text, and the currency input field in the second section writes it
		/// back here through a two-way binding.
		/// </summary>
		public string AmountDueString
		{
			get { return this.amountDueString; }
			set
			{
				// The setters in this class raise change notifications only when the value really
				// changes, which keeps two-way bindings from echoing values back and forth.
				if (this.amountDueString != value)
				{
					this.amountDueString = value;
					this.OnPropertyChanged("AmountDueString");
				}
			}
		}

		/// <summary>
		/// Assigning null only disposes the current binding; AmountDueString keeps its last value
		/// because UpdateTarget is never called for a null binding.
		/// </summary>
		public Data.Binding AmountDueStringBinding
		{
			get { return this.amountDueStringBinding; }
			set
			{
				if (this.amountDueStringBinding != value)
				{
					// Each binding setter disposes the binding it replaces, then points the new
					// one at this control and pulls its current value in at once with
					// UpdateTarget.
					if (this.amountDueStringBinding != null)
					{
						this.amountDueStringBinding.Dispose();
					}

					this.amountDueStringBinding = value;

					if (this.amountDueStringBinding != null)
					{
						this.amountDueStringBinding.Target = this;
						this.amountDueStringBinding.TargetPath = "AmountDueString";
						this.amountDueStringBinding.UpdateTarget();
					}

					this.OnPropertyChanged("AmountDueStringBinding");
				}
			}
		}

		/// <summary>
		/// A null value means no category has been chosen yet; the category button only ever shows
		/// this value after conversion, and pressing the button does not change it.
		/// </summary>
		public BillerCategory? Category
		{
			get { return this.category; }
			set
			{
				if (this.category != value)
				{
					this.category = value;
					this.OnPropertyChanged("Category");
				}
			}
		}

		/// <summary>
		/// This binding gets no validation handler, so unlike the date, frequency and interval
		/// bindings, any errors it produces are not passed on by this form.
		/// </summary>
		public Data.Binding CategoryBinding
		{
			get { return this.categoryBinding; }
			set
			{
				if (this.categoryBinding != value)
				{
					if (this.categoryBinding != null)
					{
						this.categoryBinding.Dispose();
					}

					this.categoryBinding = value;

					if (this.categoryBinding != null)
					{
						this.categoryBinding.Target = this;
						this.categoryBinding.TargetPath = "Category";
						this.categoryBinding.UpdateTarget();
					}

					this.OnPropertyChanged("CategoryBinding");
				}
			}
		}

		/// <summary>
		/// The due date is held as display text rather than as a date, and the next-occurrence
		/// button in the second section shows it.
		/// </summary>
		public string DueDateString
		{
			get { return this.dueDateString; }
			set
			{
				if (this.dueDateString != value)
				{
					this.dueDateString = value;
					this.OnPropertyChanged("DueDateString");
				}
			}
		}

		public Data.Binding DueDateStringBinding
		{
			get { return this.dueDateStringBinding; }
			set
			{
				if (this.dueDateStringBinding != value)
				{
					// The validation handler is detached before Dispose so a disposed binding
					// keeps no reference to this form.
					if (this.dueDateStringBinding != null)
					{
						// The same method group is used to detach and to attach, so the removal
						// matches the earlier subscription and the old binding no longer calls
						// back into this form.
						this.dueDateStringBinding.ValidationError -= this.OnDueDateValidationError;
						this.dueDateStringBinding.Dispose();
					}

					this.dueDateStringBinding = value;

					if (this.dueDateStringBinding != null)
					{
						// Validation notification is switched on before the handler is attached
						// and before UpdateTarget, so an error raised by the first value transfer
						// is reported too.
						this.dueDateStringBinding.NotifyOnValidationError = true;
						this.dueDateStringBinding.ValidationError += this.OnDueDateValidationError;
						this.dueDateStringBinding.Target = this;
						this.dueDateStringBinding.TargetPath = "DueDateString";
						this.dueDateStringBinding.UpdateTarget();
					}

					this.OnPropertyChanged("DueDateStringBinding");
				}
			}
		}

		/// <summary>
		/// Besides being shown as text, Frequency also drives whether the interval button in the
		/// third section is visible, so changing it can show or hide that button.
		/// </summary>
		public ReminderFrequency? Frequency
		{
			get { return this.frequency; }
			set
			{
				if (this.frequency != value)
				{
					this.frequency = value;
					this.OnPropertyChanged("Frequency");
				}
			}
		}

		public Data.Binding FrequencyBinding
		{
			get { return this.frequencyBinding; }
			set
			{
				if (this.frequencyBinding != value)
				{
					if (this.frequencyBinding != null)
					{
						// The detach is done before Dispose, in the same order as in
						// DueDateStringBinding.
						this.frequencyBinding.ValidationError -= this.OnFrequencyValidationError;
						this.frequencyBinding.Dispose();
					}

					this.frequencyBinding = value;

					if (this.frequencyBinding != null)
					{
						this.frequencyBinding.NotifyOnValidationError = true;
						this.frequencyBinding.ValidationError += this.OnFrequencyValidationError;
						this.frequencyBinding.Target = this;
						this.frequencyBinding.TargetPath = "Frequency";
						this.frequencyBinding.UpdateTarget();
					}

					this.OnPropertyChanged("FrequencyBinding");
				}
			}
		}

		/// <summary>
		/// A null value means no interval has been set, and the interval button displays it through
		/// a converter.
		/// </summary>
		public ReminderInterval? Interval
		{
			get { return this.interval; }
			set
			{
				if (this.interval != value)
				{
					this.interval = value;
					this.OnPropertyChanged("Interval");
				}
			}
		}

		public Data.Binding IntervalBinding
		{
			get { return this.intervalBinding; }
			set
			{
				if (this.intervalBinding != value)
				{
					if (this.intervalBinding != null)
					{
						// Detaching here mirrors the subscription made below, so the form never
						// holds two handlers on the same binding.
						this.intervalBinding.ValidationError -= this.OnIntervalValidationError;
						this.intervalBinding.Dispose();
					}

					this.intervalBinding = value;

					if (this.intervalBinding != null)
					{
						this.intervalBinding.NotifyOnValidationError = true;
						this.intervalBinding.ValidationError += this.OnIntervalValidationError;
						this.intervalBinding.Target = this;
						this.intervalBinding.TargetPath = "Interval";
						this.intervalBinding.UpdateTarget();
					}

					this.OnPropertyChanged("IntervalBinding");
				}
			}
		}

		/// <summary>
		/// The nickname input field writes here through a two-way binding, and its maximum length
		/// comes from MaxNicknameLength.
		/// </summary>
		public string Nickname
		{
			get { return this.nickname; }
			set
			{
				if (this.nickname != value)
				{
					this.nickname = value;
					this.OnPropertyChanged("Nickname");
				}
			}
		}

		public Data.Binding NicknameBinding
		{
			get { return this.nicknameBinding; }
			set
			{
				if (this.nicknameBinding != value)
				{
					if (this.nicknameBinding != null)
					{
						this.nicknameBinding.Dispose();
					}

					this.nicknameBinding = value;

					if (this.nicknameBinding != null)
					{
						this.nicknameBinding.Target = this;
						this.nicknameBinding.TargetPath = "Nickname";
						this.nicknameBinding.UpdateTarget();
					}

					this.OnPropertyChanged("NicknameBinding");
				}
			}
		}

		public string WebsiteUrl
		{
			get { return this.websiteUrl; }
			set
			{
				if (this.websiteUrl != value)
				{
					this.websiteUrl = value;
					this.OnPropertyChanged("WebsiteUrl");
				}
			}
		}

		public Data.Binding WebsiteUrlBinding
		{
			get { return this.websiteUrlBinding; }
			set
			{
				if (this.websiteUrlBinding != value)
				{
					if (this.websiteUrlBinding != null)
					{
						this.websiteUrlBinding.Dispose();
					}

					this.websiteUrlBinding = value;

					if (this.websiteUrlBinding != null)
					{
						this.websiteUrlBinding.Target = this;
						this.websiteUrlBinding.TargetPath = "WebsiteUrl";
						this.websiteUrlBinding.UpdateTarget();
					}

					this.OnPropertyChanged("WebsiteUrlBinding");
				}
			}
		}

		/// <summary>
		/// When true, the first section with category, nickname and website is hidden, because that
		/// grid binds its visibility to the inverted flag.
		/// </summary>
		public bool IsKnownReminder
		{
			get { return this.isKnownReminder; }
			set
			{
				if (this.isKnownReminder != value)
				{
					this.isKnownReminder = value;
					this.OnPropertyChanged("IsKnownReminder");
				}
			}
		}

		public Data.Binding IsKnownReminderBinding
		{
			get { return this.isKnownReminderBinding; }
			set
			{
				if (this.isKnownReminderBinding != value)
				{
					if (this.isKnownReminderBinding != null)
					{
						this.isKnownReminderBinding.Dispose();
					}

					this.isKnownReminderBinding = value;

					if (this.isKnownReminderBinding != null)
					{
						this.isKnownReminderBinding.Target = this;
						this.isKnownReminderBinding.TargetPath = "IsKnownReminder";
						this.isKnownReminderBinding.UpdateTarget();
					}

					this.OnPropertyChanged("IsKnownReminderBinding");
				}
			}
		}

		/// <summary>
		/// The limit starts at 0 and stays there until a binding or a caller sets it, and the
		/// nickname field follows it through MaxLengthBinding.
		/// </summary>
		public int MaxNicknameLength
		{
			get { return this.maxNicknameLength; }
			set
			{
				if (this.maxNicknameLength != value)
				{
					this.maxNicknameLength = value;
					this.OnPropertyChanged("MaxNicknameLength");
				}
			}
		}

		public Data.Binding MaxNicknameLengthBinding
		{
			get { return this.maxNicknameLengthBinding; }
			set
			{
				if (this.maxNicknameLengthBinding != value)
				{
					if (this.maxNicknameLengthBinding != null)
					{
						this.maxNicknameLengthBinding.Dispose();
					}

					this.maxNicknameLengthBinding = value;

					if (this.maxNicknameLengthBinding != null)
					{
						this.maxNicknameLengthBinding.Target = this;
						this.maxNicknameLengthBinding.TargetPath = "MaxNicknameLength";
						this.maxNicknameLengthBinding.UpdateTarget();
					}

					this.OnPropertyChanged("MaxNicknameLengthBinding");
				}
			}
		}

		/// <summary>
		/// This value lives only on the native view and has no backing field, so the view is the
		/// single source of truth.
		/// </summary>
		public bool IsSwitchCommandVisible
		{
			// The getter reads the view on every call, and a change made directly on the view
			// raises no PropertyChanged here, because only this setter announces it.
			get { return this.View.IsSwitchCommandVisible; }
			set
			{
				if (this.View.IsSwitchCommandVisible != value)
				{
					this.View.IsSwitchCommandVisible = value;
					this.OnPropertyChanged("IsSwitchCommandVisible");
				}
			}
		}

		public Data.Binding IsSwitchCommandVisibleBinding
		{
			get { return this.isSwitchCommandVisibleBinding; }
			set
			{
				if (this.isSwitchCommandVisibleBinding != value)
				{
					if (this.isSwitchCommandVisibleBinding != null)
					{
						this.isSwitchCommandVisibleBinding.Dispose();
					}

					this.isSwitchCommandVisibleBinding = value;

					if (this.isSwitchCommandVisibleBinding != null)
					{
						this.isSwitchCommandVisibleBinding.Target = this;
						this.isSwitchCommandVisibleBinding.TargetPath = "IsSwitchCommandVisible";
						this.isSwitchCommandVisibleBinding.UpdateTarget();
					}

					this.OnPropertyChanged("IsSwitchCommandVisibleBinding");
				}
			}
		}

		// IDisposable /////////////////////////////////////////////////////////////////////////////////////////////////

		protected override void OnDisposed()
		{
			// Setting each binding to null disposes it through its setter, and the date, frequency
			// and interval setters also detach their validation handlers.
			this.AmountDueStringBinding = null;
			// Every remaining binding setter is also set to null, so each binding is disposed
			// exactly once, by the setter that owns it.
			this.CategoryBinding = null;
			this.DueDateStringBinding = null;
			this.FrequencyBinding = null;
			this.IntervalBinding = null;
			this.IsKnownReminderBinding = null;
			this.IsSwitchCommandVisibleBinding = null;
			this.MaxNicknameLengthBinding = null;
			this.NicknameBinding = null;
			this.WebsiteUrlBinding = null;
			// These handlers are detached here because InitializeTheme attached them in the
			// constructor.
			this.View.AddButtonClicked -= this.OnAddButtonClicked;
			this.View.SwitchButtonClicked -= this.OnSwitchButtonClicked;

			// The base teardown is called last, after this class has released everything it
			// attached itself.
			base.OnDisposed();
		}

		// Internal Members ////////////////////////////////////////////////////////////////////////////////////////////

		private void AddCategoryNameWebsite()
		{
			// As in the other two sections, the grid is created, filled, registered as a child
			// control and only then added to the view.
			FormGrid grid = new FormGrid();
			// The converter inverts the flag, so category, nickname and website appear only when
			// IsKnownReminder is false.
			grid.IsVisibleBinding = new Data.Binding(this, "IsKnownReminder", new Data.InvertBooleanConverter());

			// Pressing this button only runs the category command; the text it shows changes only
			// when Category changes, through a one-way binding with a converter.
			grid.Add(
				MBGridSizing.Auto,
				new FormButton()
				{
					Command = new Command(this.OnChooseCategoryClicked),
					PlaceholderText = Strings.ReminderCategory,
					TextBinding = new Data.Binding(this, "Category", new Data.ReminderCategoryToStringConverter())
				});

			// The input fields use tab indices 1, 2 and 3 across the sections, so keyboard focus
			// moves from nickname to website to amount; the buttons are given no index.
			grid.Add(
				MBGridSizing.Auto,
				new FormInputField()
				{
					MaxLengthBinding = new Data.Binding(this, "MaxNicknameLength"),
					PlaceholderText = Strings.ReminderNickname,
					TabIndex = 1,
					TextBinding = new Data.Binding(this, "Nickname", Data.BindingMode.TwoWay)
				});

			// The Url keyboard type only changes the on-screen keyboard; the text itself is
			// written back to WebsiteUrl unchanged.
			grid.Add(
				MBGridSizing.Auto,
				new FormInputField()
				{
					KeyboardType = MBKeyboardType.Url,
					PlaceholderText = Strings.ReminderWebsite,
					TabIndex = 2,
					TextBinding = new Data.Binding(this, "WebsiteUrl", Data.BindingMode.TwoWay)
				});

			// Registering the grid as a child control ties it and its children to this form's
			// lifetime, and AddSection places its view in the form.
			this.AddControl(grid);
			this.View.AddSection(grid.View);
		}

		private void AddDateFrequencyAmount()
		{
			FormGrid grid = new FormGrid();

			// This button binds DueDateString, which is the same property whose binding forwards
			// errors under that name; IsValidationEnabled together with both error appearance
			// flags controls how those errors are shown.
			grid.Add(
				MBGridSizing.Auto,
				new FormButton()
				{
					Command = new Command(this.OnChooseNextOccurrenceClicked),
					ErrorAppearence = MBFormButtonErrorAppearence.BackgroundIndicator | MBFormButtonErrorAppearence.BorderIndicator,
					IsValidationEnabled = true,
					PlaceholderText = Strings.ReminderNextOccurrence,
					TextBinding = new Data.Binding(this, "DueDateString")
				});

			// The frequency button follows the same setup as the date button, with its text
			// produced by a converter from the nullable Frequency.
			grid.Add(
				MBGridSizing.Auto,
				new FormButton()
				{
					Command = new Command(this.OnChooseFrequencyClicked),
					ErrorAppearence = MBFormButtonErrorAppearence.BackgroundIndicator | MBFormButtonErrorAppearence.BorderIndicator,
					IsValidationEnabled = true,
					PlaceholderText = Strings.ReminderFrequency,
					TextBinding = new Data.Binding(this, "Frequency", new Data.ReminderFrequencyToStringConverter())
				});

			// The currency field has no command; the typed text flows straight into
			// AmountDueString.
			grid.Add(
				MBGridSizing.Auto,
				new FormCurrencyInputField()
				{
					PlaceholderText = Strings.ReminderAmount,
					TabIndex = 3,
					TextBinding = new Data.Binding(this, "AmountDueString", Data.BindingMode.TwoWay)
				});

			this.AddControl(grid);
			this.View.AddSection(grid.View);
		}

		private void AddInterval()
		{
			FormGrid grid = new FormGrid();

			// Visibility is bound to Frequency through a converter, so this whole row depends on
			// which frequency is chosen while its text follows Interval.
			grid.Add(
				MBGridSizing.Auto,
				new FormButton()
				{
					Command = new Command(this.OnChooseIntervalClicked),
					ErrorAppearence = MBFormButtonErrorAppearence.BackgroundIndicator | MBFormButtonErrorAppearence.BorderIndicator,
					IsValidationEnabled = true,
					IsVisibleBinding = new Data.Binding(this, "Frequency", new Data.ReminderFrequencyToVisibilityConverter()),
					PlaceholderText = Strings.ReminderReminderInterval,
					TextBinding = new Data.Binding(this, "Interval", new Data.ReminderIntervalToStringConverter())
				});

			this.AddControl(grid);
			this.View.AddSection(grid.View);
		}

		/// <summary>
		/// Each validation handler ignores the sender and passes on only the error collection, so
		/// the property name is the one thing that separates the three sources.
		/// </summary>
		private void OnDueDateValidationError(object sender, Data.ValidationErrorEventArgs e)
		{
			// The binding's errors are passed on under the property name that the matching form
			// button shows.
			this.OnValidationError("DueDateString", e.Errors);
		}

		private void OnFrequencyValidationError(object sender, Data.ValidationErrorEventArgs e)
		{
			this.OnValidationError("Frequency", e.Errors);
		}

		private void OnIntervalValidationError(object sender, Data.ValidationErrorEventArgs e)
		{
			this.OnValidationError("Interval", e.Errors);
		}

		/// <summary>
		/// The add and switch handlers receive events from the native view and are attached in
		/// InitializeTheme, then removed again in OnDisposed.
		/// </summary>
		private void OnAddButtonClicked(object sender, EventArgs e)
		{
			this.ExecuteCommand(this.addCommand);
		}

		private void OnSwitchButtonClicked(object sender, EventArgs e)
		{
			this.ExecuteCommand(this.switchCommand);
		}

		private void OnChooseAmountClicked()
		{
			this.ExecuteCommand(this.chooseAmountCommand);
		}

		/// <summary>
		/// Each choose handler is parameterless so it can be wrapped in a Command in the section
		/// builders, and it reads the command field at click time.
		/// </summary>
		private void OnChooseCategoryClicked()
		{
			this.ExecuteCommand(this.chooseCategoryCommand);
		}

		private void OnChooseFrequencyClicked()
		{
			this.ExecuteCommand(this.chooseFrequencyCommand);
		}

		private void OnChooseIntervalClicked()
		{
			this.ExecuteCommand(this.chooseIntervalCommand);
		}

		private void OnChooseNextOccurrenceClicked()
		{
			this.ExecuteCommand(this.chooseNextOccurrenceCommand);
		}

		/// <summary>
		/// All click paths end here, so this method is the one place where presses are turned into
		/// command calls.
		/// </summary>
		private void ExecuteCommand(ICommand command)
		{
			// An unset command is allowed and makes the click do nothing.
			if (command != null)
			{
				// Commands are always executed with a null parameter, so they must not rely on
				// one.
				command.Execute(null);
			}
		}

		/// <summary>
		/// This runs only from the constructor; a second call would add three more sections and
		/// subscribe each view event a second time.
		/// </summary>
		private void InitializeTheme()
		{
			// The sections are added in this order, which is the order they appear in the view.
			this.AddCategoryNameWebsite();
			this.AddDateFrequencyAmount();
			this.AddInterval();

			// These subscriptions are made after the sections exist and are matched one for one by
			// the removals in OnDisposed.
			this.View.AddButtonClicked += this.OnAddButtonClicked;
			this.View.SwitchButtonClicked += this.OnSwitchButtonClicked;
		}
	}
}

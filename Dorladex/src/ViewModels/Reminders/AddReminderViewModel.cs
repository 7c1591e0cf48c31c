/*
 * Backs the screen that creates a bill reminder, either for a known service record named by a
 * RecordID parameter or from optional BillerCategory, Nickname and WebsiteUrl parameters.
 * OnInitialized fills the fields and sets IsReady. The picker commands then set Category,
 * Frequency, Interval and DueDate through navigator callbacks, and the text fields validate as
 * they change. Every property notification also re-raises CanSubmit, which reports whether the
 * required choices are present. Submit sends the reminder through Client; on success a chain may
 * show a push or email prompt before Close shows a toast and navigates back.
 */
using Dorladex.Models;
using System;
using System.Windows.Input;

namespace Dorladex.ViewModels.Reminders
{
	/// <summary>
	/// The view model representing the UI for adding a bill reminder.
	/// </summary>
	public class AddReminderViewModel : ViewModel
	{
		#region Fields

		private readonly ICommand submitCommand;
		private readonly ICommand recordWebsiteCommand;
		private readonly ICommand helpCommand;
		private readonly ICommand chooseCategoryCommand;
		private readonly ICommand chooseFrequencyCommand;
		private readonly ICommand chooseIntervalCommand;
		private readonly ICommand chooseNextOccurenceCommand;
		private string nickname;
		private ReminderFrequency? frequency;
		private DateTime dueDate;
		private decimal amountDue;
		private ReminderInterval? interval;
		private BillerCategory? category;
		private string websiteUrl;
		/// <summary>
		/// Service record loaded from the RecordID parameter. It is null when no RecordID was given
		/// or the load returned null. IsKnownBiller, BillerName, Title, the logo request and Submit
		/// all read it.
		/// </summary>
		private Record record;
		private bool isReady;
		private Logo logo;
		/// <summary>
		/// True while a logo request is pending, so repeated reads of Logo don't start a second
		/// request.
		/// </summary>
		private bool logoLoading;
		/// <summary>
		/// Shared by all four choose commands. It is set while any picker is open and cleared by
		/// that picker's confirm or cancel callback, so a second tap can't open another picker.
		/// </summary>
		private bool isPickerVisible;

		#endregion

		#region Constructor

		public AddReminderViewModel()
		{
			this.chooseCategoryCommand = new Command(this.ChooseCategory);
			this.chooseFrequencyCommand = new Command(this.ChooseFrequency);
			this.chooseIntervalCommand = new Command(this.ChooseInterval);
			this.chooseNextOccurenceCommand = new Command(this.ChooseNextOccurence);
			this.helpCommand = new Command(this.Help);
			this.recordWebsiteCommand = new Command(this.ViewWebsite);
			this.submitCommand = new Command(this.Submit);
		}

		#endregion

		#region Properties

		public DateTime MinDueDate
		{
			get { return DateTime.Today; }
		}

		public int MaxNicknameLength
		{
			get { return Biller.MaxNicknameLength; }
		}

		public ICommand SubmitCommand
		{
			get { return this.submitCommand; }
		}

		public ICommand RecordWebsiteCommand
		{
			get { return this.recordWebsiteCommand; }
		}

		public ICommand HelpCommand
		{
			get { return this.helpCommand; }
		}

		public ICommand ChooseCategoryCommand
		{
			get { return this.chooseCategoryCommand; }
		}

		public ICommand ChooseFrequencyCommand
		{
			get { return this.chooseFrequencyCommand; }
		}

		public ICommand ChooseIntervalCommand
		{
			get { return this.chooseIntervalCommand; }
		}

		public ICommand ChooseNextOccurenceCommand
		{
			get { return this.chooseNextOccurenceCommand; }
		}

		public string Nickname
		{
			get { return this.nickname; }
			set
			{
				if (this.nickname != value)
				{
					this.nickname = value;
					// Validation runs before the change notification, so the CanSubmit
					// notification raised by the OnPropertyChanged override comes after the new
					// value has been checked.
					Validate("Nickname", this.nickname, Biller.IsNicknameValid);
					OnPropertyChanged("Nickname");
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
					Validate("WebsiteUrl", this.websiteUrl, Biller.IsReminderWebsiteUrlValid);
					OnPropertyChanged("WebsiteUrl");
				}
			}
		}

		public ReminderFrequency? Frequency
		{
			get { return this.frequency; }
			set
			{
				if (this.frequency != value)
				{
					this.frequency = value;
					OnPropertyChanged("Frequency");
				}
			}
		}

		public BillerCategory? Category
		{
			get { return this.category; }
			set
			{
				if (this.category != value)
				{
					this.category = value;
					OnPropertyChanged("Category");
				}
			}
		}

		public DateTime DueDate
		{
			get { return this.dueDate; }
			set
			{
				if (this.dueDate != value)
				{
					this.dueDate = value;
					// DueDateString is derived from dueDate, so it is announced along with it.
					OnPropertyChanged("DueDate");
					OnPropertyChanged("DueDateString");
				}
			}
		}

		public string DueDateString
		{
			get
			{
				// Returns null when dueDate.IsEmpty() holds, so no formatted date is shown.
				if (!this.dueDate.IsEmpty())
				{
					return this.dueDate.ToString(Resources.Strings.ReminderNextOccurrenceFormat);
				}
				return null;
			}
		}

		public decimal AmountDue
		{
			get { return this.amountDue; }
			set
			{
				if (this.amountDue != value)
				{
					this.amountDue = value;
					Validate("AmountDue", value, Biller.IsReminderAmountDueValid);
					OnPropertyChanged("AmountDue");
				}
			}
		}

		public ReminderInterval? Interval
		{
			get { return this.interval; }
			set
			{
				if (this.interval != value)
				{
					this.interval = value;
					OnPropertyChanged("Interval");
				}
			}
		}

		public string IntervalTitle
		{
			get
			{
				if (HasSplitTestGroup(SplitTestGroups4.ReminderUI))
				{
					return Resources.Strings.ReminderNotifyInterval;
				}
				return Resources.Strings.ReminderReminderInterval;
			}
		}

		public bool CanSubmit
		{
			get
			{
				// Category and frequency are both required. Interval may be left unset only for
				// Monthly or Yearly: with any other frequency and no interval the result is false,
				// while Monthly with no interval goes on to the remaining checks. The due date
				// must differ from DateTime.MinValue, which is the field's default until a date is
				// picked. There must also be no errors, no pending call and no disposal.
				if (this.category != null && this.frequency != null)
				{
					if (this.interval == null && this.frequency != ReminderFrequency.Monthly && this.frequency != ReminderFrequency.Yearly)
					{
						return false;
					}
					if (this.dueDate != DateTime.MinValue && !this.HasErrors && !this.IsBusy && !this.IsDisposed)
					{
						return true;
					}
				}
				return false;
			}
		}

		public bool IsFirstRun
		{
			get { return HasParameter("FirstRun"); }
		}

		public bool IsReady
		{
			get { return this.isReady; }
			private set
			{
				if (value != this.isReady)
				{
					this.isReady = value;
					OnPropertyChanged("IsReady");
				}
			}
		}

		public string Title
		{
			get
			{
				// Before IsReady a single space is returned. After that, a loaded record selects
				// the service title and otherwise the reminder title.
				if (this.IsReady)
				{
					return this.IsKnownBiller
						? Resources.Strings.AddServiceTitle
						: Resources.Strings.AddReminderTitle;
				}
				return " ";
			}
		}

		public bool IsKnownBiller
		{
			get { return this.record != null; }
		}

		public string BillerName
		{
			get { return this.record != null ? this.record.Name : null; }
		}

		public string ServiceWebsiteUrl
		{
			get { return this.record != null ? this.record.WebsiteUrl : null; }
		}

		public bool HasServiceWebsiteUrl
		{
			get { return !string.IsNullOrEmpty(ServiceWebsiteUrl); }
		}

		public string Description
		{
			get { return Resources.Strings.AddReminderDescription; }
		}

		public string DisplayName
		{
			get { return this.record != null ? this.record.Name : null; }
		}

		public Logo Logo
		{
			get
			{
				// The logo is loaded on first read, and only when a record with a non-empty Id
				// exists. The callback assigns through the private setter so handlers are attached
				// and Logo is announced.
				if (this.logo == null && !this.logoLoading && !IsDisposed)
				{
					string recordId = string.Empty;
					if (this.record != null)
					{
						recordId = this.record.Id;
					}
					if (!string.IsNullOrEmpty(recordId))
					{
						this.logoLoading = true;
						Client.LoadLogo(recordId, (logo) =>
						{
							this.logoLoading = false;
							Logo = logo;
						});
					}
				}
				return this.logo;
			}
			private set
			{
				// Moves the Data-change subscription from the old logo to the new one. OnDisposed
				// sets null here so the last logo's handler is detached.
				if (this.logo != value)
				{
					if (this.logo != null)
					{
						this.logo.PropertyChanged -= OnLogoPropertyChanged;
					}
					this.logo = value;
					if (this.logo != null)
					{
						this.logo.PropertyChanged += OnLogoPropertyChanged;
					}
					OnPropertyChanged("Logo");
				}
			}
		}

		#endregion

		#region Controller Action

		protected override void OnInitialized()
		{
			// load the display name if RecordID is available
			if (HasParameter("RecordID"))
			{
				// IsBusy keeps CanSubmit false until the record load returns.
				IsBusy = true;
				string recordId = GetParameter("RecordID");
				Client.LoadRecord(recordId, (record) =>
				{
					IsBusy = false;
					if (!IsDisposed)
					{
						// The fields are assigned directly, bypassing the setters and their
						// validation. The empty-name notification below then refreshes every
						// binding at once. The category derived from the record goes through the
						// same mapping as the parameter path.
						this.record = record;
						if (this.record != null)
						{
							this.category = GetMappedBillerCategory(this.record.ToBillerCategory());
							this.websiteUrl = this.record.WebsiteUrl;
						}
						IsReady = true;
						OnPropertyChanged(String.Empty);
					}
				});
			}
			else
			{
				if (HasParameter("BillerCategory"))
				{
					// The parameter is read as an integer, cast to the enum and then mapped.
					BillerCategory billerCategory = (BillerCategory)GetParameterAsInt32("BillerCategory");
					this.category = GetMappedBillerCategory(billerCategory);
				}
				if (HasParameter("Nickname"))
				{
					this.nickname = GetParameter("Nickname");
				}
				if (HasParameter("WebsiteUrl"))
				{
					string webUrl = GetParameter("WebsiteUrl");
					var validationError = string.Empty;
					// The website parameter is kept only if it passes validation. An invalid value
					// leaves websiteUrl unset, and no error is recorded because Validate isn't
					// called.
					if (Biller.IsReminderWebsiteUrlValid(webUrl, out validationError))
					{
						this.websiteUrl = webUrl;
					}
				}
				// Without a record to load, the view is ready as soon as the parameters are read.
				IsReady = true;
			}

			base.OnInitialized();
		}

		protected override void OnDisposed()
		{
			Logo = null;

			base.OnDisposed();
		}

		protected override void OnPropertyChanged(string propertyName)
		{
			// Any property change can alter the CanSubmit result, so every notification, including
			// the empty-name refresh, is followed by a CanSubmit notification.
			base.OnPropertyChanged(propertyName);

			// when a property changes that could potentially have effected the validing of the CanSubmit property for validation
			// layer property changed event
			base.OnPropertyChanged("CanSubmit");
		}

		private void Submit()
		{
			IsBusy = true;
			// category.Value and frequency.Value throw InvalidOperationException when unset;
			// CanSubmit is false in that case. A missing interval, allowed only for Monthly and
			// Yearly, is sent as LessThanAWeek.
			string recordId = this.record != null ? this.record.Id : null;
			string suggestionId = GetParameter("SuggestionID");
			Analytics.OnAddReminder(recordId, this.category.Value);
			Client.AddReminder(
				recordId, this.nickname, this.frequency.Value, this.dueDate, this.amountDue,
				this.interval == null ? ReminderInterval.LessThanAWeek : this.interval.Value,
				this.category.Value, this.websiteUrl, suggestionId,
				(reminder, error) =>
				{
					// IsBusy is cleared before the disposal check so the flag resets either way.
					// After disposal nothing else runs.
					IsBusy = false;
					if (IsDisposed)
					{
						return;
					}
					if (error != null)
					{
						Analytics.OnAddReminderCompleted(recordId, this.category.Value, false);
						MessageBox.ShowError(error);
					}
					else
					{
						Analytics.OnAddReminderCompleted(recordId, this.category.Value, true);
						ShowCompletedMessage();
					}
				});
		}

		private void ShowCompletedMessage()
		{
			// mark AddReminder as having been viewed once, propmt for notifications after
			if (!Client.Settings.AddReminderViewed)
			{
				// On the first add, the viewed flag is saved first and the prompt waits for the
				// save callback, whatever error it reports. The prompt is skipped if the view was
				// disposed in the meantime.
				Client.UpdateSettings(addReminderViewed: true, callback: error =>
				{
					if (IsDisposed)
					{
						return;
					}
					PromptNotificationsUpsell();
				});
			}
			// else prompt to enable notifications if needed
			else
			{
				PromptNotificationsUpsell();
			}
		}

		private void PromptNotificationsUpsell()
		{
			// There are three outcomes, each ending in Close. A push prompt is shown when the
			// split test group is set and the device needs a prompt. Otherwise an email digest
			// prompt is shown when the group is set, no email is registered and the digest hasn't
			// been dismissed. In every other case Close runs at once.
			var currentSession = Client.Session;
			var currentSettings = Client.Settings;
			// check to see if notifications upsell is in test group
			if (currentSettings.HasSplitTestGroup(SplitTestGroups4.NotificationUpsellPopover) && currentSession.CurrentDevice.NotificationsPromptNeeded)
			{
				// attempt to enable push notifications
				var message = string.IsNullOrEmpty(this.BillerName)
					? Resources.Strings.NotificationUpsellReminderMessage
					: string.Format(Resources.Strings.NotificationUpsellReminderMessageFormat, this.BillerName);
				Navigator.ViewNotificationsPrompt(message, actionUpsell: true,
					callback: () => Notifications.EnableNotificationsFromPrompt(enabled => CloseFromNotificationUpsell()),
					callbackCancel: () => CloseFromNotificationUpsell());
			}
			// if not eligible for push upsell and the user doesn't have email registered, prompt for email upsell
			else if (currentSettings.HasSplitTestGroup(SplitTestGroups4.NotificationUpsellPopover) && !currentSettings.EmailRegistered && !currentSettings.EmailDigestDismissed)
			{
				// With no biller name, the same generic message as the push branch is used.
				// Otherwise the email-specific format is used.
				var message = string.IsNullOrEmpty(this.BillerName)
					? Resources.Strings.NotificationUpsellReminderMessage
					: string.Format(Resources.Strings.EmailUpsellReminderMessageFormat, this.BillerName);
				Navigator.EmailDigestUpsell(message, actionUpsell: true,
					callback: () => CloseFromNotificationUpsell());
			}
			else
			{
				Close();
			}
		}

		private void CloseFromNotificationUpsell()
		{
			// Close runs 250 ms after the prompt's callback rather than inside it.
			Defer(TimeSpan.FromMilliseconds(250), Close);
		}

		private void ViewWebsite()
		{
			// ServiceWebsiteUrl is null when no record is loaded; HasServiceWebsiteUrl reports
			// whether a URL exists.
			Navigator.Launch(ServiceWebsiteUrl);
		}

		private void Help()
		{
			Navigator.ViewHelpTopic(
				new HelpTopic
				{
					Id = "0a943b041b0a4554a172ca552cce56b5"
				});
		}

		private void Close()
		{
			// Navigation waits for the toast's callback. The FirstRun parameter decides whether to
			// return to the first-run flow or to the billers list.
			Notifications.ShowNotificationToast(Resources.Strings.AddReminderCompletedTitle, Resources.Strings.AddReminderCompletedDescription, () =>
				{
					// if this was the first run, exit out of the entire process and go to last screen
					if (IsFirstRun)
					{
						Navigator.BackToFirstRunOrEntryPoint();
					}
					else
					{
						Navigator.BackToBillersOrEntryPoint();
					}
				});
		}

		private void ChooseCategory()
		{
			// Returns without opening anything while another picker is open.
			if (this.isPickerVisible)
			{
				return;
			}

			this.isPickerVisible = true;
			Navigator.ChooseReminderCategory(
				this.category,
				category =>
				{
					// Assigning through the setter raises Category and CanSubmit notifications.
					Category = category;
					this.isPickerVisible = false;
				},
				() =>
				{
					this.isPickerVisible = false;
				}
			);
		}

		private void ChooseFrequency()
		{
			if (this.isPickerVisible)
			{
				return;
			}

			this.isPickerVisible = true;
			Navigator.ChooseReminderFrequency(
				this.frequency,
				frequency =>
				{
					Frequency = frequency;
					this.isPickerVisible = false;
				},
				() =>
				{
					this.isPickerVisible = false;
				}
			);
		}

		private void ChooseInterval()
		{
			if (this.isPickerVisible)
			{
				return;
			}

			this.isPickerVisible = true;
			Navigator.ChooseReminderInterval(
				this.interval,
				interval =>
				{
					Interval = interval;
					this.isPickerVisible = false;
				},
				() =>
				{
					this.isPickerVisible = false;
				}
			);
		}

		private void ChooseNextOccurence()
		{
			if (this.isPickerVisible)
			{
				return;
			}

			this.isPickerVisible = true;
			// The earliest date allowed is today, matching MinDueDate. The initial value is
			// DateTime.MinValue until a date has been picked.
			Navigator.ChooseDate(
				Resources.Strings.ReminderNextOccurrence,
				minDate: DateTime.Today,
				maxDate: null,
				jumpDate1: DateTime.Today,
				jumpDate1Text: Resources.Strings.CalendarToday,
				jumpDate2: null,
				jumpDate2Text: null,
				initialValue: this.dueDate,
				callback: selectedDate =>
				{
					DueDate = selectedDate;
					this.isPickerVisible = false;
				},
				callbackCancel: () =>
				{
					this.isPickerVisible = false;
				}
			);
		}

		#endregion

		#region Helpers

		/// <summary>
		/// Daycare becomes Education and Childcare becomes Insurance; every other category is
		/// returned unchanged. Both the record path and the parameter path of OnInitialized use it.
		/// </summary>
		private BillerCategory GetMappedBillerCategory(BillerCategory category)
		{
			// we don't actually have servicees for daycare and childcare but will map them to other vis items
			switch (category)
			{
				case BillerCategory.Daycare:
					return BillerCategory.Education;
				case BillerCategory.Childcare:
					return BillerCategory.Insurance;
			}
			return category;
		}

		private void OnLogoPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			// A change to the logo's Data is re-announced as Logo so bindings reread the image.
			switch(e.PropertyName)
			{
				case "Data":
					OnPropertyChanged("Logo");
					break;
			}
		}

		#endregion
	}
}

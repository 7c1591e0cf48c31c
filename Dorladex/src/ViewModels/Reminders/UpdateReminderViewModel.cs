using Dorladex.Models;
using System;

namespace Dorladex.ViewModels.Reminders
{
	/// <summary>
	/// The view model representing the UI for editing a bill reminder, loaded by the "ReminderID"
	/// parameter. The caller's callback learns whether the reminder was changed.
	/// </summary>
	public class UpdateReminderViewModel : ViewModel
	{
		#region Fields

		private readonly ICommand submitCommand;
		private readonly ICommand closeCommand;
		private readonly ICommand chooseCategoryCommand;
		private readonly ICommand chooseFrequencyCommand;
		private readonly ICommand chooseIntervalCommand;
		private readonly ICommand chooseNextOccurenceCommand;
		private Biller biller;
		private string nickname;
		private string number;
		private string websiteUrl;
		private ReminderFrequency? frequency;
		private ReminderInterval? interval;
		private DateTime dueDate;
		private decimal amountDue;
		private BillerCategory? category;
		private bool isPickerVisible;

		#endregion

		#region Constructor

		public UpdateReminderViewModel()
		{
			this.chooseCategoryCommand = new Command(this.ChooseCategory);
			this.chooseFrequencyCommand = new Command(this.ChooseFrequency);
			this.chooseIntervalCommand = new Command(this.ChooseInterval);
			this.chooseNextOccurenceCommand = new Command(this.ChooseNextOccurence);
			this.closeCommand = new Command(this.Close);
			this.submitCommand = new Command(this.Submit);
		}

		#endregion

		#region Properties

		public int MaxNicknameLength
		{
			get { return Biller.MaxNicknameLength; }
		}

		public int MaxNumberLength
		{
			get { return Account.MaxAccountNumberLength; }
		}

		public ICommand SubmitCommand
		{
			get { return this.submitCommand; }
		}

		public ICommand CloseCommand
		{
			get { return this.closeCommand; }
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
					Validate("Nickname", this.nickname, Biller.IsNicknameValid);
					OnPropertyChanged("Nickname");
				}
			}
		}

		public string Number
		{
			get { return this.number; }
			set
			{
				if (this.number != value)
				{
					this.number = value;
					OnPropertyChanged("Number");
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

		/// <summary>
		/// A reminder for a known biller takes the biller's own website, so only a reminder that
		/// was entered by hand can change it.
		/// </summary>
		public bool IsWebsiteUrlVisible
		{
			get { return this.biller != null && string.IsNullOrEmpty(this.biller.RecordId); }
		}

		/// <summary>
		/// Null until a frequency is picked here; the reminder then keeps the one it has.
		/// </summary>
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
					OnPropertyChanged("DueDate");
					OnPropertyChanged("DueDateString");
				}
			}
		}

		public string DueDateString
		{
			get
			{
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

		public bool IsReady
		{
			get { return this.biller != null; }
		}

		public bool CanSubmit
		{
			get { return IsReady && this.category != null && !HasErrors && !IsBusy && !IsDisposed; }
		}

		#endregion

		#region Controller Action

		protected override void OnInitialized()
		{
			var reminderId = GetParameter("ReminderID");
			IsBusy = true;
			Client.LoadReminder(reminderId, true, biller =>
			{
				IsBusy = false;

				if (IsDisposed)
				{
					return;
				}

				if (biller == null)
				{
					LogWarning("Reminder not found. ReminderID={0}", reminderId);
					Navigator.Back();
					return;
				}

				// The fields are set without their setters, so nothing is validated until the user
				// edits a value.
				this.biller = biller;
				this.nickname = biller.Nickname;
				this.number = biller.Number;
				this.websiteUrl = biller.GetWebsiteUrl();
				this.category = biller.Category;
				this.amountDue = biller.ReminderAmountDue;
				this.dueDate = biller.NextReminderDueDate.GetValueOrDefault();
				OnPropertyChanged(String.Empty);
			});

			base.OnInitialized();
		}

		protected override void OnPropertyChanged(string propertyName)
		{
			base.OnPropertyChanged(propertyName);
			base.OnPropertyChanged("CanSubmit");
		}

		/// <summary>
		/// Only a frequency, an interval or a due date that was picked here is sent; an unset one
		/// leaves the reminder's own value.
		/// </summary>
		private void Submit()
		{
			if (!CanSubmit)
			{
				return;
			}

			IsBusy = true;
			DateTime? nextDueDate = this.dueDate.IsEmpty() ? (DateTime?)null : this.dueDate;
			Client.UpdateReminder(
				this.biller, this.nickname, this.number, this.frequency, this.interval, nextDueDate,
				this.category, this.amountDue, IsWebsiteUrlVisible ? this.websiteUrl : null,
				error =>
				{
					IsBusy = false;

					if (IsDisposed)
					{
						return;
					}

					if (error != null)
					{
						MessageBox.ShowError(error);
						return;
					}

					Notifications.ShowNotificationToast(Resources.Strings.UpdateReminderCompletedTitle, Resources.Strings.UpdateReminderCompletedDescription, () =>
					{
						InvokeCallback(true);
						Navigator.Back();
					});
				});
		}

		private void Close()
		{
			InvokeCallback(false);
			Navigator.Back();
		}

		private void ChooseCategory()
		{
			Pick<BillerCategory>((callback, cancel) => Navigator.ChooseReminderCategory(this.category, callback, cancel), category => Category = category);
		}

		private void ChooseFrequency()
		{
			Pick<ReminderFrequency>((callback, cancel) => Navigator.ChooseReminderFrequency(this.frequency, callback, cancel), frequency => Frequency = frequency);
		}

		private void ChooseInterval()
		{
			Pick<ReminderInterval>((callback, cancel) => Navigator.ChooseReminderInterval(this.interval, callback, cancel), interval => Interval = interval);
		}

		private void ChooseNextOccurence()
		{
			Pick<DateTime>((callback, cancel) => Navigator.ChooseDate(
				Resources.Strings.ReminderNextOccurrence,
				DateTime.Today,
				null,
				DateTime.Today,
				Resources.Strings.CalendarToday,
				null,
				null,
				this.dueDate.IsEmpty() ? (DateTime?)null : this.dueDate,
				callback,
				cancel), selectedDate => DueDate = selectedDate);
		}

		/// <summary>
		/// Opens one picker at a time: its choice goes through the property's setter, and either
		/// answer lets the next picker open.
		/// </summary>
		private void Pick<T>(Action<Action<T>, Action> open, Action<T> set)
		{
			if (this.isPickerVisible)
			{
				return;
			}

			this.isPickerVisible = true;
			open(
				value =>
				{
					set(value);
					this.isPickerVisible = false;
				},
				() =>
				{
					this.isPickerVisible = false;
				}
			);
		}

		#endregion
	}
}

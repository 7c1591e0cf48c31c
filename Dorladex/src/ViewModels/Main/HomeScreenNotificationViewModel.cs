/*
 * Wraps one Notification for display on the home screen and sorts notifications by date. Every
 * property change on the notification is forwarded as an all-properties change. The first read of
 * Logo starts an asynchronous logo load through Client, and the view model listens to the loaded
 * logo's Data changes. Details and Amount choose their text by notification type and, for some
 * types, by device width. OnDisposed detaches both event handlers.
 */
using System;
using System.ComponentModel;
using System.Windows.Input;
using Dorladex.Models;
using Dorladex.Resources;


namespace Dorladex.ViewModels.Main {

	public class HomeScreenNotificationViewModel : ViewModel, IComparable {
		//
		// Constructor.
		//
		public HomeScreenNotificationViewModel(Notification notification) {

			// Initialize.
			this.notification = notification;
			notification.PropertyChanged += OnNotificationPropertyChanged;

			// Construct commands.
			dismissCommand = new Command(Dismiss);
		}

		//
		// Bindable Properties.
		//

		// Notification.
		public ICommand DismissCommand {
			get { return dismissCommand; }
		}
		public Notification Notification {
			get { return notification; }
		}

		// Createda in "x minutes, hours, days ago" format.
		public string Created {
			get { return notification.Created.ToMinutesHoursDaysPastString(); }
		}

		// Logo.
		public Logo Logo {
			get {
				// A load starts only when no logo is held, none is in flight and the view model is
				// not disposed. logoLoading stops repeated getter reads from issuing duplicate
				// loads.
				if (this.logo == null && !logoLoading && !IsDisposed) {
					logoLoading = true;
					// The callback assigns through the private setter, so the new logo gets its
					// handler and Logo change is raised.
					Client.LoadLogo(notification, logo => {
						logoLoading = false;
						Logo = logo;
					});
				}
				return this.logo;
			}
			private set {
				if (logo != value) {
					// The old logo's handler is removed so a replaced logo no longer raises
					// changes here.
					if (logo != null) {
						logo.PropertyChanged -= OnLogoPropertyChanged;
					}
					logo = value;
					if (logo != null) {
						logo.PropertyChanged += OnLogoPropertyChanged;
					}
					OnPropertyChanged(nameof(Logo));
				}
			}
		}

		// Title.
		public string Title {
			get { return notification.Title; }
		}

		// Details for the notification.
		public string Details {
			get {
				switch (notification.Type) {
					case NotificationType.BillDueSoon:
					case NotificationType.BillDueToday:
						return string.Format(Strings.ShardBillDue, notification.BillDueDate.ToMonthDateOrdinalString());
					case NotificationType.BillDidPostLate:
					case NotificationType.BillDidPostLater:
					case NotificationType.BillDidPostOnTime:
					case NotificationType.BillDidPostNextDay:
						return string.Format(DeviceInfo.IsWide ? Strings.ScheduledLongFormat : Strings.ScheduledShortFormat, notification.BillScheduledDate.ToDaysString());
					case NotificationType.PaydayToday:
						if (notification.PaydayDate != null) {
							return string.Format(Strings.PaydayFormat, notification.PaydayDate.Value.ToDaysString());
						}
						// PaydayToday without a date breaks out and falls back to Subtitle.
						break;
					case NotificationType.BillPaymentPending:
						if (!DeviceInfo.IsWide) {
							return Strings.BillPaymentPendingShort;
						}
						return Strings.BillPaymentPendingLong;

					case NotificationType.BillPaymentCompleted:
						if (!DeviceInfo.IsWide) {
							return Strings.BillPaymentCompletedShort;
						}
						return Strings.BillPaymentCompletedLong;
				}
				return notification.Subtitle;
			}
		}

		// Level.
		public NotificationLevel Level {
			get { return notification.Level; }
		}

		// Type.
		public NotificationType Type {
			get { return notification.Type; }
		}

		// Seen.
		public bool Seen {
			get { return notification.Seen; }
		}

		// Read.
		public bool Read {
			get { return notification.Read; }
		}

		// Amount to display.
		public string Amount {
			get {
				switch (notification.Type) {
					case NotificationType.BillDidPostLate:
					case NotificationType.BillDidPostOnTime:
					case NotificationType.BillDidPostLater:
					case NotificationType.BillDidPostNextDay:
					{
						// A null paid amount counts as zero. A zero or negative amount breaks out
						// and returns null.
						decimal amountPaid = notification.BillAmountPaid ?? 0;
						if (amountPaid > 0) {
							return amountPaid.ToCurrencyUsd();
						}
						break;
					}
					default:
						// Bills that are due show the planned amount.
						if (notification.Type == NotificationType.BillDueSoon || notification.Type == NotificationType.BillDueToday) {
							decimal plannedAmount = notification.BillPlannedAmount ?? 0;
							if (plannedAmount > 0) {
								return plannedAmount.ToCurrencyUsd();
							}
						}
						if (notification.Type == NotificationType.BillDueToday) {
							decimal amountDue = notification.BillAmountDue ?? 0;
							if (amountDue >0) {
								return amountDue.ToCurrencyUsd();
							}
							else {
								return null;
							}
						}

						// For all remaining types, minimum due is shown only when the
						// AmountDueDisplayed setting is off. Otherwise amount due is shown, and
						// null if none.
						if (notification.BillMinimumDue != null && !Client.Settings.AmountDueDisplayed) {
							return notification.BillMinimumDue.Value.ToCurrencyUsd();
						}

						if (notification.BillAmountDue != null) {
							return notification.BillAmountDue.Value.ToCurrencyUsd();
						}
						break;
				}
				return null;
			}
		}

		// Biller category.
		public BillerCategory BillerCategory {
			get { return notification.Category; }
		}

		//
		// IComparable.
		//
		public int CompareTo(object obj) {
			HomeScreenNotificationViewModel other = obj as HomeScreenNotificationViewModel;
			// Anything that is not this view model type sorts before this one.
			if (other == null) return 1;
			// Due-soon and due-today notifications compare by due date, others by scheduled date.
			// Earlier dates sort first, and equal dates fall back to title order.
			DateTime thisDate = Notification.Type == NotificationType.BillDueSoon || Notification.Type == NotificationType.BillDueToday
				? Notification.BillDueDate
				: Notification.BillScheduledDate;
			DateTime otherDate = other.Notification.Type == NotificationType.BillDueSoon || other.Notification.Type == NotificationType.BillDueToday
				? other.Notification.BillDueDate
				: other.Notification.BillScheduledDate;
			if (thisDate != otherDate) {
				return thisDate.CompareTo(otherDate);
			}
			return Notification.Title.CompareTo(other.Title);
		}

		//
		// Overrides.
		//
		protected override void OnDisposed() {
			notification.PropertyChanged -= OnNotificationPropertyChanged;
			// Assigning through the setter unhooks the logo handler and raises a Logo change.
			Logo = null;
			base.OnDisposed();
		}

		//
		// Members.
		//
		private readonly ICommand dismissCommand;
		private readonly Notification notification;
		private Logo logo;
		private bool logoLoading;

        private void Dismiss() {
			// The flag is set locally before the call and the callback ignores errors, so the
			// notification stays dismissed even if the call fails.
			notification.InboxDismissed = true;
			Client.DismissNotifications(new Notification[] { notification }, fromInbox: true, callback: error => {
				// Ignore error.
			});
		}

		private void OnNotificationPropertyChanged(object sender, PropertyChangedEventArgs e) {
			// An empty property name tells bindings that every property may have changed, since
			// most of them derive from the notification.
			OnPropertyChanged(string.Empty);
		}
		private void OnLogoPropertyChanged(object sender, PropertyChangedEventArgs e) {
			switch (e.PropertyName) {
				// Only the logo's Data changes re-raise Logo; any other logo property change is
				// ignored.
				case nameof(Logo.Data):
					OnPropertyChanged(nameof(Logo));
					break;
			}
		}
    }
}

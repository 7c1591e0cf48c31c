/*
 * Presents one shard on the home screen for the month held in a ShardRange. It passes shard fields
 * through, works out where the shard goes (calendar day, day of month, shard bar, calendar, next
 * month) and picks a details line by shard type and status. It listens to the shard and raises a
 * change for every property whenever the shard changes. The logo loads on the first read of Logo,
 * and a change to the logo's Data is passed on. The owner sets the two internal syncing setters to
 * change what a Syncing shard shows. OnDisposed detaches from both the logo and the shard.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Collections.Generic;
using System.Linq;
using Dorladex.Models;
using Dorladex.Resources;

namespace Dorladex.ViewModels.Main
{
	public class HomeScreenBillViewModel: ViewModel, IComparable<HomeScreenBillViewModel>
	{
		/// <summary>
		/// Year and month being viewed; IsNextMonth takes the last day of this month as its cutoff.
		/// </summary>
		private readonly ShardRange range;
		private readonly Shard shard;
		private readonly ICommand viewCommand;
		private readonly ICommand dismissCommand;

		/// <summary>
		/// Cached logo. logoLoading stops a second LoadLogo request from starting while one is
		/// still outstanding.
		/// </summary>
		private Logo logo;
		private bool logoLoading;
		/// <summary>
		/// Set only through the internal setters; once true, a Syncing shard shows completed text
		/// instead of syncing text.
		/// </summary>
		private bool isSyncCompleted;
		private SyncStatus isSyncCompletedStatus;
				
		public HomeScreenBillViewModel(ShardRange range, Shard shard)
		{
			this.range = range;
			this.shard = shard;
			// Removed again in OnDisposed. Until then the shard holds a reference to this handler
			// and keeps raising notifications into this view model.
			shard.PropertyChanged += this.OnShardPropertyChanged;

			this.viewCommand = new Command(View);
			this.dismissCommand = new Command(Dismiss);
		}

		public string Id
		{
			get { return shard.Id; }
		}

		public decimal? DisplayAmount
		{
			get { return shard.DisplayAmount; }
		}

		public DateTime? DisplayDate
		{
			get { return shard.DisplayDate; }
		}

		/// <summary>
		/// The order of checks matters: ProofsValid always lands on today, and the sync types and
		/// suggestions land on today unless their split tests are on. Only after that is the
		/// display date used. Example: a bill due three days ago lands on today, unless
		/// IsPastAllowed accepts it, in which case it keeps that date.
		/// </summary>
		public DateTime CalendarDate
		{
			get
			{
				// Due to the API Calendar data not having valid DisplayDate values,
				// we default these to Today. 
				if (shard.Type.IsProofsValid())
				{
					return DateTime.Today;
				}
				else if ((shard.Type.IsUnsynced() || shard.Type.IsSyncing() || shard.Type.IsSynced()) && !this.IsSplitTestHomeScreenV2)
				{
					return DateTime.Today;
				}
				else if (shard.Type.IsSuggestion() && !this.IsSplitTestHomeScreenV2 && !this.IsSplitTestNewFirstRun)
				{
					return DateTime.Today;
				}
				else if (shard.DisplayDate.HasValue)
				{
					// Converted to display time and cut to the date, so time of day plays no part.
					// A date that IsNowOrSoon accepts goes to today before the past check is made.
					var date = shard.DisplayDate.Value.ToDisplayTime().Date;
					if (date.IsNowOrSoon())
					{
						return DateTime.Today;
					}
					else if (date.IsPast())
					{
						return (this.shard.Type.IsPastAllowed(this.shard.BillPaidPaymentPendingConfirmed)) ? date : DateTime.Today;
					}
					else
					{
						return date;
					}
				}
				else
				{
					return DateTime.Today;
				}
			}
		}

		/// <summary>
		/// Unlike CalendarDate, this uses the display date without converting it and makes no
		/// exceptions by type. Example: today is the 15th and the date is the 10th: it returns 10
		/// if IsPastAllowed accepts the shard, otherwise 15. A date on the 20th that is not soon
		/// returns 20.
		/// </summary>
		public int DayOfMonth
		{
			get
			{
				if (shard.DisplayDate.HasValue)
				{
					var date = shard.DisplayDate.Value;
					if (date.IsPast() && this.shard.Type.IsPastAllowed(this.shard.BillPaidPaymentPendingConfirmed))
					{
						return date.Day;
					}
					else if (date.IsTodayOrPast() || date.IsNowOrSoon())
					{
						// Past due or upcoming bills appear on the main timeline on Today's date.
						return DateTime.Today.Day;
					}
					else
					{
						return date.Day;
					}
				}
				else
				{
					return DateTime.Today.Day;
				}
			}
		}

		public string Title
		{
			get { return shard.DisplayName; }
		}

		public string Details
		{
			get
			{
				// Paystub and Paychecklistitem share one method that branches on type again; every
				// type not listed, bills included, goes to GetDetailsForBill. Several paths return
				// null when there is no display date.
				switch (shard.Type)
				{
					case ShardType.Payment: { return GetDetailsForPayment(); }
					case ShardType.Paystub: { return GetDetailsForPaystub(); }
					case ShardType.Paychecklistitem: { return GetDetailsForPaystub(); }
					case ShardType.Suggestion: { return GetDetailsForSuggestion(); }
					case ShardType.ProofsValid: { return GetDetailsForProofsValid(); }
					case ShardType.Unsynced: { return GetDetailsForUnsynced(); }
					case ShardType.Syncing: { return GetDetailsForSyncing(); }
					case ShardType.Synced: { return GetDetailsForSynced(); }
					case ShardType.TipUpsell: { return GetDetailsForTipUpsell(); }
					default: { return GetDetailsForBill(); }
				}
			}
		}

		public Logo Logo
		{
			get
			{
				// The first read starts a load when the shard has a LogoId, and it returns null
				// until the callback sets Logo. If the callback brings back null, logo stays null
				// and logoLoading is cleared, so the next read asks again.
				if (this.logo == null && !this.logoLoading && !this.IsDisposed && !string.IsNullOrEmpty(shard.LogoId))
				{
					this.logoLoading = true;
					Client.LoadLogo(shard, logo =>
					{
						this.logoLoading = false;
						this.Logo = logo;
					});
				}

				return this.logo;
			}
			private set
			{
				// The subscription moves from the old logo to the new one, so only the current
				// logo's changes are relayed. Setting null detaches, which OnDisposed relies on.
				if (this.logo != value)
				{
					if (this.logo != null)
					{
						this.logo.PropertyChanged -= this.OnLogoPropertyChanged;
					}
					
					this.logo = value;

					if (this.logo != null)
					{
						this.logo.PropertyChanged += this.OnLogoPropertyChanged;
					}

					OnPropertyChanged();
				}
			}
		}

		public BillerType BillerType
		{
			get { return shard.BillerType; }
		}

		public ShardType Type
		{
			get { return shard.Type; }
		}

		public bool IsExpense
		{
			get
			{
				// This is not an expense if it is the next month since it isn't on the shardbar
				// nor does it show a date on the calendar
				return
					!this.IsNextMonth &&
					shard.Type.IsExpense(billstubSkipped: shard.BillstubStatus == BillstubStatus.Skipped);
			}
		}

		public bool IsIncome
		{
			get
			{
				return !this.IsNextMonth &&
					shard.Type.IsIncome();
			}
		}

		public bool IsNextMonth
		{
			get
			{
				// Dates at or after HomeScreenMaximumDate never count as next month. Only dates
				// before it but after the viewed month's last day do. Example: viewing June with
				// the maximum at 1 August, 3 July gives true and 5 August gives false.
				var maximumDate = Client.Settings.HomeScreenMaximumDate;
				var displayDate = shard.DisplayDate.GetValueOrDefault().ToDisplayTime();
				if (displayDate >= maximumDate)
				{
					return false;
				}

				// Shards within our max date that overflow into the next month 
				// from the currently viewed month cannot be displayed on the shard bar or main timeline.
				var endOfMonth = new DateTime(this.range.Year, this.range.Month, 1).GetEndOfMonth();
				return displayDate > endOfMonth;
			}
		}

		public bool IsOnShardBar
		{
			get
			{
				var shardType = shard.Type;
				// Never on the bar for next-month shards. Otherwise it shows expenses (a skipped
				// billstub is passed to IsExpense) plus suggestions and the proofs and sync types.
				return
					!this.IsNextMonth &&
					(
						shardType.IsExpense(billstubSkipped: shard.BillstubStatus == BillstubStatus.Skipped) ||
						shardType.IsSuggestion() ||
						shardType.IsProofsValid() ||
						shardType.IsUnsynced() ||
						shardType.IsSyncing() ||
						shardType.IsSynced()
					);
			}
		}

		public bool IsOnCalendar
		{
			get
			{
				// Does not consult IsNextMonth. Suggestions appear only under the NewFirstRun
				// split test; otherwise every type except income, suggestion, proofs-valid and the
				// three sync types is shown.
				var shardType = this.Type;
				if (shardType.IsSuggestion() && this.IsSplitTestNewFirstRun)
				{
					return true;
				}

				return !shardType.IsIncome() &&
					!shardType.IsSuggestion() &&
					!shardType.IsProofsValid() &&
					!shardType.IsUnsynced() &&
					!shardType.IsSyncing() &&
					!shardType.IsSynced();
			}
		}

		public bool IsPastDue
		{
			get
			{
				// Only the plain Bill type can be past due, and only when it has a display date
				// that is in the past in display time.
				if (shard.Type == ShardType.Bill)
				{
					var displayDate = shard.DisplayDate;
					if (displayDate == null)
					{
						return false;
					}

					return displayDate.Value.ToDisplayTime().IsPast();
				}
				else
				{
					return false;
				}
			}
		}

		public bool BillPaidPaymentPendingConfirmed
		{
			get { return this.shard.BillPaidPaymentPendingConfirmed; }
		}

		public bool IsSplitTestNewFirstRun
		{
			get { return this.HasSplitTestGroup(SplitTestGroups4.NewFirstRun); }
		}

		public bool IsSplitTestHomeScreenV2
		{
			get { return this.HasSplitTestGroup(SplitTestGroups4.HomeScreenV2); }
		}

		public ICommand ViewCommand
		{
			get { return this.viewCommand; }
		}

		public ICommand DismissCommand
		{
			get { return this.dismissCommand; }
		}

		public BillStatus BillStatus
		{
			// A zero BillStatus is taken as absent, and the billstub's status is converted
			// instead.
			get { return shard.BillStatus == 0 ? shard.BillstubStatus.ToBillStatus() : shard.BillStatus; }
		}

		public decimal? BillPlannedAmount
		{
			// Bill fields win and billstub fields fill in, so the same properties serve both kinds
			// of shard.
			get { return shard.BillPlannedAmount ?? shard.BillstubPlannedAmount; }
		}

		public decimal? BillMinimumDue
		{
			get { return shard.BillMinimumDue; }
		}

		public DateTime? BillDueDate
		{
			get { return shard.BillDueDate ?? shard.BillstubDueDate; }
		}

		public DateTime? BillScheduledDate
		{
			get { return shard.BillScheduledDate; }
		}

		public DateTime? BillPlannedDate
		{
			get { return shard.BillPlannedDate ?? shard.BillstubPlannedDate; }
		}

		public DateTime? BillDismissedDate
		{
			get
			{
				// Only these three types carry a dismissed date, and the billstub type reads its
				// own field; every other type yields null.
				switch (shard.Type)
				{
					case ShardType.BillPayment: { return shard.BillDismissedDate; }
					case ShardType.FinderMatch: { return shard.BillDismissedDate; }
					case ShardType.BillstubPrediction: { return shard.BillstubDismissedDate; }
					default: { return null; }
				}
			}
		}

		public string BillId
		{
			get { return shard.BillId ?? shard.BillstubId; }
		}
		
		public bool IsSuggestionIconVisible
		{
			get
			{
				if (this.IsSplitTestNewFirstRun)
				{
					return false;
				}

				return shard.Type.IsSuggestion();
			}
		}

		public PaystubStatus PaystubStatus
		{
			get { return shard.PaystubStatus; }
		}

		public bool IsUnsynced
		{
			get { return shard.Type.IsUnsynced(); }
		}

		public bool IsSyncing
		{
			// Stays false once the owner marks sync completed, even while the shard's type is
			// still Syncing. This is what lets GetDetailsForSyncing reach its completed branch.
			get { return shard.Type.IsSyncing() && !this.isSyncCompleted; }
		}

		public bool IsSyncingCompleted
		{
			get { return this.isSyncCompleted; }
			internal set
			{
				// Raises the text and flags that read this flag, so bindings refresh without
				// waiting for a shard change.
				if (this.isSyncCompleted != value)
				{
					this.isSyncCompleted = value;
					OnPropertyChanged("Details");
					OnPropertyChanged("SyncingDescription");
					OnPropertyChanged("IsSyncing");
					OnPropertyChanged("IsSyncingCompleted");
				}
			}
		}

		public SyncStatus IsSyncingCompletedSyncStatus
		{
			get { return this.isSyncCompletedStatus; }
			internal set
			{
				// Details reads this status, but only the IsSyncingCompleted setter raises
				// Details. The status therefore has to be set before the flag for the details text
				// to pick it up.
				if (this.isSyncCompletedStatus != value)
				{
					this.isSyncCompletedStatus = value;
					OnPropertyChanged();
				}
			}
		}

		public bool IsSynced
		{
			get { return shard.Type.IsSynced(); }
		}

		public bool IsTippingCharity
		{
			get
			{
				// True when the user is in any one of these four split-test groups; this picks the
				// charity wording of the tip shard.
				return
					this.HasSplitTestGroup(SplitTestGroups5.PeoplePerceptionTipJar) ||
					this.HasSplitTestGroup(SplitTestGroups5.PeoplePerceptionTipJarReturn) ||
					this.HasSplitTestGroup(SplitTestGroups5.PeoplePerceptionTipJarReturnCommunity) ||
					this.HasSplitTestGroup(SplitTestGroups5.GivingTuesday2020);
			}
		}

		public int CompareTo(HomeScreenBillViewModel other)
		{
			// A null other returns 1, so null entries sort first; otherwise the order is the
			// shards' own.
			if (other == null)
			{
				return 1;
			}
			else
			{
				return shard.CompareTo(other.shard);
			}
		}

		protected override void OnDisposed()
		{
			// Going through the Logo setter detaches the logo handler before the shard handler is
			// removed.
			this.Logo = null;
			shard.PropertyChanged -= OnShardPropertyChanged;
			base.OnDisposed();
		}

		private string GetDetailsForPayment()
		{
			var displayDate = shard.DisplayDate;
			if (displayDate != null)
			{
				// The date is formatted as stored, without ToDisplayTime, unlike the paystub and
				// bill paths.
				return string.Format(Strings.ShardBillDetailsPaid, displayDate.Value.ToDateString());
			}
			else
			{
				return null;
			}
		}

		private string GetDetailsForPaystub()
		{
			var displayDate = shard.DisplayDate;
			// A pay checklist item shows skipped text with the display-time date; a paystub shows
			// a relative ordinal of the raw date.
			if(shard.Type == ShardType.Paychecklistitem)
			{
				if(displayDate != null)
				{
					var localized = displayDate.Value.ToDisplayTime().ToDateString();
					return string.Format(Strings.ShardPaystubDetailsSkipped, localized);
				}
				else
				{
					return null;
				}
			}

			if (displayDate != null)
			{
				return displayDate.Value.ToMonthDateOrdinalRelativeString();
			}
			else
			{
				return null;
			}
		}

		private string GetDetailsForSuggestion()
		{
			var billerType = shard.BillerType;
			// User and category suggestions get fixed text. Under NewFirstRun a literal is
			// returned. Otherwise the category name fills a template, which is shorter on narrow
			// devices.
			if (billerType == BillerType.WebsiteUserSuggestion)
			{
				return Strings.ServiceStatusConfirmedUserSuggestion;
			}
			else if (billerType == BillerType.WebsiteCategorySuggestion || billerType == BillerType.ShardCategorySuggestion)
			{
				return Strings.ServiceStatusConfirmedCategorySuggestion;
			}

			if (this.IsSplitTestNewFirstRun)
			{
				return "Sync amount";
			}

			var template = DeviceInfo.IsNarrow ? Strings.ServiceStatusConfirmedSetupShort : Strings.ServiceStatusConfirmedSetup;
			return string.Format(template, shard.BillerCategory.ToName());
		}

		private string GetDetailsForProofsValid()
		{
			return Strings.ShardProofsValid;
		}

		private string GetDetailsForUnsynced()
		{
			return Strings.ShardUnsynced;
		}

		private string GetDetailsForTipUpsell()
		{
			return IsTippingCharity == false ? Strings.TipShardDetails : Strings.TipShardCharityDetails;
		}

		private string GetDetailsForSyncing()
		{
			if (this.IsSyncing)
			{
				return Strings.ShardSyncing;
			}
			else if (this.IsSyncingCompleted)
			{
				// Only reached after completion. These five statuses give error text; any other
				// status, including one never set, gives completed text.
				switch (this.isSyncCompletedStatus)
				{
					case Models.SyncStatus.UpdateRequired:
					case Models.SyncStatus.TemporarilyUnavailable:
					case Models.SyncStatus.NotFound:
					case Models.SyncStatus.FederalNotAvailable:
					case Models.SyncStatus.UserActionRequired:
						return Strings.ShardSyncingCompletedError;
					default:
						return Strings.ShardSyncingCompleted;
				}
			}
			else
			{
				return null;
			}
		}

		private string GetDetailsForSynced()
		{
			return Strings.ShardSynced;
		}

		private string GetDetailsForBill()
		{
			var displayDate = shard.DisplayDate;
			if (displayDate == null)
			{
				return null;
			}
			// All bill texts format this display-time date, even where the branch is chosen by the
			// planned date.
			var date = displayDate.Value.ToDisplayTime();
			string dateString = date.ToDateString();
			string timeString = date.ToShortTimeString();

			switch (shard.Type)
			{
				case ShardType.BillPrediction:
					{
						switch (shard.BillStatus)
						{
							// Only these two statuses read as due; any other bill-prediction
							// status reads as paid.
							case BillStatus.CreatedFromPrediction:
							case BillStatus.Scheduled:
								{
									return string.Format(Strings.ShardBillDetailsDue, dateString);
								}
							default:
								{
									return string.Format(Strings.ShardBillDetailsPaid, dateString);
								}
						}
					}
				case ShardType.BillPayment:
					{
						return string.Format(Strings.ShardBillDetailsPaid, dateString);
					}
				case ShardType.FinderMatch:
					{
						return string.Format(Strings.ShardBillDetailsSkipped, dateString);
					}
				case ShardType.DueDatePrediction:
					{
						// Only a due date falling today also shows the time, using the longer
						// template on wide devices.
						if (date.IsToday())
						{
							var template = DeviceInfo.IsWide ? Strings.ShardBillDetailsScheduledTimeLong : Strings.ShardBillDetailsScheduledTime;
							return string.Format(template, dateString, timeString);
						}
						else
						{
							return string.Format(Strings.ShardBillDetailsScheduled, dateString);
						}
					}
				case ShardType.DynamicDay:
				case ShardType.DynamicDayPrediction:
				case ShardType.MultiBillPayment:
				case ShardType.RemotePaymentPrediction:
				case ShardType.PaymentReversal:
					{
						return string.Format(Strings.ShardBillDetailsScheduled, dateString);
					}
				case ShardType.Bill:
				case ShardType.Transaction:
					{
						// DateTime.MinValue marks "no planned date", so a planned date decides the
						// text before the due date is looked at.
						var plannedDate = this.BillPlannedDate ?? DateTime.MinValue;
						if (plannedDate != DateTime.MinValue)
						{
							if (plannedDate.IsToday())
							{
								return DeviceInfo.IsWide ? Strings.ShardBillDetailsPlannedTodayLong : Strings.ShardBillDetailsPlannedToday;
							}
							else if (plannedDate.IsPast())
							{
								// A minimum due of exactly zero is shown as paid rather than late.
								if (this.BillMinimumDue != null && this.BillMinimumDue == 0M)
								{
									// bill was paid
									return Strings.ShardBillMinimumPaid;
								}

								var span = DateTime.Now - plannedDate;
								// Whole days, rounded down. Example: 3.5 days ago gives 3 and the
								// plural template; exactly one day gives the singular strings;
								// under one day gives 0 with the plural template.
								var days = Math.Floor(span.TotalDays);
								if (days == 1)
								{
									return DeviceInfo.IsWide ? Strings.ShardBillDetailsPlannedPastOneLong : Strings.ShardBillDetailsPlannedPastOne;
								}
								else
								{
									var template = DeviceInfo.IsWide ? Strings.ShardBillDetailsPlannedPastLong : Strings.ShardBillDetailsPlannedPast;
									return string.Format(template, days);
								}
							}
							else
							{
								return string.Format(Strings.ShardBillDetailsPlanned, dateString);
							}
						}

						// With no planned date, the same past-due logic runs on the display date
						// itself.
						if (date.IsPast())
						{
							if (this.BillMinimumDue != null && this.BillMinimumDue == 0M)
							{
								// bill was paid
								return Strings.ShardBillMinimumPaid;
							}

							var span = DateTime.Now - date;
							var days = Math.Floor(span.TotalDays);
							if (days == 1)
							{
								return DeviceInfo.IsWide ? Strings.ShardBillDetailsPastDueOneLong : Strings.ShardBillDetailsPastDueOne;
							}
							else
							{
								var template = DeviceInfo.IsWide ? Strings.ShardBillDetailsPastDueLong : Strings.ShardBillDetailsPastDue;
								return string.Format(template, days);
							}
						}
						else
						{
							return string.Format(Strings.ShardBillDetailsDue, dateString);
						}
					}
				case ShardType.BillstubPrediction:
					{
						// Paid, skipped and scheduled billstubs map straight to their texts; other
						// statuses look at the planned date.
						switch (shard.BillstubStatus)
						{
							case BillstubStatus.Paid:
								{
									return string.Format(Strings.ShardBillDetailsPaid, dateString);
								}
							case BillstubStatus.Skipped:
								{
									return string.Format(Strings.ShardBillDetailsSkipped, dateString);
								}
							case BillstubStatus.Scheduled:
								{
									return string.Format(Strings.ShardBillDetailsScheduled, dateString);
								}
							default:
								{
									var plannedDate = this.BillPlannedDate ?? DateTime.MinValue;
									// A planned date equal to the due date counts as no plan, so
									// the due text is shown.
									if (plannedDate != DateTime.MinValue && plannedDate != this.BillDueDate)
									{
										if (plannedDate.IsToday())
										{
											return DeviceInfo.IsWide ? Strings.ShardBillDetailsPlannedTodayLong : Strings.ShardBillDetailsPlannedToday;
										}
										else
										{
											return string.Format(Strings.ShardBillDetailsPlanned, dateString);
										}
									}

									return string.Format(Strings.ShardBillDetailsDue, dateString);
								}
						}
					}
				case ShardType.LinkBankAccount:
					{
						return Strings.BillPaymentPendingShort;
					}
				default:
					{
						return null;
					}
			}
		}

		private void View()
		{
			// A syncing shard builds a Biller from the shard's service and record ids. It opens
			// the summary once sync is completed and the syncing prompt before that, and never
			// reaches ViewShard.
			if (shard.Type == ShardType.Syncing)
			{
				var syncingBiller = new Biller { Id = shard.ServiceId, RecordId = shard.RecordId, Type = shard.BillerType };

				if (isSyncCompleted)
				{
					Navigator.ViewServiceSummaryPopup(syncingBiller, false);
				}
				else
				{
					Navigator.ViewLinkBillersSyncingPrompt(syncingBiller);
				}

				return;
			}
			else if (shard.Type == ShardType.Suggestion && this.IsSplitTestNewFirstRun)
			{
				Navigator.ViewSuggestionUpsell(shard);
				return;
			}
			else if(shard.Type == ShardType.TipUpsell)
			{
				// Tip upsells record the tap and then still open the shard below.
				Analytics.OnTippingShardTip();
			}

			Navigator.ViewShard(shard);
		}

		private void Dismiss()
		{
			// Only tip upsells can be dismissed. Analytics is logged in the callback whatever
			// error comes back.
			if(shard.Type == ShardType.TipUpsell)
			{
				Client.DismissTipShard((ServiceError _) =>
				{
					Analytics.OnTippingShardDismiss();
				});
			}
		}

		private void OnShardPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// An empty name raises a change for every property, since most of them read the shard.
			OnPropertyChanged("");
		}

		private void OnLogoPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// Only a change to the logo's Data is passed on, as a Logo change.
			switch (e.PropertyName)
			{
				case "Data":
					{
						OnPropertyChanged("Logo");
						break;
					}
			}
		}
	}
}

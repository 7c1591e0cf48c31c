/*
 * Holds one dated entry, which may be a paystub, a bill, a billstub or a suggestion according to
 * Type. Each setter stores a value and raises a change notification only when it differs, and
 * setters for fields read by DisplayDate or DisplayAmount also notify those derived properties.
 * DisplayDate and DisplayAmount choose which stored field to show by switching on Type. CompareTo
 * sorts shards by a bucketed date, then a type rank, then display name, then Id. Merge copies each
 * settable property from another shard inside a change tracker and reports whether anything
 * changed, and Clone is built on Merge.
 */
using Dorladex.Models.Core;
using System;
using System.Collections.Generic;

namespace Dorladex.Models {
	public class Shard : Model, IComparable<Shard>, IEquatable<Shard>, IMergeable<Shard>, ICloneable<Shard> {
		/// <summary>
		/// Link identifiers to the records this entry comes from. Only Id takes part in equality
		/// and ordering.
		/// </summary>
		private string id;
		private string serviceId;
		private string reminderId;
		private string subServiceId;
		private string paydayId;
		private string paystubId;
		private string billId;

		private string uri;
		private ShardType type;
		private string logoId;
		private string displayName;

		private string recordId;

		private BillerCategory billerCategory;
		private BillerType billerType;
		private bool hidden;

		private DateTime created;
		private DateTime updated;

		/// <summary>
		/// Bill state. Only some of these fields feed DisplayDate or DisplayAmount, and the setters
		/// for those fields raise the extra notifications.
		/// </summary>
		private BillStatus billStatus;
		private DateTime? billDueDate;
		private DateTime? billPaidDate;
		private DateTime? billDismissedDate;
		private DateTime? billScheduledDate;
		private DateTime? billPlannedDate;
		private DateTime? billSoftMaximumPaymentDate;
		private DateTime? billHardMaximumPaymentDate;
		private decimal? billAmountDue;
		private decimal? billMinimumDue;
		private decimal? billPastDue;
		private decimal? billAmountPaid;
		private decimal? billFeesPaid;
		private decimal? billPlannedAmount;
		private decimal? billMinimumPaymentAmount;
		private string notice;
		private List<Fee> billFees;
		private bool billPaymentDisabled;
		private string billConfirmationNumber;
		private bool billCustomPaymentAmountDisabled;
		private bool billLessThanDuePaymentAmountDisabled;
		private bool billPaidPaymentPendingConfirmed;

		/// <summary>
		/// Paystub state, read when Type is Paystub or SkippedPaystub.
		/// </summary>
		private PaystubStatus paystubStatus;
		private DateTime? paystubDate;
		private DateTime? paystubSkippedDate;
		private decimal? paystubAmount;

		/// <summary>
		/// Billstub state, read only when Type is Billstub.
		/// </summary>
		private string billstubId;
		private BillstubStatus billstubStatus;
		private DateTime? billstubDueDate;
		private DateTime? billstubDismissedDate;
		private DateTime? billstubPlannedDate;
		private decimal? billstubAmountDue;
		private decimal? billstubPlannedAmount;

		private string suggestionId;
		private DateTime? suggestionDate;

		/// <summary>
		/// Every property setter here follows the same pattern: compare, assign, then raise
		/// OnPropertyChanged with the property's name. Assigning an equal value raises nothing,
		/// which is what lets Merge count real changes.
		/// </summary>
		public string Id {
			get { return id; }
			set {
				if (id != value) {
					id = value;
					OnPropertyChanged("Id");
				}
			}
		}


		public string ServiceId {
			get { return serviceId; }
			set {
				if (serviceId != value) {
					serviceId = value;
					OnPropertyChanged("ServiceId");
				}
			}
		}


		public string ReminderId {
			get { return reminderId; }
			set {
				if (reminderId != value) {
					reminderId = value;
					OnPropertyChanged("ReminderId");
				}
			}
		}


		public string SubServiceId {
			get { return subServiceId; }
			set {
				if (subServiceId != value) {
					subServiceId = value;
					OnPropertyChanged("SubServiceId");
				}
			}
		}


		public string BillId {
			get { return billId; }
			set {
				if (billId != value) {
					billId = value;
					OnPropertyChanged("BillId");
				}
			}
		}


		public string PaydayId {
			get { return paydayId; }
			set {
				if (paydayId != value) {
					paydayId = value;
					OnPropertyChanged("PaydayId");
				}
			}
		}


		public string PaystubId {
			get { return paystubId; }
			set {
				if (paystubId != value) {
					paystubId = value;
					OnPropertyChanged("PaystubId");
				}
			}
		}


		public string SuggestionId {
			get { return suggestionId; }
			set {
				if (suggestionId != value) {
					suggestionId = value;
					OnPropertyChanged("SuggestionId");
				}
			}
		}

		/// <summary>
		/// Also announces DisplayDate, because DisplayDate reads this value for the suggestion and
		/// sync types.
		/// </summary>
		public DateTime? SuggestionDate {
			get { return suggestionDate; }
			set {
				if (suggestionDate != value) {
					suggestionDate = value;
					OnPropertyChanged("SuggestionDate");
					OnPropertyChanged("DisplayDate");
				}
			}
		}

		public string Uri {
			get {
				return uri;
			}
			set {
				if (uri != value) {
					uri = value;
					OnPropertyChanged("Uri");
				}
			}
		}


		public ShardType Type {
			get { return type; }
			set {
				if (type != value) {
					type = value;
					OnPropertyChanged("Type");
				}
			}
		}


		public string LogoId {
			get {
				return logoId;
			}
			set {
				if (logoId != value) {
					logoId = value;
					OnPropertyChanged("LogoId");
				}
			}
		}

		public string DisplayName {
			get {
				return displayName;
			}
			set {
				if (displayName != value) {
					displayName = value;
					OnPropertyChanged("DisplayName");
				}
			}
		}

		/// <summary>
		/// Derived date, with no backing field, picked by Type. Types not listed here, such as
		/// TipUpsell, yield null. GetDateOrder relies on this value for sorting.
		/// </summary>
		public DateTime? DisplayDate {
			get {
				switch (Type) {
					case ShardType.Paystub:
						return PaystubDate;
					case ShardType.SkippedPaystub:
						return PaystubSkippedDate;
					case ShardType.PaidBill:
						// A paid bill with no paid date falls back to its due date.
						return BillPaidDate ?? BillDueDate;
					case ShardType.PaidPaymentPending:
						// A pending payment shows its paid date only once it is confirmed and that
						// date is present. Otherwise it shows the due date.
						return (billPaidPaymentPendingConfirmed && billPaidDate.HasValue) ? billPaidDate : billDueDate;
					case ShardType.Suggestion:
					case ShardType.ProofsValid:
					case ShardType.Unsynced:
					case ShardType.Syncing:
					case ShardType.Synced:
						return SuggestionDate;
					case ShardType.ServiceAutomaticBill:
					case ShardType.ServiceScheduledBill:
					case ShardType.ScheduledBill:
					case ShardType.PrismAutoPay:
						return BillScheduledDate;
					case ShardType.SkippedBill:
					case ShardType.DismissedBill:
						// Returns the first non-null of dismissed, paid and due date.
						return BillDismissedDate ?? BillPaidDate ?? BillDueDate;
					case ShardType.UnpaidBill:
					case ShardType.ReminderBill:
					case ShardType.BankAutomaticBill:
					case ShardType.ReminderScheduledBill:
						// GetValueOrDefault turns null into DateTime.MinValue, so a null planned
						// date and a MinValue planned date both fall back to the due date. For
						// example, planned null with due set gives the due date.
						return (BillPlannedDate.GetValueOrDefault() != DateTime.MinValue) ? BillPlannedDate : BillDueDate;
					case ShardType.Payment:
						return BillPaidDate;
					case ShardType.Billstub:
						// Dismissed or skipped billstubs show only their dismissed date, which may
						// itself be null. They do not fall back to the planned or due date.
						if (billstubStatus == BillstubStatus.Dismissed || billstubStatus == BillstubStatus.Skipped) {
							return BillstubDismissedDate;
						}
						// Uses the same null/MinValue fallback as the unpaid-bill case, applied to
						// the billstub dates.
						return (BillstubPlannedDate.GetValueOrDefault() != DateTime.MinValue) ? BillstubPlannedDate : BillstubDueDate;
					default:
						return null;
				}
			}
		}

		/// <summary>
		/// Derived amount picked by Type. Some cases return null and others return -1 when nothing
		/// is available, so callers see both.
		/// </summary>
		public decimal? DisplayAmount {
			get {
				switch (Type) {
					case ShardType.Paystub:
						return paystubAmount;
					case ShardType.Billstub:
						// A null or zero planned amount falls through to the amount due. For
						// example, planned 0 and due 25 gives 25.
						decimal amount = billstubPlannedAmount.GetValueOrDefault();
						if (amount != 0m) {
							return amount;
						}
						decimal? amountDue = billstubAmountDue;
						// Turns a zero amount due into null. The lifted comparison is false for
						// null, so a null amount due stays null. Planned null and due 0 therefore
						// gives null.
						if (amountDue == 0m) {
							amountDue = null;
						}
						return amountDue;
					case ShardType.DismissedBill:
						// Takes the first amount present, in the order paid, minimum due, amount
						// due. It returns -1 only when all three are null.
						if (BillAmountPaid.HasValue) {
							return BillAmountPaid.Value;
						}
						if (BillMinimumDue.HasValue) {
							return BillMinimumDue.Value;
						}
						if (BillAmountDue.HasValue) {
							return BillAmountDue.Value;
						}
						return -1m;
					case ShardType.PaidBill:
					case ShardType.PaidPaymentPending:
						if (BillAmountPaid.HasValue) {
							// Null fees count as zero, so paid 100 with fees 2.50 gives 102.50,
							// and paid 100 with no fees gives 100.
							decimal fees = BillFeesPaid.GetValueOrDefault();
							return BillAmountPaid.Value + fees;
						}
						return -1m;
					case ShardType.ServiceAutomaticBill:
					case ShardType.ServiceScheduledBill:
					case ShardType.ScheduledBill:
					case ShardType.PrismAutoPay:
						return BillAmountPaid;
					case ShardType.SkippedBill:
						return BillAmountDue;
					case ShardType.UnpaidBill:
					case ShardType.ReminderBill:
					case ShardType.BankAutomaticBill:
					case ShardType.ReminderScheduledBill:
						return BillPlannedAmount;
					case ShardType.Payment:
						return billAmountPaid;
					default:
						return -1m;
				}
			}
		}

		public string RecordId {
			get { return recordId; }
			set {
				if (recordId != value) {
					recordId = value;
					OnPropertyChanged("RecordId");
				}
			}
		}

		public BillerCategory BillerCategory {
			get { return billerCategory; }
			set {
				if (billerCategory != value) {
					billerCategory = value;
					OnPropertyChanged("BillerCategory");
				}
			}
		}

		public BillerType BillerType {
			get { return billerType; }
			set {
				if (billerType != value) {
					billerType = value;
					OnPropertyChanged("BillerType");
				}
			}
		}

		public bool Hidden {
			get { return hidden; }
			set {
				if (hidden != value) {
					hidden = value;
					OnPropertyChanged("Hidden");
				}
			}
		}

		public DateTime Created {
			get { return created; }
			set {
				if (created != value) {
					created = value;
					OnPropertyChanged("Created");
				}
			}
		}

		public DateTime Updated {
			get { return updated; }
			set {
				if (updated != value) {
					updated = value;
					OnPropertyChanged("Updated");
				}
			}
		}

		public BillStatus BillStatus {
			get { return billStatus; }
			set {
				if (billStatus != value) {
					billStatus = value;
					OnPropertyChanged("BillStatus");
				}
			}
		}
		public DateTime? BillDueDate {
			get { return billDueDate; }
			set {
				if (billDueDate != value) {
					billDueDate = value;
					OnPropertyChanged("BillDueDate");
					OnPropertyChanged("DisplayDate");
				}
			}
		}
		public DateTime? BillPaidDate {
			get { return billPaidDate; }
			set {
				if (billPaidDate != value) {
					billPaidDate = value;
					OnPropertyChanged("BillPaidDate");
					OnPropertyChanged("DisplayDate");
				}
			}
		}
		public DateTime? BillDismissedDate {
			get { return billDismissedDate; }
			set {
				if (billDismissedDate != value) {
					billDismissedDate = value;
					OnPropertyChanged("BillDismissedDate");
					OnPropertyChanged("DisplayDate");
				}
			}
		}
		public DateTime? BillScheduledDate {
			get { return billScheduledDate; }
			set {
				if (billScheduledDate != value) {
					billScheduledDate = value;
					OnPropertyChanged("BillScheduledDate");
					OnPropertyChanged("DisplayDate");
				}
			}
		}
		public DateTime? BillPlannedDate {
			get { return billPlannedDate; }
			set {
				if (billPlannedDate != value) {
					billPlannedDate = value;
					OnPropertyChanged("BillPlannedDate");
					OnPropertyChanged("DisplayDate");
				}
			}
		}
		public DateTime? BillSoftMaximumPaymentDate {
			get { return billSoftMaximumPaymentDate; }
			set {
				if (billSoftMaximumPaymentDate != value) {
					billSoftMaximumPaymentDate = value;
					OnPropertyChanged("BillSoftMaximumPaymentDate");
				}
			}
		}
		public DateTime? BillHardMaximumPaymentDate {
			get { return billHardMaximumPaymentDate; }
			set {
				if (billHardMaximumPaymentDate != value) {
					billHardMaximumPaymentDate = value;
					OnPropertyChanged("BillHardMaximumPaymentDate");
				}
			}
		}
		public decimal? BillAmountDue {
			get { return billAmountDue; }
			set {
				if (billAmountDue != value) {
					billAmountDue = value;
					OnPropertyChanged("BillAmountDue");
					OnPropertyChanged("DisplayAmount");
				}
			}
		}
		public decimal? BillMinimumDue {
			get { return billMinimumDue; }
			set {
				if (billMinimumDue != value) {
					billMinimumDue = value;
					OnPropertyChanged("BillMinimumDue");
					OnPropertyChanged("DisplayAmount");
				}
			}
		}
		public decimal? BillPastDue {
			get { return billPastDue; }
			set {
				if (billPastDue != value) {
					billPastDue = value;
					OnPropertyChanged("BillPastDue");
				}
			}
		}
		public decimal? BillAmountPaid {
			get { return billAmountPaid; }
			set {
				if (billAmountPaid != value) {
					billAmountPaid = value;
					OnPropertyChanged("BillAmountPaid");
					OnPropertyChanged("DisplayAmount");
				}
			}
		}
		public decimal? BillFeesPaid {
			get { return billFeesPaid; }
			set {
				if (billFeesPaid != value) {
					billFeesPaid = value;
					OnPropertyChanged("BillFeesPaid");
					OnPropertyChanged("DisplayAmount");
				}
			}
		}
		public decimal? BillPlannedAmount {
			get { return billPlannedAmount; }
			set {
				if (billPlannedAmount != value) {
					billPlannedAmount = value;
					OnPropertyChanged("BillPlannedAmount");
					OnPropertyChanged("DisplayAmount");
				}
			}
		}
		public decimal? BillMinimumPaymentAmount {
			get { return billMinimumPaymentAmount; }
			set {
				if (billMinimumPaymentAmount != value) {
					billMinimumPaymentAmount = value;
					OnPropertyChanged("BillMinimumPaymentAmount");
				}
			}
		}
		public string Notice {
			get { return notice; }
			set {
				if (notice != value) {
					notice = value;
					OnPropertyChanged("Notice");
				}
			}
		}
		public bool BillPaymentDisabled {
			get { return billPaymentDisabled; }
			set {
				if (billPaymentDisabled != value) {
					billPaymentDisabled = value;
					OnPropertyChanged("BillPaymentDisabled");
				}
			}
		}
		public string BillConfirmationNumber {
			get { return billConfirmationNumber; }
			set {
				if (billConfirmationNumber != value) {
					billConfirmationNumber = value;
					OnPropertyChanged("BillConfirmationNumber");
				}
			}
		}
		public bool BillCustomPaymentAmountDisabled {
			get { return billCustomPaymentAmountDisabled; }
			set {
				if (billCustomPaymentAmountDisabled != value) {
					billCustomPaymentAmountDisabled = value;
					OnPropertyChanged("BillCustomPaymentAmountDisabled");
				}
			}
		}
		public bool BillLessThanDuePaymentAmountDisabled {
			get { return billLessThanDuePaymentAmountDisabled; }
			set {
				if (billLessThanDuePaymentAmountDisabled != value) {
					billLessThanDuePaymentAmountDisabled = value;
					OnPropertyChanged("BillLessThanDuePaymentAmountDisabled");
				}
			}
		}
		public bool BillPaidPaymentPendingConfirmed {
			get { return billPaidPaymentPendingConfirmed; }
			set {
				if (billPaidPaymentPendingConfirmed != value) {
					billPaidPaymentPendingConfirmed = value;
					OnPropertyChanged("BillPaidPaymentPendingConfirmed");
				}
			}
		}
		/// <summary>
		/// The getter lazily creates an empty list, so a read never returns null. That first read
		/// stores the list without raising a notification. The setter compares by reference, so
		/// assigning a different list with equal contents still notifies.
		/// </summary>
		public List<Fee> BillFees {
			get {
				if (billFees == null) {
					billFees = new List<Fee>();
				}
				return billFees;
			}
			set {
				if (billFees != value) {
					billFees = value;
					OnPropertyChanged("BillFees");
				}
			}
		}

		public PaystubStatus PaystubStatus {
			get { return paystubStatus; }
			set {
				if (paystubStatus != value) {
					paystubStatus = value;
					OnPropertyChanged("PaystubStatus");
				}
			}
		}
		public DateTime? PaystubDate {
			get { return paystubDate; }
			set {
				if (paystubDate != value) {
					paystubDate = value;
					OnPropertyChanged("PaystubDate");
					OnPropertyChanged("DisplayDate");
				}
			}
		}
		public DateTime? PaystubSkippedDate {
			get { return paystubSkippedDate; }
			set {
				if (paystubSkippedDate != value) {
					paystubSkippedDate = value;
					OnPropertyChanged("PaystubSkippedDate");
					OnPropertyChanged("DisplayDate");
				}
			}
		}
		public decimal? PaystubAmount {
			get { return paystubAmount; }
			set {
				if (paystubAmount != value) {
					paystubAmount = value;
					OnPropertyChanged("PaystubAmount");
					OnPropertyChanged("DisplayAmount");
				}
			}
		}

		public string BillstubId {
			get { return billstubId; }
			set {
				if (billstubId != value) {
					billstubId = value;
					OnPropertyChanged("BillstubId");
				}
			}
		}

		public BillstubStatus BillstubStatus {
			get { return billstubStatus; }
			set {
				if (billstubStatus != value) {
					billstubStatus = value;
					OnPropertyChanged("BillstubStatus");
				}
			}
		}

		public DateTime? BillstubDueDate {
			get { return billstubDueDate; }
			set {
				if (billstubDueDate != value) {
					billstubDueDate = value;
					OnPropertyChanged("BillstubDueDate");
					OnPropertyChanged("DisplayDate");
				}
			}
		}

		public DateTime? BillstubDismissedDate {
			get { return billstubDismissedDate; }
			set {
				if (billstubDismissedDate != value) {
					billstubDismissedDate = value;
					OnPropertyChanged("BillstubDismissedDate");
					OnPropertyChanged("DisplayDate");
				}
			}
		}

		public decimal? BillstubAmountDue {
			get { return billstubAmountDue; }
			set {
				if (billstubAmountDue != value) {
					billstubAmountDue = value;
					OnPropertyChanged("BillstubAmountDue");
					OnPropertyChanged("DisplayAmount");
				}
			}
		}

		public decimal? BillstubPlannedAmount {
			get { return billstubPlannedAmount; }
			set {
				if (billstubPlannedAmount != value) {
					billstubPlannedAmount = value;
					OnPropertyChanged("BillstubPlannedAmount");
					OnPropertyChanged("DisplayAmount");
				}
			}
		}

		public DateTime? BillstubPlannedDate {
			get { return billstubPlannedDate; }
			set {
				if (billstubPlannedDate != value) {
					billstubPlannedDate = value;
					OnPropertyChanged("BillstubPlannedDate");
					OnPropertyChanged("DisplayDate");
				}
			}
		}

		/// <summary>
		/// Starting from a fresh shard, Merge copies every property. The BillFees list is assigned
		/// by reference, so the clone and the source share one list instance.
		/// </summary>
		public Shard Clone() {
			var clone = new Shard();
			clone.Merge(this);
			return clone;
		}

		/// <summary>
		/// Keys are applied in order: sort date, type rank, display name through
		/// StringExtensions.CompareToIgnoreArticle, then Id. A later key is consulted only on a
		/// tie. When all earlier keys tie, Id must be non-null, or the final call throws.
		/// </summary>
		public int CompareTo(Shard other) {
			if (other == null) {
				throw new ArgumentNullException("other");
			}
			int result = GetDateOrder().CompareTo(other.GetDateOrder());
			if (result == 0) {
				result = GetTypeOrder().CompareTo(other.GetTypeOrder());
				if (result == 0) {
					result = StringExtensions.CompareToIgnoreArticle(DisplayName, other.DisplayName);
					if (result == 0) {
						result = Id.CompareTo(other.Id);
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Identity is by Id alone, and all other fields are ignored. This shard's Id must be
		/// non-null for the call to succeed.
		/// </summary>
		public bool Equals(Shard other) {
			if (other == null) {
				return false;
			}
			return Id.Equals(other.Id);
		}

		/// <summary>
		/// Every assignment goes through the public setters, so each differing property raises its
		/// own notification and is seen by the tracker. The using block disposes the tracker even
		/// if a setter throws. The return value is true only when the tracker's ChangeCount is
		/// above zero after all copies. Reading update.BillFees creates an empty list on the update
		/// if it had none.
		/// </summary>
		public bool Merge(Shard update) {
			if (update == null) {
				throw new ArgumentNullException("update");
			}
			using (var tracker = GetTracker()) {
				Id = update.Id;

				ServiceId = update.ServiceId;
				ReminderId = update.ReminderId;
				SubServiceId = update.SubServiceId;
				PaydayId = update.PaydayId;
				PaystubId = update.PaystubId;
				SuggestionId = update.SuggestionId;
				BillId = update.BillId;
				Uri = update.Uri;

				Type = update.Type;
				LogoId = update.LogoId;
				DisplayName = update.DisplayName;
				RecordId = update.RecordId;

				BillerCategory = update.BillerCategory;
				BillerType = update.BillerType;
				Hidden = update.Hidden;

				Created = update.Created;
				Updated = update.Updated;

				Notice = update.Notice;
				BillStatus = update.BillStatus;
				BillDueDate = update.BillDueDate;
				BillPaidDate = update.BillPaidDate;
				BillDismissedDate = update.BillDismissedDate;
				BillScheduledDate = update.BillScheduledDate;
				BillPlannedDate = update.BillPlannedDate;
				BillSoftMaximumPaymentDate = update.BillSoftMaximumPaymentDate;
				BillHardMaximumPaymentDate = update.BillHardMaximumPaymentDate;
				BillAmountDue = update.BillAmountDue;
				BillMinimumDue = update.BillMinimumDue;
				BillPastDue = update.BillPastDue;
				BillAmountPaid = update.BillAmountPaid;
				BillFeesPaid = update.BillFeesPaid;
				BillPlannedAmount = update.BillPlannedAmount;
				BillMinimumPaymentAmount = update.BillMinimumPaymentAmount;
				BillPaymentDisabled = update.BillPaymentDisabled;
				BillConfirmationNumber = update.BillConfirmationNumber;
				BillFees = update.BillFees;
				BillCustomPaymentAmountDisabled = update.BillCustomPaymentAmountDisabled;
				BillLessThanDuePaymentAmountDisabled = update.BillLessThanDuePaymentAmountDisabled;
				BillPaidPaymentPendingConfirmed = update.BillPaidPaymentPendingConfirmed;

				PaystubDate = update.PaystubDate;
				PaystubAmount = update.PaystubAmount;
				PaystubStatus = update.PaystubStatus;
				PaystubSkippedDate = update.PaystubSkippedDate;

				BillstubId = update.BillstubId;
				BillstubDueDate = update.BillstubDueDate;
				BillstubDismissedDate = update.BillstubDismissedDate;
				BillstubAmountDue = update.BillstubAmountDue;
				BillstubStatus = update.BillstubStatus;
				BillstubPlannedAmount = update.BillstubPlannedAmount;
				BillstubPlannedDate = update.BillstubPlannedDate;

				SuggestionDate = update.SuggestionDate;

				return (tracker.ChangeCount > 0);
			}
		}

		private DateTime GetDateOrder() {
			// A null DisplayDate becomes DateTime.MinValue here. That value counts as past, and as
			// a pure date it skips the local-time conversion.
			DateTime sortDate = DisplayDate.GetValueOrDefault(); ;
			// Items matched by the IsNowOrSoon extension are pinned to 23:00 today. That places
			// them after entries clamped to today by the third branch, which land only a few hours
			// past midnight.
			if (sortDate.IsNowOrSoon()) {
				sortDate = DateTime.Today.AddHours(23);
			} else if (IsPast(sortDate) && Type.IsPastAllowed(billPaidPaymentPendingConfirmed)) {
				sortDate = ToDisplayDate(sortDate);
			} else if (IsTodayOrPast(sortDate)) {
				sortDate = DateTime.Today.AddMilliseconds(
						sortDate.Year * 10000 + sortDate.Month * 100 + sortDate.Day);
			} else {
				// Future items sort by their own calendar day.
				sortDate = ToDisplayDate(sortDate);
			}
			return sortDate;
		}

		/// <summary>
		/// Ranks types within one sort date, lowest first. TipUpsell comes first, then paystubs,
		/// then all bill kinds, then suggestion and sync states, then ProofsValid. Unlisted types
		/// fall to the default of 0 and tie with TipUpsell.
		/// </summary>
		private int GetTypeOrder() {
			switch (type) {
				case ShardType.TipUpsell:
					return 0;
				case ShardType.Paystub:
				case ShardType.SkippedPaystub:
					return 1;
				case ShardType.UnpaidBill:
				case ShardType.ServiceAutomaticBill:
				case ShardType.ServiceScheduledBill:
				case ShardType.ScheduledBill:
				case ShardType.PaidBill:
				case ShardType.ReminderBill:
				case ShardType.SkippedBill:
				case ShardType.DismissedBill:
				case ShardType.BankAutomaticBill:
				case ShardType.Billstub:
				case ShardType.PaidPaymentPending:
				case ShardType.PrismAutoPay:
				case ShardType.ReminderScheduledBill:
					return 2;
				case ShardType.Suggestion:
				case ShardType.Unsynced:
				case ShardType.Syncing:
				case ShardType.Synced:
					return 3;
				case ShardType.ProofsValid:
					return 4;
				default:
					return 0;
			}
		}


		/// <summary>
		/// A value exactly at midnight is treated as a pure date and kept as is. Any value with a
		/// time of day goes through ToLocalTime before the date is taken. ToLocalTime treats Utc
		/// and Unspecified kinds as UTC, so 03:30 UTC becomes the previous local day in a zone
		/// several hours behind UTC.
		/// </summary>
		private static DateTime ToDisplayDate(DateTime dateTime) {
			if (dateTime.Date != dateTime) {
				dateTime = dateTime.ToLocalTime();
			}
			return dateTime.Date;
		}

		/// <summary>
		/// Compares against DateTime.Today, the local current date, after applying the same date
		/// normalisation.
		/// </summary>
		private static bool IsPast(DateTime dateTime) {
			return (ToDisplayDate(dateTime) < DateTime.Today);
		}

		/// <summary>
		/// Same as IsPast but also true for today, which is why GetDateOrder's third branch catches
		/// today's items not matched earlier.
		/// </summary>
		private static bool IsTodayOrPast(DateTime dateTime) {
			return (ToDisplayDate(dateTime) <= DateTime.Today);
		}
	}
}

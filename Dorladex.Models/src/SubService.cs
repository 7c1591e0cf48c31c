/*
 * Models one sub-service entry of a bill or balance: identifiers, names and nicknames, hidden
 * flags, timestamps, autopay settings and sync state. Each setter raises a notification only on a
 * real change, and the three name setters also announce DisplayName, which is computed from them.
 * Equality uses only the Id; ordering puts entries that are not removed first, then sorts by
 * display name and then by Id. Merge overwrites every stored field from another instance, and
 * Clone is a merge into a new one.
 */
using System;
using Dorladex.Models.Core;

namespace Dorladex.Models {
  public class SubService : Model,
    IComparable<SubService>, IEquatable<SubService>, IMergeable<SubService>, ICloneable<SubService> {
    private string id;
    private SubServiceType type;
    private string billName;
    private string billNickname;
    private string balanceId;
    private string balanceName;
    private string balanceNickname;
    private string serviceName;
    private string serviceNickname;
    private string nickname;
    private bool hidden;
    private bool balanceHidden;
    private string notice;
    private string previousBillName;
    private string previousBillNickname;
    private bool autoPayOverrideEnabled;
    /// <summary>
    /// Null means not removed; any value marks the entry as removed, and CompareTo sorts on that.
    /// </summary>
    private DateTime? removed;
    private DateTime? renamed;
    private DateTime updated;
    private DateTime? synced;
    private bool paidBillNotificationsDisabled;
    private BillCategory billCategory;
    private bool bankAutomaticPaymentEnabled;
    private AutoPayType autoPayType;
    private AutoPayAmountType autoPayAmountType;
    private decimal? autoPayCustomAmount;
    private AutoPayDateType autoPayDateType;
    private string autoPayAccountId;
    private bool showAutoPayUpsell;
    private SyncStatus syncStatus;
    private DateTime? syncInProgress;

    public SubService() {
    }

    public string Id {
      get { return id; }
      set { if (id != value) { id = value; OnPropertyChanged("Id"); } }
    }

    /// <summary>
    /// Nickname wins, then the service nickname, then the service name. Null, empty or
    /// whitespace-only nicknames are skipped, so with nickname " ", service nickname "Main line"
    /// and service name "Phone service" the result is "Main line". The service name is returned
    /// even when it is null or blank.
    /// </summary>
    public string DisplayName {
      get {
        if (!String.IsNullOrWhiteSpace(nickname)) {
          return nickname;
        }
        if (!String.IsNullOrWhiteSpace(serviceNickname)) {
          return serviceNickname;
        }
        return serviceName;
      }
    }

    public SubServiceType Type {
      get { return type; }
      set { if (type != value) { type = value; OnPropertyChanged("Type"); } }
    }

    public string BillName {
      get { return billName; }
      set { if (billName != value) { billName = value; OnPropertyChanged("BillName"); } }
    }

    public string BillNickname {
      get { return billNickname; }
      set { if (billNickname != value) { billNickname = value; OnPropertyChanged("BillNickname"); } }
    }

    public string BalanceId {
      get { return balanceId; }
      set { if (balanceId != value) { balanceId = value; OnPropertyChanged("BalanceId"); } }
    }

    public string BalanceName {
      get { return balanceName; }
      set { if (balanceName != value) { balanceName = value; OnPropertyChanged("BalanceName"); } }
    }

    public string BalanceNickname {
      get { return balanceNickname; }
      set { if (balanceNickname != value) { balanceNickname = value; OnPropertyChanged("BalanceNickname"); } }
    }

    public string ServiceName {
      get { return serviceName; }
      // Also raises DisplayName because the computed name may change with this value; Nickname and
      // ServiceNickname do the same.
      set { if (serviceName != value) { serviceName = value; OnPropertyChanged("ServiceName"); OnPropertyChanged("DisplayName"); } }
    }

    public string ServiceNickname {
      get { return serviceNickname; }
      set { if (serviceNickname != value) { serviceNickname = value; OnPropertyChanged("ServiceNickname"); OnPropertyChanged("DisplayName"); } }
    }

    public string Nickname {
      get { return nickname; }
      set { if (nickname != value) { nickname = value; OnPropertyChanged("Nickname"); OnPropertyChanged("DisplayName"); } }
    }

    public bool Hidden {
      get { return hidden; }
      set { if (hidden != value) { hidden = value; OnPropertyChanged("Hidden"); } }
    }

    public bool BalanceHidden {
      get { return balanceHidden; }
      set { if (balanceHidden != value) { balanceHidden = value; OnPropertyChanged("BalanceHidden"); } }
    }

    public string Notice {
      get { return notice; }
      set { if (notice != value) { notice = value; OnPropertyChanged("Notice"); } }
    }

    public string PreviousBillName {
      get { return previousBillName; }
      set { if (previousBillName != value) { previousBillName = value; OnPropertyChanged("PreviousBillName"); } }
    }

    public string PreviousBillNickname {
      get { return previousBillNickname; }
      set { if (previousBillNickname != value) { previousBillNickname = value; OnPropertyChanged("PreviousBillNickname"); } }
    }

    public bool AutoPayOverrideEnabled {
      get { return autoPayOverrideEnabled; }
      set { if (autoPayOverrideEnabled != value) { autoPayOverrideEnabled = value; OnPropertyChanged("AutoPayOverrideEnabled"); } }
    }

    public DateTime? Removed {
      get { return removed; }
      set { if (removed != value) { removed = value; OnPropertyChanged("Removed"); } }
    }

    public DateTime? Renamed {
      get { return renamed; }
      set { if (renamed != value) { renamed = value; OnPropertyChanged("Renamed"); } }
    }

    public DateTime? Synced {
      get { return synced; }
      set { if (synced != value) { synced = value; OnPropertyChanged("Synced"); } }
    }

    /// <summary>
    /// Unlike Removed, Renamed and Synced, this timestamp is not nullable and defaults to
    /// DateTime.MinValue.
    /// </summary>
    public DateTime Updated {
      get { return updated; }
      set { if (updated != value) { updated = value; OnPropertyChanged("Updated"); } }
    }

    public bool PaidBillNotificationsDisabled {
      get { return paidBillNotificationsDisabled; }
      set { if (paidBillNotificationsDisabled != value) { paidBillNotificationsDisabled = value; OnPropertyChanged("PaidBillNotificationsDisabled"); } }
    }

    public bool BankAutomaticPaymentEnabled {
      get { return bankAutomaticPaymentEnabled; }
      set { if (bankAutomaticPaymentEnabled != value) { bankAutomaticPaymentEnabled = value; OnPropertyChanged("BankAutomaticPaymentEnabled"); } }
    }

    public AutoPayType AutoPayType {
      get { return autoPayType; }
      set { if (autoPayType != value) { autoPayType = value; OnPropertyChanged("AutoPayType"); } }
    }

    public AutoPayAmountType AutoPayAmountType {
      get { return autoPayAmountType; }
      set { if (autoPayAmountType != value) { autoPayAmountType = value; OnPropertyChanged("AutoPayAmountType"); } }
    }

    public decimal? AutoPayCustomAmount {
      get { return autoPayCustomAmount; }
      set { if (autoPayCustomAmount != value) { autoPayCustomAmount = value; OnPropertyChanged("AutoPayCustomAmount"); } }
    }

    public AutoPayDateType AutoPayDateType {
      get { return autoPayDateType; }
      set { if (autoPayDateType != value) { autoPayDateType = value; OnPropertyChanged("AutoPayDateType"); } }
    }

    public string AutoPayAccountId {
      get { return autoPayAccountId; }
      set { if (autoPayAccountId != value) { autoPayAccountId = value; OnPropertyChanged("AutoPayAccountId"); } }
    }

    public bool ShowAutoPayUpsell {
      get { return showAutoPayUpsell; }
      set { if (showAutoPayUpsell != value) { showAutoPayUpsell = value; OnPropertyChanged("ShowAutoPayUpsell"); } }
    }
    public SyncStatus SyncStatus {
      get { return syncStatus; }
      set { if (syncStatus != value) { syncStatus = value; OnPropertyChanged("SyncStatus"); } }
    }

    /// <summary>
    /// When a sync of this entry was asked for, null when none is pending.
    /// </summary>
    public DateTime? SyncInProgress {
      get { return syncInProgress; }
      set { if (syncInProgress != value) { syncInProgress = value; OnPropertyChanged("SyncInProgress"); } }
    }

    public BillCategory BillCategory {
      get { return billCategory; }
      set { if (billCategory != value) { billCategory = value; OnPropertyChanged("BillCategory"); } }
    }

    /// <summary>
    /// Which flag counts depends on Type. A BillBalance entry is hidden only when both its bill and
    /// its balance are hidden; any type not listed is treated as hidden.
    /// </summary>
    public bool GetIsHidden() {
      switch (Type) {
        case SubServiceType.BillBalance: return Hidden && BalanceHidden; 
        case SubServiceType.Bill: return Hidden;
        case SubServiceType.Balance: return BalanceHidden;
      }
      return true;
    }

    /// <summary>
    /// A null other sorts before this one. For two entries where only this one is removed,
    /// false.CompareTo(true) on the other side means this gives true.CompareTo(false) = 1, so
    /// removed entries go last. Display names are compared only when they differ, through a
    /// comparer that ignores a leading article, and Id breaks remaining ties.
    /// </summary>
    public int CompareTo(SubService other) {
      if (other == null) {
        return 1;
      }

      var isSelfRemoved = Removed != null;
      var isOtherRemoved = other.Removed != null;

      if (isSelfRemoved != isOtherRemoved) {
        return isSelfRemoved.CompareTo(isOtherRemoved);
      }

      if (DisplayName != other.DisplayName) {
				return StringExtensions.CompareToIgnoreArticle(DisplayName, other.DisplayName);
      }

      return Id.CompareTo(other.Id);
    }

    /// <summary>
    /// Two entries with the same Id are equal even when every other field differs.
    /// </summary>
    public bool Equals(SubService other) {
      if (other == null) {
        return false;
      }

      return Id.Equals(other.Id);
    }

    /// <summary>
    /// Every stored field is copied through Merge; DisplayName needs no copy because it is
    /// computed.
    /// </summary>
    public SubService Clone() {
      var result = new SubService();

      result.Merge(this);

      return result;
    }

    /// <summary>
    /// Unlike Session.Merge, no field is skipped for null: every value in the update, null or
    /// default included, replaces the current one. A null update throws.
    /// </summary>
    public bool Merge(SubService update) {
      if (update == null) {
        throw new ArgumentNullException("update");
      }

      var isChanged = false;

      using (var tracker = GetTracker()) {

        // Each assignment goes through its setter, so only fields whose values differ raise
        // notifications and add to the tracker's count.
        Id = update.Id;
        Type = update.Type;
        BillName = update.BillName;
        BillNickname = update.BillNickname;
        BalanceId = update.BalanceId;
        BalanceName = update.BalanceName;
        BalanceNickname = update.BalanceNickname;
        BalanceHidden = update.BalanceHidden;
        ServiceName = update.ServiceName;
        ServiceNickname = update.ServiceNickname;
        Nickname = update.Nickname;
        Hidden = update.Hidden;
        Updated = update.Updated;
        PreviousBillName = update.PreviousBillName;
        PreviousBillNickname = update.PreviousBillNickname;
        Notice = update.Notice;
        AutoPayOverrideEnabled = update.AutoPayOverrideEnabled;
        Renamed = update.Renamed;
        Removed = update.Removed;
        Synced = update.Synced;
        PaidBillNotificationsDisabled = update.PaidBillNotificationsDisabled;
        BillCategory = update.BillCategory;
        BankAutomaticPaymentEnabled = update.BankAutomaticPaymentEnabled;
        AutoPayType = update.AutoPayType;
        AutoPayAmountType = update.AutoPayAmountType;
        AutoPayCustomAmount = update.AutoPayCustomAmount;
        AutoPayDateType = update.AutoPayDateType;
        AutoPayAccountId = update.AutoPayAccountId;

        // The sync fields are copied too, so merging a server copy replaces any local pending-sync
        // marker with the update's value.
        ShowAutoPayUpsell = update.ShowAutoPayUpsell;
        SyncStatus = update.SyncStatus;
        SyncInProgress = update.SyncInProgress;

        // isChanged is still false here, so the result is just whether the tracker recorded any
        // change, read before it is disposed.
        isChanged = isChanged || tracker.ChangeCount > 0;
      }

      return isChanged;
    }
  }
}

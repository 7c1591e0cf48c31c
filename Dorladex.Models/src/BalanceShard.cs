/*
 * Models one balance row of the balance tabs, with the ids that tie it to a service, sub-service,
 * suggestion or record, its amounts and its sync state. Its setters notify only on real changes.
 * Merge overwrites every field from an update inside a change tracker and returns whether anything
 * changed, and Clone merges into a new instance. Age and in-progress checks are delegated to
 * Account and Biller helpers, and CompareTo places primary balances before the rest.
 */
using System;
using Dorladex.Models.Core;

namespace Dorladex.Models
{
    /// <summary>
    /// One balance as the home screen's balance tab shows it, for a biller's sub-service, an
    /// account or a suggestion. Equality uses Id only; primary balances sort first, then by display
    /// name.
    /// </summary>
    public class BalanceShard : Model, IComparable<BalanceShard>, IEquatable<BalanceShard>, IMergeable<BalanceShard>, ICloneable<BalanceShard>
    {
        /// <summary>
        /// The shard's own identity; equality and the final tie-break of the sort both use it,
        /// independently of the other ids below.
        /// </summary>
        private string id;
        /// <summary>
        /// References to other models by id string; none of them takes part in equality or
        /// ordering.
        /// </summary>
        private string serviceId;
        private string subServiceId;
        private string suggestionId;
        private string recordId;
        /// <summary>
        /// Logo and link references, stored as strings and copied as they are by Merge.
        /// </summary>
        private string logoId;
        private string uri;
        private BalanceType type;
        /// <summary>
        /// The tab this shard belongs under; it is stored here but not used by CompareTo or Equals.
        /// </summary>
        private BalanceShardRangeType rangeType;
        /// <summary>
        /// The name the sort uses; BalanceName and BalanceNickname are only stored and merged.
        /// </summary>
        private string displayName;
        private string balanceName;
        private string balanceNickname;
        /// <summary>
        /// Null amounts stay null through Merge and Clone, so an update without an amount clears
        /// the earlier one.
        /// </summary>
        private decimal? available;
        private decimal? outstanding;
        private decimal? credit;
        /// <summary>
        /// Primary shards sort ahead of all others, whatever their names.
        /// </summary>
        private bool primary;
        private SyncStatus syncStatus;
        private SyncStatusCode syncStatusCode;
        /// <summary>
        /// GetIsSyncInProgress does not read this field; it looks at syncStatus alone.
        /// </summary>
        private DateTime? syncInProgress;
        /// <summary>
        /// Non-nullable; GetBalanceAge passes it to Account.GetBalanceAge.
        /// </summary>
        private DateTime synced;
        /// <summary>
        /// Stored and merged; nothing in this class reads it.
        /// </summary>
        private DateTime updated;

        public BalanceShard()
        {
        }

        public string Id
        {
            get { return id; }
            set
            {
                if (id != value)
                {
                    id = value;
                    OnPropertyChanged("Id");
                }
            }
        }

        public string ServiceId
        {
            get { return serviceId; }
            set
            {
                if (serviceId != value)
                {
                    serviceId = value;
                    OnPropertyChanged("ServiceId");
                }
            }
        }

        public string SubServiceId
        {
            get { return subServiceId; }
            set
            {
                if (subServiceId != value)
                {
                    subServiceId = value;
                    OnPropertyChanged("SubServiceId");
                }
            }
        }

        public string SuggestionId
        {
            get { return suggestionId; }
            set
            {
                if (suggestionId != value)
                {
                    suggestionId = value;
                    OnPropertyChanged("SuggestionId");
                }
            }
        }

        public string RecordId
        {
            get { return recordId; }
            set
            {
                if (recordId != value)
                {
                    recordId = value;
                    OnPropertyChanged("RecordId");
                }
            }
        }

        public string LogoId
        {
            get { return logoId; }
            set
            {
                if (logoId != value)
                {
                    logoId = value;
                    OnPropertyChanged("LogoId");
                }
            }
        }

        public string Uri
        {
            get { return uri; }
            set
            {
                if (uri != value)
                {
                    uri = value;
                    OnPropertyChanged("Uri");
                }
            }
        }

        public BalanceType Type
        {
            get { return type; }
            set
            {
                if (type != value)
                {
                    type = value;
                    OnPropertyChanged("Type");
                }
            }
        }

        public BalanceShardRangeType RangeType
        {
            get { return rangeType; }
            set
            {
                if (rangeType != value)
                {
                    rangeType = value;
                    OnPropertyChanged("RangeType");
                }
            }
        }

        public string DisplayName
        {
            get { return displayName; }
            set
            {
                if (displayName != value)
                {
                    displayName = value;
                    OnPropertyChanged("DisplayName");
                }
            }
        }

        public string BalanceName
        {
            get { return balanceName; }
            set
            {
                if (balanceName != value)
                {
                    balanceName = value;
                    OnPropertyChanged("BalanceName");
                }
            }
        }

        public string BalanceNickname
        {
            get { return balanceNickname; }
            set
            {
                if (balanceNickname != value)
                {
                    balanceNickname = value;
                    OnPropertyChanged("BalanceNickname");
                }
            }
        }

        public decimal? Available
        {
            get { return available; }
            set
            {
                if (available != value)
                {
                    available = value;
                    OnPropertyChanged("Available");
                }
            }
        }

        public decimal? Outstanding
        {
            get { return outstanding; }
            set
            {
                if (outstanding != value)
                {
                    outstanding = value;
                    OnPropertyChanged("Outstanding");
                }
            }
        }

        public decimal? Credit
        {
            get { return credit; }
            set
            {
                if (credit != value)
                {
                    credit = value;
                    OnPropertyChanged("Credit");
                }
            }
        }

        public bool Primary
        {
            get { return primary; }
            set
            {
                if (primary != value)
                {
                    primary = value;
                    OnPropertyChanged("Primary");
                }
            }
        }

        public SyncStatus SyncStatus
        {
            get { return syncStatus; }
            set
            {
                if (syncStatus != value)
                {
                    syncStatus = value;
                    OnPropertyChanged("SyncStatus");
                }
            }
        }

        public SyncStatusCode SyncStatusCode
        {
            get { return syncStatusCode; }
            set
            {
                if (syncStatusCode != value)
                {
                    syncStatusCode = value;
                    OnPropertyChanged("SyncStatusCode");
                }
            }
        }

        /// <summary>
        /// When the device asked for a sync of this balance, null when none is pending.
        /// </summary>
        public DateTime? SyncInProgress
        {
            get { return syncInProgress; }
            set
            {
                if (syncInProgress != value)
                {
                    syncInProgress = value;
                    OnPropertyChanged("SyncInProgress");
                }
            }
        }

        public DateTime Synced
        {
            get { return synced; }
            set
            {
                if (synced != value)
                {
                    synced = value;
                    OnPropertyChanged("Synced");
                }
            }
        }

        public DateTime Updated
        {
            get { return updated; }
            set
            {
                if (updated != value)
                {
                    updated = value;
                    OnPropertyChanged("Updated");
                }
            }
        }

        public BalanceAge GetBalanceAge()
        {
            // Reads the field, which holds the same value as Synced; the mapping to an age lives
            // in Account.GetBalanceAge.
            return Account.GetBalanceAge(synced);
        }

        public bool GetIsSyncInProgress()
        {
            // Judged from SyncStatus through Biller.IsSyncInProgress, so a SyncInProgress time
            // without a matching status does not by itself make this true.
            return Biller.IsSyncInProgress(syncStatus);
        }

        public int CompareTo(BalanceShard other)
        {
            if (other == null)
                return 1;
            // Primary wins before names are looked at, so a primary "Zeta" sorts before a
            // non-primary "Alpha".
            if (Primary != other.Primary)
                return Primary ? -1 : 1;
            // Null names become empty strings before CompareToIgnoreArticle, so a shard without a
            // name is compared as if its name were empty.
            int result = (DisplayName ?? string.Empty).CompareToIgnoreArticle(other.DisplayName ?? string.Empty);
            if (result == 0)
                result = string.CompareOrdinal(Id, other.Id);
            return result;
        }

        public bool Equals(BalanceShard other)
        {
            if (other == null)
                return false;
            // Equal Ids mean equal shards even when amounts, names or sync state differ.
            return string.Equals(Id, other.Id);
        }

        public BalanceShard Clone()
        {
            var clone = new BalanceShard();
            // The clone gets every field through Merge, including SyncInProgress and Updated.
            clone.Merge(this);
            return clone;
        }

        public bool Merge(BalanceShard update)
        {
            if (update == null)
                throw new ArgumentNullException("update");
            // Each field is assigned through its setter so only real changes count; the result is
            // true when the tracker recorded at least one.
            using (var tracker = GetTracker())
            {
                // Id is overwritten too, so merging a shard with a different Id changes this
                // shard's identity.
                Id = update.Id;
                ServiceId = update.ServiceId;
                SubServiceId = update.SubServiceId;
                SuggestionId = update.SuggestionId;
                RecordId = update.RecordId;
                LogoId = update.LogoId;
                Uri = update.Uri;
                Type = update.Type;
                RangeType = update.RangeType;
                DisplayName = update.DisplayName;
                BalanceName = update.BalanceName;
                BalanceNickname = update.BalanceNickname;
                Available = update.Available;
                Outstanding = update.Outstanding;
                Credit = update.Credit;
                Primary = update.Primary;
                // SyncStatusCode, Synced, SyncStatus and SyncInProgress all come from the update,
                // so a pending-sync time is cleared when the update has none.
                SyncStatusCode = update.SyncStatusCode;
                Synced = update.Synced;
                SyncStatus = update.SyncStatus;
                SyncInProgress = update.SyncInProgress;
                Updated = update.Updated;
                return tracker.ChangeCount > 0;
            }
        }
    }
}

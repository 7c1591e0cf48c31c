/*
 * Represents one device as observable properties and adds copying, ordering and identity on top.
 * Every setter follows one pattern: return early on an equal value, otherwise store it and call
 * OnPropertyChanged. Name and Type also announce the derived DisplayName. Merge overwrites every
 * property declared here from another device inside a tracker from GetTracker, then reports
 * whether that tracker counted changes, and Clone is a Merge into a fresh instance. CompareTo puts
 * live devices before deleted ones and newer access first. Equals and GetHashCode rely on Id
 * alone.
 */
using System;
using Dorladex.Models.Core;

namespace Dorladex.Models
{
    public class Device : Model, IComparable<Device>, IEquatable<Device>, IMergeable<Device>, ICloneable<Device>
    {
        private string id;
        private string name;
        private string type;
        private string version;
        private string appVersion;
        private string uniqueId;
        private DateTime created;
        private DateTime accessed;
        private DateTime updated;
        private bool notificationsEnabled;
        private bool deleted;
        private string timeZone;
        private bool development;
        private bool debugging;
        /// <summary>
        /// Nullable, so it stays null until a dismissal time is assigned, unlike the plain DateTime
        /// fields, which start at DateTime.MinValue.
        /// </summary>
        private DateTime? notificationsPromptDismissed;
        private bool notificationsPromptNeeded;

        public Device()
        {
        }

        public string Id
        {
            get { return id; }
            set
            {
                if (id == value)
                {
                    return;
                }
                id = value;
                OnPropertyChanged("Id");
            }
        }

        /// <summary>
        /// Falls back to Type when Name is null or empty. For example, Name "" with Type "Tablet"
        /// yields "Tablet", and if both are null the result is null.
        /// </summary>
        public string DisplayName
        {
            get { return string.IsNullOrEmpty(name) ? type : name; }
        }

        public string Name
        {
            get { return name; }
            set
            {
                if (name == value)
                {
                    return;
                }
                name = value;
                OnPropertyChanged("Name");
                // DisplayName has no field or setter of its own, so any change to Name must
                // announce it here. Type's setter does the same for the same reason.
                OnPropertyChanged("DisplayName");
            }
        }

        public string Type
        {
            get { return type; }
            set
            {
                if (type == value)
                {
                    return;
                }
                type = value;
                OnPropertyChanged("Type");
                OnPropertyChanged("DisplayName");
            }
        }

        public string Version
        {
            get { return version; }
            set
            {
                if (version == value)
                {
                    return;
                }
                version = value;
                OnPropertyChanged("Version");
            }
        }

        public string AppVersion
        {
            get { return appVersion; }
            set
            {
                if (appVersion == value)
                {
                    return;
                }
                appVersion = value;
                OnPropertyChanged("AppVersion");
            }
        }

        public string UniqueId
        {
            get { return uniqueId; }
            set
            {
                if (uniqueId == value)
                {
                    return;
                }
                uniqueId = value;
                OnPropertyChanged("UniqueID");
            }
        }

        public DateTime Created
        {
            get { return created; }
            set
            {
                if (created == value)
                {
                    return;
                }
                created = value;
                OnPropertyChanged("Created");
            }
        }

        public DateTime Accessed
        {
            get { return accessed; }
            set
            {
                if (accessed == value)
                {
                    return;
                }
                accessed = value;
                OnPropertyChanged("Accessed");
            }
        }

        public DateTime Updated
        {
            get { return updated; }
            set
            {
                if (updated == value)
                {
                    return;
                }
                updated = value;
                OnPropertyChanged("Updated");
            }
        }

        public bool NotificationsEnabled
        {
            get { return notificationsEnabled; }
            set
            {
                if (notificationsEnabled == value)
                {
                    return;
                }
                notificationsEnabled = value;
                OnPropertyChanged("NotificationsEnabled");
            }
        }

        public string TimeZone
        {
            get { return timeZone; }
            set
            {
                if (timeZone == value)
                {
                    return;
                }
                timeZone = value;
                OnPropertyChanged("TimeZone");
            }
        }

        public bool Development
        {
            get { return development; }
            set
            {
                if (development == value)
                {
                    return;
                }
                development = value;
                OnPropertyChanged("Development");
            }
        }

        public bool Debugging
        {
            get { return debugging; }
            set
            {
                if (debugging == value)
                {
                    return;
                }
                debugging = value;
                OnPropertyChanged("Debugging");
            }
        }

        public bool Deleted
        {
            get { return deleted; }
            set
            {
                if (deleted == value)
                {
                    return;
                }
                deleted = value;
                OnPropertyChanged("Deleted");
            }
        }

        public DateTime? NotificationsPromptDismissed
        {
            get { return notificationsPromptDismissed; }
            set
            {
                // Uses lifted comparison on DateTime?: null equals null, null never equals a
                // value, and two values compare by ticks. Clearing an already null date therefore
                // raises nothing.
                if (notificationsPromptDismissed == value)
                {
                    return;
                }
                notificationsPromptDismissed = value;
                OnPropertyChanged("NotificationsPromptDismissed");
            }
        }

        public bool NotificationsPromptNeeded
        {
            get { return notificationsPromptNeeded; }
            set
            {
                if (notificationsPromptNeeded == value)
                {
                    return;
                }
                notificationsPromptNeeded = value;
                OnPropertyChanged("NotificationsPromptNeeded");
            }
        }

        public string advertisingId;

        public string AdvertisingId
        {
            get { return advertisingId; }
            set
            {
                if (advertisingId == value)
                {
                    return;
                }
                advertisingId = value;
                OnPropertyChanged("AdvertisingId");
            }
        }

        private DateTime? inlineReviewDismissed;

        public DateTime? InlineReviewDismissed
        {
            get { return inlineReviewDismissed; }
            set
            {
                if (inlineReviewDismissed == value)
                {
                    return;
                }
                inlineReviewDismissed = value;
                OnPropertyChanged("InlineReviewDismissed");
            }
        }

        private string properties;

        public string Properties
        {
            get { return properties; }
            set
            {
                if (properties == value)
                {
                    return;
                }
                properties = value;
                OnPropertyChanged("Properties");
            }
        }

        private DateTime? propertiesLastUpdated;

        public DateTime? PropertiesLastUpdated
        {
            get { return propertiesLastUpdated; }
            set
            {
                if (propertiesLastUpdated == value)
                {
                    return;
                }
                propertiesLastUpdated = value;
                OnPropertyChanged("PropertiesLastUpdated");
            }
        }

        /// <summary>
        /// Builds a default instance and fills it through Merge, so the copy carries exactly the
        /// properties Merge assigns. Any notifications fire on the clone rather than on this
        /// device.
        /// </summary>
        public Device Clone()
        {
            var clone = new Device();
            clone.Merge(this);
            return clone;
        }

        /// <summary>
        /// Copies unconditionally, nulls and defaults included, so this replaces all twenty
        /// properties rather than applying a partial update. A null update throws before anything
        /// is assigned.
        /// </summary>
        public bool Merge(Device update)
        {
            if (update == null)
            {
                throw new ArgumentNullException("update");
            }

            // All assignments happen while the tracker is open. Because each setter skips equal
            // values, only properties that actually differ go on to store a value and notify.
            using (var tracker = GetTracker())
            {
                Id = update.Id;
                Name = update.Name;
                Type = update.Type;
                Version = update.Version;
                Created = update.Created;
                Accessed = update.Accessed;
                Updated = update.Updated;
                AppVersion = update.AppVersion;
                NotificationsEnabled = update.NotificationsEnabled;
                NotificationsPromptDismissed = update.NotificationsPromptDismissed;
                NotificationsPromptNeeded = update.NotificationsPromptNeeded;
                Deleted = update.Deleted;
                UniqueId = update.UniqueId;
                TimeZone = update.TimeZone;
                Development = update.Development;
                Debugging = update.Debugging;
                AdvertisingId = update.AdvertisingId;
                InlineReviewDismissed = update.InlineReviewDismissed;
                Properties = update.Properties;
                PropertiesLastUpdated = update.PropertiesLastUpdated;
                // Evaluated inside the using block, so the count is read before the tracker is
                // disposed on leaving it.
                return tracker.ChangeCount > 0;
            }
        }

        /// <summary>
        /// Sort order: any device sorts after a null, non-deleted devices sort before deleted ones,
        /// and ties on that flag are broken by most recent access first.
        /// </summary>
        public int CompareTo(Device other)
        {
            if (other == null)
            {
                return 1;
            }
            // Deleted status dominates. A deleted device returns 1 against a live one regardless
            // of access times.
            if (Deleted != other.Deleted)
            {
                return Deleted ? 1 : -1;
            }
            // Negating reverses chronological order. If this device was accessed at 10:00 and the
            // other at 09:00, Accessed.CompareTo gives a positive value, which is negated so this
            // one comes first.
            return -Accessed.CompareTo(other.Accessed);
        }

        /// <summary>
        /// Two devices with null Ids compare equal here. GetHashCode is derived from Id to match.
        /// </summary>
        public bool Equals(Device other)
        {
            if (other == null)
            {
                return false;
            }
            // string.Equals here is ordinal and case-sensitive, so Ids that differ only in letter
            // case are treated as different devices.
            return string.Equals(Id, other.Id);
        }

        public override int GetHashCode()
        {
            // Hashes only Id, to stay consistent with Equals. A null Id maps to 0, so all devices
            // without an Id share one hash value.
            return Id == null ? 0 : Id.GetHashCode();
        }
    }
}

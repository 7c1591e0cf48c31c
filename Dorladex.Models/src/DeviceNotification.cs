/*
 * Carries one notification on the device as a set of bindable properties, including an optional
 * Action delegate to run. Every setter follows one pattern: it compares the new value with the
 * stored field and, only when they differ, stores it and raises OnPropertyChanged with the
 * property's name, so equal reassignments stay silent. No property depends on another; setting
 * Toast, for example, leaves Action and the other fields unchanged.
 */
using System;
using Dorladex.Models.Core;

namespace Dorladex.Models
{
    /// <summary>
    /// A notification as it reaches the device, from a push message or raised by the app itself as
    /// a toast. Action, when set, runs when the user taps the toast.
    /// </summary>
    public class DeviceNotification : Model
    {
        private string id;
        private string key;
        private string userId;
        private string messageId;
        private string campaignId;
        private NotificationType type;
        private NotificationLevel level;
        private string title;
        private string subtitle;
        private string uri;
        private bool external;
        private bool toast;
        /// <summary>
        /// Nullable so that having no badge count (null) stays distinct from a count of zero.
        /// </summary>
        private int? badgeCount;
        private string changes;
        /// <summary>
        /// Holds a delegate rather than data, so it references code and keeps whatever objects the
        /// delegate captured alive as long as this notification is referenced.
        /// </summary>
        private Action action;

        public DeviceNotification()
        {
        }

        public string Id
        {
            get { return id; }
            set
            {
                // Like the other string properties, null and the empty string count as different
                // values here.
                if (id != value)
                {
                    id = value;
                    OnPropertyChanged("Id");
                }
            }
        }

        public string Key
        {
            get { return key; }
            set
            {
                if (key != value)
                {
                    key = value;
                    OnPropertyChanged("Key");
                }
            }
        }

        public string UserId
        {
            get { return userId; }
            set
            {
                if (userId != value)
                {
                    userId = value;
                    OnPropertyChanged("UserId");
                }
            }
        }

        public string MessageId
        {
            get { return messageId; }
            set
            {
                if (messageId != value)
                {
                    messageId = value;
                    OnPropertyChanged("MessageId");
                }
            }
        }

        public string CampaignId
        {
            get { return campaignId; }
            set
            {
                if (campaignId != value)
                {
                    campaignId = value;
                    OnPropertyChanged("CampaignId");
                }
            }
        }

        public NotificationType Type
        {
            get { return type; }
            set
            {
                // Enum values compare by their underlying number, so only a different member or a
                // different cast number notifies.
                if (type != value)
                {
                    type = value;
                    OnPropertyChanged("Type");
                }
            }
        }

        public NotificationLevel Level
        {
            get { return level; }
            set
            {
                if (level != value)
                {
                    level = value;
                    OnPropertyChanged("Level");
                }
            }
        }

        public string Title
        {
            get { return title; }
            set
            {
                if (title != value)
                {
                    title = value;
                    OnPropertyChanged("Title");
                }
            }
        }

        public string Subtitle
        {
            get { return subtitle; }
            set
            {
                if (subtitle != value)
                {
                    subtitle = value;
                    OnPropertyChanged("Subtitle");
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

        public bool External
        {
            get { return external; }
            set
            {
                // Booleans notify only on a real flip; setting false on a new instance, where the
                // field already defaults to false, raises nothing.
                if (external != value)
                {
                    external = value;
                    OnPropertyChanged("External");
                }
            }
        }

        public bool Toast
        {
            get { return toast; }
            set
            {
                if (toast != value)
                {
                    toast = value;
                    OnPropertyChanged("Toast");
                }
            }
        }

        public int? BadgeCount
        {
            get { return badgeCount; }
            set
            {
                // Lifted comparison on int?: null and 0 are unequal, so moving between them
                // notifies, while null to null does not.
                if (badgeCount != value)
                {
                    badgeCount = value;
                    OnPropertyChanged("BadgeCount");
                }
            }
        }

        public string Changes
        {
            get { return changes; }
            set
            {
                if (changes != value)
                {
                    changes = value;
                    OnPropertyChanged("Changes");
                }
            }
        }

        public Action Action
        {
            get { return action; }
            set
            {
                // Delegate != compares target and method rather than the reference, so assigning a
                // separate but equal delegate raises no change, while a delegate to another method
                // or object, or null, does.
                if (action != value)
                {
                    action = value;
                    OnPropertyChanged("Action");
                }
            }
        }
    }
}

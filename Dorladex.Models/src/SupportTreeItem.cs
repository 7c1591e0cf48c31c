/*
 * One step of a support flow. Type says what kind of step it is, NextId and FallbackId hold ids of
 * other steps as plain strings, and Choices holds the options offered at this step. Each of the
 * fifteen properties raises a change notification only on a real change, and the array properties
 * compare by reference. Merge copies all fifteen inside a change tracker and reports whether any
 * changed. Clone merges into a blank item, so the arrays are shared at first, and then replaces
 * the three arrays through ArrayUtility: Clone for Choices, and ClonePrimitive for the two string
 * arrays.
 */
using Dorladex.Models.Core;

namespace Dorladex.Models
{
    public class SupportTreeItem : Model, IMergeable<SupportTreeItem>, ICloneable<SupportTreeItem>
    {
        #region Fields

        private string id;
        private SupportTreeItemType type;
        private string nextId;
        private string fallbackId;
        private string fallbackText;
        private string[] fallbackTags;
        /// <summary>
        /// A null value means no fallback priority is set, which is distinct from every
        /// SupportTreeItemPriority member.
        /// </summary>
        private SupportTreeItemPriority? fallbackPriority;
        private SupportTreeItemChoice[] choices;
        private string description;
        private string[] helpTopicIds;
        private string placeholderText;
        private string navigationUrl;
        private string navigationText;
        private bool final;
        private bool start;

        #endregion

        #region Constructors

        public SupportTreeItem()
        {
        }

        #endregion

        #region Public Properties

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

        public SupportTreeItemType Type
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

        public string Description
        {
            get { return description; }
            set
            {
                if (description != value)
                {
                    description = value;
                    OnPropertyChanged("Description");
                }
            }
        }

        public string[] HelpTopicIds
        {
            get { return helpTopicIds; }
            set
            {
                if (helpTopicIds != value)
                {
                    helpTopicIds = value;
                    OnPropertyChanged("HelpTopicIds");
                }
            }
        }

        public string NextId
        {
            get { return nextId; }
            set
            {
                if (nextId != value)
                {
                    nextId = value;
                    OnPropertyChanged("NextId");
                }
            }
        }

        public string FallbackId
        {
            get { return fallbackId; }
            set
            {
                if (fallbackId != value)
                {
                    fallbackId = value;
                    OnPropertyChanged("FallbackId");
                }
            }
        }

        public string FallbackText
        {
            get { return fallbackText; }
            set
            {
                if (fallbackText != value)
                {
                    fallbackText = value;
                    OnPropertyChanged("FallbackText");
                }
            }
        }

        public string[] FallbackTags
        {
            get { return fallbackTags; }
            set
            {
                if (fallbackTags != value)
                {
                    fallbackTags = value;
                    OnPropertyChanged("FallbackTags");
                }
            }
        }

        public SupportTreeItemPriority? FallbackPriority
        {
            get { return fallbackPriority; }
            set
            {
                // The lifted != on a nullable treats null-to-value and value-to-null as changes,
                // and compares the values when both are present.
                if (fallbackPriority != value)
                {
                    fallbackPriority = value;
                    OnPropertyChanged("FallbackPriority");
                }
            }
        }

        public SupportTreeItemChoice[] Choices
        {
            get { return choices; }
            set
            {
                // The comparison is by reference, so replacing an element inside the current array
                // raises no notification.
                if (choices != value)
                {
                    choices = value;
                    OnPropertyChanged("Choices");
                }
            }
        }

        public string PlaceholderText
        {
            get { return placeholderText; }
            set
            {
                if (placeholderText != value)
                {
                    placeholderText = value;
                    OnPropertyChanged("PlaceholderText");
                }
            }
        }

        public string NavigationText
        {
            get { return navigationText; }
            set
            {
                if (navigationText != value)
                {
                    navigationText = value;
                    OnPropertyChanged("NavigationText");
                }
            }
        }

        public string NavigationUrl
        {
            get { return navigationUrl; }
            set
            {
                if (navigationUrl != value)
                {
                    navigationUrl = value;
                    OnPropertyChanged("NavigationUrl");
                }
            }
        }

        public bool Final
        {
            get { return final; }
            set
            {
                if (final != value)
                {
                    final = value;
                    OnPropertyChanged("Final");
                }
            }
        }

        public bool Start
        {
            get { return start; }
            set
            {
                // Start is the flag SupportTree.GetFirstItem searches for.
                if (start != value)
                {
                    start = value;
                    OnPropertyChanged("Start");
                }
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// The order matters. Merge first copies every value, array references included, and the
        /// three assignments below then replace the shared arrays. Each of them goes through a
        /// setter and can raise a notification on the clone.
        /// </summary>
        public SupportTreeItem Clone()
        {
            var clone = new SupportTreeItem();
            clone.Merge(this);
            // Choices holds model objects, so it goes through ArrayUtility.Clone, while the string
            // arrays below use ClonePrimitive.
            clone.Choices = ArrayUtility.Clone(clone.Choices);
            clone.FallbackTags = ArrayUtility.ClonePrimitive(clone.FallbackTags);
            clone.HelpTopicIds = ArrayUtility.ClonePrimitive(clone.HelpTopicIds);
            return clone;
        }

        #endregion

        #region IMergeable<SupportTreeItem> Members

        /// <summary>
        /// The other argument must not be null. The setters run one after another, each raising its
        /// own notification, and the tracker's ChangeCount decides the result.
        /// </summary>
        public bool Merge(SupportTreeItem other)
        {
            using (var tracker = GetTracker())
            {
                Choices = other.Choices;
                Description = other.Description;
                FallbackId = other.FallbackId;
                FallbackPriority = other.FallbackPriority;
                FallbackTags = other.FallbackTags;
                FallbackText = other.FallbackText;
                Final = other.Final;
                HelpTopicIds = other.HelpTopicIds;
                Id = other.Id;
                NavigationText = other.NavigationText;
                NavigationUrl = other.NavigationUrl;
                NextId = other.NextId;
                PlaceholderText = other.PlaceholderText;
                Start = other.Start;
                Type = other.Type;

                return tracker.ChangeCount > 0;
            }
        }

        #endregion
    }
}

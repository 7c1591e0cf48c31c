/*
 * One option offered at a support step: a description, tags, a priority and the NextId it leads
 * to, plus optional Condition and AppVersion strings. The model only stores those two strings. The
 * two public regexes describe their expected shape for code that evaluates them. Every setter
 * raises a change notification only on a real change, and Tags compares by reference. Merge copies
 * all seven properties inside a change tracker. Clone merges into a blank choice and then replaces
 * the shared Tags array with the result of ArrayUtility.ClonePrimitive.
 */
using System.Text.RegularExpressions;
using Dorladex.Models.Core;

namespace Dorladex.Models
{
    public class SupportTreeItemChoice : Model, IMergeable<SupportTreeItemChoice>, ICloneable<SupportTreeItemChoice>
    {
        #region Fields

        /// <summary>
        /// The whole string must be an operator (&lt;, ==, != or &gt;=) followed by digits, '+' and
        /// dots. Group 1 is the operator and group 2 the version. For example, "&gt;=10.0" gives
        /// "&gt;=" and "10.0", while "&lt;=1.0" and "&gt;1.0" do not match.
        /// </summary>
        public static readonly Regex AppVersionRegex = RegexUtility.Create(@"^(<|==|!=|>=)([\d+\.]+)$");
        /// <summary>
        /// The first == or != splits the string, because group 1 is lazy and group 3 runs to the
        /// end. For example, "a==b" gives "a", "==" and "b", and "a==b==c" gives "a", "==" and
        /// "b==c". Either side may be empty, so "==" alone matches.
        /// </summary>
        public static readonly Regex ConditionRegex = RegexUtility.Create(@"^(.*?)(==|!=)(.*?)$");

        private string id;
        private string description;
        private string[] tags;
        private SupportTreeItemPriority? priority;
        private string nextId;
        private string condition;
        private string appVersion;

        #endregion

        #region Constructors

        public SupportTreeItemChoice()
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

        public string[] Tags
        {
            get { return tags; }
            set
            {
                if (tags != value)
                {
                    tags = value;
                    OnPropertyChanged("Tags");
                }
            }
        }

        public SupportTreeItemPriority? Priority
        {
            get { return priority; }
            set
            {
                // The lifted != on a nullable counts a change between null and a value, and
                // compares the values when both are set.
                if (priority != value)
                {
                    priority = value;
                    OnPropertyChanged("Priority");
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

        public string Condition
        {
            get { return condition; }
            set
            {
                if (condition != value)
                {
                    condition = value;
                    OnPropertyChanged("Condition");
                }
            }
        }

        public string AppVersion
        {
            get { return appVersion; }
            set
            {
                if (appVersion != value)
                {
                    appVersion = value;
                    OnPropertyChanged("AppVersion");
                }
            }
        }

        #endregion

        #region Public Methods

        public SupportTreeItemChoice Clone()
        {
            var clone = new SupportTreeItemChoice();
            clone.Merge(this);
            // The assignment goes through the Tags setter, so the clone raises a notification when
            // ClonePrimitive returns a different array.
            clone.Tags = ArrayUtility.ClonePrimitive(clone.Tags);
            return clone;
        }

        #endregion

        #region IMergeable<SupportTreeItemChoice> Members

        /// <summary>
        /// The other argument must not be null. The result is whether the tracker counted any
        /// change made by the seven setters.
        /// </summary>
        public bool Merge(SupportTreeItemChoice other)
        {
            using (var tracker = GetTracker())
            {
                AppVersion = other.AppVersion;
                Condition = other.Condition;
                Description = other.Description;
                Id = other.Id;
                NextId = other.NextId;
                Priority = other.Priority;
                Tags = other.Tags;

                return tracker.ChangeCount > 0;
            }
        }

        #endregion
    }
}

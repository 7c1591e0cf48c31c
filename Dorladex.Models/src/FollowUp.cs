/*
 * Carries the content of a follow-up prompt as a change-notifying model. This includes its type,
 * title, messages, button labels, settings for one text input, the account, topic and logo ids it
 * relates to, and profile data. Every settable property stores its value and calls
 * OnPropertyChanged with its own name only when the new value differs. Unlike the other models
 * here, it has no Merge or Clone, so copying one means assigning each property separately.
 */
using Dorladex.Models.Core;

namespace Dorladex.Models
{
    /// <summary>
    /// Every string starts null, InputMaxLength starts at zero, and Type and ProfileFields start at
    /// their types' default values.
    /// </summary>
    public class FollowUp : Model
    {
        #region Private Fields

        private FollowUpType type;
        private string title;
        private string message;
        private string secondaryMessage;
        private string confirmText;
        private string cancelText;
        private string actionText;
        /// <summary>
        /// No range is enforced: zero, the starting value, and negative numbers are all stored as
        /// given, and the setter only checks for a change.
        /// </summary>
        private int inputMaxLength;
        private string inputPlaceholderText;
        /// <summary>
        /// Nothing here limits this text to InputMaxLength: a 20-character value is kept whole even
        /// when InputMaxLength is 10.
        /// </summary>
        private string inputText;        
        private string accountId;
        private string topicId;
        private string logoId;
        /// <summary>
        /// The setter compares with the != defined for ProfileFields, so for this property, change
        /// detection depends on that type.
        /// </summary>
        private ProfileFields profileFields;
        /// <summary>
        /// Stays null until Profile is first read.
        /// </summary>
        private Profile profile;
        private string profileFirstName;
        private string profileLastName;

        #endregion

        #region Constructors

        public FollowUp()
        {
        }

        #endregion

        #region Public Properties
        public FollowUpType Type
        {
            get { return type; }
            set
            {
                // Type is compared with its type's != operator, so only a different value raises
                // the Type notification.
                if (this.type != value)
                {
                    this.type = value;
                    this.OnPropertyChanged("Type");
                }
            }
        }

        public string LogoId
        {
            get { return logoId; }
            set
            {
                // String != compares contents ordinally: a new string with the same characters
                // raises nothing, while a value that differs only in letter case counts as a
                // change. The same holds for every string property here.
                if (this.logoId != value)
                {
                    this.logoId = value;
                    this.OnPropertyChanged("LogoId");
                }
            }
        }

        public string Title
        {
            get { return title; }
            set
            {
                if (this.title != value)
                {
                    this.title = value;
                    this.OnPropertyChanged("Title");
                }
            }
        }

        public string Message
        {
            get { return message; }
            set
            {
                if (this.message != value)
                {
                    this.message = value;
                    this.OnPropertyChanged("Message");
                }
            }
        }

        public string SecondaryMessage
        {
            get { return secondaryMessage; }
            set
            {
                if (this.secondaryMessage != value)
                {
                    this.secondaryMessage = value;
                    this.OnPropertyChanged("SecondaryMessage");
                }
            }
        }

        public string ConfirmText
        {
            get { return confirmText; }
            set
            {
                if (this.confirmText != value)
                {
                    this.confirmText = value;
                    this.OnPropertyChanged("ConfirmText");
                }
            }
        }

        public string CancelText
        {
            get { return cancelText; }
            set
            {
                if (this.cancelText != value)
                {
                    this.cancelText = value;
                    this.OnPropertyChanged("CancelText");
                }
            }
        }

        public string ActionText
        {
            get { return actionText; }
            set
            {
                if (this.actionText != value)
                {
                    this.actionText = value;
                    this.OnPropertyChanged("ActionText");
                }
            }
        }

        public int InputMaxLength
        {
            get { return inputMaxLength; }
            set
            {
                if (this.inputMaxLength != value)
                {
                    this.inputMaxLength = value;
                    this.OnPropertyChanged("InputMaxLength");
                }
            }
        }

        public string InputPlaceholderText
        {
            get { return inputPlaceholderText; }
            set
            {
                if (this.inputPlaceholderText != value)
                {
                    this.inputPlaceholderText = value;
                    this.OnPropertyChanged("InputPlaceholderText");
                }
            }
        }

        public string InputText
        {
            get { return inputText; }
            set
            {
                if (this.inputText != value)
                {
                    this.inputText = value;
                    this.OnPropertyChanged("InputText");
                }
            }
        }

        public string AccountId
        {
            get { return accountId; }
            set
            {
                if (this.accountId != value)
                {
                    this.accountId = value;
                    this.OnPropertyChanged("AccountId");
                }
            }
        }

        public string TopicId
        {
            get { return topicId; }
            set
            {
                if (this.topicId != value)
                {
                    this.topicId = value;
                    this.OnPropertyChanged("TopicId");
                }
            }
        }

        public ProfileFields ProfileFields
        {
            get { return profileFields; }
            set
            {
                if (this.profileFields != value)
                {
                    this.profileFields = value;
                    this.OnPropertyChanged("ProfileFields");
                }
            }
        }

        /// <summary>
        /// Read-only and created on first use: the first get stores a new Profile, and every later
        /// get returns that same instance. No OnPropertyChanged is raised for it, and this class
        /// never copies ProfileFirstName or ProfileLastName into it.
        /// </summary>
        public Profile Profile
        {
            get { return this.profile ?? (this.profile = new Profile()); }
        }

        public string ProfileFirstName
        {
            get { return profileFirstName; }
            set
            {
                if (this.profileFirstName != value)
                {
                    this.profileFirstName = value;
                    this.OnPropertyChanged("ProfileFirstName");
                }
            }
        }

        public string ProfileLastName
        {
            get { return profileLastName; }
            set
            {
                if (this.profileLastName != value)
                {
                    this.profileLastName = value;
                    this.OnPropertyChanged("ProfileLastName");
                }
            }
        }

        #endregion
    }
}

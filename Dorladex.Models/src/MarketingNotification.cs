/*
 * A bindable marketing notice whose nine properties each raise a change notification only when the
 * new value differs. Merge is gated on time: every property is copied from the other notice only
 * when its Updated is strictly later than this one's. Clone relies on that rule, because a new
 * instance starts with Updated at DateTime.MinValue. So a source whose Updated is also
 * DateTime.MinValue yields a clone left at all defaults.
 */
using System;
using Dorladex.Models.Core;

namespace Dorladex.Models
{
    public class MarketingNotification : Model, IMergeable<MarketingNotification>, ICloneable<MarketingNotification>
    {
        #region Fields

        private bool available;
        private string actionText;
        private string actionUrl;
        private string content;
        private uint id;
        private NoticeIcon noticeIcon;
        private string title;
        /// <summary>
        /// The timestamp that Merge compares to decide whether an incoming notice replaces this
        /// one.
        /// </summary>
        private DateTime updated;
        private string imageUrl;

        #endregion

        #region Constructors

        public MarketingNotification()
        {
        }

        #endregion

        #region Public Properties

        public bool Available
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

        public string ActionText
        {
            get { return actionText; }
            set
            {
                if (actionText != value)
                {
                    actionText = value;
                    OnPropertyChanged("ActionText");
                }
            }
        }

        public string ActionUrl
        {
            get { return actionUrl; }
            set
            {
                if (actionUrl != value)
                {
                    actionUrl = value;
                    OnPropertyChanged("ActionUrl");
                }
            }
        }

        public string Content
        {
            get { return content; }
            set
            {
                if (content != value)
                {
                    content = value;
                    OnPropertyChanged("Content");
                }
            }
        }

        public uint Id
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

        public string ImageUrl
        {
            get { return imageUrl; }
            set
            {
                if (imageUrl != value)
                {
                    imageUrl = value;
                    OnPropertyChanged("ImageUrl");
                }
            }
        }

        public NoticeIcon NoticeIcon
        {
            get { return noticeIcon; }
            set
            {
                if (noticeIcon != value)
                {
                    noticeIcon = value;
                    OnPropertyChanged("NoticeIcon");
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

        #endregion

        #region Public Methods

        /// <summary>
        /// The new instance's Updated is DateTime.MinValue, so Merge copies everything whenever the
        /// source's Updated is later than that.
        /// </summary>
        public MarketingNotification Clone()
        {
            var clone = new MarketingNotification();
            clone.Merge(this);
            return clone;
        }

        #endregion

        #region IMergeable<MarketingNotification> Members

        /// <summary>
        /// The notification argument must not be null, because its Updated is read before anything
        /// else. The method returns false without touching any property when the incoming notice is
        /// not newer.
        /// </summary>
        public bool Merge(MarketingNotification notification)
        {
            // The comparison is strict. For example, with this.Updated at 10:00, an update stamped
            // 10:05 is copied, but one stamped 10:00 or 09:55 is ignored and the method returns
            // false.
            if (Updated < notification.Updated)
            {
                using (var tracker = GetTracker())
                {
                    ActionText = notification.ActionText;
                    ActionUrl = notification.ActionUrl;
                    Available = notification.Available;
                    Content = notification.Content;
                    Id = notification.Id;
                    ImageUrl = notification.ImageUrl;
                    NoticeIcon = notification.NoticeIcon;
                    Title = notification.Title;
                    Updated = notification.Updated;

                    // The result is whether the tracker counted any change made by the setters
                    // above.
                    return tracker.ChangeCount > 0;
                }
            }

            return false;
        }

        #endregion
    }
}

/*
 * Models one conversation message with its text, time, sender, flags and an optional action with
 * icon, text and link, all as notifying properties. IsContentValid checks text against
 * MaxContentLength and returns a resource string naming the problem. Sorting goes by Created then
 * Id, equality by Id, and Clone builds an empty Message and merges all twelve properties into it,
 * so a clone equals its source and sorts beside it.
 */
using System;
using Dorladex.Models.Core;
using Dorladex.Models.Resources;

namespace Dorladex.Models
{
    /// <summary>
    /// One message of a support conversation, written by the user or by an agent. Equality uses Id
    /// only; messages sort by creation time, the oldest first.
    /// </summary>
    public class Message : Model, IComparable<Message>, IEquatable<Message>, IMergeable<Message>, ICloneable<Message>
    {
        private string id;
        private MessageType type;
        private string content;
        /// <summary>
        /// Defaults to DateTime.MinValue on a new message, so one created without a time sorts
        /// before every dated message.
        /// </summary>
        private DateTime created;
        private bool read;
        private bool automated;
        /// <summary>
        /// Merge copies this flag like the others, so a clone of the rating prompt is still marked
        /// as one.
        /// </summary>
        private bool rating;
        private string senderId;
        private string senderName;
        private MessageActionIcon actionIcon;
        private string actionText;
        private string actionUrl;

        public Message()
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

        public MessageType Type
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

        public DateTime Created
        {
            get { return created; }
            set
            {
                if (created != value)
                {
                    created = value;
                    OnPropertyChanged("Created");
                }
            }
        }

        public bool Read
        {
            get { return read; }
            set
            {
                if (read != value)
                {
                    read = value;
                    OnPropertyChanged("Read");
                }
            }
        }

        public bool Automated
        {
            get { return automated; }
            set
            {
                if (automated != value)
                {
                    automated = value;
                    OnPropertyChanged("Automated");
                }
            }
        }

        /// <summary>
        /// True for the message that asks the user to rate the conversation.
        /// </summary>
        public bool Rating
        {
            get { return rating; }
            set
            {
                if (rating != value)
                {
                    rating = value;
                    OnPropertyChanged("Rating");
                }
            }
        }

        public string SenderId
        {
            get { return senderId; }
            set
            {
                if (senderId != value)
                {
                    senderId = value;
                    OnPropertyChanged("SenderId");
                }
            }
        }

        public string SenderName
        {
            get { return senderName; }
            set
            {
                if (senderName != value)
                {
                    senderName = value;
                    OnPropertyChanged("SenderName");
                }
            }
        }

        public MessageActionIcon ActionIcon
        {
            get { return actionIcon; }
            set
            {
                if (actionIcon != value)
                {
                    actionIcon = value;
                    OnPropertyChanged("ActionIcon");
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

        /// <summary>
        /// A fixed limit, measured in string Length units (UTF-16 characters), used by
        /// IsContentValid.
        /// </summary>
        public static int MaxContentLength
        {
            get { return 1000; }
        }

        /// <summary>
        /// A message needs some text and at most MaxContentLength characters.
        /// </summary>
        public static bool IsContentValid(string content, out string message)
        {
            // Null, empty and whitespace-only text all fail as empty, checked before length so
            // null never reaches content.Length.
            if (string.IsNullOrWhiteSpace(content))
            {
                message = Strings.MessageContentEmpty;
                return false;
            }
            // The length check uses the untrimmed text, so surrounding spaces count: 998 letters
            // with a space on each side pass at 1000, one more letter fails.
            if (content.Length > MaxContentLength)
            {
                message = Strings.MessageContentTooLong;
                return false;
            }
            // On success message is null, so callers show it only when the method returns false.
            message = null;
            return true;
        }

        public int CompareTo(Message other)
        {
            if (other == null)
                return 1;
            // DateTime.CompareTo compares ticks and ignores Kind, so a UTC and a local time with
            // the same ticks tie here.
            int result = Created.CompareTo(other.Created);
            // Equal times fall back to ordinal Id order, so two messages from the same tick still
            // sort the same way every time.
            if (result == 0)
                result = string.CompareOrdinal(Id, other.Id);
            return result;
        }

        public bool Equals(Message other)
        {
            if (other == null)
                return false;
            // Only Id decides equality; two messages with different content but the same Id are
            // equal.
            return string.Equals(Id, other.Id);
        }

        public Message Clone()
        {
            // Clone starts from an empty Message, so every value it ends with comes from Merge.
            var clone = new Message();
            clone.Merge(this);
            return clone;
        }

        public bool Merge(Message update)
        {
            // A null update throws rather than returning false.
            if (update == null)
                throw new ArgumentNullException("update");
            // Every property is copied through its setter, so each differing value raises its own
            // change notification; the result is read from the tracker before the using block
            // disposes it.
            using (var tracker = GetTracker())
            {
                Id = update.Id;
                Type = update.Type;
                Content = update.Content;
                Created = update.Created;
                Read = update.Read;
                Automated = update.Automated;
                Rating = update.Rating;
                SenderId = update.SenderId;
                SenderName = update.SenderName;
                ActionIcon = update.ActionIcon;
                ActionText = update.ActionText;
                ActionUrl = update.ActionUrl;
                return tracker.ChangeCount > 0;
            }
        }
    }
}

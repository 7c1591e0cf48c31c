using System;
using Dorladex.Models.Core;

namespace Dorladex.Models
{
    /// <summary>
    /// A question the biller asked about a payment: the fields to fill in and the actions that
    /// answer it.
    /// </summary>
    public class BillReceiptFollowUp : Model
    {
        private string id;
        private BillReceiptFollowUpType type;
        private string title;
        private string message;
        private string additionalMessage;
        private string topicId;
        private BillReceiptFollowUpField[] fields;
        private BillReceiptFollowUpAction[] actions;

        public BillReceiptFollowUp()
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

        public BillReceiptFollowUpType Type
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

        public string Message
        {
            get { return message; }
            set
            {
                if (message != value)
                {
                    message = value;
                    OnPropertyChanged("Message");
                }
            }
        }

        public string AdditionalMessage
        {
            get { return additionalMessage; }
            set
            {
                if (additionalMessage != value)
                {
                    additionalMessage = value;
                    OnPropertyChanged("AdditionalMessage");
                }
            }
        }

        /// <summary>
        /// The help topic that explains the question, if any.
        /// </summary>
        public string TopicId
        {
            get { return topicId; }
            set
            {
                if (topicId != value)
                {
                    topicId = value;
                    OnPropertyChanged("TopicId");
                }
            }
        }

        public BillReceiptFollowUpField[] Fields
        {
            get { return fields; }
            set
            {
                if (fields != value)
                {
                    fields = value;
                    OnPropertyChanged("Fields");
                }
            }
        }

        public BillReceiptFollowUpAction[] Actions
        {
            get { return actions; }
            set
            {
                if (actions != value)
                {
                    actions = value;
                    OnPropertyChanged("Actions");
                }
            }
        }
    }
}

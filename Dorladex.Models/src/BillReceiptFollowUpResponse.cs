using System;
using Dorladex.Models.Core;

namespace Dorladex.Models
{
    /// <summary>
    /// One entry of the answer to a payment follow-up: the chosen action, or the value of one field
    /// with its type.
    /// </summary>
    public class BillReceiptFollowUpResponse : Model
    {
        private string name;
        private string value;
        private BillReceiptFollowUpFieldType? fieldType;

        public BillReceiptFollowUpResponse()
        {
        }

        public string Name
        {
            get { return name; }
            set
            {
                if (name != value)
                {
                    name = value;
                    OnPropertyChanged("Name");
                }
            }
        }

        public string Value
        {
            get { return this.value; }
            set
            {
                if (this.value != value)
                {
                    this.value = value;
                    OnPropertyChanged("Value");
                }
            }
        }

        public BillReceiptFollowUpFieldType? FieldType
        {
            get { return fieldType; }
            set
            {
                if (fieldType != value)
                {
                    fieldType = value;
                    OnPropertyChanged("FieldType");
                }
            }
        }
    }
}

using System;
using Dorladex.Models.Core;

namespace Dorladex.Models
{
    /// <summary>
    /// One answer button of a payment follow-up. Name and Value are sent back with the response;
    /// Text is the button's label.
    /// </summary>
    public class BillReceiptFollowUpAction : Model
    {
        private string name;
        private string text;
        private string value;
        private bool defaultValue;

        public BillReceiptFollowUpAction()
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

        public string Text
        {
            get { return text; }
            set
            {
                if (text != value)
                {
                    text = value;
                    OnPropertyChanged("Text");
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

        public bool Default
        {
            get { return defaultValue; }
            set
            {
                if (defaultValue != value)
                {
                    defaultValue = value;
                    OnPropertyChanged("Default");
                }
            }
        }
    }
}

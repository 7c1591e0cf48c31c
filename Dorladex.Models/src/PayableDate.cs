/*
 * Holds an optional date and its PayableDateType as a change-notifying model. Each setter stores
 * the value and raises a notification named after the property, but only when the value actually
 * differs.
 */
using System;

namespace Dorladex.Models
{
    public class PayableDate : Core.Model
    {
        private DateTime? date;
        private PayableDateType type;

        public PayableDate()
        {
        }

        public DateTime? Date
        {
            get
            {
                return date;
            }

            set
            {
                // Nullable comparison treats null to null as no change, while null to any date, or
                // a date to null, counts as a change and raises "Date".
                if (date != value)
                {
                    date = value;
                    OnPropertyChanged("Date");
                }
            }
        }

        public PayableDateType Type
        {
            get
            {
                return type;
            }

            set
            {
                if (type != value)
                {
                    type = value;
                    OnPropertyChanged("Type");
                }
            }
        }
    }
}

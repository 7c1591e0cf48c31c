/*
 * Holds one intent option for binding. Id and Description each raise a change notification named
 * after the property, but only when the new value differs from the stored one. Clone copies both
 * values into a new instance.
 */
using System;
using Dorladex.Models.Core;

namespace Dorladex.Models
{
    /// <summary>
    /// One answer the user can give when asked what they want to do with the app.
    /// </summary>
    public class UserIntent : Model, ICloneable<UserIntent>
    {
        private string id;
        private string description;

        public UserIntent()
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

        public UserIntent Clone()
        {
            // The strings are shared rather than copied. Since strings are immutable and the
            // setters replace the reference, later edits to either object leave the other
            // unchanged.
            return new UserIntent { Id = Id, Description = Description };
        }
    }
}

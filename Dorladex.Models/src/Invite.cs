/*
 * Records one invitation by Id, type and status as bindable properties; each setter raises
 * OnPropertyChanged with its own name only when the new value differs from the stored one.
 */
using System;
using Dorladex.Models.Core;

namespace Dorladex.Models
{
    /// <summary>
    /// An invitation the user sent, for example when forwarding a suggested biller to someone else.
    /// </summary>
    public class Invite : Model
    {
        private string id;
        private InviteType type;
        private InviteStatus status;

        public Invite()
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

        public InviteType Type
        {
            get { return type; }
            set
            {
                // Enums compare by underlying value, so a fresh Invite starts at each enum's zero
                // member and setting that member raises nothing.
                if (type != value)
                {
                    type = value;
                    OnPropertyChanged("Type");
                }
            }
        }

        public InviteStatus Status
        {
            get { return status; }
            set
            {
                if (status != value)
                {
                    status = value;
                    OnPropertyChanged("Status");
                }
            }
        }
    }
}

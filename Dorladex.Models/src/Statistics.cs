/*
 * Holds ten integer counters as an observable model whose setters store a value and raise
 * OnPropertyChanged with the property's name only when it differs from the stored one. Merge
 * copies all ten counters from another instance inside a tracker scope and reports whether the
 * tracker's ChangeCount rose above zero. Clone builds a fresh instance, whose counters all start
 * at zero, and merges this one into it, so the copy carries every counter that Merge copies.
 */
using System;
using Dorladex.Models.Core;

namespace Dorladex.Models
{
    /// <summary>
    /// Counters of what the user did on the link-billers screens, kept on the device and sent with
    /// analytics.
    /// </summary>
    public class Statistics : Model, IMergeable<Statistics>, ICloneable<Statistics>
    {
        /// <summary>
        /// Backing fields of the counters; each is zero, the int default, until its setter or Merge
        /// assigns it.
        /// </summary>
        private int linkBillersLinkViewed;
        private int linkBillersPicked;
        private int linkBillersAddBiller;
        private int linkBillersAddBillerNoAdd;
        private int linkBillersUpdateBiller;
        private int linkBillersUpdateBillerNoAdd;
        private int linkBillersBillerErrors;
        private int linkBillersForgotPassword;
        private int linkBillersSuggestedProofs;
        private int linkBillersHelpViewed;

        public Statistics()
        {
        }

        /// <summary>
        /// Every counter setter follows this pattern. There is no range check, so a negative or any
        /// other int is stored as given. The equality test keeps an assignment of the current value
        /// from raising a notification.
        /// </summary>
        public int LinkBillersLinkViewed
        {
            get { return linkBillersLinkViewed; }
            set
            {
                if (linkBillersLinkViewed != value)
                {
                    linkBillersLinkViewed = value;
                    OnPropertyChanged("LinkBillersLinkViewed");
                }
            }
        }

        public int LinkBillersPicked
        {
            get { return linkBillersPicked; }
            set
            {
                if (linkBillersPicked != value)
                {
                    linkBillersPicked = value;
                    OnPropertyChanged("LinkBillersPicked");
                }
            }
        }

        public int LinkBillersAddBiller
        {
            get { return linkBillersAddBiller; }
            set
            {
                if (linkBillersAddBiller != value)
                {
                    linkBillersAddBiller = value;
                    OnPropertyChanged("LinkBillersAddBiller");
                }
            }
        }

        public int LinkBillersAddBillerNoAdd
        {
            get { return linkBillersAddBillerNoAdd; }
            set
            {
                if (linkBillersAddBillerNoAdd != value)
                {
                    linkBillersAddBillerNoAdd = value;
                    OnPropertyChanged("LinkBillersAddBillerNoAdd");
                }
            }
        }

        public int LinkBillersUpdateBiller
        {
            get { return linkBillersUpdateBiller; }
            set
            {
                if (linkBillersUpdateBiller != value)
                {
                    linkBillersUpdateBiller = value;
                    OnPropertyChanged("LinkBillersUpdateBiller");
                }
            }
        }

        public int LinkBillersUpdateBillerNoAdd
        {
            get { return linkBillersUpdateBillerNoAdd; }
            set
            {
                if (linkBillersUpdateBillerNoAdd != value)
                {
                    linkBillersUpdateBillerNoAdd = value;
                    OnPropertyChanged("LinkBillersUpdateBillerNoAdd");
                }
            }
        }

        public int LinkBillersBillerErrors
        {
            get { return linkBillersBillerErrors; }
            set
            {
                if (linkBillersBillerErrors != value)
                {
                    linkBillersBillerErrors = value;
                    OnPropertyChanged("LinkBillersBillerErrors");
                }
            }
        }

        public int LinkBillersForgotPassword
        {
            get { return linkBillersForgotPassword; }
            set
            {
                if (linkBillersForgotPassword != value)
                {
                    linkBillersForgotPassword = value;
                    OnPropertyChanged("LinkBillersForgotPassword");
                }
            }
        }

        public int LinkBillersSuggestedProofs
        {
            get { return linkBillersSuggestedProofs; }
            set
            {
                if (linkBillersSuggestedProofs != value)
                {
                    linkBillersSuggestedProofs = value;
                    OnPropertyChanged("LinkBillersSuggestedProofs");
                }
            }
        }

        public int LinkBillersHelpViewed
        {
            get { return linkBillersHelpViewed; }
            set
            {
                if (linkBillersHelpViewed != value)
                {
                    linkBillersHelpViewed = value;
                    OnPropertyChanged("LinkBillersHelpViewed");
                }
            }
        }

        /// <summary>
        /// A counter left out of Merge would stay zero in every clone, because the copy is made
        /// only through Merge.
        /// </summary>
        public Statistics Clone()
        {
            var clone = new Statistics();
            clone.Merge(this);
            return clone;
        }

        /// <summary>
        /// Takes every counter from the update, so merging a new instance resets them all.
        /// </summary>
        public bool Merge(Statistics update)
        {
            // A null update throws before any counter is touched, so it never leaves the instance
            // half merged.
            if (update == null)
                throw new ArgumentNullException("update");
            // Every assignment sits inside the tracker's using block, and the result is read
            // before the block ends and disposes the tracker.
            using (var tracker = GetTracker())
            {
                // Each line goes through the setter, so a notification is raised for each counter
                // whose value actually differs.
                LinkBillersLinkViewed = update.LinkBillersLinkViewed;
                LinkBillersPicked = update.LinkBillersPicked;
                LinkBillersAddBiller = update.LinkBillersAddBiller;
                LinkBillersAddBillerNoAdd = update.LinkBillersAddBillerNoAdd;
                LinkBillersUpdateBiller = update.LinkBillersUpdateBiller;
                LinkBillersUpdateBillerNoAdd = update.LinkBillersUpdateBillerNoAdd;
                LinkBillersBillerErrors = update.LinkBillersBillerErrors;
                LinkBillersForgotPassword = update.LinkBillersForgotPassword;
                LinkBillersSuggestedProofs = update.LinkBillersSuggestedProofs;
                LinkBillersHelpViewed = update.LinkBillersHelpViewed;
                // The result is whether the tracker counted any change during the copies above;
                // setters raise nothing for equal values.
                return tracker.ChangeCount > 0;
            }
        }
    }
}

/*
 * Holds one recurring payday: its schedule fields, an amount, a next date and two paystub lists,
 * upcoming and paid. Each scalar setter raises a property change only when its value differs, and
 * Nickname also refreshes DisplayName. The paystub lists are created on first read through their
 * getters, while GetPaystubById reads the fields so a lookup never creates them. Merge first
 * merges the paystub lists and then copies the scalar fields inside a change tracker, combining
 * both into one result. Clone is a Merge into a new payday, so a new field must be copied in Merge
 * to be cloned.
 */
using System;
using System.Linq;
using Dorladex.Models.Core;
using Dorladex.Models.Resources;

namespace Dorladex.Models
{
    /// <summary>
    /// A recurring pay date of the user with its paid and upcoming paystubs. Equality uses Id only;
    /// active paydays sort before archived ones, then by the next pay date.
    /// </summary>
    public class Payday : Model, IComparable<Payday>, IEquatable<Payday>, IMergeable<Payday>, ICloneable<Payday>
    {
        private string id;
        private string nickname;
        private PaydayFrequency frequency;
        private PaydayDayOfWeek dayOfWeek;
        private PaydayDayOfMonth dayOfMonth;
        private int? dayOfMonth1;
        private int? dayOfMonth2;
        private decimal? amount;
        private DateTime nextPaydayDate;
        private bool notificationsDisabled;
        private bool archived;
        /// <summary>
        /// Becomes true once a detailed update is merged, and Merge never sets it back to false.
        /// </summary>
        private bool detailed;
        /// <summary>
        /// Null until first read through PaidPaystubs or UnpaidPaystubs, or until a list is
        /// assigned.
        /// </summary>
        private PaystubCollection paidPaystubs;
        private PaystubCollection unpaidPaystubs;

        public Payday()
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

        public string Nickname
        {
            get { return nickname; }
            set
            {
                if (nickname != value)
                {
                    nickname = value;
                    OnPropertyChanged("Nickname");
                    // DisplayName is derived from the nickname, so bindings to it must be told as
                    // well.
                    OnPropertyChanged("DisplayName");
                }
            }
        }

        public PaydayFrequency Frequency
        {
            get { return frequency; }
            set
            {
                if (frequency != value)
                {
                    frequency = value;
                    OnPropertyChanged("Frequency");
                }
            }
        }

        public PaydayDayOfWeek DayOfWeek
        {
            get { return dayOfWeek; }
            set
            {
                if (dayOfWeek != value)
                {
                    dayOfWeek = value;
                    OnPropertyChanged("DayOfWeek");
                }
            }
        }

        public PaydayDayOfMonth DayOfMonth
        {
            get { return dayOfMonth; }
            set
            {
                if (dayOfMonth != value)
                {
                    dayOfMonth = value;
                    OnPropertyChanged("DayOfMonth");
                }
            }
        }

        public int? DayOfMonth1
        {
            get { return dayOfMonth1; }
            set
            {
                if (dayOfMonth1 != value)
                {
                    dayOfMonth1 = value;
                    OnPropertyChanged("DayOfMonth1");
                }
            }
        }

        public int? DayOfMonth2
        {
            get { return dayOfMonth2; }
            set
            {
                if (dayOfMonth2 != value)
                {
                    dayOfMonth2 = value;
                    OnPropertyChanged("DayOfMonth2");
                }
            }
        }

        public decimal? Amount
        {
            get { return amount; }
            set
            {
                if (amount != value)
                {
                    amount = value;
                    OnPropertyChanged("Amount");
                }
            }
        }

        public DateTime NextPaydayDate
        {
            get { return nextPaydayDate; }
            set
            {
                if (nextPaydayDate != value)
                {
                    nextPaydayDate = value;
                    OnPropertyChanged("NextPaydayDate");
                }
            }
        }

        public bool NotificationsDisabled
        {
            get { return notificationsDisabled; }
            set
            {
                if (notificationsDisabled != value)
                {
                    notificationsDisabled = value;
                    OnPropertyChanged("NotificationsDisabled");
                }
            }
        }

        public bool Archived
        {
            get { return archived; }
            set
            {
                if (archived != value)
                {
                    archived = value;
                    OnPropertyChanged("Archived");
                }
            }
        }

        public bool Detailed
        {
            get { return detailed; }
            set
            {
                if (detailed != value)
                {
                    detailed = value;
                    OnPropertyChanged("Detailed");
                }
            }
        }

        /// <summary>
        /// Created empty on first read, so callers never get null. Assigning a list replaces it
        /// without raising a property change.
        /// </summary>
        public PaystubCollection PaidPaystubs
        {
            get
            {
                if (paidPaystubs == null)
                    paidPaystubs = new PaystubCollection();
                return paidPaystubs;
            }
            set
            {
                paidPaystubs = value;
            }
        }

        public PaystubCollection UnpaidPaystubs
        {
            get
            {
                if (unpaidPaystubs == null)
                    unpaidPaystubs = new PaystubCollection();
                return unpaidPaystubs;
            }
            set
            {
                unpaidPaystubs = value;
            }
        }

        /// <summary>
        /// IsNicknameValid compares this against the trimmed nickname.
        /// </summary>
        public static int MaxNicknameLength
        {
            get { return 64; }
        }

        /// <summary>
        /// The nickname, or the generic payday name when the user gave none.
        /// </summary>
        public string DisplayName
        {
            get
            {
                // A nickname of only whitespace falls back to the default name, as if none had
                // been given.
                if (!string.IsNullOrWhiteSpace(nickname))
                    return nickname;
                return Strings.PaydayDefaultName;
            }
        }

        /// <summary>
        /// A null nickname counts as empty and is valid. Surrounding spaces are trimmed before the
        /// length check, so "  Rent  " is measured as 4 characters, and only a trimmed length over
        /// 64 fails and sets message to the too-long text. On success message is set to null.
        /// </summary>
        public static bool IsNicknameValid(string nickname, out string message)
        {
            nickname = (nickname ?? string.Empty).Trim();
            if (nickname.Length > Payday.MaxNicknameLength)
            {
                message = Strings.NicknameTooLong;
                return false;
            }
            message = null;
            return true;
        }

        /// <summary>
        /// Looks in the upcoming paystubs first, then in the paid ones.
        /// </summary>
        public Paystub GetPaystubById(string id)
        {
            Paystub paystub = null;
            // Reading the fields rather than the properties keeps a lookup from creating empty
            // lists; the result is null when neither list holds the id.
            if (unpaidPaystubs != null)
                paystub = unpaidPaystubs.FirstOrDefault(p => p.Id == id);
            if (paystub == null && paidPaystubs != null)
                paystub = paidPaystubs.FirstOrDefault(p => p.Id == id);
            return paystub;
        }

        /// <summary>
        /// For example, an active payday due next week sorts before an archived one due tomorrow,
        /// because the archived check returns before any date is compared. Two paydays on the same
        /// date fall back to an ordinal DisplayName comparison, so unnamed ones tie on the default
        /// name and are ordered by Id.
        /// </summary>
        public int CompareTo(Payday other)
        {
            if (other == null)
                return 1;
            if (Archived != other.Archived)
                return Archived ? 1 : -1;
            int result = NextPaydayDate.CompareTo(other.NextPaydayDate);
            if (result == 0)
                result = string.CompareOrdinal(DisplayName, other.DisplayName);
            if (result == 0)
                result = string.CompareOrdinal(Id, other.Id);
            return result;
        }

        public bool Equals(Payday other)
        {
            if (other == null)
                return false;
            return string.Equals(Id, other.Id);
        }

        /// <summary>
        /// The clone receives paystubs only when this payday is Detailed, since Merge skips the
        /// lists otherwise.
        /// </summary>
        public Payday Clone()
        {
            var clone = new Payday();
            clone.Merge(this);
            return clone;
        }

        /// <summary>
        /// The paystubs are only taken from detailed updates, so a summary update keeps those
        /// already loaded.
        /// </summary>
        public bool Merge(Payday update)
        {
            if (update == null)
                throw new ArgumentNullException("update");

            bool changed = false;
            // The getters on both sides create empty lists where none exist, so each merge always
            // has two collections. This runs before the tracker opens, so paystub changes reach
            // the result through changed and not through ChangeCount.
            if (update.Detailed)
            {
                if (this.PaidPaystubs.Merge(update.PaidPaystubs))
                    changed = true;
                if (this.UnpaidPaystubs.Merge(update.UnpaidPaystubs))
                    changed = true;
            }

            using (var tracker = GetTracker())
            {
                Id = update.Id;
                Nickname = update.Nickname;
                Frequency = update.Frequency;
                DayOfWeek = update.DayOfWeek;
                DayOfMonth = update.DayOfMonth;
                DayOfMonth1 = update.DayOfMonth1;
                DayOfMonth2 = update.DayOfMonth2;
                Amount = update.Amount;
                NextPaydayDate = update.NextPaydayDate;
                NotificationsDisabled = update.NotificationsDisabled;
                Archived = update.Archived;
                // A summary update after a detailed one leaves Detailed true and the loaded
                // paystubs in place.
                Detailed = Detailed || update.Detailed;
                // OR-ed so that a change found in the paystub lists above is not lost.
                changed |= tracker.ChangeCount > 0;
            }
            return changed;
        }
    }
}

/*
 * Groups records under one BillerCategory. Ordering and equality use Category alone, so a sorted
 * collection can order categories and match them by their category value. Merge is gated on time:
 * a strictly newer LastUpdated is adopted and the incoming records are combined into this
 * category's collection through RecordCollection.Merge. Records is created on first read.
 */
using System;
using Dorladex.Models.Core;

namespace Dorladex.Models
{
    public class RecordCategory : Model, IComparable<RecordCategory>, IEquatable<RecordCategory>, IMergeable<RecordCategory>, ICloneable<RecordCategory>
    {
        #region Fields

        private RecordCollection records;

        #endregion

        #region Constructors

        public RecordCategory()
        {
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// The id is the enum member's name as given by ToString, so renaming a BillerCategory
        /// member changes the id.
        /// </summary>
        public static string GetId(BillerCategory type)
        {
            return type.ToString();
        }

        public BillerCategory Category { get; set; }

        public RecordCollection Records
        {
            get
            {
                // Records never returns null. Assigning null only clears the field, and the next
                // read creates a new empty collection.
                if (records == null)
                {
                    records = new RecordCollection();
                }

                return records;
            }
            set
            {
                records = value;
            }
        }

        public DateTime LastUpdated { get; set; }

        #endregion

        #region IComparable<RecordCategory> Members

        /// <summary>
        /// A null other sorts before every category, because 1 means this instance is greater.
        /// Otherwise the BillerCategory values decide the order.
        /// </summary>
        public int CompareTo(RecordCategory other)
        {
            if (other == null)
            {
                return 1;
            }

            return Category.CompareTo(other.Category);
        }

        #endregion

        #region IEquatable<RecordCategory> Members

        /// <summary>
        /// Only Category is compared, so two instances holding different records or timestamps are
        /// still equal.
        /// </summary>
        public bool Equals(RecordCategory other)
        {
            if (other == null)
            {
                return false;
            }

            return Category == other.Category;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Copies Category and LastUpdated, and combines the records into the clone through
        /// RecordCollection.Merge regardless of the timestamp.
        /// </summary>
        public RecordCategory Clone()
        {
            var clone = new RecordCategory();
            clone.Category = Category;
            clone.LastUpdated = LastUpdated;
            clone.Records.Merge(Records);
            return clone;
        }

        #endregion

        #region IMergeable<RecordCategory> Members

        public bool Merge(RecordCategory update)
        {
            if (update == null)
            {
                // A null update is rejected up front, before any state is touched.
                throw new ArgumentNullException("update");
            }

            // The comparison is strict: with equal timestamps nothing is merged and the result is
            // false. A true result means only that the update was newer, not that any record
            // changed.
            if (LastUpdated < update.LastUpdated)
            {
                LastUpdated = update.LastUpdated;
                Records.Merge(update.Records);
                return true;
            }

            return false;
        }

        #endregion
    }
}

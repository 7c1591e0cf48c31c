/*
 * A sorted, observable set of record categories, with lookups that search the records of every
 * category. Record ids are matched with string ==, so matches are exact and case-sensitive.
 */
using System.Linq;

namespace Dorladex.Models
{
    public class RecordCategoryCollection : SortedObservableCollection<RecordCategory>
    {
        #region Constructors

        public RecordCategoryCollection()
        {
        }

        #endregion

        #region Public Methods

        public Record GetRecord(string recordId)
        {
            // Categories are scanned in collection order, and the first record with the id wins.
            // The result is null when no record matches.
            return this.SelectMany(c => c.Records).FirstOrDefault(r => r.Id == recordId);
        }

        public RecordCollection GetRecords(System.Collections.Generic.IEnumerable<string> recordIds)
        {
            var records = new RecordCollection();

            // recordIds is enumerated again for each record, so the result follows category order,
            // not the order of the ids. Distinct drops records that appear more than once, using
            // Record's default equality.
            records.AddRange(this.SelectMany(c => c.Records).Where(r => recordIds.Any(i => r.Id == i)).Distinct());

            return records;
        }

        public RecordCategory GetByCategory(BillerCategory category)
        {
            // The result is null when no category has that value.
            return this.FirstOrDefault(c => c.Category == category);
        }

        #endregion
    }
}

/*
 * A ModelCollection of records whose GetId override returns each record's Id.
 */
namespace Dorladex.Models
{
    public class RecordCollection : ModelCollection<Record>
    {
        public RecordCollection()
        {
        }

        protected override string GetId(Record item)
        {
            return item.Id;
        }
    }
}

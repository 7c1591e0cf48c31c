/*
 * Collection of SuggestedRecord models; its GetId override returns each record's Id string.
 */
namespace Dorladex.Models
{
    public class SuggestedRecordCollection : ModelCollection<SuggestedRecord>
    {
        public SuggestedRecordCollection()
        {
        }

        protected override string GetId(SuggestedRecord item)
        {
            return item.Id;
        }
    }
}

/*
 * Collection of SupportCase models; its GetId override returns each case's Id string.
 */
namespace Dorladex.Models
{
    public class SupportCaseCollection : ModelCollection<SupportCase>
    {
        public SupportCaseCollection()
        {
        }

        protected override string GetId(SupportCase item)
        {
            return item.Id;
        }
    }
}

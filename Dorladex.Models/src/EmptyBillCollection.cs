/*
 * Hands bills to the base ModelCollection keyed by their Id, through the GetId override.
 */
namespace Dorladex.Models
{
    public class EmptyBillCollection : ModelCollection<Bill>
    {
        public EmptyBillCollection()
        {
        }

        protected override string GetId(Bill item)
        {
            return item.Id;
        }
    }
}

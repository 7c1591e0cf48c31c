/*
 * Keys Bill items by their Id for lookup, merging and removal in the ModelCollection base.
 */
namespace Dorladex.Models
{
    public class PaidBillCollection : ModelCollection<Bill>
    {
        public PaidBillCollection()
        {
        }

        protected override string GetId(Bill item)
        {
            return item.Id;
        }
    }
}

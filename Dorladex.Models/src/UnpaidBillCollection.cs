using System.Linq;

namespace Dorladex.Models
{
    public class UnpaidBillCollection : ModelCollection<Bill>
    {
        public UnpaidBillCollection()
        {
        }

        protected override string GetId(Bill item)
        {
            return item.Id;
        }

        /// <summary>
        /// The first bill of the sub-service in sort order, or null if it has none unpaid.
        /// </summary>
        public Bill GetBySubServiceId(string subServiceId)
        {
            return this.FirstOrDefault(b => b.SubServiceId == subServiceId);
        }
    }
}

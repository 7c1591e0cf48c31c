/*
 * Keys each Paystub by its Id, which GetById and Merge match items on.
 */
namespace Dorladex.Models
{
    public class PaystubCollection : ModelCollection<Paystub>
    {
        public PaystubCollection()
        {
        }

        protected override string GetId(Paystub item)
        {
            return item.Id;
        }
    }
}

/*
 * A ModelCollection of payments whose GetId override returns each payment's Id.
 */
namespace Dorladex.Models
{
    public class PaymentCollection : ModelCollection<Payment>
    {
        public PaymentCollection()
        {
        }

        protected override string GetId(Payment item)
        {
            return item.Id;
        }
    }
}

/*
 * Holds billers and gives ModelCollection each biller's Id as its key through GetId.
 */
namespace Dorladex.Models
{
    public class BillerCollection : ModelCollection<Biller>
    {
        public BillerCollection()
        {
        }

        protected override string GetId(Biller item)
        {
            return item.Id;
        }
    }
}

/*
 * Supplies each billstub's Id as the key ModelCollection asks for through GetId.
 */
namespace Dorladex.Models
{
    public class BillstubCollection : ModelCollection<Billstub>
    {
        public BillstubCollection()
        {
        }

        protected override string GetId(Billstub item)
        {
            return item.Id;
        }
    }
}

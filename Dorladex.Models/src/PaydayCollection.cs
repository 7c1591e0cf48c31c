/*
 * A ModelCollection of paydays whose GetId override returns each payday's Id.
 */
namespace Dorladex.Models
{
    public class PaydayCollection : ModelCollection<Payday>
    {
        public PaydayCollection()
        {
        }

        protected override string GetId(Payday item)
        {
            return item.Id;
        }
    }
}

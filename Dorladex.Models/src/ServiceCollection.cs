/*
 * Specializes ModelCollection for Service items, supplying each item's Id through GetId.
 */
namespace Dorladex.Models
{
    public class ServiceCollection : ModelCollection<Service>
    {
        public ServiceCollection()
        {
        }

        protected override string GetId(Service item)
        {
            return item.Id;
        }
    }
}

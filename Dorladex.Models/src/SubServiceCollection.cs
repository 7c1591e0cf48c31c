/*
 * Collection of SubService models; its GetId override returns each item's Id string.
 */
namespace Dorladex.Models
{
    public class SubServiceCollection : ModelCollection<SubService>
    {
        public SubServiceCollection()
        {
        }

        protected override string GetId(SubService item)
        {
            return item.Id;
        }
    }
}

/*
 * Hands device entries to the base ModelCollection keyed by their Id, through the GetId override.
 */
namespace Dorladex.Models
{
    public class DeviceCollection : ModelCollection<Device>
    {
        public DeviceCollection()
        {
        }

        protected override string GetId(Device item)
        {
            return item.Id;
        }
    }
}

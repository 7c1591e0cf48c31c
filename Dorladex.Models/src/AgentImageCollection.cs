/*
 * A keyed collection of agent images, each identified by its Id string.
 */
namespace Dorladex.Models
{
    public class AgentImageCollection : ModelCollection<AgentImage>
    {
        public AgentImageCollection()
        {
        }

        protected override string GetId(AgentImage item)
        {
            return item.Id;
        }
    }
}

/*
 * Hands help topics to the base ModelCollection keyed by their Id, through the GetId override.
 */
namespace Dorladex.Models
{
    public class HelpTopicCollection : ModelCollection<HelpTopic>
    {
        public HelpTopicCollection()
        {
        }

        protected override string GetId(HelpTopic item)
        {
            return item.Id;
        }
    }
}

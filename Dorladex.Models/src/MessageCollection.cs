/*
 * Keys Message items by their Id so the ModelCollection base can look them up, merge and remove
 * them.
 */
namespace Dorladex.Models
{
    public class MessageCollection : ModelCollection<Message>
    {
        public MessageCollection()
        {
        }

        protected override string GetId(Message item)
        {
            return item.Id;
        }
    }
}

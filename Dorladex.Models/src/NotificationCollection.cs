/*
 * Keys notifications by their Id so the ModelCollection base can find, merge and remove them.
 */
namespace Dorladex.Models
{
    public class NotificationCollection : ModelCollection<Notification>
    {
        public NotificationCollection()
        {
        }

        protected override string GetId(Notification item)
        {
            return item.Id;
        }
    }
}

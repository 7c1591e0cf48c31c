/*
 * A ModelCollection of reminders whose GetId override returns each reminder's Id.
 */
namespace Dorladex.Models
{
    public class ReminderCollection : ModelCollection<Reminder>
    {
        public ReminderCollection()
        {
        }

        protected override string GetId(Reminder item)
        {
            return item.Id;
        }
    }
}

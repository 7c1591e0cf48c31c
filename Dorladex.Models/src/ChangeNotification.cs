/*
 * Plain data holder with five boolean change flags and a ServiceChanged string; it has no logic of
 * its own.
 */
namespace Dorladex.Models
{
    public class ChangeNotification
    {
        public bool NotificationsChanged { get; set; }
        public bool ServicesChanged { get; set; }
        public bool AccountsChanged { get; set; }
        public bool RemindersChanged { get; set; }
        public bool MessagesChanged { get; set; }
        public string ServiceChanged { get; set; }
    }
}

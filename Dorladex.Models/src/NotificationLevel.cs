/*
 * Names notification levels numbered 0 (Normal) to 7 (Silent) in declared order.
 */
namespace Dorladex.Models
{
    public enum NotificationLevel
    {
        Normal,
        Warning,
        Error,
        Success,
        Passive,
        High,
        Information,
        Silent,
    }
}

/*
 * Names notice priorities numbered 0 (Low) to 5 (Critical) in declared order.
 */
namespace Dorladex.Models
{
    public enum NoticePriority
    {
        Low,
        Medium,
        High,
        Urgent,
        Background,
        Critical,
    }
}

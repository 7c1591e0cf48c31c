/*
 * When an automatic payment is dated relative to the due date; Unknown is zero.
 */
namespace Dorladex.Models
{
    public enum AutoPayDateType
    {
        Unknown,
        DueDate,
        OneDayBeforeDueDate,
        ThreeDaysBeforeDueDate,
    }
}

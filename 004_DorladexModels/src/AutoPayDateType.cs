namespace Dorladex.Models
{
    public enum AutoPayDateType
    {
        Unknown,
        DueDate,
        OneDayBefore,
        OneDayBeforeDueDate,
        OneDayEarly,
        ThreeDaysBefore,
        ThreeDaysBeforeDueDate,
        ThreeDaysEarly,
        Undefined,
    }
}

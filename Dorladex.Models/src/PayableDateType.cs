/*
 * Names payable date kinds; Today is 0, so an unset value reads as Today.
 */
namespace Dorladex.Models
{
    public enum PayableDateType
    {
        Today,
        Tomorrow,
        ThreeDaysBefore,
        OneDayBefore,
        Other,
        Manual,
    }
}

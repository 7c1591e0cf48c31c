/*
 * Unlike System.DayOfWeek, None is 0, Monday is 1 and Sunday is 7.
 */
namespace Dorladex.Models
{
    public enum PaydayDayOfWeek
    {
        None,
        Monday,
        Tuesday,
        Wednesday,
        Thursday,
        Friday,
        Saturday,
        Sunday,
    }
}

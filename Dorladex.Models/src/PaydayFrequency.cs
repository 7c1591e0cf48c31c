/*
 * Names payday frequencies 0 to 8; BiWeekly and SemiMonthly alias Biweekly (2) and Semimonthly
 * (3).
 */
namespace Dorladex.Models
{
    public enum PaydayFrequency
    {
        None,
        Weekly,
        Biweekly,
        Semimonthly,
        Monthly,
        OneTime,
        DoNotUse,
        Varied,
        VariesOrUnknown,
        BiWeekly = Biweekly,
        SemiMonthly = Semimonthly,
    }
}

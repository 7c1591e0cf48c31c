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
        BiWeekly = Biweekly,
        DoNotUse,
        SemiMonthly = Semimonthly,
        Varied,
        VariesOrUnknown,
    }
}

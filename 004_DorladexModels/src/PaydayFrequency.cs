namespace Dorladex.Models
{
    public enum PaydayFrequency
    {
        None,
        Weekly,
        Biweekly,
        Semimonthly,
        Monthly,
        OneTime
    }
}

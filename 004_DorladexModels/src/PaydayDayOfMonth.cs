namespace Dorladex.Models
{
    public enum PaydayDayOfMonth
    {
        SpecificDay,
        FirstBusinessDay,
        LastBusinessDay,
        FirstFriday,
        LastFriday,
        SecondWednesday,
        ThirdWednesday,
        FourthWednesday
    }
}

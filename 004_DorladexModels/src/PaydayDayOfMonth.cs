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
        FourthWednesday,
        FirstBusinessDayOfMonth = FirstBusinessDay,
        FirstFridayOfTheMonth = FirstFriday,
        FourthWednesdayOfTheMonth = FourthWednesday,
        InvalidValue,
        LastBusinessDayOfMonth = LastBusinessDay,
        LastFridayOfTheMonth = LastFriday,
        None,
        Other,
        SecondWednesdayOfTheMonth = SecondWednesday,
        Specified = SpecificDay,
        ThirdWednesdayOfTheMonth = ThirdWednesday,
        Unknown,
    }
}

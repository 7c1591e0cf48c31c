/*
 * Names payday rules within a month, numbered 0 (SpecificDay) to 7 (FourthWednesday); every later
 * member only aliases one of these.
 */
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
        /// <summary>
        /// InvalidValue, None, Other, Unknown and Specified all equal SpecificDay (0), so a default
        /// value cannot be told apart from a chosen specific day.
        /// </summary>
        InvalidValue = SpecificDay,
        None = SpecificDay,
        Other = SpecificDay,
        Unknown = SpecificDay,
        FirstBusinessDayOfMonth = FirstBusinessDay,
        FirstFridayOfTheMonth = FirstFriday,
        FourthWednesdayOfTheMonth = FourthWednesday,
        LastBusinessDayOfMonth = LastBusinessDay,
        LastFridayOfTheMonth = LastFriday,
        SecondWednesdayOfTheMonth = SecondWednesday,
        Specified = SpecificDay,
        ThirdWednesdayOfTheMonth = ThirdWednesday,
    }
}

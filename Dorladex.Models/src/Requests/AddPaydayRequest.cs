/*
 * Defines two payday request bodies: one with the fields for creating a payday and one with the
 * fields for changing it.
 */
using System;
using Newtonsoft.Json;

namespace Dorladex.Models.Requests
{
    public class AddPaydayRequest
    {
        public PaydayFrequency Frequency { get; set; }
        public string Nickname { get; set; }
        public PaydayDayOfWeek DayOfWeek { get; set; }
        /// <summary>
        /// DayOfMonth1 and DayOfMonth2 are nullable ints, so either can be null, while DayOfWeek
        /// and DayOfMonth always hold an enum value.
        /// </summary>
        public int? DayOfMonth1 { get; set; }
        public int? DayOfMonth2 { get; set; }
        public PaydayDayOfMonth DayOfMonth { get; set; }
        public decimal? Amount { get; set; }
        public string StartDate { get; set; }
    }

    /// <summary>
    /// Every member here can be null, each independently; unlike AddPaydayRequest it has no
    /// StartDate or DayOfMonth but adds NotificationsDisabled.
    /// </summary>
    public class UpdatePaydayRequest
    {
        public PaydayFrequency? Frequency { get; set; }
        public string Nickname { get; set; }
        public PaydayDayOfWeek? DayOfWeek { get; set; }
        public int? DayOfMonth1 { get; set; }
        public int? DayOfMonth2 { get; set; }
        public decimal? Amount { get; set; }
        public bool? NotificationsDisabled { get; set; }
    }
}

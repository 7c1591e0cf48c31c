/*
 * Carries reminder changes: enums and amount are nullable and strings may be null, so every member
 * can be left unset; DueDate is a string, not a DateTime.
 */
namespace Dorladex.Models.Requests
{
    public class UpdateReminderRequest
    {
        public string Nickname { get; set; }
        public string Number { get; set; }
        public ReminderFrequency? Frequency { get; set; }
        public string DueDate { get; set; }
        public ReminderInterval? Interval { get; set; }
        public BillerCategory? Category { get; set; }
        public decimal? AmountDue { get; set; }
        public string WebsiteUrl { get; set; }
    }
}

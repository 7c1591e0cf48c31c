/*
 * Describes a new reminder: the record it refers to, nickname, frequency, interval, category,
 * website, due date as a string, and the amount due.
 */
namespace Dorladex.Models.Requests
{
    public class AddReminderRequest
    {
        public string RecordId { get; set; }
        public string Nickname { get; set; }
        public ReminderFrequency Frequency { get; set; }
        public string DueDate { get; set; }
        /// <summary>
        /// AmountDue is a non-nullable decimal, so it is 0 when not set.
        /// </summary>
        public decimal AmountDue { get; set; }
        public ReminderInterval Interval { get; set; }
        public BillerCategory Category { get; set; }
        public string WebsiteUrl { get; set; }

        // Used for suggested reminder tracking.
        public string SuggestionId { get; set; }
    }
}

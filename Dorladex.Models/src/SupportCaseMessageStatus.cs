/*
 * Read and reply states of a support case message, stored as 0 to 7.
 */
namespace Dorladex.Models
{
	public enum SupportCaseMessageStatus
	{
		Unread = 0,
		Read = 1,
		UserSentLast = 2,
		Answered = 3,
		New = 4,
		Sent = 5,
		SentByMe = 6,
		Unanswered = 7,
	}
}

/*
 * Names reminder lead times in weeks, with LessThanAWeek stored as 4.
 */
namespace Dorladex.Models
{
	public enum ReminderInterval
	{
		None = 0,
		OneWeek = 1,
		TwoWeeks = 2,
		ThreeWeeks = 3,
		LessThanAWeek = 4,
	}
}

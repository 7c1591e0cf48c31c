/*
 * Lists how often a reminder repeats; OneTime marks one that does not.
 */
#region Imports


#endregion

namespace Dorladex.Models
{
	public enum ReminderFrequency
	{
		None = 0,
		Weekly = 1,
		Biweekly = 2,
		Monthly = 3,
		Bimonthly = 4,
		Quarterly = 5,
		Semiyearly = 6,
		Yearly = 7,
		OneTime = 8, // A single reminder, non-recurring.
	}
}

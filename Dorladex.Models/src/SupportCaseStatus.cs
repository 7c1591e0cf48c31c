/*
 * Support case states as plain values 0 to 12; Open and Opened are distinct numbers, 2 and 12.
 */
namespace Dorladex.Models
{
	public enum SupportCaseStatus
	{
		None = 0,
		Closed = 1,
		Open = 2,
		Investigating = 3,
		Resolved = 4,
		ResponseNeeded = 5,
		WontFix = 6,
		CustomerResponse = 7,
		GotDataResolved = 8,
		InvestigatingFixInProgress = 9,
		NonResponsive = 10,
		NotAssigned = 11,
		Opened = 12,
	}
}

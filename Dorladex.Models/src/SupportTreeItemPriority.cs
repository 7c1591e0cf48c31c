/*
 * Support item priorities whose numbers do not rise with urgency: Low is 2.
 */
namespace Dorladex.Models
{
	public enum SupportTreeItemPriority
	{
		Normal = 0,
		High = 1,
		Low = 2,
		Urgent = 3,
	}
}

/*
 * Support tree kinds: User is 0 and Partner is 1.
 */
namespace Dorladex.Models
{
	public enum SupportTreeType
	{
		User = 0,
		Partner = 1,
	}
}

/*
 * Which way a calendar arrow button points: left or right.
 */
namespace Dorladex.Controls
{
	internal enum MBCalendarArrowButtonDirection
	{
		Left,
		Right		
	}
}

/*
 * Chart time units. Month is zero and therefore the default.
 */
namespace Dorladex.Controls
{
	internal enum MBChartTimeStep
	{
		Month,
		Day		
	}
}

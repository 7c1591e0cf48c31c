/*
 * Slider modes numbered from 1, so the zero default matches none of them.
 */
namespace Dorladex.Controls.Specialized
{
	internal enum MBBillShardAmountSliderMode
	{
		Continuous = 1,
		Step       = 2,
		Locked     = 3
	}
}

/*
 * Two time units, days or months, for stepping a money graph.
 */
namespace Dorladex.Controls
{
	internal enum GraphMoneyTimeStep
	{
		Days,
		Months		
	}
}

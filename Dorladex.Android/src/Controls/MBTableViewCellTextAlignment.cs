/*
 * Vertical text placement in a cell. Center is zero and therefore the default.
 */
namespace Dorladex.Controls
{
	internal enum MBTableViewCellTextAlignment
	{
		Center = 0,
		Top,
		Bottom
	}
}

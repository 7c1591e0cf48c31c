/*
 * Vertical image placement in a cell. Center is zero and therefore the default.
 */
namespace Dorladex.Controls
{
	internal enum MBTableViewCellImageAlignment
	{
		Center = 0,
		Top,
		TopOfText,
		Bottom
	}
}

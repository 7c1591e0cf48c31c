/*
 * Form grid that starts with the standard page padding applied.
 */
namespace Dorladex.Controls
{
	class RootGrid : FormGrid
	{
		public RootGrid()
		{
			Padding = Paddings.Page;
		}
	}
}

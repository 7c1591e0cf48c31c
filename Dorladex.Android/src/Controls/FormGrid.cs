/*
 * Vertical grid that is backed by an MBFormGrid view.
 */
namespace Dorladex.Controls
{
    class FormGrid : VerticalGrid
    {
        public FormGrid()
            : base(new MBFormGrid())
        {
        }
    }
}

/*
 * Abstract base for action sheet entries, each wrapping an MBActionSheetItem view.
 */
namespace Dorladex.Controls
{
    internal abstract class ActionSheetItem : Control<MBActionSheetItem>
    {
        protected ActionSheetItem(MBActionSheetItem view) : base(view)
        {
        }
    }
}

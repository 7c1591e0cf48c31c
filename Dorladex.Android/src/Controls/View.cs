/*
 * Wraps a new MBGenericView in a Control with no added behaviour.
 */
namespace Dorladex.Controls
{
    internal sealed class View
        : Control<MBView>
    {
        public View()
            : base(new MBGenericView())
        {
        }
    }
}

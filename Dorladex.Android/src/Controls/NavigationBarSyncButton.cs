/*
 * A navigation bar button that shows the Synchronize type.
 */
namespace Dorladex.Controls
{
	class NavigationBarSyncButton : NavigationBarButton
	{
		public NavigationBarSyncButton () : base (MBNavigationBarButtonType.Synchronize)
		{
		}
	}
}

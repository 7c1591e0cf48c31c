/*
 * A navigation bar button that shows the Back type.
 */
namespace Dorladex.Controls
{
	class NavigationBarBackButton : NavigationBarButton
	{
		public NavigationBarBackButton () : base (MBNavigationBarButtonType.Back)
		{
		}
	}
}

/*
 * A navigation bar button that shows the Text type.
 */
namespace Dorladex.Controls
{
	class NavigationBarTextButton : NavigationBarButton
	{
		public NavigationBarTextButton () : base (MBNavigationBarButtonType.Text)
		{
		}
	}
}

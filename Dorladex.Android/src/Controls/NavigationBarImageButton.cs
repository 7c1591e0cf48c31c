/*
 * A navigation bar button that shows the Image type.
 */
namespace Dorladex.Controls
{
	class NavigationBarImageButton : NavigationBarButton
	{
		public NavigationBarImageButton () : base (MBNavigationBarButtonType.Image)
		{
		}
	}
}

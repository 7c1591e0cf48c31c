/*
 * Extends the gesture listener with callbacks split by axis, for flings and for scrolls along one
 * direction.
 */
namespace Dorladex.Controls
{
	internal interface IMBDirectionalGestureDetectorListener : IMBGestureDetectorListener
	{
		bool OnTouchHorizontalFling(float velocityX);
		bool OnTouchVerticalFling(float velocityY);
		bool OnTouchHorizontalScroll(float x, float dx);
		bool OnTouchVerticalScroll(float y, float dy);
	}
}

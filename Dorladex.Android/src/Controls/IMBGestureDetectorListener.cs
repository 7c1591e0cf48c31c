/*
 * Callbacks for raw touch gestures. Each takes coordinates, distances or velocities and returns a
 * bool.
 */
namespace Dorladex.Controls
{
	internal interface IMBGestureDetectorListener
	{
		bool OnTouchCancel(float x, float y);
		bool OnTouchDown(float x, float y);
		bool OnTouchFling(float velocityX, float velocityY);
		bool OnTouchScroll(float x, float y, float distanceX, float distanceY);
		bool OnTouchTap(float x, float y);
		bool OnTouchUp(float x, float y);
	}
}

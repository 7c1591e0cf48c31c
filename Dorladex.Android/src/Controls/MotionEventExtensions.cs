/*
 * Decides whether a touch event leaves a view pressed. Down and hover enter count as pressed. Up,
 * cancel, outside and hover exit count as released. A move counts as pressed only while the point
 * is inside the view's frame.
 */
using System;
using Android.Views;

namespace Dorladex.Controls
{
    internal static class MotionEventExtensions
    {
        public static Boolean IsPressed(this MotionEvent e, Android.Views.View view)
        {
            switch (e.Action)
            {
                case MotionEventActions.Down:
                case MotionEventActions.HoverEnter:
                    // Pressing
                    return true;
                case MotionEventActions.Up:
                case MotionEventActions.Cancel:
                case MotionEventActions.Outside:
                case MotionEventActions.HoverExit:
                    // Released
                    return false;
                // Coordinates are cut to whole numbers and checked against the frame from
                // GetRelativeFrame.
                case MotionEventActions.Move:
                    // Get bounds
                    var rect = view.GetRelativeFrame();
                    return rect.Contains((int)e.GetX(), (int)e.GetY());
                // Any other action, such as a second finger going down, counts as not pressed.
                default:
                    return false;
            }
        }
    }
}

/*
 * Touch actions numbered like Android's MotionEvent actions: Down 0, Up 1, Move 2, Cancel 3.
 */
namespace Dorladex.Controls {
  internal enum MBTouchEventAction {
    Down,
    Move = 2,
    Up = 1,
    Cancel = 3
  }
}

/*
 * AtMost and Exactly equal the mode bits of Android's MeasureSpec, and None equals its unspecified
 * mode, zero.
 */
namespace Dorladex.Controls {
  internal enum MBMeasureMode {
    None,
    AtMost = -2147483648,
    Exactly = 1073741824,
    Minimal = 3
  }
}

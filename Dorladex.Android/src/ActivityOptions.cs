/*
 * Keeps the portrait screen orientation as a single compile-time constant.
 */
using Android.Content.PM;

namespace Dorladex {
  internal static class ActivityOptions {
    public const ScreenOrientation Orientation = ScreenOrientation.Portrait
    ;
  }
}

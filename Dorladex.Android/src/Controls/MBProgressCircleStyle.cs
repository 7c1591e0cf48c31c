/*
 * Drawing styles for a progress circle. Stroke is the zero default.
 */
namespace Dorladex.Controls {
  internal enum MBProgressCircleStyle {
    Stroke,
    Sync,
    SyncSmall,
    SyncLarge
  }
}

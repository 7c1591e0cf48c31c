/*
 * Sizing modes for a grid. Auto is zero and therefore the default.
 */
namespace Dorladex.Controls {
  internal enum MBGridSizing {
    Auto,
    Fixed,
    FixedNoScale,
    FixedOverflow,
    Star
  }
}

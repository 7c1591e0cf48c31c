using System;

namespace Dorladex.Controls {
  /// <summary>
  /// Flags for a resize animation. Redraw is 8, a bit of its own.
  /// </summary>
  [Flags]
  internal enum MBResizeAnimationOptions {
    None = 0,
    MoveSiblingsVertical = 1,
    MoveSiblingsHorizontal = 2,
    ResizeBottomChild = 4,
    Redraw = 8
  }
}

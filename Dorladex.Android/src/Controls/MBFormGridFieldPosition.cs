/*
 * Flags for a field's place in a grid. Standalone is 5, which equals Top | Bottom.
 */
using System;

namespace Dorladex.Controls {
  [Flags]
  internal enum MBFormGridFieldPosition {
    None        = 0,
    Top         = 1,
    Center      = 2,
    Bottom      = 4,
    Standalone  = 5
  }
}

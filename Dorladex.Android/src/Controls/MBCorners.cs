/*
 * Bit flags for rectangle corners. The side values and All are unions, for example Top = TopLeft |
 * TopRight = 1 + 2 = 3, and All = 15.
 */
using System;

namespace Dorladex.Controls {
  [Flags]
  internal enum MBCorners {
    None        = 0,
    
    TopLeft     = 1,
    TopRight    = 2,
    
    BottomLeft  = 4,
    BottomRight = 8,
    
    Top         = 3,
    Bottom      = 12,
    
    Left        = 5,
    Right       = 10,
    
    All         = 15
  }
}

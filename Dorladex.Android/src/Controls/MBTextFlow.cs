/*
 * Flags in which Truncate is 6, covering both truncation bits, and WordWrapAndTruncateLastLine is
 * 1 | 2 = 3.
 */
using System;

namespace Dorladex.Controls {
  [Flags]
  internal enum MBTextFlow {
    None                    = 0,
    
    WordWrap                = 1,
    WordWrapAndTruncateLastLine = WordWrap | TruncateLastLine,
    
    Truncate                = 6,
    TruncateLastLine        = 2,
    TruncateAllLines        = 4
  }
}

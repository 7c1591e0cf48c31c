/*
 * Flags with implicit values: BackgroundIndicator is 1 and BorderIndicator is 2, so both together
 * make 3.
 */
using System;

namespace Dorladex.Controls {
  [Flags]
  internal enum MBFormButtonErrorAppearence {
    Default,
    
    BackgroundIndicator,
    
    BorderIndicator
  }
}

/*
 * Flags for the interactions a view accepts. Only Click is defined.
 */
using System;

namespace Dorladex.Controls {
  [Flags]
  internal enum MBViewInteractions {
    None      = 0,
    
    Click     = 1
  }
}

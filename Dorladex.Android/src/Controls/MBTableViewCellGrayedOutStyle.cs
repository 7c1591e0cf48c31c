/*
 * Combinable flags for a grayed-out cell. For example, 1 | 4 = 5 means a struck-through title plus
 * grayed text.
 */
using System;

namespace Dorladex.Controls {
  [Flags]
  internal enum MBTableViewCellGrayedOutStyle {
    None                 = 0,
    TitleStrikethrough   = 1,
    ImageGrayedOut       = 2,
    TextGrayedOut        = 4
  }
}

/*
 * What a table footer does during a move operation. None is the zero default.
 */
namespace Dorladex.Controls {
  internal enum MBDynamicTableViewMoveOperationFooterBehavior {
    None,
    
    Hide,
    
    Show,
    
    Resize,
    
    Stay
  }
}

/*
 * What a table header does during a move operation. None is the zero default.
 */
namespace Dorladex.Controls {
  internal enum MBDynamicTableViewMoveOperationHeaderBehavior {
    None,
    
    Hide,
    
    Show,
    
    Resize
  }
}

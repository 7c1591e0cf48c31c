/*
 * Named visual styles a button can take. None is zero and therefore the default.
 */
namespace Dorladex.Controls {
  internal enum MBButtonStyle {
    None,
    
    Theme,
    
    Transparent,
    
    WhiteOutline,
    
    TableView,
    
    Gray,
    
    Content,
    
    ContentTransparent
  }
}

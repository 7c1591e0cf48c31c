/*
 * Form border styles: the default border or the Bottom variant.
 */
namespace Dorladex.Controls {
  internal enum MBFormBorderStyle {
    Default,
    
    Bottom
  }
}

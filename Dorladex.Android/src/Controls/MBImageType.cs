/*
 * Kinds of image, with None as the zero default.
 */
namespace Dorladex.Controls {
  internal enum MBImageType {
    None,
    
    Pattern,
    
    Text
  }
}

/*
 * Tiling modes for an image. None is the zero default.
 */
namespace Dorladex.Controls {
  internal enum MBImageTileMode {
    None,
    
    Repeat,
    
    Clamp
  }
}

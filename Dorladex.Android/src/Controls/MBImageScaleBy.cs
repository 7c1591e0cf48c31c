/*
 * Axis to scale an image by. The values start at 1, so the zero default names neither axis.
 */
namespace Dorladex.Controls {
  internal enum MBImageScaleBy {
    ByWidth = 1,
    ByHeight = 2
  }
}

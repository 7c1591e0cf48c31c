/*
 * Color models a value may be given in: RGB or HSL.
 */
namespace Dorladex.Controls {
  internal enum MBColorType {
    Rgb,
    Hsl
  }
}

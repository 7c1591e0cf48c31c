/*
 * Border line styles: a solid line or a dashed one, Solid being zero.
 */
namespace Dorladex.Controls {
  internal enum MBBorderStyle {
    Solid,
    
    Dash
  }
}

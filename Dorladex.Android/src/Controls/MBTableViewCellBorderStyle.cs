/*
 * Cell border styles. Default is zero, and None is the last value, 2.
 */
namespace Dorladex.Controls {
  internal enum MBTableViewCellBorderStyle {
    Default,
    Full,
    None
  }
}

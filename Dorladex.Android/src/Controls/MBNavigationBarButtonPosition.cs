/*
 * The side of the navigation bar a button sits on.
 */
namespace Dorladex.Controls {
  internal enum MBNavigationBarButtonPosition {
    Left,
    Right
  }
}

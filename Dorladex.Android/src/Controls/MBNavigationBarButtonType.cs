/*
 * Kinds of navigation bar button. Text is the zero default.
 */
namespace Dorladex.Controls {
  internal enum MBNavigationBarButtonType {
    Text,
    Back,
    Image,
    Synchronize
  }
}

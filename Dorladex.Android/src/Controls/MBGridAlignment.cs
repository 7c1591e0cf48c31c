/*
 * How a grid item is aligned. Stretch is zero and therefore the default.
 */
namespace Dorladex.Controls {
  internal enum MBGridAlignment {
    Stretch,
    Start,
    Center,
    End
  }
}

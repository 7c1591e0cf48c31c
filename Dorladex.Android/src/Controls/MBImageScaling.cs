/*
 * Image scaling modes. None is the zero default, followed by Contain and Cover.
 */
namespace Dorladex.Controls {
  internal enum MBImageScaling {
    None,
    Contain,
    Cover
  }
}

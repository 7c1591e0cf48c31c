namespace Dorladex.Controls {
  /// <summary>
  /// Horizontal alignment of text within its bounds.
  /// </summary>
  internal enum MBTextAlignment {
    Left,
    Center,
    Right
  }
}

namespace Dorladex.Controls {
  /// <summary>
  /// Horizontal alignment of text within its bounds.
  /// </summary>
  internal enum MBTextAlignment {
    Left,
    Center,
    Right,
    
    /// <summary>
    /// No alignment of its own: an input field's action then follows the typed text.
    /// </summary>
    None
  }
}

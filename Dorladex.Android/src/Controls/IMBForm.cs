namespace Dorladex.Controls {
  /// <summary>
  /// Marks a view that is a whole form; nested in a form grid it is drawn edge to edge.
  /// </summary>
  internal interface IMBForm {
  }
}

/*
 * Placeholder display modes for form fields. None is the zero default.
 */
namespace Dorladex.Controls {
  internal enum MBFormPlaceholderMode {
    None,
    
    Default,
    
    Classic
  }
}

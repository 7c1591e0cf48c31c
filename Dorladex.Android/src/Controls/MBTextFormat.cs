/*
 * Text formats: plain text or Markdown, with plain as the zero default.
 */
namespace Dorladex.Controls {
  internal enum MBTextFormat {
    Plain,
    
    Markdown
  }
}

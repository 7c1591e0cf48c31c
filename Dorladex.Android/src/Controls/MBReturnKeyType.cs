/*
 * Return key kinds an input field may request. Default is zero.
 */
namespace Dorladex.Controls {
  internal enum MBReturnKeyType {
    Default,
    Next,
    Done,
    Send,
    Search
  }
}

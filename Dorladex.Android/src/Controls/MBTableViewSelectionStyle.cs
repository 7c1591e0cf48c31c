/*
 * Selection behaviors for a table view. Invoke is the zero default.
 */
namespace Dorladex.Controls {
  internal enum MBTableViewSelectionStyle {
    Invoke,
    Picker,
    Toggle,
    Multi,
    Custom
  }
}

/*
 * Binding directions. OneWay is the zero default, followed by TwoWay and OneTime.
 */
namespace Dorladex.Data {
  internal enum BindingMode {
    OneWay,
    TwoWay,
    OneTime
  }
}

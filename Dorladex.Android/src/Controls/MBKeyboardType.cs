/*
 * Soft-keyboard types an input field may request. Text is the zero default.
 */
namespace Dorladex.Controls {
  internal enum MBKeyboardType {
    Text,
    NumberPad,
    PhonePad,
    Url,
    Email,
    NumbersAndPunctuation,
    DecimalPad
  }
}

/*
 * Picker levels, from None through ErrorTextOnly, with None as the zero default.
 */
namespace Dorladex.Controls.Specialized {
  internal enum MBBillViewPickerLevel {
    None,
    
    Success,
    
    Warning,
    
    Error,
    
    ErrorTextOnly
  }
}

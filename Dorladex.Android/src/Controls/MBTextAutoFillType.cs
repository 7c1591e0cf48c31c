/*
 * Autofill hints an input field can declare. None is the zero default.
 */
namespace Dorladex.Controls {
  internal enum MBTextAutoFillType {
    None,
    
    UserName,
    
    Password,
    
    NewPassword,
    
    OneTimeCode,
    
    PhoneNumber,
    
    Email,
    
    ZipCode
  }
}

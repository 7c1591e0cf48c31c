/*
 * Cell styles with explicit values. PaletteV2 is 4, placed after Default at 3.
 */
namespace Dorladex.Controls {
  internal enum MBTableViewCellStyle {
    None = 0,
    
    Palette = 1,
    
    Grayscale = 2,
    
    Default = 3,
    
    PaletteV2 = 4
  }
}

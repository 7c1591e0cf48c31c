/*
 * Sorts MBTableViewCellStyle values into palette styles (Palette or PaletteV2), the Default style,
 * and special styles.
 */
namespace Dorladex.Controls
{
    static class MBTableViewCellStyleExtensions
    {
        public static bool IsPalette(this MBTableViewCellStyle style)
        {
            return style == MBTableViewCellStyle.Palette || style == MBTableViewCellStyle.PaletteV2;
        }

        public static bool IsDefault(this MBTableViewCellStyle style)
        {
            return style == MBTableViewCellStyle.Default;
        }

        public static bool IsSpecial(this MBTableViewCellStyle style)
        {
            // Special means any value other than Palette, PaletteV2 or Default.
            return !style.IsPalette() && style != MBTableViewCellStyle.Default;
        }
    }
}

/*
 * Turns a theme value into the display name shown for it. The names are English literals written
 * in the code, not looked up in Strings as the contact labels are. A value with no case yields
 * null.
 */
namespace Dorladex.Data
{
    using Dorladex.Models;
    using System;
    using System.Globalization;

    class ThemeColorToNameConverter : IValueConverter
    {
        public Object Convert(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            // A null value throws on this cast because Theme is not nullable.
            switch ((Theme)value)
            {
                case Theme.DorladexGreen: return "Dorladex Green";
                case Theme.JazzberryJam: return "Jazzberry Jam";
                case Theme.RhubarbRose: return "Rhubarb Rose";
                case Theme.TangeloTart: return "Tangelo Tart";
                case Theme.ButternutBisque: return "Butternut Bisque";
                case Theme.PineapplePilsner: return "Pineapple Pilsner";
                case Theme.MarigoldMaize: return "Marigold Maize";
                case Theme.KiwiKraze: return "Kiwi Kraze";
                case Theme.TortugaTeal: return "Tortuga Teal";
                // Here the name does not follow the member name: Blueberry is shown as "Blueberry
                // Blast".
                case Theme.Blueberry: return "Blueberry Blast";
                case Theme.SapphireSky: return "Sapphire Sky";
                case Theme.ZestyZaffre: return "Zesty Zaffre";
                case Theme.WildWonka: return "Wild Wonka";
                case Theme.MidnightMadness: return "Midnight Madness";
            }
            // Any Theme member without a case, including one added later, returns null rather than
            // throwing.
            return null;
        }

        public Object ConvertBack(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}

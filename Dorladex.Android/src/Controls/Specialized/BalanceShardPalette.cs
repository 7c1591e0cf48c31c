/*
 * Supplies colours from the common palette to home-screen balance items, keying each item's colour
 * by its Id.
 */
using Dorladex.Models;
using Dorladex.ViewModels.Main;
using Colors = Dorladex.Controls.Colors;

namespace Dorladex.Controls.Specialized
{
    internal class BalanceShardPalette : ColorPalette<HomeScreenBalanceViewModel>
    {
        public BalanceShardPalette()
            : base(Colors.PaletteCommon)
        {
        }

        protected override string GetItemId(HomeScreenBalanceViewModel item)
        {
            return item.Id;
        }
    }
}

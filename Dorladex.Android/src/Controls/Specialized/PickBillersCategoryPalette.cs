/*
 * Assigns colors from the common palette to PickBillersCategoryViewModel items, using each
 * category's ToString text as the item's identity.
 */
using Dorladex.ViewModels.Start;

namespace Dorladex.Controls.Specialized
{
    internal class PickBillersCategoryPalette : ColorPalette<PickBillersCategoryViewModel>
    {
        public PickBillersCategoryPalette()
            : base(Colors.PaletteCommon)
        {
        }

        protected override string GetItemId(PickBillersCategoryViewModel item)
        {
            return item.Category.ToString();
        }
    }
}

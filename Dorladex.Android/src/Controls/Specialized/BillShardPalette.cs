/*
 * Assigns colors to bills from a shared palette, keyed by bill id. Items of the two bill payment
 * types are treated as filtered and colored ThemeGreen instead.
 */
using Dorladex.Models;
using Dorladex.ViewModels.Main;



namespace Dorladex.Controls.Specialized
{
	internal class BillShardPalette : ColorPalette<HomeScreenBillViewModel>
	{
		private bool isHomeScreenV2 = false;

		public BillShardPalette () : base(Colors.PaletteCommon)
		{
		}

		public bool IsHomeScreenV2 {
			get {
				return isHomeScreenV2;
			}
			// Turning V2 on swaps to the palette without green, and turning it off restores the
			// common one; the notification fires only on a real change.
			set {
				if (isHomeScreenV2 != value) {
					isHomeScreenV2 = value;
					if (isHomeScreenV2) {
						Palette = Colors.PaletteCommonNoGreen;
					} else {
						Palette = Colors.PaletteCommon;
					}
					OnPropertyChanged ();
				}
			}
		}

		protected override string GetItemId (HomeScreenBillViewModel item)
		{
			return item.Id;
		}
		protected override bool GetItemFiltered (HomeScreenBillViewModel item)
		{
			return item.Type == ShardType.BillPayment || item.Type == ShardType.BillPaymentRealized;
		}
		protected override MBColor GetColorForFilteredItem (HomeScreenBillViewModel item)
		{
			return Colors.ThemeGreen;
		}
	}
}

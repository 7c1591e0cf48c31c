/*
 * Builds a color palette over Colors.PaletteCommon for summary sub-service items, identifying each
 * item by its Id string.
 */
using Dorladex.ViewModels.Billers;

namespace Dorladex.Controls.Specialized
{
	internal class ServiceSummaryPalette : ColorPalette<SummarySubServiceViewModel>
	{
		public ServiceSummaryPalette()
			: base(Colors.PaletteCommon)
		{
		}

		protected override string GetItemId(SummarySubServiceViewModel item)
		{
			return item.Id;
		}
	}
}

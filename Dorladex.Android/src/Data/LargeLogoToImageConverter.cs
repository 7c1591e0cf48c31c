using Dorladex.Controls;

namespace Dorladex.Data
{
	/// <summary>
	/// A biller's large logo, shown up to 130 wide beside a form; the empty-logo image stands in
	/// when there is none.
	/// </summary>
	internal class LargeLogoToImageConverter : LogoToImageConverter
	{
		public LargeLogoToImageConverter()
			: base(new MBSizeF(130f, 60f))
		{
		}
	}
}

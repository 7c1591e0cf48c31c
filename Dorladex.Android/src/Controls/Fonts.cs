/*
 * Holds the app's shared font set as static read-only MBFont instances, each built once by
 * MBFont.FromName from a bundled font file name and a size, when the type is initialized. Most
 * entries pair a PT Sans file (regular, bold, narrow or narrow bold) with one of MBFont's named
 * size constants. One entry uses a MICR font file, and a few use fixed sizes scaled through
 * MBMetrics. Every caller that reads a field shares the same instance, so nothing here is created
 * per use.
 */
namespace Dorladex.Controls
{
	static class Fonts
	{
		#region PT Sans

		/// <summary>
		/// Field names combine the size constant with the file variant, so each weight and width
		/// pairs with a size only where a field exists; no narrow regular font exists below
		/// SizeNormal.
		/// </summary>
		public static readonly MBFont FontExtraExtraExtraSmall = MBFont.FromName("PTSans.ttf", MBFont.SizeExtraExtraExtraSmall);
		public static readonly MBFont FontExtraExtraSmall = MBFont.FromName("PTSans.ttf", MBFont.SizeExtraExtraSmall);
		public static readonly MBFont FontExtraExtraSmallBold = MBFont.FromName("PTSansBold.ttf", MBFont.SizeExtraExtraSmall);
		public static readonly MBFont FontExtraSmall = MBFont.FromName("PTSans.ttf", MBFont.SizeExtraSmall);
		public static readonly MBFont FontExtraSmallBold = MBFont.FromName("PTSansBold.ttf", MBFont.SizeExtraSmall);
		public static readonly MBFont FontSmall = MBFont.FromName("PTSans.ttf", MBFont.SizeSmall);
		public static readonly MBFont FontSmallBold = MBFont.FromName("PTSansBold.ttf", MBFont.SizeSmall);
		public static readonly MBFont FontNormal = MBFont.FromName("PTSans.ttf", MBFont.SizeNormal);
		public static readonly MBFont FontNormalBold = MBFont.FromName("PTSansBold.ttf", MBFont.SizeNormal);
		public static readonly MBFont FontNormalNarrow = MBFont.FromName("PTSansNarrow.ttf", MBFont.SizeNormal);
		public static readonly MBFont FontNormalNarrowBold = MBFont.FromName("PTSansNarrowBold.ttf", MBFont.SizeNormal);
		public static readonly MBFont FontMedium = MBFont.FromName("PTSans.ttf", MBFont.SizeMedium);
		public static readonly MBFont FontMediumBold = MBFont.FromName("PTSansBold.ttf", MBFont.SizeMedium);
		public static readonly MBFont FontMediumNarrow = MBFont.FromName("PTSansNarrow.ttf", MBFont.SizeMedium);
		public static readonly MBFont FontMediumNarrowBold = MBFont.FromName("PTSansNarrowBold.ttf", MBFont.SizeMedium);
		public static readonly MBFont FontMediumLarge = MBFont.FromName("PTSans.ttf", MBFont.SizeMediumLarge);
		public static readonly MBFont FontMediumLargeBold = MBFont.FromName("PTSansBold.ttf", MBFont.SizeMediumLarge);
		public static readonly MBFont FontMediumLargeNarrowBold = MBFont.FromName("PTSansNarrowBold.ttf", MBFont.SizeMediumLarge);
		public static readonly MBFont FontLarge = MBFont.FromName("PTSans.ttf", MBFont.SizeLarge);
		public static readonly MBFont FontLargeBold = MBFont.FromName("PTSansBold.ttf", MBFont.SizeLarge);
		public static readonly MBFont FontLargeNarrowBold = MBFont.FromName("PTSansNarrowBold.ttf", MBFont.SizeLarge);
		public static readonly MBFont FontExtraLargeBold = MBFont.FromName("PTSansBold.ttf", MBFont.SizeExtraLarge);
		public static readonly MBFont FontExtraLargeNarrowBold = MBFont.FromName("PTSansNarrowBold.ttf", MBFont.SizeExtraLarge);
		public static readonly MBFont FontTitle = MBFont.FromName("PTSansBold.ttf", MBFont.SizeTitle);

		#endregion

		#region MICR

		/// <summary>
		/// The only font loaded from micrenc.ttf, set at the small named size.
		/// </summary>
		public static readonly MBFont FontMicr = MBFont.FromName("micrenc.ttf", MBFont.SizeSmall);

		#endregion

		#region Other

		/// <summary>
		/// These sizes bypass MBFont's named size constants and pass fixed values through
		/// MBMetrics.Scale instead, so changing a named size does not affect them.
		/// </summary>
		public static readonly MBFont FontCreditCardNumber = MBFont.FromName("PTSansBold.ttf", MBMetrics.Scale(23));
		public static readonly MBFont FontDateNormal = MBFont.FromName("PTSans.ttf", MBMetrics.Scale(9));
		public static readonly MBFont FontDemoTitle = MBFont.FromName("PTSansNarrow.ttf", MBMetrics.Scale(40));

		#endregion
	}
}

/*
 * App colour themes: Default and Color1 to Color13 hold the numbers, and the named members below
 * are aliases of them.
 */
namespace Dorladex.Models
{
	public enum Theme
	{
		Default = 0, // Default (purple).
		Color1 = 1,
		Color2 = 2,
		Color3 = 3,
		Color4 = 4,
		Color5 = 5,
		Color6 = 6,
		Color7 = 7,
		Color8 = 8,
		Color9 = 9,
		Color10 = 10,
		Color11 = 11, // Blue
		Color12 = 12, // Red
		Color13 = 13,
		DorladexGreen = Default,
		JazzberryJam = Color1,
		RhubarbRose = Color2,
		TangeloTart = Color3,
		ButternutBisque = Color4,
		PineapplePilsner = Color5,
		MarigoldMaize = Color6,
		KiwiKraze = Color7,
		TortugaTeal = Color8,
		Blueberry = Color9,
		SapphireSky = Color10,
		ZestyZaffre = Color11,
		WildWonka = Color12,
		MidnightMadness = Color13,
		/// <summary>
		/// Light and SystemDefault also store 0, so once saved they cannot be told apart from
		/// Default.
		/// </summary>
		Light = Default,
		SystemDefault = Default,
	}
}

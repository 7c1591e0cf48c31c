namespace Dorladex.Models
{
	public enum Theme
	{
		/// <summary>
		/// Default is zero, so an unset theme reads as the default.
		/// </summary>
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
		Blueberry = 14,
		ButternutBisque = 15,
		DorladexGreen = 16,
		JazzberryJam = 17,
		KiwiKraze = 18,
		Light = 19,
		MarigoldMaize = 20,
		MidnightMadness = 21,
		PineapplePilsner = 22,
		RhubarbRose = 23,
		SapphireSky = 24,
		SystemDefault = 25,
		TangeloTart = 26,
		TortugaTeal = 27,
		WildWonka = 28,
		ZestyZaffre = 29,
	}
}

/*
 * Immutable color value that holds RGB channels, an alpha from 0 to 1, a hue/saturation/brightness
 * triple and the matching Android Color. The private constructor takes either RGB or HSL input and
 * derives the other form through Android's HSV conversion, so the fields named h, s and l hold HSV
 * values. Factory methods, Parse and the implicit conversions all feed that constructor. The
 * blending methods return new instances rather than changing this one.
 */
using System;
using Android.Graphics;

namespace Dorladex.Controls
{
	internal class MBColor : IEquatable<MBColor>
	{
		// RGB
		private int r;
		private int g;
		private int b;
		private float a;

		// HSL
		private int h;
		private int s;
		private int l;

		/// <summary>
		/// Cached Android color. The implicit conversion to Color returns this field as is.
		/// </summary>
		private Color color;

		private MBColor(int c1, int c2, int c3, float a, MBColorType type)
		{
			this.a = a;

			if (type == MBColorType.Rgb)
			{
				r = c1;
				g = c2;
				b = c3;
				PopulateHsl();
			}
			else if (type == MBColorType.Hsl)
			{
				h = c1;
				s = c2;
				l = c3;
				PopulateRgb();
			}
		}

		private MBColor(Color color)
		{
			this.color = color;
			this.r = color.R;
			this.g = color.G;
			this.b = color.B;
			this.a = 1;
		}

		public int R { get { return r; } }
		public int G { get { return g; } }
		public int B { get { return b; } }
		public int H { get { return h; } }
		public int S { get { return s; } }
		public int L { get { return l; } }
		public float A { get { return a; } }
		public Android.Graphics.Color Color { get { return color; } }

		public bool Equals(MBColor other)
		{
			if (other == null)
			{
				return false;
			}

			// Only alpha and the RGB channels are compared. The HSL fields are left out.
			return a == other.a && r == other.r && g == other.g && b == other.b;
		}

		public int ToArgb()
		{
			// The 0..1 alpha becomes a byte in the top eight bits. For example, a=1, r=255, g=204,
			// b=0 packs to 0xFFFFCC00, which is negative as an int.
			int a = (int)(this.a * 255) << 24;
			int r = this.r << 16;
			int g = this.g << 8;
			int b = this.b;
			int argb = a | r | g | b;

			return argb;
		}

		public string ToCss()
		{
			// Alpha is printed with two decimals in the invariant culture, for example rgba(255,
			// 204, 0, 0.50).
			return string.Format(System.Globalization.CultureInfo.InvariantCulture, "rgba({0:0}, {1:0}, {2:0}, {3:0.00})", r, g, b, a);
		}

		public MBColor Mix(MBColor color, float alpha)
		{
			// Linear blend weighted by alpha: 0 keeps this color and 1 gives the other one. Red
			// 200 mixed with red 100 at 0.25 gives 175.
			float ia = 1f - alpha;

			int r = (int)Math.Min(255, (this.r * ia) + (color.r * alpha));
			int g = (int)Math.Min(255, (this.g * ia) + (color.g * alpha));
			int b = (int)Math.Min(255, (this.b * ia) + (color.b * alpha));
			float a = (float)Math.Min(1, (this.a * ia) + (color.a * alpha));

			return new MBColor(r, g, b, a, MBColorType.Rgb);
		}

		public MBColor GrayScale()
		{
			return GrayScale(a);
		}

		public MBColor GrayScale(float alpha)
		{
			// Integer average of the three channels: 10, 20 and 31 give 20.
			int gs = r + g + b;
			gs = gs / 3;
			gs = Math.Min(255, gs);

			return new MBColor(gs, gs, gs, alpha, MBColorType.Rgb);
		}

		public MBColor Translucent(float alpha)
		{
			return Translucent(alpha, 1);
		}
		
		public MBColor Translucent(float alpha, float brightness)
		{
			// Keeps the hue, scales saturation by alpha and sets brightness outright, with alpha
			// always 1. Saturation 80 at alpha 0.5 with brightness 1 gives s 40 and l 100.
			int h = this.h;
			int s = (int)((float)this.s * alpha);
			int l = (int)(brightness * 100);

			return new MBColor(h, s, l, 1, MBColorType.Hsl);
		}

		public MBColor Transparent(float alpha)
		{
			return new MBColor(r, g, b, alpha, MBColorType.Rgb);
		}

		public MBColor Transparent(MBColor other)
		{
			// The two alphas are added on a 0..255 scale and capped at 255. For example, 0.5 plus
			// 0.75 gives 318.75, which is capped to 255, so the result is opaque.
			float a = Math.Min(255, (this.a * 255) + (other.a * 255));

			a = (int)a;

			return FromArgb((int)a, r, g, b);
		}

		public MBColor TransparentMultiply(float alpha)
		{
			return new MBColor(r, g, b, a * alpha, MBColorType.Rgb);
		}

		public static bool Equals(MBColor a, MBColor b)
		{
			// The reference check covers the case where both are null. A null first argument with
			// a non-null second gives false, and a.Equals handles a null b.
			if (ReferenceEquals(a, b))
			{
				return true;
			}
			else if (a == null)
			{
				return false;
			}
			else
			{
				return a.Equals(b);
			}
		}

		public override bool Equals(object obj)
		{
			MBColor color = obj as MBColor;
			if (color == null)
			{
				return false;
			}

			return r == color.r && g == color.g && b == color.b && a == color.a;
		}

		public override int GetHashCode()
		{
			return r.GetHashCode() ^ g.GetHashCode() ^ b.GetHashCode() ^ a.GetHashCode();
		}

		public static bool TryParse(string str, out MBColor color)
		{
			// Any exception from Parse, such as bad hex digits, becomes a false result with color
			// set to null.
			try
			{
				color = Parse(str);
				return true;
			}
			catch
			{
				color = null;
				return false;
			}
		}

		public static MBColor Parse(string str)
		{
			if (str == null)
			{
				throw new ArgumentNullException("str");
			}

			str = str.Trim();

			int length = str.Length;

			// #FFCC00
			// #FFCC00FF
			if (str.StartsWith("#"))
			{
				// Only #RRGGBB and #AARRGGBB are accepted. Any other length, or a string without a
				// leading #, falls through to the exception below.
				if (length == 7 || length == 9)
				{
					// Remove "#"
					str = str.Substring(1);

					// A six-digit value gets an opaque FF alpha prefix, so both forms parse as
					// AARRGGBB.
					if (length == 7)
					{
						// Add alpha channel, if needed
						str = "FF" + str;
					}

					// HexNumber parses the eight digits as a 32-bit pattern, so values from
					// 80000000 up come out negative. Masking each shifted byte with 0xFF undoes
					// the sign extension, so #80FF0000 gives alpha 128, about 0.5.
					int argb = Int32.Parse(str, System.Globalization.NumberStyles.HexNumber);
					int alpha = (argb >> 24) & 0xFF;
					int red = (argb >> 16) & 0xFF;
					int green = (argb >> 8) & 0xFF;
					int blue = (argb >> 0) & 0xFF;

					return MBColor.FromArgb(alpha, red, green, blue);
				}
			}

			throw new ArgumentNullException("str");
		}

		private void PopulateHsl()
		{
			this.color = new Color(r, g, b, (int)(a * 255));

			float[] hsl = new float[3];

			// ColorToHSV yields hue in 0..360 and saturation and value in 0..1. The last two are
			// stored as whole percentages, truncated.
			Color.ColorToHSV(this.color, hsl);

			h = (int)hsl[0];
			s = (int)(hsl[1] * 100f);
			l = (int)(hsl[2] * 100f);
		}

		private void PopulateRgb()
		{
			// The color does not have an alpha channel, this is the reason for the addition of 'a' (alpha)
			this.color = Color.HSVToColor((int)(a * 255), new float[] { h, s / 100.0f, l / 100.0f });

			// RGB is read back from the built color, so HSL input ends up rounded to whole
			// channels.
			r = this.color.R;
			g = this.color.G;
			b = this.color.B;
		}

		public static MBColor FromRgb(int rgb)
		{
			// Unpacks 0xRRGGBB with full opacity. Any bits above the low 24 are ignored.
			return new MBColor((rgb >> 16) & 255, (rgb >> 8) & 255, (rgb >> 0) & 255, 1, MBColorType.Rgb);
		}

		public static MBColor FromArgb(float a, int rgb)
		{
			return new MBColor((rgb >> 16) & 255, (rgb >> 8) & 255, (rgb >> 0) & 255, a, MBColorType.Rgb);
		}

		public static MBColor FromRgb(int r, int g, int b)
		{
			return new MBColor(r, g, b, 1, MBColorType.Rgb);
		}

		public static MBColor FromArgb(int a, int r, int g, int b)
		{
			// Byte alpha is turned into 0..1, so 128 becomes about 0.502.
			return new MBColor(r, g, b, a / 255f, MBColorType.Rgb);
		}

		public static MBColor FromArgb(float a, int r, int g, int b)
		{
			return new MBColor(r, g, b, a, MBColorType.Rgb);
		}

		public static MBColor FromHsl(int h, int s, int l)
		{
			return new MBColor(h, s, l, 1, MBColorType.Hsl);
		}

		public static MBColor FromHsl(float h, float s, float l)
		{
			// Expects all three values in 0..1. For example, (0.5, 1, 0.5) becomes hue 180,
			// saturation 100 and brightness 50.
			return new MBColor((int)(h * 360f), (int)(s * 100), (int)(l * 100), 1, MBColorType.Hsl);
		}

		public static implicit operator Android.Graphics.Color(MBColor color)
		{
			return color.color;
		}

		public static implicit operator MBColor(Android.Graphics.Color color)
		{
			// Alpha comes from Color.A divided by 255, and HSL is derived as it is for RGB input.
			return new MBColor(color.R, color.G, color.B, color.A / 255f, MBColorType.Rgb);
		}
	}
}

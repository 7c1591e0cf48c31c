/*
 * Computes one pixel scale factor from display density when the type first loads, and converts
 * layout units to pixels with it. Tablets cap density at 2 and multiply it by 1.5, or by 2 for
 * large tablets. Phones cap density at 4 with no multiplier. The Select methods pick a value by
 * the device's height class from DeviceInfo, and some overloads also scale the chosen value.
 */
using System;
using Android.App;

using Math = System.Math;

namespace Dorladex.Controls
{
	internal static class MBMetrics
	{
		private static float scale;
		private static float scaleScreenSize;
		private static bool scaling;

		static MBMetrics()
		{
			float scale = Application.Context.Resources.DisplayMetrics.Density;
			Android.Content.Res.Configuration configuration = Application.Context.Resources.Configuration;

			scaleScreenSize = 1.0f;

			if (DeviceInfo.IsTablet)
			{
				// A large tablet with density 3 gives min(3, 2) times 2, which is 4.
				scale = Math.Min(scale, 2.0f);

				if (DeviceInfo.IsLargeTablet)
				{
					scaleScreenSize = 2.0f;
				}
				else
				{
					scaleScreenSize = 1.5f;
				}
			}
			else
			{
				scale = Math.Min(scale, 4.0f);
			}

			scale *= scaleScreenSize;

			// A factor of exactly 1 leaves scaling false, so Scale and Unscale return their input.
			if (scale != 1.0f)
			{
				MBMetrics.scale = scale;
				scaling = true;
			}
			else
			{
				MBMetrics.scale = 1.0f;
			}
		}

		public static float SelectUnscaled(float shortValue, float mediumValue, float tallValue)
		{
			if (DeviceInfo.IsShort)
			{
				return shortValue;
			}
			else if (DeviceInfo.IsMedium)
			{
				return mediumValue;
			}

			return tallValue;
		}

		public static int SelectUnscaled(int shortValue, int mediumvalue, int tallValue)
		{
			if (DeviceInfo.IsShort)
			{
				return shortValue;
			}
			else if (DeviceInfo.IsMedium)
			{
				return mediumvalue;
			}

			return tallValue;
		}

		public static float Select(float shortValue, float mediumValue, float tallValue)
		{
			if (DeviceInfo.IsShort)
			{
				return Scale(shortValue);
			}
			else if (DeviceInfo.IsMedium)
			{
				return Scale(mediumValue);
			}

			return Scale(tallValue);
		}

		public static float Select(float shortValue, float mediumValue, float tallValue, float tabletValue)
		{
			// Tablet is tested first, so a tablet gets tabletValue whatever its height class.
			if (DeviceInfo.IsTablet) return Scale(tabletValue);
			if (DeviceInfo.IsShort) return Scale(shortValue);
			if (DeviceInfo.IsMedium) return Scale(mediumValue);
			return Scale(tallValue);
		}

		public static MBThickness Select(MBThickness shortValue, MBThickness mediumValue, MBThickness tallValue)
		{
			if (DeviceInfo.IsShort)
			{
				return shortValue;
			}
			else if (DeviceInfo.IsMedium)
			{
				return mediumValue;
			}

			return tallValue;
		}

		public static float GetPhysicalPixels(float v)
		{
			return v;
		}

		public static float Unscale(float v)
		{
			if (!scaling)
			{
				return v;
			}

			return (float)Math.Round(v / scale);
		}

		public static float Scale(int v)
		{
			if (!scaling)
			{
				return v;
			}

			// Math.Round rounds halves to even. At scale 1.5, 5 becomes 7.5 and rounds to 8, while
			// 3 becomes 4.5 and rounds to 4.
			return (float)Math.Round(v * scale);
		}

		public static float Scale(params int[] v)
		{
			float value = 0;

			if (scaling)
			{
				for (int i = 0; i < v.Length; i++)
				{
					// Each term is rounded before summing, while the float overload rounds only
					// once. At scale 1.5, 1 and 1 give 4 here but 3 there.
					value += (float)Math.Round(v[i] * scale);
				}
			}
			else
			{
				for (int i = 0; i < v.Length; i++)
				{
					value += v[i];
				}
			}

			return value;
		}

		public static float Scale(float v)
		{
			if (!scaling)
			{
				return v;
			}

			return (float)Math.Round(v * scale);
		}

		public static float Scale(params float[] v)
		{
			float value = 0;

			if (scaling)
			{
				for (int i = 0; i < v.Length; i++)
				{
					value += v[i] * scale;
				}
			}
			else
			{
				for (int i = 0; i < v.Length; i++)
				{
					value += v[i];
				}
			}

			return (float)Math.Round(value);
		}

		public static float FloorScreenPixel(float v)
		{
			return v;
		}
	}
}

/*
 * Converts the image tile mode to the Android shader tile mode; only Repeat and Clamp are mapped,
 * and any other value throws ArgumentOutOfRangeException.
 */
using System;
using Android.Graphics;

namespace Dorladex.Controls
{
	internal static class MBImageTileModeExtensions
	{
		public static Shader.TileMode ToShaderTileMode(this MBImageTileMode mode)
		{
			switch (mode)
			{
				case MBImageTileMode.Repeat:
					{
						return Shader.TileMode.Repeat;
					}
				case MBImageTileMode.Clamp:
					{
						return Shader.TileMode.Clamp;
					}
				default:
					{
						throw new ArgumentOutOfRangeException("mode");
					}
			}
		}
	}
}

/*
 * Extension helpers for Android drawables: tinting with a color filter, making them grayscale,
 * adding image states to a StateListDrawable, and turning a bitmap-backed drawable into PNG bytes
 * or base64 text. GetPngDataUrl builds on GetData, so both only produce data for a BitmapDrawable.
 */
namespace Dorladex.Controls
{
	using System;
	using System.IO;
	using Android.App;
	using Android.Graphics;
	using Android.Graphics.Drawables;


	internal static class DrawableExtensions
	{
		public static void AddMask(this Drawable drawable, Android.Graphics.Color color)
		{
			// A fully transparent color clears the filter rather than applying a tint with no
			// visible effect.
			if(color.A == 0)
			{
				drawable.ClearColorFilter();
				return;
			}
			// SrcAtop paints the color only where the drawable already has pixels, so its shape
			// and transparency are kept.
			drawable.SetColorFilter(color, PorterDuff.Mode.SrcAtop);
		}
		public static void AddGrayscaleMask(this Drawable drawable)
		{
			var matrix = new ColorMatrix();
			// Saturation 0 turns each pixel to a gray of its own brightness.
			matrix.SetSaturation(0);
			var filter = new ColorMatrixColorFilter(matrix);
			drawable.SetColorFilter(filter);
		}
		public static void ClearMask(this Drawable drawable)
			=> drawable.ClearColorFilter();
		public static void AddState(this StateListDrawable drawable, String path, params Int32[] states)
		{
			var context = Application.Context;
			// A null states array becomes empty, and an empty state set matches any state, so such
			// an entry acts as the fallback.
			if(null == states)
				states = new Int32[] { };
			// Get image
			MBImage img = new MBImage(path);
			// Add state
			drawable.AddState(states, img.Drawable);
		}
		public static void AddState(this StateListDrawable drawable, Drawable stateDrawable, params Int32[] states)
		{
			if(null == states)
				states = new Int32[] { };
			drawable.AddState(states, stateDrawable);
		}
		public static byte[]? GetData(this Drawable drawable)
		{
			// Get as bitmap
			if(!(drawable is BitmapDrawable image))
				return null;

			byte[] data;
			using(var memStream = new MemoryStream())
			{
				// PNG is lossless, so the quality argument of 100 has no effect on the output.
				image.Bitmap.Compress(Bitmap.CompressFormat.Png, 100, memStream);
				data = memStream.ToArray();
			}
			return data;
		}
		public static String? GetPngDataUrl(this Drawable drawable)
		{
			// Get as bitmap
			Byte[]? byteArray = GetData(drawable);
			// The result is the plain base64 text of the PNG bytes, with nothing put in front of
			// it.
			if(null != byteArray)
			{
				// Convert to base64
				String base64 = Convert.ToBase64String(byteArray);
				return base64;
			}
			return null;
		}
	}
}

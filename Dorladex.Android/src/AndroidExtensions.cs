/*
 * Collects independent extension helpers. They clip a bitmap to an ellipse, encode a bitmap as PNG
 * bytes or Base64 text, and list the names of the enum members set in a value. They also convert
 * between string dictionaries and Android Bundles, join a dictionary into a query string, and look
 * up a dictionary key with a fallback. Only GetPngDataUrl depends on another helper, GetData; no
 * state is shared.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Android.Graphics;
using Android.OS;
using Java.Lang;
using Enum = System.Enum;
using Math = System.Math;
using StringBuilder = System.Text.StringBuilder;

namespace Dorladex
{
	static class BitmapExtensions
	{
		public static Bitmap AddRoundedCorners (this Bitmap bitmap)
		{
			Bitmap sbmp;
			Canvas canvas;
			Paint paint;
			Rect rect;
			RectF rectf;

			// The result always uses Argb8888, so the area outside the ellipse can be fully
			// transparent whatever the source format.
			sbmp = Bitmap.CreateBitmap (bitmap.Width, bitmap.Height, Bitmap.Config.Argb8888);
			canvas = new Canvas (sbmp);
			paint = new Paint ();
			rect = new Rect (0, 0, bitmap.Width, bitmap.Height);
			rectf = new RectF (rect);
			paint.AntiAlias = true;
			// Clears every pixel to transparent black, so only the ellipse drawn next gives the
			// canvas any alpha.
			canvas.DrawARGB (0, 0, 0, 0);
			// Red is arbitrary: under SrcIn only the ellipse's alpha matters, not its colour.
			paint.Color = Color.Red;
			canvas.DrawOval (rectf, paint);
			// Set only after the ellipse is drawn, so SrcIn keeps source pixels only where the
			// ellipse left alpha, clipping the bitmap to an ellipse inscribed in its bounds.
			paint.SetXfermode (new PorterDuffXfermode (PorterDuff.Mode.SrcIn));
			canvas.DrawBitmap (bitmap, rect, rect, paint);
			return sbmp;
		}

		public static byte[] GetData (this Bitmap bitmap)
		{
			using (var stream = new MemoryStream ()) {
				// PNG is lossless, so the quality value of 100 has no effect on the output.
				bitmap.Compress (Bitmap.CompressFormat.Png, 100, stream);
				return stream.ToArray ();
			}
		}

		public static string GetPngDataUrl (this Bitmap bitmap)
		{
			// Returns only the Base64 text of the PNG bytes, with no scheme prefix.
			return Convert.ToBase64String (bitmap.GetData ());
		}
	}

	static class EnumExtensions
	{
		public static string ToSerializedString (this Enum e)
		{
			return Convert.ToInt32 (e).ToString (CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Returns each declared member whose bits are all set in the value. For Read=1, Write=2
		/// and ReadWrite=3, the value 3 yields all three names. A member equal to 0 always matches.
		/// </summary>
		public static string[] ToListOfNames (this Enum e)
		{
			var type = e.GetType ();
			var values = Enum.GetValues (type);
			var intValue = Convert.ToInt32 (e);
			var names = new List<string> ();
			foreach (var value in values) {
				// Unboxing to int needs an enum whose underlying type is int; any other type
				// throws InvalidCastException.
				int i = (int)value;
				if ((intValue & i) == i)
					names.Add (Enum.GetName (type, value));
			}
			return names.ToArray ();
		}
	}

	static class BundleExtensions
	{
		public static void PutDictionary (this Bundle bundle, Dictionary<string, string> parameters)
		{
			foreach (var pair in parameters) {
				bundle.PutString (pair.Key, pair.Value);
			}
		}

		public static Bundle ToBundle (this Dictionary<string, object> dict)
		{
			var bundle = new Bundle ();

			foreach (var pair in dict) {
				var value = pair.Value;

				if (value == null) {
					bundle.PutString (pair.Key, (string)null);
					continue;
				}

				// Only string and int values are supported; any other type throws, and the partly
				// filled bundle is discarded.
				switch (value) {
				case string s:
					bundle.PutString (pair.Key, s);
					break;
				case int i:
					bundle.PutInt (pair.Key, i);
					break;
				default:
					throw new NotSupportedException ();
				}
			}

			return bundle;
		}

		public static IDictionary<string, string> ToDictionary (this Bundle bundle)
		{
			var keys = bundle.KeySet ();
			var dict = new Dictionary<string, string> ();

			foreach (var key in keys) {
				var value = bundle.Get (key);

				if (value == null) {
					dict[key] = null;
					continue;
				}

				// Only Java strings and null are accepted; any other stored type throws.
				if (value is Java.Lang.String jls) {
					dict[key] = jls.ToString ();
				} else {
					throw new NotSupportedException ();
				}
			}

			return dict;
		}
	}

	public static class DictionaryExtensions
	{
		public static string ToUrlParameters (this Dictionary<string, string> parameters)
		{
			if (parameters.Count == 0)
				return string.Empty;

			var sb = new StringBuilder ();
			// Keys and values are appended as they are, without encoding, in enumeration order:
			// {a:1, b:2} gives "a=1&b=2".
			foreach (var pair in parameters) {
				if (sb.Length > 0)
					sb.Append ("&");

				sb.Append (pair.Key);
				sb.Append ("=");
				sb.Append (pair.Value);
			}
			return sb.ToString ();
		}

		public static TValue GetValueOrDefault <TKey, TValue> (this IDictionary<TKey, TValue> dict, TKey key, TValue defaultValue = default (TValue))
		{
			var value = defaultValue;
			// TryGetValue overwrites value with default(TValue) on a miss, so defaultValue is
			// assigned again in that case.
			if (!dict.TryGetValue (key, out value))
				value = defaultValue;
			return value;
		}
	}
}

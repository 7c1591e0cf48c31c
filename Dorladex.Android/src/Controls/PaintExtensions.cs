/*
 * Text layout helpers that find wrap points, truncation points and total widths from per-character
 * widths. The widths are indexed by position in the whole string, as the GetTextWidths overloads
 * produce them.
 */
using System;
using Android.Graphics;
using Android.Text;

namespace Dorladex.Controls
{
	/// <summary>
	/// Paint helper class.
	/// </summary>
	internal static class PaintExtensions
	{
		#region Public methods

		public static int GetTextTruncateIndex (this Paint paint, string text, float max, float[] widths)
		{
			return paint.GetTextTruncateIndex (text, 0, text.Length, max, widths);
		}

		public static int GetTextTruncateIndex (this Paint paint, string text, int start, int end, float max, float[] widths)
		{
			var precursor = 0f;
			var indexOfWhitespace = 0;
			var last = 0;

			for (int i = start; i < end; i++) {

				var c = text [i];
				if (char.IsWhiteSpace (c)) {

					// Records where the current word starts, which is the index just after a
					// whitespace. It is updated only when a letter or digit has been seen since
					// the previous word start.
					if (last >= indexOfWhitespace) {
						indexOfWhitespace = i + 1;
					}

				} else if (char.IsLetterOrDigit (c)) {
					last = i;
				}

				var width = widths [i];
				precursor = precursor + width;

				// Example: with widths of 1 and max 6 on "ab cdefg", the space sets the word start
				// to 3. 'g' at 6 overflows and is the last letter, and 6 - 3 >= 3, so 6 is
				// returned. A shorter word is cut at its start instead, and text with no
				// whitespace is cut at the overflowing character.
				if (precursor > max) {
					if (indexOfWhitespace == 0) {
						return i;
					} else if (last - indexOfWhitespace >= 3) {
						return last;
					} else {
						return indexOfWhitespace;
					}
				}
			}


			return end;
		}

		public static int GetTextWrapIndex (this Paint paint, string text, float max, float[] widths)
		{
			return paint.GetTextWrapIndex (text, 0, text.Length, max, widths);
		}

		public static int GetTextWrapIndex (this Paint paint, string text, int start, int end, float max, float[] widths)
		{
			var precursor = 0f;
			var indexOfWhitespace = 0;

			for (int i = start; i < end; i++) {

				var c = text [i];
				if (char.IsWhiteSpace (c)) {
					indexOfWhitespace = i;
				}

				var width = widths [i];
				precursor = precursor + width;

				if (precursor > max) {
					// The latest whitespace is the break point, and a whitespace at position 0
					// counts as none. Example: "hello world" with widths of 1 and max 7 overflows
					// at 7 and returns 5.
					if (indexOfWhitespace > 0) {
						return indexOfWhitespace;
					} else if (i - start < 5) {
						// Fewer than five characters fitted before the overflow, so none of this
						// range is placed.
						return start;
					} else {
						return i;
					}
				}
			}

			return end;
		}

		public static int GetTextWidth (this Paint paint, string text, float[] widths)
		{
			return paint.GetTextWidth (text, 0, text.Length, widths);
		}

		public static int GetTextWidth (this Paint paint, string text, int start, int end, float[] widths, bool ignoreWhitespaceAtStart = false)
		{
			var precursor = 0f;
			for (int i = start; i < end; i++) {
                if( ignoreWhitespaceAtStart && i==start && char.IsWhiteSpace( text[i] ) ) {
				    continue;
                }
				precursor = precursor + widths [i];
			}

			// The total is rounded up, so 1.2 plus 1.3 gives 3.
			return (int)System.Math.Ceiling (precursor);
		}

		public static float[] GetTextWidths (this Paint paint, string text)
		{
			var result = new float[text.Length];
			paint.GetTextWidths (text, result);
			return result;
		}

		public static float[] GetTextWidths (this Paint paint, string text, int offset, int length)
		{
			var segment = new float[length];
			paint.GetTextWidths (text, offset, offset + length, segment);

			// The segment's widths are copied to their own positions in a full-length array, with
			// zeros elsewhere, so the wrap and truncate helpers can index it by string position.
			var result = new float[text.Length];
			Array.Copy (segment, 0, result, offset, length);
			return result;
		}

		#endregion
		
	}
}

/*
 * Wraps an Android Canvas with one shared Paint and a current Path, so drawing calls made in
 * sequence share fill color, alpha, stroke, shadow and shader settings. AddPath must be called
 * before the path-based fill, stroke, clear and clip calls use the path. SetFillColor and SetAlpha
 * both set the paint color to the fill color with its alpha multiplied by the canvas alpha.
 * Clearing calls draw with a separate paint that erases pixels, and gradient fills are handed to
 * the gradient object along with this canvas.
 */
using System.Collections.Generic;
using Android.Graphics;
using Android.Content;
using Android.Text;
using Android.Text.Style;

namespace Dorladex.Controls
{
	/// <summary>
	/// Dorladex Kit canvas. This canvas wraps Android's canvas and paint objects.
	/// </summary>
	internal class MBCanvas
	{
		#region Fields

		Canvas canvas;
		Paint paint;
		Path path;
		/// <summary>
		/// Opacity multiplier, starting at 1, that scales the alpha of each fill color applied
		/// afterwards.
		/// </summary>
		float alpha;
		/// <summary>
		/// Last fill color, kept so SetAlpha can apply it again; it is null until SetFillColor is
		/// called.
		/// </summary>
		MBColor color;

		#endregion

		#region Constructors

		public MBCanvas (Canvas canvas)
		{
			alpha = 1f;
			this.canvas = canvas;
			
			paint = new Paint ();
			paint.AntiAlias = true;
		}

		#endregion

		#region Public methods

		/// <summary>
		/// Sets value indicating the opacity of the canvas,
		/// </summary>
		/// <param name="alpha">New alpha.</param>
		public void SetAlpha (float alpha)
		{
			this.alpha = alpha;
			// With no fill color yet, only the multiplier is stored. For example, a canvas alpha
			// of 0.5 halves the fill color's alpha component and leaves R, G and B unchanged.
			if (this.color != null) {
				var updated = (Color)MBColor.FromArgb ((color.A * alpha), color.R, color.G, color.B);
				paint.Color = updated;
			}
		}
		
		/// <summary>
		/// Sets the fill color.
		/// </summary>
		/// <param name="color">Color.</param>
		public void SetFillColor (MBColor color)
		{
			this.color = color;
			var updated = (Color)MBColor.FromArgb ((color.A * alpha), color.R, color.G, color.B);
			paint.Color = updated;
		}

		/// <summary>
		/// Sets the rotation transform.
		/// </summary>
		/// <param name="degrees">Angle in degress.</param>
		/// <param name="px">Pivot x.</param>
		/// <param name="py">Pivot y.</param>
		public void SetRotation (float degrees, float px, float py)
		{
			canvas.Rotate (degrees, px, py);
		}
		
		/// <summary>
		/// Sets the translation transform.
		/// </summary>
		/// <param name="x">Translate x.</param>
		/// <param name="y">Translate y.</param>
		public void SetTranslation (float x, float y)
		{
			canvas.Translate (x, y);
		}

		public void SetShouldAntialias (bool antiAlias)
		{
			paint.AntiAlias = antiAlias;
		}

		public void SetStrokeWidth (float width)
		{
			paint.StrokeWidth = width;
		}

		public void SetStrokeColor (MBColor color)
		{
			// The stroke color goes straight to the shared paint without the alpha multiplier and
			// is not remembered, so a later SetAlpha puts back the last fill color.
			paint.Color = color;
		}

		public void DrawStroke (MBPointF p1, MBPointF p2)
		{
			// The paint style is saved and restored so that drawing a stroke does not change how
			// later fills render.
			var style = paint.GetStyle ();
			paint.SetStyle (Paint.Style.Stroke);
			canvas.DrawLine (p1.X, p1.Y, p2.X, p2.Y, paint);
			paint.SetStyle (style);
		}

		public void DrawStrokePath ()
		{
			var style = paint.GetStyle ();
			paint.SetStyle (Paint.Style.Stroke);
			canvas.DrawPath (path, paint);
			paint.SetStyle (style);
		}

		public void RestoreState ()
		{
			// Reset returns the paint's settings, such as color, shader, shadow and xfermode, to
			// their defaults, and the current path is dropped. The alpha and color fields keep
			// their values. canvas.Restore pops the matrix and clip pushed by the matching
			// SaveState.
			paint.Reset ();
			path = null;

			canvas.Restore ();
		}
		
		public int SaveState ()
		{
			return canvas.Save ();
		}

		public void AddShadow (float distance)
		{
			AddShadow (MBPointF.Empty, distance);
		}

		public void AddShadow (MBPointF offset, float distance)
		{
			// The blur radius is twice the distance, so a distance of 3 gives a radius of 6.
			paint.SetShadowLayer (distance * 2f, offset.X, offset.Y, Colors.Shadow);
		}

		public void AddPath (Path path)
		{
			this.path = path;
		}
		
		public void ClearPath ()
		{
			// Draws the current path with the clear paint, erasing the pixels it covers.
			var clearingPaint = this.CreateClearPaint ();
			canvas.DrawPath (this.path, clearingPaint);
		}

		public void FillPath ()
		{
			canvas.DrawPath (path, paint);
		}
		
		public void FillPathInRectWithGradient (MBRectangleF rect, IMBGradient gradient)
		{
			gradient.FillPath (this, rect);
		}
		
		public void ClearRect (MBRectangleF rect)
		{
			var clearingPaint = this.CreateClearPaint ();
			canvas.DrawRect ((Rect)rect, clearingPaint);
		}
		
		public void FillRect (MBRectangleF rect)
		{
			canvas.DrawRect ((Rect)rect, paint);
		}

		public void FillEllipseInRect (MBRectangleF rect)
		{
			this.FillEllipseInRectWithPaint (rect, paint);
		}
		
		public void ClearEllipseInRect (MBRectangleF rect)
		{
			var paintForClearing = this.CreateClearPaint ();

			this.FillEllipseInRectWithPaint (rect, paintForClearing);
		}
		
		public void FillArcInRect (MBRectangleF rect, float angle, float sweep, bool clockwise = true)
		{
			canvas.DrawArc ((RectF)rect, angle, sweep, true, paint);
		}

		public void ClipToPath ()
		{
			canvas.ClipPath (path);
		}

		public void ClipToRect (MBRectangleF rect)
		{
			canvas.ClipRect ((Rect)rect);
		}
		
		public void FillRectWithGradient (MBRectangleF rect, IMBGradient gradient)
		{
			gradient.FillRect (this, rect);
		}
		
		public void FillEllipseInRectWithGradient (MBRectangleF rect, IMBGradient gradient)
		{
			gradient.FillEllipse (this, rect);
		}
		
		public Path CreateRoundedPath (MBRectangleF rect, float radius, MBCorners corners, bool scale = true)
		{
			var path = new Path ();
			
			// No rounding, the path is just the rectangle.
			if (corners == MBCorners.None) {
				path.AddRect ((RectF)rect, Path.Direction.Cw);
				return path;
			}
			
			if (scale) {
				// Scale to pixels.
				radius = MBMetrics.Scale (radius);
			}
			
			// For some reason Android renders differently when the radius is greater than the half width of the rect,
			// so we need to clamp it to be sure. iOS seems to render everything okay.
			if (radius > rect.Height / 2f) {
				// Example: for a 100 by 40 rect, a radius of 30 is clamped to 20 by the height
				// check, and the width check then leaves it as it is.
				radius = rect.Height / 2f;
			}
			if (radius > rect.Width / 2f) {
				radius = rect.Width / 2f;
			}
			
			// There is no way to set the four radii individually. To get around this, any
			// radius definition for a corner we don't want is set to zero.
			var radii = new List<float> ();
			// Android's radii array holds eight values, an x and a y radius for each corner, in
			// the order top-left, top-right, bottom-right, bottom-left. With TopLeft and
			// BottomRight set, the array is r, r, 0, 0, r, r, 0, 0.
			AddRadii (radii, corners, MBCorners.TopLeft, radius);
			AddRadii (radii, corners, MBCorners.TopRight, radius);
			AddRadii (radii, corners, MBCorners.BottomRight, radius);
			AddRadii (radii, corners, MBCorners.BottomLeft, radius);

			// Add the path and be done.
			path.AddRoundRect ((RectF)rect, radii.ToArray (), Path.Direction.Cw);
			
			return path;
		}
		
		void AddRadii (List<float> radii, MBCorners corners, MBCorners mask, float radius)
		{
			// A corner counts as selected only when every bit of its mask is present in the flags.
			if ((corners & mask) == mask) {
				radii.Add (radius);
				radii.Add (radius);
			} else {
				radii.Add (0);
				radii.Add (0);
			}
		}

		void FillEllipseInRectWithPaint (MBRectangleF rect, Paint paint)
		{
			// Only the width sets the radius, so a circle is drawn centred in the rect. For
			// example, a rect at 10,20 sized 40 by 30 gives centre 30,35 and radius 20.
			float cx = rect.X + (rect.Width / 2);
			float cy = rect.Y + (rect.Height / 2);
			float r = rect.Width / 2;
			
			canvas.DrawCircle (cx, cy, r, paint);
		}

		Paint CreateClearPaint ()
		{
			// The new paint copies only the anti-alias flag from the shared paint, so clears use
			// the same edge smoothing as fills.
			var result = new Paint () {
				AntiAlias =	paint.AntiAlias,
				Color = Colors.Transparent
			};
			
			// The Clear transfer mode makes the covered destination pixels fully transparent,
			// whatever the paint color is.
			result.SetXfermode (new PorterDuffXfermode (PorterDuff.Mode.Clear));
			
			return result;
		}

		#endregion
		
		/// <summary>
		/// Lets an MBCanvas be passed wherever an Android Canvas is expected by handing over the
		/// wrapped canvas.
		/// </summary>
		public static implicit operator Canvas (MBCanvas canvas)
		{
			return canvas.canvas;
		}

		#region Android-specific methods

		public void AndroidTranslate (float x, float y)
		{
			canvas.Translate (x, y);
		}

		public void AndroidSetFillShader (Shader shader)
		{
			paint.SetShader (shader);
		}

		public void AndroidSetTextAlign (Paint.Align alignment)
		{
			paint.TextAlign = alignment;
		}

		public void AndroidSetTextColor (MBColor color)
		{
			SetFillColor (color);
		}
		
		public void AndroidSetTextFont (MBFont font)
		{
			// The font writes its settings into the shared paint, so later text calls measure and
			// draw with it.
			font.ApplyTo (paint);
		}

		/// <summary>
		/// These pass through to PaintExtensions, whose wrap, truncate and width results come only
		/// from the widths array passed in.
		/// </summary>
		public int AndroidGetTextWrapIndex (string text, float max, float[] widths)
		{
			return paint.GetTextWrapIndex (text, max, widths);
		}

		public int AndroidGetTextWrapIndex (string text, int start, int end, float max, float[] widths)
		{
			return paint.GetTextWrapIndex (text, start, end, max, widths);
		}

		public int AndroidGetTruncateIndex (string text, float max, float[] widths)
		{
			return paint.GetTextTruncateIndex (text, max, widths);
		}

		public int AndroidGetTruncateIndex (string text, int start, int end, float max, float[] widths)
		{
			return paint.GetTextTruncateIndex (text, start, end, max, widths);
		}

		public int AndroidGetTextWidth (string text, float[] widths)
		{
			return paint.GetTextWidth (text, widths);
		}

		public int AndroidGetTextWidth (string text, int start, int end, float[] widths)
		{
			return paint.GetTextWidth (text, start, end, widths);
		}

		public float[] AndroidGetTextWidths (string text)
		{
			return paint.GetTextWidths (text);
		}

		public float[] AndroidGetTextWidths (string text, int offset, int length)
		{
			return paint.GetTextWidths (text, offset, length);
		}

		public void AndroidDrawText (string text, float x, float y)
		{
			canvas.DrawText (text, x, y, paint);
		}

		public void AndroidDrawText (string text, int start, int end, float x, float y)
		{
			canvas.DrawText (text, start, end, x, y, paint);
		}

		public void AndroidDrawBitmap (Bitmap bitmap, float x, float y, Paint paint)
		{
			canvas.DrawBitmap (bitmap, x, y, paint);
		}

		public void AndroidDrawARGB (int a, int r, int g, int b)
		{
			canvas.DrawARGB (a, r, g, b);
		}

		public void AndroidFillPath (Path path, Paint paint)
		{
			canvas.DrawPath (path, paint);
		}

		public void AndroidSetXferMode (Xfermode mode)
		{
			paint.SetXfermode (mode);
		}

		#endregion

	}
}

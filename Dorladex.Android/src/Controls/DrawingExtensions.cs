/*
 * Small conversions between System.Drawing and Android rectangle, size and point types.
 */
namespace Dorladex.Controls
{
	using System;
	using System.Drawing;
	using Android.Graphics;


	internal static class DrawingExtensions
	{
		public static RectF ToRectF(this Rectangle rect)
			=> new RectF(rect.Left, rect.Top, rect.Right, rect.Bottom);
		public static System.Drawing.SizeF ToSizeF(this Size s)
			=> new System.Drawing.SizeF(s.Width, s.Height);
		/// <summary>
		/// The casts drop the fractional part toward zero, so (2.9, -1.7) becomes (2, -1).
		/// </summary>
		public static System.Drawing.Point ToPoint(this System.Drawing.PointF p)
			=> new System.Drawing.Point((Int32)p.X, (Int32)p.Y);
	}
}

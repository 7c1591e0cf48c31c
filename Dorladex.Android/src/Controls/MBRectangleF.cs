using System;
using Android.Graphics;

namespace Dorladex.Controls
{
	/// <summary>
	/// A rectangle in device pixels: the frame of a view, or an area drawn on a canvas.
	/// </summary>
	public struct MBRectangleF
	{
		#region Constructors

		public MBRectangleF(float x, float y, float width, float height)
			: this()
		{
			X = x;
			Y = y;
			Width = width;
			Height = height;
		}

		public MBRectangleF(MBPointF location, MBSizeF size)
			: this(location.X, location.Y, size.Width, size.Height)
		{
		}

		#endregion

		#region Properties

		public static MBRectangleF Empty
		{
			get
			{
				return new MBRectangleF(0, 0, 0, 0);
			}
		}

		public float X { get; set; }

		public float Y { get; set; }

		public float Width { get; set; }

		public float Height { get; set; }

		public MBPointF Location
		{
			get
			{
				return new MBPointF(X, Y);
			}
			set
			{
				X = value.X;
				Y = value.Y;
			}
		}

		public MBSizeF Size
		{
			get
			{
				return new MBSizeF(Width, Height);
			}
			set
			{
				Width = value.Width;
				Height = value.Height;
			}
		}

		public float Right
		{
			get
			{
				return X + Width;
			}
		}

		public float Bottom
		{
			get
			{
				return Y + Height;
			}
		}

		public float CenterX
		{
			get
			{
				return X + Width / 2;
			}
		}

		/// <summary>
		/// A rectangle with no width or no height covers nothing.
		/// </summary>
		public bool IsEmpty
		{
			get
			{
				return Width <= 0 || Height <= 0;
			}
		}

		#endregion

		#region Methods

		/// <summary>
		/// The smallest rectangle that holds both a and b.
		/// </summary>
		public static MBRectangleF Union(MBRectangleF a, MBRectangleF b)
		{
			var x = Math.Min(a.X, b.X);
			var y = Math.Min(a.Y, b.Y);
			return new MBRectangleF(x, y, Math.Max(a.Right, b.Right) - x, Math.Max(a.Bottom, b.Bottom) - y);
		}

		/// <summary>
		/// The left and top edges are inside, the right and bottom edges are not.
		/// </summary>
		public bool Contains(float x, float y)
		{
			return x >= X && x < Right && y >= Y && y < Bottom;
		}

		/// <summary>
		/// Insets each side by the scaled thickness of that side; a negative thickness grows the
		/// rectangle.
		/// </summary>
		public MBRectangleF Adjust(MBThickness thickness)
		{
			return new MBRectangleF(
				X + thickness.ScaledLeft,
				Y + thickness.ScaledTop,
				Width - thickness.ScaledWidth,
				Height - thickness.ScaledHeight);
		}

		#endregion

		#region Conversions

		public static implicit operator Rect(MBRectangleF rect)
		{
			return new Rect((int)rect.X, (int)rect.Y, (int)rect.Right, (int)rect.Bottom);
		}

		public static implicit operator RectF(MBRectangleF rect)
		{
			return new RectF(rect.X, rect.Y, rect.Right, rect.Bottom);
		}

		public static explicit operator MBRectangleF(System.Drawing.Rectangle rect)
		{
			return new MBRectangleF(rect.X, rect.Y, rect.Width, rect.Height);
		}

		/// <summary>
		/// Truncates to whole pixels.
		/// </summary>
		public static explicit operator System.Drawing.Rectangle(MBRectangleF rect)
		{
			return new System.Drawing.Rectangle((int)rect.X, (int)rect.Y, (int)rect.Width, (int)rect.Height);
		}

		#endregion
	}
}

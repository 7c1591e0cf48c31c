/*
 * Holds four float edge spacings in unscaled units, with sums for height and width and scaled
 * copies produced by MBMetrics.Scale. ToCss turns the scaled values into a CSS-style shorthand
 * string, and Equals compares the four raw values exactly.
 */
using System;

namespace Dorladex.Controls
{
	public struct MBThickness : IEquatable<MBThickness>
	{
		#region Constructors

		/// <summary>
		/// Parameter order is top, left, bottom, right, which differs from the CSS order used by
		/// ToCss.
		/// </summary>
		public MBThickness(float top, float left, float bottom, float right)
			: this()
		{
			Bottom = bottom;
			Left = left;
			Right = right;
			Top = top;
		}

		/// <summary>
		/// The same spacing on all four sides.
		/// </summary>
		public MBThickness(float uniform)
			: this(uniform, uniform, uniform, uniform)
		{
		}

		/// <summary>
		/// Top and bottom take the first value, left and right the second, in the order of the
		/// four-value constructor.
		/// </summary>
		public MBThickness(float vertical, float horizontal)
			: this(vertical, horizontal, vertical, horizontal)
		{
		}

		#endregion

		#region Fields/Constants

		#endregion

		#region Properties

		public static MBThickness Empty
		{
			get
			{
				return new MBThickness(0, 0, 0, 0);
			}
		}

		public float Top { get; set; }

		public float Left { get; set; }

		public float Bottom { get; set; }

		public float Right { get; set; }

		/// <summary>
		/// Vertical total of top plus bottom; for example, top 4 and bottom 6 give 10.
		/// </summary>
		public float Height
		{
			get
			{
				return Top + Bottom;
			}
		}

		public float Width
		{
			get
			{
				return Left + Right;
			}
		}

		public float ScaledTop
		{
			get
			{
				return MBMetrics.Scale(Top);
			}
		}

		public float ScaledLeft
		{
			get
			{
				return MBMetrics.Scale(Left);
			}
		}

		public float ScaledBottom
		{
			get
			{
				return MBMetrics.Scale(Bottom);
			}
		}

		public float ScaledRight
		{
			get
			{
				return MBMetrics.Scale(Right);
			}
		}

		/// <summary>
		/// Scales each edge on its own and then adds them, rather than scaling the raw sum.
		/// </summary>
		public float ScaledHeight
		{
			get
			{
				return ScaledTop + ScaledBottom;
			}
		}

		public float ScaledWidth
		{
			get
			{
				return ScaledLeft + ScaledRight;
			}
		}

		public bool IsEmpty
		{
			get
			{
				return Bottom == 0 && Left == 0 && Right == 0 && Top == 0;
			}
		}

		#endregion

		#region Methods

		/// <summary>
		/// Emits top, right, bottom, left, the CSS shorthand order; if Scale doubles values,
		/// MBThickness(4, 8) yields "8px 16px 8px 16px".
		/// </summary>
		public string ToCss()
		{
			return string.Format("{0}px {1}px {2}px {3}px",
				ScaledTop,
				ScaledRight,
				ScaledBottom,
				ScaledLeft);
		}

		#endregion

		#region IEquatable implementation

		public bool Equals(MBThickness other)
		{
			return
				Left == other.Left &&
				Top == other.Top &&
				Right == other.Right &&
				Bottom == other.Bottom;
		}

		#endregion
	}
}

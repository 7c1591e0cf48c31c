using System;

namespace Dorladex.Controls
{
	/// <summary>
	/// The size of measured text, and whether the text had to be cut to fit the width or the line
	/// limit.
	/// </summary>
	public struct MBTextSizeF
	{
		#region Constructors

		public MBTextSizeF(float width, float height)
			: this(width, height, false)
		{
		}

		public MBTextSizeF(float width, float height, bool isTruncated)
			: this()
		{
			Width = width;
			Height = height;
			IsTruncated = isTruncated;
		}

		#endregion

		#region Properties

		public static MBTextSizeF Empty
		{
			get
			{
				return new MBTextSizeF(0, 0);
			}
		}

		public float Width { get; set; }

		public float Height { get; set; }

		public bool IsTruncated { get; set; }

		#endregion

		#region Conversions

		public static implicit operator MBSizeF(MBTextSizeF size)
		{
			return new MBSizeF(size.Width, size.Height);
		}

		#endregion
	}
}

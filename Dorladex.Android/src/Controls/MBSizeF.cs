namespace Dorladex.Controls
{
	/// <summary>
	/// A width and height in device pixels, as returned by every Measure and OnMeasure.
	/// </summary>
	public struct MBSizeF
	{
		#region Constructors

		public MBSizeF(float width, float height)
			: this()
		{
			Width = width;
			Height = height;
		}

		#endregion

		#region Properties

		public static MBSizeF Empty
		{
			get
			{
				return new MBSizeF(0, 0);
			}
		}

		public float Width { get; set; }

		public float Height { get; set; }

		public bool IsEmpty
		{
			get
			{
				return Width == 0 && Height == 0;
			}
		}

		#endregion

		#region Conversions

		/// <summary>
		/// Truncates to whole pixels.
		/// </summary>
		public static explicit operator System.Drawing.Size(MBSizeF size)
		{
			return new System.Drawing.Size((int)size.Width, (int)size.Height);
		}

		#endregion
	}
}

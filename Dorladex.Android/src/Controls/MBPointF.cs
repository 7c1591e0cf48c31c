/*
 * A mutable float X/Y pair; Empty builds a fresh point at the origin on every read.
 */
namespace Dorladex.Controls
{
	/// <summary>
	/// A point in device pixels.
	/// </summary>
	public struct MBPointF
	{
		#region Constructors

		public MBPointF(float x, float y)
			: this()
		{
			X = x;
			Y = y;
		}

		#endregion

		#region Properties

		public static MBPointF Empty
		{
			get
			{
				return new MBPointF(0, 0);
			}
		}

		public float X { get; set; }

		public float Y { get; set; }

		#endregion
	}
}

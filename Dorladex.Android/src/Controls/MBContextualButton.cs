using System;
using Android.Runtime;

namespace Dorladex.Controls
{
	/// <summary>
	/// The round theme-coloured button that floats over a page's bottom right corner and shows a
	/// white image for the page's main action.
	/// </summary>
	internal class MBContextualButton : MBButton
	{
		static readonly float Size = 56;

		public MBContextualButton()
			: base(MBButtonStyle.Theme)
		{
			ImageColor = Colors.White;
			ImagePressColor = Colors.White;
			ImageAlignment = MBTextAlignment.Center;
			CornerRadius = Size / 2;
			CornerBorderRadius = Size / 2;
			Padding = MBThickness.Empty;
		}

		public MBContextualButton(IntPtr ptr, JniHandleOwnership ownership)
			: base(ptr, ownership)
		{
		}

		/// <summary>
		/// Always a circle of the same size, whatever the space offered.
		/// </summary>
		protected override MBSizeF OnMeasure(MBSizeF size, MBMeasureMode modeWidth, MBMeasureMode modeHeight)
		{
			return new MBSizeF(MBMetrics.Scale(Size), MBMetrics.Scale(Size));
		}
	}
}

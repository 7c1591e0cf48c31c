/*
 * Header view that insets its first child by PaddingWidth on the left and right and PaddingHeight
 * on the top and bottom, both when measuring and when laying it out.
 */
using System;
using Android.Content;
using static Android.Views.View;
using Android.Util;
using Dx = Android.Graphics.Drawables;
using Android.Widget;
using Android.Views;

namespace Dorladex.Controls
{
	internal class MBTableViewHeader : MBView
	{
		private static readonly float PaddingHeight = MBMetrics.Scale(15);
		private static readonly float PaddingWidth = MBMetrics.Scale(20);

		#region Constructors

		public MBTableViewHeader()
		{
		}

		public MBTableViewHeader(IntPtr ptr, Android.Runtime.JniHandleOwnership ownership)
            : base(ptr, ownership)
        {
		}

		#endregion

		#region Methods

		protected override MBSizeF OnMeasure(MBSizeF size)
		{
			// With no child, or a hidden first child, the header measures as empty.
			if (ChildCount > 0)
			{
				var core = GetBaseChildAt(0);
				if (core.GetVisibility())
				{
					// The child is measured in the width left after both side paddings, then all
					// padding is added back; ignoring scaling, a 400-wide slot measures the child
					// at 360 and returns its size grown by 40 wide and 30 high.
					size.Width -= PaddingWidth * 2;
					var contentSize = core.Measure(size);
					contentSize.Height += PaddingHeight * 2;
					contentSize.Width += PaddingWidth * 2;
					return contentSize;
				}
			}

			return MBSizeF.Empty;
		}

		protected override void OnLayout(bool changed)
		{
			if (ChildCount > 0)
			{
				var frame = GetRelativeFrame();
				frame.X += PaddingWidth;
				frame.Y += PaddingHeight;
				frame.Height -= PaddingHeight * 2;
				frame.Width -= PaddingWidth * 2;
				GetBaseChildAt(0).SetFrame(frame, false);
			}
		}

		#endregion
	}
}

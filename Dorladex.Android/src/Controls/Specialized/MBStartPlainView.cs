/*
 * Native view that takes whatever size it is offered and stretches its first child, if there is
 * one, over its whole frame; any other children get no frame.
 */
using System;
using Android.Runtime;

namespace Dorladex.Controls.Specialized
{
	internal class MBStartPlainView : MBView
	{
		public MBStartPlainView()
		{
		}

		public MBStartPlainView(IntPtr ptr, JniHandleOwnership ownership) : base(ptr, ownership)
		{
		}

		protected override MBSizeF OnMeasure(MBSizeF size)
		{
			return size;
		}

		protected override void OnLayout(bool changed)
		{
			if(ChildCount > 0)
			{
				MBRectangleF rect = GetRelativeFrame();
				GetChildAt(0).SetFrame(rect, false);
			}
		}
	}
}

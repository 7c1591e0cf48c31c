/*
 * A view that measures to an empty size, so it requests no space of its own.
 */
using System;
using Android.Runtime;

namespace Dorladex.Controls
{
	internal class MBGenericView : MBView
	{
		public MBGenericView()
		{
		}

		public MBGenericView(IntPtr ptr, JniHandleOwnership ownership)
			: base(ptr, ownership)
		{
		}

		protected override MBSizeF OnMeasure(MBSizeF size)
		{
			return MBSizeF.Empty;
		}
	}
}

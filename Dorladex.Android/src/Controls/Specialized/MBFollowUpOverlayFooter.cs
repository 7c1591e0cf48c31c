/*
 * Abstract native view base for follow-up overlay footers, with the usual Android handle
 * constructor.
 */
using System;
using Android.Runtime;

namespace Dorladex.Controls.Specialized
{
	internal abstract class MBFollowUpOverlayFooter : MBView
	{
		public MBFollowUpOverlayFooter()
		{
		}

		public MBFollowUpOverlayFooter(IntPtr ptr, JniHandleOwnership ownership) : base(ptr, ownership)
		{
		}
	}
}

/*
 * OverScroller on the application context, with a shortcut for vertical flings.
 */
using System;
using Android.Content;
using Android.Runtime;
using Android.Widget;

namespace Dorladex.Controls
{
	internal class MBScroller : OverScroller
	{
		public MBScroller() : base(Android.App.Application.Context)
		{
		}

		public MBScroller(IntPtr ptr, JniHandleOwnership ownership) : base(ptr, ownership)
		{
		}

		public void Fling(float start, float velocity, float min, float max)
		{
			// Values are truncated to ints. The x start, velocity and bounds are all zero.
			this.Fling(0, (int)start, 0, (int)velocity, 0, 0, (int)min, (int)max);
		}
	}
}

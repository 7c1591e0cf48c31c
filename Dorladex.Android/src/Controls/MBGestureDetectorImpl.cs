/*
 * Adapts Android's SimpleOnGestureListener callbacks to an IMBGestureDetectorListener by passing
 * on touch coordinates, scroll distances and fling velocities. Each callback returns false when no
 * listener is set. Reset does nothing here and exists for subclasses to override.
 */
using System;
using Android.Views;

namespace Dorladex.Controls
{
	internal class MBGestureDetectorImpl : GestureDetector.SimpleOnGestureListener
	{
		private IMBGestureDetectorListener listener;

		public MBGestureDetectorImpl(IMBGestureDetectorListener listener)
		{
			this.listener = listener;
		}

		public MBGestureDetectorImpl(IntPtr ptr, Android.Runtime.JniHandleOwnership ownership)
			: base(ptr, ownership)
		{
		}

		public virtual void Reset()
		{
		}

		public override bool OnDown(MotionEvent e)
		{
			return listener != null
				? listener.OnTouchDown(e.GetX(), e.GetY())
				: false;
		}

		public override bool OnFling(MotionEvent e1, MotionEvent e2, float velocityX, float velocityY)
		{
			return listener != null
				? listener.OnTouchFling(velocityX, velocityY)
				: false;
		}

		public override bool OnScroll(MotionEvent e1, MotionEvent e2, float distanceX, float distanceY)
		{
			// e1 may be null, so the position comes from e2 instead; with both null, the scroll is
			// reported as not handled.
			MotionEvent e = e1 ?? e2;
			if (e == null) return false;
			return listener != null
				? listener.OnTouchScroll(e.GetX(), e.GetY(), distanceX, distanceY)
				: false;
		}

		public override bool OnSingleTapUp(MotionEvent e)
		{
			return listener != null
				? listener.OnTouchTap(e.GetX(), e.GetY())
				: false;
		}
	}
}

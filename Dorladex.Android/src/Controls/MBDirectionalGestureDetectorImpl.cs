/*
 * Gesture listener that locks each gesture to one axis. The first scroll compares the absolute
 * horizontal and vertical distances and fixes the direction. Later scrolls, and the fling, are
 * then reported only along that axis. The lock stays set until Reset puts it back to None; without
 * that call, the next gesture inherits the previous axis. With directionality turned off, every
 * call falls through to the base listener's two-axis callbacks.
 */
using System;
using Android.Views;

namespace Dorladex.Controls
{
	internal class MBDirectionalGestureDetectorImpl : MBGestureDetectorImpl
	{
		private IMBDirectionalGestureDetectorListener listener;
		private MBDirectionalGestureDirection direction;
		private bool isDirectionalityEnabled;

		public MBDirectionalGestureDetectorImpl(IMBDirectionalGestureDetectorListener listener)
			: base(listener)
		{
			isDirectionalityEnabled = true;
			this.listener = listener;
		}

		/// <summary>
		/// Here isDirectionalityEnabled keeps its default of false and listener stays null, so
		/// calls go to the base handlers.
		/// </summary>
		public MBDirectionalGestureDetectorImpl(IntPtr ptr, Android.Runtime.JniHandleOwnership ownership)
			: base(ptr, ownership)
		{
		}

		public bool IsDirectionalityEnabled
		{
			get
			{
				return isDirectionalityEnabled;
			}
			set
			{
				isDirectionalityEnabled = value;
			}
		}

		public override void Reset()
		{
			direction = MBDirectionalGestureDirection.None;
		}

		public override bool OnFling(MotionEvent e1, MotionEvent e2, float velocityX, float velocityY)
		{
			if (isDirectionalityEnabled)
			{
				// A fling with no locked axis, meaning no scroll has been seen since Reset,
				// returns false and does not reach any callback.
				if (direction == MBDirectionalGestureDirection.Horizontal)
				{
					return listener != null
						? listener.OnTouchHorizontalFling(velocityX)
						: false;
				}
				return (direction == MBDirectionalGestureDirection.Vertical
					? listener != null
						? listener.OnTouchVerticalFling(velocityY)
						: false
					: false);
			}
			return base.OnFling(e1, e2, velocityX, velocityY);
		}

		public override bool OnScroll(MotionEvent e1, MotionEvent e2, float distanceX, float distanceY)
		{
			if (isDirectionalityEnabled)
			{
				// e1 may be null, so e2 supplies the reported position instead; with both null,
				// the scroll is not handled.
				MotionEvent e = e1 ?? e2;
				if (e == null) return false;
				if (direction == MBDirectionalGestureDirection.None)
				{
					// Ties resolve to vertical. For example, distanceX 3 and distanceY -3 give 3 >
					// 3, which is false, so the direction becomes Vertical.
					direction = Math.Abs(distanceX) > Math.Abs(distanceY)
						? MBDirectionalGestureDirection.Horizontal
						: MBDirectionalGestureDirection.Vertical;
				}
				if (direction == MBDirectionalGestureDirection.Horizontal)
				{
					return listener != null
						? listener.OnTouchHorizontalScroll(e.GetX(), distanceX)
						: false;
				}
				return listener != null
					? listener.OnTouchVerticalScroll(e.GetY(), distanceY)
					: false;
			}
			return base.OnScroll(e1, e2, distanceX, distanceY);
		}

		private enum MBDirectionalGestureDirection
		{
			None,
			Horizontal,
			Vertical
		}
	}
}

/*
 * Dimming layer behind the action sheet. It measures to the full size it is offered and starts
 * fully transparent over a black background. Every touch is fed to a gesture detector. Each
 * gesture callback reports the touch as handled, and lifting a finger asks the page to hide the
 * action sheet with animation.
 */
using System;
using Android.Graphics;
using Android.Views;

namespace Dorladex.Controls
{
	internal class MBActionSheetOverlay : MBView, IMBGestureDetectorListener
	{
		#region Members

		private MBGestureDetector detector;
		private MBPage page;

		#endregion

		#region Constructors

		public MBActionSheetOverlay(MBPage page)
		{
			Opacity = 0f;
			this.SetBackground(Colors.Black);
			detector = new MBGestureDetector(this);
			this.page = page;
		}


		public MBActionSheetOverlay(IntPtr ptr, Android.Runtime.JniHandleOwnership ownership)
			: base(ptr, ownership) { }

		#endregion

		#region Events

		protected override bool OnTouchEvent(MBTouchEvent e)
		{
            // Asks parent views not to intercept the rest of this touch stream, so touches on the
            // overlay stay with it.
            RequestDisallowInterceptTouchEvent(true);

            if (detector != null)
            {
                return detector.OnTouchEvent(e);
            }

            return false;
		}

		protected override void OnDisposed()
		{
			if (detector != null)
			{
				detector.Dispose();
				detector = null;
			}
	
			base.OnDisposed();
		}

		protected override MBSizeF OnMeasure(MBSizeF size)
		{
			return new MBSizeF(size.Width, size.Height);
		}

		#endregion

		#region Touch
		bool IMBGestureDetectorListener.OnTouchCancel(float x, float y)
		{
			return true;
		}

		bool IMBGestureDetectorListener.OnTouchDown(float x, float y)
		{
			return true;
		}

		bool IMBGestureDetectorListener.OnTouchFling(float velocityX, float velocityY)
		{
			return true;
		}

		bool IMBGestureDetectorListener.OnTouchTap(float x, float y)
		{
			return true;
		}

		bool IMBGestureDetectorListener.OnTouchScroll(float x, float y, float distanceX, float distanceY)
		{
			return true;
		}

		bool IMBGestureDetectorListener.OnTouchUp(float x, float y)
		{
			// A touch ending on the overlay dismisses the sheet, whether it was a tap or a drag.
			page.HideActionSheet(true);

			return true;
		}
		#endregion
	}
}

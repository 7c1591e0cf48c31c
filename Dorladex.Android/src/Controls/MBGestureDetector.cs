/*
 * Wraps Android touch input in three types. MBTouchEvent reads a MotionEvent and tests press and
 * long-press states. MBTouchVelocityTracker wraps a pooled VelocityTracker. MBGestureDetector
 * feeds events to a GestureDetectorCompat whose callbacks go to MBGestureDetectorImpl, and after
 * the compat detector has seen up and cancel events, it also passes them to the listener and
 * resets the impl.
 */
using System;
using Android.Views;

using GDCompat = Android.Support.V4.View.GestureDetectorCompat;

namespace Dorladex.Controls
{
	internal class MBTouchEvent
	{
		private MotionEvent ev;

		public MBTouchEvent(MotionEvent ev)
		{
			this.ev = ev;
		}

		public MBTouchEventAction Action
		{
			// Casts the raw action value, so the enum values must line up with the
			// MotionEventActions codes.
			get { return (MBTouchEventAction)ev.Action; }
		}

		public float GetX()
		{
			return ev.GetX();
		}

		public float GetY()
		{
			return ev.GetY();
		}

		public MotionEvent MotionEvent
		{
			get { return ev; }
		}

		private static readonly float Slop = 8.0f;

		public bool IsPressed(MBView view)
		{
			switch (this.Action)
			{
				case MBTouchEventAction.Down:
					return true;

				case MBTouchEventAction.Up:
				case MBTouchEventAction.Cancel:
					return false;

				case MBTouchEventAction.Move:
					MBRectangleF frame = view.GetRelativeFrame();
					float x = this.GetX();
					float y = this.GetY();

					// A move stays pressed within 8 pixels outside the view's own frame, in local
					// coordinates. For a width of 100, x runs from -8 up to, but not including,
					// 108.
					return x >= -Slop && y >= -Slop && x < frame.Width + Slop && y < frame.Height + Slop;

				default:
					return false;
			};
		}

		public bool IsLongPressed()
		{
			// True only on the up event, and only when the touch lasted at least the system
			// long-press timeout in milliseconds.
			if (this.Action == MBTouchEventAction.Up && (ev.EventTime - ev.DownTime) >= ViewConfiguration.LongPressTimeout)
			{
				return true;
			}

			return false;
		}
	}

	internal class MBTouchVelocityTracker
	{
		private VelocityTracker tracker;

		public MBTouchVelocityTracker()
		{
			// Obtain takes a tracker from the platform pool.
			this.tracker = VelocityTracker.Obtain();
		}

		public float VelocityX
		{
			get { return tracker.XVelocity; }
		}

		public void AddMovement(MBTouchEvent ev)
		{
			tracker.AddMovement(ev.MotionEvent);
		}

		public void Clear()
		{
			tracker.Clear();
		}

		public void ComputeVelocity(int units)
		{
			// Must run before VelocityX is read. Units of 1000 give pixels per second.
			tracker.ComputeCurrentVelocity(units);
		}
	}

	internal class MBGestureDetector : IDisposable
	{
		private IMBGestureDetectorListener listener;
		private MBGestureDetectorImpl impl;

		private GDCompat compat;
		private bool disposed;

		public MBGestureDetector(IMBGestureDetectorListener listener) : this(listener, new MBGestureDetectorImpl(listener))
		{
		}

		protected MBGestureDetector(IMBGestureDetectorListener listener, MBGestureDetectorImpl impl)
		{
			compat = new GDCompat(Android.App.Application.Context, impl);
			// Long-press detection is turned off in the compat detector.
			compat.IsLongpressEnabled = false;
			this.impl = impl;
			this.listener = listener;
		}

		protected MBGestureDetectorImpl Impl
		{
			get { return impl; }
		}

		public bool OnTouchEvent(MBTouchEvent ev)
		{
			return OnTouchEvent(ev.MotionEvent);
		}

		public bool OnTouchEvent(MotionEvent ev)
		{
			if (disposed)
			{
				// After Dispose, touches are reported as consumed and go nowhere.
				return true;
			}

			Controllers.DorladexController controller = DorladexApplication.Current.Controller;
			// Returning here means the compat detector never sees these events either.
			if (controller != null && controller.IsAnimationRunning)
			{
				// Do not allow interaction when animations are running
				return true;
			}

			bool consumed = compat.OnTouchEvent(ev);

			switch (ev.Action)
			{
				case MotionEventActions.Up:
					consumed |= listener.OnTouchUp(ev.GetX(), ev.GetY());
					// Reset runs after the listener, so the impl's gesture state starts fresh for
					// the next touch.
					impl.Reset();
					break;

				case MotionEventActions.Cancel:
					consumed |= listener.OnTouchCancel(ev.GetX(), ev.GetY());
					impl.Reset();
					break;
			}

			return consumed;
		}

		public void Dispose()
		{
			disposed = true;
			if (compat != null)
			{
				compat.Dispose();
				compat = null;
			}
		}
	}
}

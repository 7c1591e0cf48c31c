/*
 * Runs a fling as a runnable posted on a view. A Scroller computes the decelerating position
 * between min and max from a start position and a velocity. Each animation frame reports the
 * current x to the callback until the fling ends, and AnimationEnd is then raised.
 */
using System;
using Android.Views;
using Android.Widget;
using Android.Support.V4.View;
using Android.Runtime;

namespace Dorladex.Controls
{
	/// <summary>
	/// Black magic fling animation.
	/// </summary>
	internal class MBFlingAnimation : MBBaseRunnerAnimation
	{
		#region Fields
		
		Scroller scroller;
		Android.Views.View view;
		float start;
		float velocity;
		float min;
		float max;
		Action<int> callback;
		int duration;
		bool running;
		bool disposed;
		
		#endregion

		#region Constructors
		
		public MBFlingAnimation (Android.Views.View view, float start, float velocity, float min, float max, Action<int> callback)
		{
			// This first fling is run only to read the duration the Scroller computes, and is then
			// stopped; the real fling starts on the first run.
			this.scroller = new Scroller (DorladexApplication.Current);
			this.scroller.Fling ((int)start, 0, (int)velocity, 0, (int)min, (int)max, 0, 0);
			this.duration = scroller.Duration;
			this.scroller.ForceFinished (true);
			
			this.callback = callback;
			this.max = max;
			this.min = min;
			this.start = start;
			this.velocity = velocity;
			this.view = view;
		}
		
		public MBFlingAnimation (IntPtr handle, JniHandleOwnership transfer)
			: base (handle, transfer)
		{
		}

		#endregion

		#region IMBAnimation

		public override int Duration {
			get { return duration; }
		}
		
		public override void Start ()
		{
			// The first run happens after Delay milliseconds.
			view.PostDelayed (this, Delay);
		}
		
		#endregion
		
		#region MBBaseRunnerAnimation overrides
		
		protected override void OnRun ()
		{
			if (disposed || scroller == null) {
				return;
			}
			
			// The first run only starts the fling and schedules the next frame, so the callback
			// receives its first value one frame later.
			if (!running) {
				this.running = true;
				this.scroller.Fling ((int)start, 0, (int)this.velocity, 0, (int)this.min, (int)max, 0, 0);
				ViewCompat.PostOnAnimation (view, this);
				return;
			}
			
			if (this.scroller.ComputeScrollOffset ()) {
				callback (scroller.CurrX);
				ViewCompat.PostOnAnimation (view, this);
				return;
			}
			
			OnCompleted ();
		}
		
		protected override void OnCanceled ()
		{
			view.RemoveCallbacks (this);
			base.OnCanceled ();
		}
		
		protected override void OnDisposed ()
		{
			// The flag makes any run still in the queue return at once.
			disposed = true;
			view.RemoveCallbacks (this);
			
			if (scroller != null) {
				scroller.Dispose ();
				scroller = null;
			}
			
			callback = null;
			view = null;
			
			base.OnDisposed ();
		}
		
		#endregion
		
	}
}

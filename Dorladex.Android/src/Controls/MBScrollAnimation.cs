/*
 * Uses the ValueAnimator only as a frame clock. The first frame starts a Scroller over delta
 * pixels for the given duration. Later frames pass the Scroller's current x to the callback while
 * it is still moving. The animator's own progress value is ignored.
 */
using System;
using Android.Widget;
using Android.Content;
using Android.Runtime;

namespace Dorladex.Controls
{
	internal class MBScrollAnimation : MBBaseAnimation
	{
		#region Fields
		
		Scroller scroller;
		float start;
		float delta;
		Action<int> callback;
		TimeSpan duration;
		bool running;
		
		#endregion

		#region Constructors
		
		public MBScrollAnimation (float start, float delta, Action<int> callback, TimeSpan duration)
		{
			this.callback = callback;
			this.delta = delta;
			this.duration = duration;
			this.scroller = new Scroller (Android.App.Application.Context);
			this.start = start;
		}
		
		public MBScrollAnimation (IntPtr handle, JniHandleOwnership transfer)
				: base (handle, transfer)
		{
		}

		#endregion

		#region MBBaseAnimation overrides

		protected override void OnUpdate (float progress)
		{
			// Because the Scroller starts on the first update rather than in the constructor, its
			// clock begins when frames actually begin.
			if (!running) {
				this.running = true;
				this.scroller.StartScroll ((int)start, 0, (int)delta, 0, (int)duration.TotalMilliseconds);

			} else if (scroller.ComputeScrollOffset ()) {
				callback (scroller.CurrX);
			}
		}
		
		protected override void OnDisposed ()
		{
			if (scroller != null) {
				
				scroller.Dispose ();
				scroller = null;
				
			}
			
			callback = null;
			
			base.OnDisposed ();
		}

		#endregion
	}
}

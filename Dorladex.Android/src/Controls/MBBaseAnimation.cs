/*
 * Wraps a ValueAnimator that runs from 0 to 1 and listens to its own events. Each frame's animated
 * fraction becomes an OnUpdate call for subclasses, and the start and end events become OnStarted
 * and OnStopped. Updates are forwarded only after the start callback has fired. Disposing calls
 * OnDisposed before the Java object is released.
 */
using System;
using Android.Animation;
using Android.Runtime;

namespace Dorladex.Controls
{
	/// <summary>
	/// Base animation.
	/// </summary>
	internal abstract class MBBaseAnimation : ValueAnimator, Android.Animation.Animator.IAnimatorListener, ValueAnimator.IAnimatorUpdateListener
	{
		#region Fields

		bool started;

		#endregion

		#region Constructors
		
		public MBBaseAnimation()
		{
			// Only this constructor makes the object receive its own callbacks; the Java-handle
			// constructor registers no listeners.
			this.AddListener (this);
			AddUpdateListener (this);
			SetFloatValues (0, 1);
		}
		
		public MBBaseAnimation (IntPtr handle, JniHandleOwnership transfer)
			: base (handle, transfer)
		{
		}

		#endregion
		
		#region ValueAnimator overrides

		public void OnAnimationUpdate (ValueAnimator animation)
		{
			// Frames that arrive before OnAnimationStart sets the flag are dropped.
			if (started) {
				OnUpdate (animation.AnimatedFraction);
			}
		}

		#endregion

		#region IAnimatorListener
		
		public void OnAnimationCancel (Android.Animation.Animator animation)
		{
		}

		public void OnAnimationEnd (Android.Animation.Animator animation)
		{
			this.OnStopped ();
		}

		public void OnAnimationRepeat (Android.Animation.Animator animation)
		{
		}

		public void OnAnimationStart (Android.Animation.Animator animation)
		{
			started = true;
			this.OnStarted ();
		}
		
		#endregion

		#region Virtual methods
		
		protected virtual void OnCompleted ()
		{
		}
		
		protected virtual void OnStarted ()
		{
		}
		
		protected virtual void OnStopped ()
		{
		}
		
		protected virtual void OnDisposed ()
		{
		}
		
		#endregion

		#region ValueAnimator overrides
		
		protected override void Dispose (bool disposing)
		{
			this.OnDisposed ();
			base.Dispose (disposing);
		}
		
		#endregion

		#region MBBaseAnimation overrides
		
		protected abstract void OnUpdate (float progress);
		
		#endregion
		
	}
}

using System;
using Android.Runtime;

namespace Dorladex.Controls
{
	/// <summary>
	/// Base runner animation.
	/// </summary>
	internal abstract class MBBaseRunnerAnimation : Java.Lang.Object, Java.Lang.IRunnable, IMBAnimation
	{
		#region Fields
		
		int delay;
		bool canceled;
		
		#endregion
		
		#region Properties

		public event EventHandler AnimationEnd;

		/// <summary>
		/// Gets a value indicating whether the animation was canceled.
		/// </summary>
		public bool Canceled {
			get { return canceled; }
		}
		
		/// <summary>
		/// Gets or sets the delay.
		/// </summary>
		public virtual int Delay {
			get { return delay; }
			set { delay = value; }
		}
		
		/// <summary>
		/// Gets the duration.
		/// </summary>
		public abstract int Duration { get; }
		
		#endregion

		#region Constructors
		
		protected MBBaseRunnerAnimation ()
		{
		}

		protected MBBaseRunnerAnimation (IntPtr handle, JniHandleOwnership transfer)
			: base (handle, transfer)
		{
		}
		
		#endregion

		#region IRunnable implementation
		
		void Java.Lang.IRunnable.Run ()
		{
			this.OnRun ();
		}
		
		#endregion

		#region IMBAnimation implementation
		
		/// <summary>
		/// Starts the animation.
		/// </summary>
		public abstract void Start ();
		
		/// <summary>
		/// Cancels the animation.
		/// </summary>
		public void Cancel ()
		{
			// Cancelling raises AnimationEnd by default through OnCompleted; Canceled tells
			// listeners the two cases apart.
			canceled = true;
			this.OnCanceled ();
		}
		
		#endregion

		#region IDisposable implementation
		
		/// <summary>
		/// Releases all resources.
		/// </summary>
		public new void Dispose ()
		{
			// Subclass cleanup runs before the Java peer is released.
			this.OnDisposed ();
			base.Dispose ();
		}
		
		#endregion

		#region Virtual methods
		
		protected virtual void OnRun ()
		{
		}
		
		protected virtual void OnCanceled ()
		{
			OnCompleted ();
		}
		
		protected virtual void OnCompleted ()
		{
			var evt = AnimationEnd;
			if (evt != null) {
				evt (this, EventArgs.Empty);
			}
		}
		
		protected virtual void OnDisposed ()
		{
		}
		
		#endregion
		
	}
}

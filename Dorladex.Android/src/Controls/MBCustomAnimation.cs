/*
 * Animation that hands each frame's progress, from 0 to 1, to a callback supplied by the caller;
 * the Java-handle constructor leaves the callback unset.
 */
using System;
using Android.Runtime;

namespace Dorladex.Controls
{
	/// <summary>
	/// Custom animation.
	/// </summary>
	internal class MBCustomAnimation : MBBaseAnimation
	{
		#region Fields

		Action<float> callback;
		
		#endregion

		#region Constructors
		
		public MBCustomAnimation(Action<float> callback)
		{
			this.callback = callback;
		}
		public MBCustomAnimation (IntPtr handle, JniHandleOwnership transfer)
			: base (handle, transfer)
		{
		}
		
		#endregion

		#region MBBaseAnimation overrides

		protected override void OnUpdate (float progress)
		{
			callback (progress);
		}

		#endregion
	}
}

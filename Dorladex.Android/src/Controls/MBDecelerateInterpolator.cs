/*
 * Exposes Android's DecelerateInterpolator through IMBInterpolator; the factor constructor passes
 * its deceleration factor to the base class, and the parameterless one keeps the default.
 */
using System;
using Android.Views.Animations;
using Android.Runtime;

namespace Dorladex.Controls
{
	/// <summary>
	/// Decelerate interpolates the animation rate.
	/// </summary>
	internal class MBDecelerateInterpolator : DecelerateInterpolator, IMBInterpolator
	{
		#region Constructors

		public MBDecelerateInterpolator ()
		{
		}

		public MBDecelerateInterpolator (float factor)
			: base (factor)
		{
		}

		public MBDecelerateInterpolator (IntPtr ptr, JniHandleOwnership ownership)
			: base (ptr, ownership)
		{
		}

		#endregion
	}
}

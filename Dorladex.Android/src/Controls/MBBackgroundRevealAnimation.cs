using System;
using Android.Runtime;

namespace Dorladex.Controls
{
	/// <summary>
	/// Reveals an animated background's panel from nothing to its full height.
	/// </summary>
	internal class MBBackgroundRevealAnimation : MBBaseAnimation
	{
		MBAnimatedBackgroundView view;

		public MBBackgroundRevealAnimation(MBAnimatedBackgroundView view)
		{
			this.view = view;
		}

		public MBBackgroundRevealAnimation(IntPtr handle, JniHandleOwnership transfer)
			: base(handle, transfer)
		{
		}

		protected override void OnUpdate(float progress)
		{
			view.Revealed = progress;
		}
	}
}

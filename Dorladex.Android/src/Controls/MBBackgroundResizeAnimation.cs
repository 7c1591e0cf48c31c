using System;
using Android.Runtime;

namespace Dorladex.Controls
{
	/// <summary>
	/// Changes the height of an animated background's panel to a new height, given unscaled.
	/// </summary>
	internal class MBBackgroundResizeAnimation : MBBaseAnimation
	{
		MBAnimatedBackgroundView view;
		float height;
		float heightStart;

		public MBBackgroundResizeAnimation(MBAnimatedBackgroundView view, float height)
		{
			this.view = view;
			this.height = MBMetrics.Scale(height);
		}

		public MBBackgroundResizeAnimation(IntPtr handle, JniHandleOwnership transfer)
			: base(handle, transfer)
		{
		}

		protected override void OnStarted()
		{
			// The start height is read when the animation starts, after any earlier step.
			heightStart = view.PanelHeight;
		}

		protected override void OnUpdate(float progress)
		{
			view.PanelHeight = heightStart + (height - heightStart) * progress;
		}
	}
}

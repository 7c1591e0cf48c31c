/*
 * Wraps an animated background view as a control and exposes its colour, passing changes to the
 * view and notifying bindings only on real changes.
 */
namespace Dorladex.Controls
{
	/// <summary>
	/// Wrapper control over an MBAnimatedBackgroundView.
	/// </summary>
	internal sealed class AnimatedBackgroundView
		: Control<MBAnimatedBackgroundView>
	{
		public AnimatedBackgroundView()
			: base(new MBAnimatedBackgroundView())
		{
		}

		public MBColor Color
		{
			get
			{
				return View.Color;
			}
			set
			{
				// An equal colour is skipped, so assigning the same value raises no Color change
				// notification.
				if (!MBColor.Equals(View.Color, value))
				{
					View.Color = value;
					OnPropertyChanged("Color");
				}
			}
		}
	}
}

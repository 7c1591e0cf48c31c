/*
 * Control wrapper around MBSecureFollowUpOverlayFooter that exposes its Stage and Text as bindable
 * properties. Each property forwards to the native view and raises a change notice only when the
 * value differs. Assigning a binding disposes the old one, points the new one at the matching
 * property and pushes its current value at once. OnDisposed clears both bindings, which disposes
 * them.
 */
using Dorladex.Data;

namespace Dorladex.Controls.Specialized
{
	internal class SecureFollowUpOverlayFooter : FollowUpOverlayFooter
	{
		Binding stageBinding;
		Binding textBinding;

		public SecureFollowUpOverlayFooter() : base(new MBSecureFollowUpOverlayFooter())
		{
		}

		/// <summary>
		/// Typed access to the native footer created in the constructor and passed to the base.
		/// </summary>
		public new MBSecureFollowUpOverlayFooter View => (MBSecureFollowUpOverlayFooter)base.View;

		public int Stage
		{
			get { return View.Stage; }
			set
			{
				if(View.Stage != value)
				{
					View.Stage = value;
					OnPropertyChanged(nameof(Stage));
				}
			}
		}

		public Binding StageBinding
		{
			get { return stageBinding; }
			set
			{
				if(stageBinding != value)
				{
					stageBinding?.Dispose();
					stageBinding = value;
					if(stageBinding != null)
					{
						stageBinding.Target = this;
						stageBinding.TargetPath = nameof(Stage);
						stageBinding.UpdateTarget();
					}
					OnPropertyChanged(nameof(StageBinding));
				}
			}
		}

		public string Text
		{
			get { return View.Text; }
			set
			{
				if(View.Text != value)
				{
					View.Text = value;
					OnPropertyChanged(nameof(Text));
				}
			}
		}

		public Binding TextBinding
		{
			get { return textBinding; }
			set
			{
				if(textBinding != value)
				{
					textBinding?.Dispose();
					textBinding = value;
					if(textBinding != null)
					{
						textBinding.Target = this;
						textBinding.TargetPath = nameof(Text);
						textBinding.UpdateTarget();
					}
					OnPropertyChanged(nameof(TextBinding));
				}
			}
		}

		protected override void OnDisposed()
		{
			// Setting each binding to null goes through its setter, which disposes the binding.
			StageBinding = null;
			TextBinding = null;
			base.OnDisposed();
		}
	}
}

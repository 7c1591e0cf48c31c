/*
 * Wraps an MBLogoProgress view as a bindable control. Logo and Overlay read and write straight
 * through to the view, and they raise a change notification only when the image differs. Each
 * Binding property attaches a binding that drives the image property of the same name.
 */
using System;

namespace Dorladex.Controls
{
	internal class LogoProgress : Control<MBLogoProgress>
	{
		public LogoProgress()
			: base(new MBLogoProgress())
		{
		}

		public MBImage Logo
		{
			get
			{
				return View.Logo;
			}
			set
			{
				if (!MBImage.Equals(View.Logo, value))
				{
					View.Logo = value;
					OnPropertyChanged("Logo");
				}
			}
		}

		private Dorladex.Data.Binding logoBinding;
		public Dorladex.Data.Binding LogoBinding
		{
			get
			{
				return logoBinding;
			}
			set
			{
				// Replacing a binding disposes the old one first. The new one targets this
				// control, and UpdateTarget pushes its current value into the image at once.
				if (logoBinding != value)
				{
					if (logoBinding != null)
						logoBinding.Dispose();

					logoBinding = value;

					if (logoBinding != null)
					{
						logoBinding.Target = this;
						logoBinding.TargetPath = "Logo";
						logoBinding.UpdateTarget();
					}

					OnPropertyChanged("LogoBinding");
				}
			}
		}

		public MBImage Overlay
		{
			get
			{
				return View.Overlay;
			}
			set
			{
				if (!MBImage.Equals(View.Overlay, value))
				{
					View.Overlay = value;
					OnPropertyChanged("Overlay");
				}
			}
		}

		private Dorladex.Data.Binding overlayBinding;
		public Dorladex.Data.Binding OverlayBinding
		{
			get
			{
				return overlayBinding;
			}
			set
			{
				if (overlayBinding != value)
				{
					if (overlayBinding != null)
						overlayBinding.Dispose();

					overlayBinding = value;

					if (overlayBinding != null)
					{
						overlayBinding.Target = this;
						overlayBinding.TargetPath = "Overlay";
						overlayBinding.UpdateTarget();
					}

					OnPropertyChanged("OverlayBinding");
				}
			}
		}

		protected override void OnDisposed()
		{
			// Nulling both bindings goes through the setters, so each binding is disposed.
			LogoBinding = null;
			OverlayBinding = null;

			base.OnDisposed();
		}
	}
}

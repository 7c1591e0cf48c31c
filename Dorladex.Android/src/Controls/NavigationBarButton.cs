/*
 * Wraps an MBNavigationBarButton in a Control, forwarding text, image, enabled state and sound to
 * it as properties that raise change notifications, and runs a command when it is clicked. Each
 * Binding property disposes the old binding, then points the new one at this control under the
 * matching property name and pushes the current source value with UpdateTarget. Disposal detaches
 * the click handler and sets every binding to null through its setter, so each old binding is
 * disposed.
 */
using System;

using Dorladex.Data;

namespace Dorladex.Controls
{
	abstract class NavigationBarButton : Control<MBNavigationBarButton>
	{
		// Private Fields

		private Binding imageBinding;
		private Binding textBinding;
		private Binding enabledBinding;

		private ICommand command;

		// Protected Constructors

		protected NavigationBarButton (MBNavigationBarButtonType type)
			: base(new MBNavigationBarButton(type))
		{
			// Subscribed once here and removed in OnDisposed.
			View.Clicked += OnButtonClicked;
		}

		// Public Properties

		public ICommand Command {
			get { return command; }
			set {
				if (value != command) {
					command = value;

					OnPropertyChanged("Command");
				}
			}
		}

		public bool IsEnabled {
			get { return View.GetEnabled (); }
			set {
				if (IsEnabled != value) {
					View.SetEnabled (value);

					OnPropertyChanged("IsEnabled");
				}
			}
		}

		public Binding IsEnabledBinding {
			get { return enabledBinding; }
			set {
				if (value != enabledBinding) {
					if (enabledBinding != null)
						enabledBinding.Dispose ();

					enabledBinding = value;

					if (enabledBinding != null) {
						enabledBinding.Target = this;
						enabledBinding.TargetPath = "IsEnabled";
						enabledBinding.UpdateTarget ();
					}
				}
			}
		}

		public MBSound Sound {
			get { return View.Sound; }
			set {
				if (View.Sound != value) {
					View.Sound = value;

					OnPropertyChanged("Sound");
				}
			}
		}

		public MBImage Image {
			get { return View.Image; }
			set {
				if (!MBImage.Equals(View.Image, value)) {
					// The view throws InvalidOperationException unless the button was built with
					// the Image type.
					View.Image = value;

					OnPropertyChanged("Image");
				}
			}
		}

		public Binding ImageBinding {
			get { return imageBinding; }
			set {
				if (imageBinding != value) {
					if (imageBinding != null)
						imageBinding.Dispose ();

					imageBinding = value;

					if (imageBinding != null) {
						imageBinding.Target = this;
						imageBinding.TargetPath = "Image";
						imageBinding.UpdateTarget ();
					}

					OnPropertyChanged("ImageBinding");
				}
			}
		}

		public string Text {
			get { return View.Text; }
			set {
				if (value != View.Text) {
					View.Text = value;

					OnPropertyChanged("Text");
				}
			}
		}

		public Binding TextBinding {
			get { return textBinding; }
			set {
				if (value != textBinding) {
					if (textBinding != null)
						textBinding.Dispose ();

					textBinding = value;

					if (textBinding != null) {
						textBinding.Target = this;
						textBinding.TargetPath = "Text";
						textBinding.UpdateTarget ();
					}

					OnPropertyChanged("TextBinding");
				}
			}
		}

		// Protected Methods

		protected override void OnDisposed ()
		{
			command = null;

			View.Clicked -= OnButtonClicked;

			// Going through the setters rather than the fields disposes each binding.
			ImageBinding = null;
			IsEnabledBinding = null;
			TextBinding = null;

			base.OnDisposed ();
		}

		// Private Methods

		private void OnButtonClicked (object sender, EventArgs e)
		{
			// Copied to a local so the null check and the call see the same command; it is
			// executed with no parameter.
			ICommand command = this.command;
			if (command != null)
				command.Execute (null);
		}
	}
}

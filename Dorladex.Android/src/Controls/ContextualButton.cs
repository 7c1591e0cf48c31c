/*
 * Wraps an MBContextualButton view. Clicks run Command with a null parameter, Image reads and
 * writes the view's image, and ImageBinding keeps that image updated. The click handler is
 * attached on construction and detached on disposal.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.Util;

using Dorladex.Data;

namespace Dorladex.Controls
{
	class ContextualButton : Control<MBContextualButton>
	{
        ICommand command;

		Binding imageBinding;

        public ContextualButton()
			: base(new MBContextualButton())
		{
			InitializeTheme();
		}

        public ICommand Command
        {
            get { return command; }
            set
            {
                if (command != value)
                {
                    command = value;
                    OnPropertyChanged("Command");
                }
            }
        }

		public MBImage Image
		{
			get { return this.View.Image; }
			set 
			{
				if (!MBImage.Equals(this.View.Image, value))
				{
					this.View.Image = value;
					OnPropertyChanged("Image");
				}
			}
		}

		public Binding ImageBinding
		{
			get { return imageBinding; }
			set
			{
				if (imageBinding != value)
				{
					// A replaced binding is disposed. The new one targets Image, and UpdateTarget
					// pushes its current value at once.
					if (imageBinding != null)
					{
						imageBinding.Dispose();
					}

					imageBinding = value;

					if (imageBinding != null)
					{

						imageBinding.Target = this; 
						imageBinding.TargetPath = "Image";
						imageBinding.UpdateTarget();
					}

					OnPropertyChanged("ImageBinding");
				}
			}
		}

        public NavigationBarButton ToNavigationBarButton()
        {
            // The field is cleared without disposing, so the binding moves to the returned button
            // and is not disposed when this control later disposes.
            var binding = this.imageBinding;
            this.imageBinding = null;
            return new NavigationBarImageButton()
            {
                Command = this.Command,
				Image = this.Image,
				ImageBinding = binding,
				IsVisible = this.IsVisible,
				IsVisibleBinding = this.IsVisibleBinding
            };
        }

		protected override void OnDisposed() 
		{
			ImageBinding = null;
			View.Clicked -= OnClicked;
			base.OnDisposed();
		}

		void OnClicked(object sender, EventArgs e)
		{
			// Reading the field once makes the null check and Execute use the same command.
			var cmd = this.command;
			if (cmd != null)
			{
				cmd.Execute(null);
			}
		}

		void InitializeTheme()
		{
			this.View.Clicked += OnClicked;
		}
	}
}

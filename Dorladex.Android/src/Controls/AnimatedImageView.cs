using System;
using Dorladex.Data;

namespace Dorladex.Controls
{
	/// <summary>
	/// Representation of a <see cref="MBAnimatedImageView" />.
	/// </summary>
	class AnimatedImageView : Control<MBAnimatedImageView>
	{
		#region Constructors

		/// <summary>
		/// Constructor.
		/// </summary>
		public AnimatedImageView()
			: base(new MBAnimatedImageView())
		{
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="path">Base path to the frames.</param>
		/// <param name="frames">Amount of frames (starts with first @ 0).</param>
		public AnimatedImageView(string path, int frames)
			: base(new MBAnimatedImageView(path, frames))
		{
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="path">Base path to the frames.</param>
		/// <param name="frames">Amount of frames (starts with first @ 0).</param>
		/// <param name="fps">Frames per second.</param>
		public AnimatedImageView(string path, int frames, float fps)
			: base(new MBAnimatedImageView(path, frames, fps))
		{
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="image">Animated image.</param>
		public AnimatedImageView(MBAnimatedImage image)
			: base(new MBAnimatedImageView(image))
		{
		}
		#endregion

		#region Properties

		/// <summary>
		/// Gets or sets whether the image will play automatically upon creation.
		/// Setting this to <c>false</c> means that the image must be manually started.
		/// </summary>
		public bool AutomaticPlayback
		{
			get { return View.AutomaticPlayback; }
			set
			{
				if (View.AutomaticPlayback != value)
				{
					View.AutomaticPlayback = value;
					OnPropertyChanged(nameof(AutomaticPlayback));
				}
			}
		}
		/// <summary>
		/// Gets or sets the data binding which populates <see cref="AutomaticPlayback" />.
		/// </summary>
		public Binding AutomaticPlaybackBinding
		{
			get { return automaticPlaybackBinding; }
			set
			{
				if (automaticPlaybackBinding != value)
				{
					// Each binding setter disposes the old binding, so this control owns any
					// binding assigned.
					if (automaticPlaybackBinding != null) automaticPlaybackBinding.Dispose();

					automaticPlaybackBinding = value;

					if (automaticPlaybackBinding != null)
					{
						automaticPlaybackBinding.Target = this;
						automaticPlaybackBinding.TargetPath = nameof(AutomaticPlayback);
						// Applies the current source value immediately.
						automaticPlaybackBinding.UpdateTarget();
					}

					OnPropertyChanged(nameof(AutomaticPlaybackBinding));
				}
			}
		}

		/// <summary>
		/// Gets or sets the animated image.
		/// </summary>
		public MBAnimatedImage Image
		{
			get { return View.Image; }
			set
			{
				// Uses Equals rather than reference equality to skip redundant change
				// notifications.
				if (!Object.Equals(View.Image, value))
				{
					View.Image = value;
					OnPropertyChanged(nameof(Image));
				}
			}
		}
		/// <summary>
		/// Gets or sets the data binding which populates <see cref="Image" />.
		/// </summary>
		public Binding ImageBinding
		{
			get { return imageBinding; }
			set
			{
				if (imageBinding != value)
				{
					if (imageBinding != null) imageBinding.Dispose();

					imageBinding = value;

					if (imageBinding != null)
					{
						imageBinding.Target = this;
						imageBinding.TargetPath = nameof(Image);
						imageBinding.UpdateTarget();
					}

					OnPropertyChanged(nameof(ImageBinding));
				}
			}
		}

		/// <summary>
		/// Gets or sets whether to reset and repeat the animation.
		/// </summary>
		public bool Repeats
		{
			get { return View.Repeats; }
			set
			{
				if (View.Repeats != value)
				{
					View.Repeats = value;
					OnPropertyChanged(nameof(Repeats));
				}
			}
		}
		/// <summary>
		/// Gets or sets the data binding which populates <see cref="Repeats" />.
		/// </summary>
		public Binding RepeatsBinding
		{
			get { return repeatsBinding; }
			set
			{
				if (repeatsBinding != value)
				{
					if (repeatsBinding != null) repeatsBinding.Dispose();

					repeatsBinding = value;

					if (repeatsBinding != null)
					{
						repeatsBinding.Target = this;
						repeatsBinding.TargetPath = nameof(Repeats);
						repeatsBinding.UpdateTarget();
					}

					OnPropertyChanged(nameof(RepeatsBinding));
				}
			}
		}

		/// <summary>
		/// Automatic playback data binding backstore
		/// </summary>
		private Binding automaticPlaybackBinding;
		/// <summary>
		/// Image data binding backstore
		/// </summary>
		private Binding imageBinding;
		/// <summary>
		/// Repeats data binding backstore
		/// </summary>
		private Binding repeatsBinding;
		#endregion

		#region Methods

		/// <summary>
		/// Start the animation.
		/// </summary>
		public void Start()
		{
			View.Start();
		}
		/// <summary>
		/// Stop the animation.
		/// </summary>
		public void Stop()
		{
			View.Stop();
		}

		/// <summary>
		/// Called when the view is disposed.
		/// </summary>
		protected override void OnDisposed()
		{
			// Setting null disposes each binding through its setter.
			AutomaticPlaybackBinding = null;
			ImageBinding = null;
			RepeatsBinding = null;

			base.OnDisposed();
		}
		#endregion
	}
}

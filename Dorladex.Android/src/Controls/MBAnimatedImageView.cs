using System;

namespace Dorladex.Controls
{
	/// <summary>
	/// Helper class for displaying animations.
	/// </summary>
	class MBAnimatedImageView : MBView
	{
		#region Fields

		/// <summary>
		/// Whether to play automatically
		/// </summary>
		private bool automaticPlayback;
		/// <summary>
		/// Image
		/// </summary>
		private MBAnimatedImage image;
		/// <summary>
		/// Whether to repeat the animation
		/// </summary>
		private bool repeats;

		/// <summary>
		/// Animation
		/// </summary>
		private MBAnimation anim;
		/// <summary>
		/// Whether the animation is playing
		/// </summary>
		private bool playing;
		/// <summary>
		/// Current frame
		/// </summary>
		private int playingFrame;
		#endregion

		#region Constructors

		/// <summary>
		/// Constructor.
		/// </summary>
		public MBAnimatedImageView()
			: this((MBAnimatedImage)null)
		{
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="path">Base path to the frames.</param>
		/// <param name="frames">Amount of frames (starts with first @ 0).</param>
		public MBAnimatedImageView(string path, int frames)
			: this(new MBAnimatedImage(path, frames))
		{
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="path">Base path to the frames.</param>
		/// <param name="frames">Amount of frames (starts with first @ 0).</param>
		/// <param name="fps">Frames per second.</param>
		public MBAnimatedImageView(string path, int frames, float fps)
			: this(new MBAnimatedImage(path, frames, fps))
		{
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="image">Animated image.</param>
		public MBAnimatedImageView(MBAnimatedImage image)
		{
			// The view takes ownership of the image and disposes it when it is replaced or the
			// view is disposed.
			this.image = image;
			InitializeTheme();
		}

		/// <summary>
		/// Constructor to be used by Android through reflection.
		/// </summary>
		/// <param name="ptr">The handle.</param>
		/// <param name="ownership">The <c>Android.Runtime.JniHandleOwnership</c> of <c>ptr</c>.</param>
		public MBAnimatedImageView(IntPtr ptr, Android.Runtime.JniHandleOwnership ownership)
			: base(ptr, ownership)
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
			get { return automaticPlayback; }
			set
			{
				if (automaticPlayback != value)
				{
					automaticPlayback = value;

					// Start the loop if we must
					if (value && !playing)
					{
						Start();
					}
				}
			}
		}

		/// <summary>
		/// Gets or sets the animated image.
		/// </summary>
		public MBAnimatedImage Image
		{
			get { return image; }
			set
			{
				if (!object.Equals(image, value))
				{
					// The old image is disposed, so callers must not reuse it after assigning a
					// new one.
					if (image != null) image.Dispose();

					image = value;

					if (image != null)
					{
						// A new image inherits the view's current repeat setting.
						image.SetRepeats(repeats);
					}
				}
			}
		}

		/// <summary>
		/// Gets or sets whether to reset and repeat the animation.
		/// </summary>
		public bool Repeats
		{
			get { return repeats; }
			set
			{
				if (repeats != value)
				{
					repeats = value;

					if (image != null)
					{
						image.SetRepeats(value);
					}
				}
			}
		}
		#endregion

		#region Methods

		/// <summary>
		/// Start the animation.
		/// </summary>
		public void Start()
		{
			if (!playing)
			{
				playing = true;
				StartAnimation();
			}
		}
		/// <summary>
		/// Stop the animation.
		/// </summary>
		public void Stop()
		{
			if (playing)
			{
				playing = false;
				playingFrame = 0;

				if (anim != null)
				{
					anim.Cancel();
					anim = null;
				}
			}
		}

		/// <summary>
		/// Called when the view is disposed.
		/// </summary>
		protected override void OnDisposed()
		{
			if (image != null)
			{
				image.Dispose();
				image = null;
			}

			if (anim != null)
			{
				anim.Cancel();
				anim = null;
			}

			base.OnDisposed();
		}
		/// <summary>
		/// Called when the view is attached to a window.
		/// </summary>
		protected override void OnAttachedToWindow()
		{
			// Restarts the loop after reattachment, since StartAnimation does nothing while
			// detached.
			if (playing)
			{
				StartAnimation();
			}
			else if (automaticPlayback)
			{
				Start();
			}

			base.OnAttachedToWindow();
		}

		/// <summary>
		/// Measure this view.
		/// </summary>
		/// <param name="size">Desired size.</param>
		/// <returns>Measured size.</returns>
		protected override MBSizeF OnMeasure(MBSizeF size)
		{
			// Without an image the view measures empty.
			if (image != null)
			{
				return image.IntrinsicSize;
			}

			return MBSizeF.Empty;
		}
		/// <summary>
		/// Called to draw this view.
		/// </summary>
		/// <param name="canvas">The canvas to draw the view on.</param>
		protected override void OnDraw(MBCanvas canvas)
		{
			MBRectangleF rect = GetRelativeFrame();

			// Draw the current frame if we can
			if (image != null)
			{
				image.SetBounds(rect);
				image.Draw(playingFrame, canvas);
			}
		}

		/// <summary>
		/// Start the animation itself.
		/// </summary>
		private void StartAnimation()
		{
			// Returns without animating while detached; attaching restarts it.
			if (!IsAttachedToWindow)
			{
				return;
			}

			if (anim != null)
			{
				anim.Cancel();
				anim = null;
			}

			anim = MBAnimation.Custom(this, (progress) =>
			{
				if (IsDisposed)
				{
					return;
				}

				// Progress runs 0 to 1 and is split into equal slices; e.g. 29 frames at progress
				// 0.5 gives frame 14, clamped to 28 at progress 1.
				float frame = 1f / image.Frames;
				int newFrame = (int)Math.Min(progress / frame, image.Frames - 1);

				// Update the frame if we must
				if (newFrame != playingFrame)
				{
					playingFrame = newFrame;
					SetNeedsDisplay();
				}
			}, TimeSpan.FromMilliseconds(image.Duration));

			// Animation must not block user input while it plays.
			anim.IsUserInteractionDisabled = false;

			anim.Execute(() =>
			{
				if (IsDisposed)
				{
					return;
				}

				anim = null;

				// Repeats by starting a fresh animation from frame 0 progress.
				if (repeats)
				{
					StartAnimation();
				}
				else
				{
					playing = false;
				}
			});
		}
		/// <summary>
		/// Initialize the theme.
		/// </summary>
		private void InitializeTheme()
		{
			SetDrawingEnabled(true);
		}
		#endregion
	}
}

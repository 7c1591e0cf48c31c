/*
 * Plays a numbered sequence of Android drawable resources while keeping only part of it loaded.
 * Draw shows the requested frame, or the nearest earlier loaded one while that frame is missing.
 * It then defers loading of the frames ahead through Scheduler, and without repeats also defers
 * release of the previous frame. Deferred work checks the disposed flag before touching the cache.
 */
using System;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;

using Dorladex.Scheduling;

namespace Dorladex.Controls
{
    class MBAnimatedImage : IDisposable
    {
		string path;
		int frames;
		float fps;
		Drawable[] images;
		MBRectangleF bounds;
		bool disposed;
		bool repeats;
		/// <summary>
		/// One flag per frame, set while a deferred load starting at that frame is pending, so
		/// repeated draws queue it only once.
		/// </summary>
		bool[] scheduled;

        public MBAnimatedImage(string path, int frames) :
            this(path, frames, 29.97f)
        {
        }

		public MBAnimatedImage(string path, int frames, float fps)
		{
			this.fps = fps;
			this.frames = frames;
			this.path = path;
			this.images = new Drawable[frames];
			this.scheduled = new bool[frames];
		}

		public int Frames
		{
			get { return frames; }
		}

		public float Duration
		{
			// Milliseconds: 30 frames at 29.97 fps give about 1001.
			get { return frames / fps * 1000; }
		}

		public MBSizeF IntrinsicSize
		{
			get
			{
				LoadFirstFrames();
				var image = this.images[0];
				if (image != null)
				{
					return new MBSizeF(image.IntrinsicWidth, image.IntrinsicHeight);
				}
				return MBSizeF.Empty;
			}
		}

		public void SetBounds(MBRectangleF rect)
		{
			bounds = rect;
		}

		public void SetRepeats(bool repeats)
		{
			this.repeats = repeats;
		}

		public void Dispose()
		{
			if (!disposed)
			{
				disposed = true;

				if (this.images != null)
				{
					for (int i = 0, l = this.images.Length; i < l; i ++)
					{
						var image = this.images[i];
						if (image != null)
						{
							image.Dispose();
						}
					}
					this.images = null;
				}
			}
		}

		public void Draw(int frame, MBCanvas canvas)
		{
			if (frame < 0 || frame >= this.images.Length)
			{
				return;
			}

			var needsLoad = false;
			var image = this.images[frame];
			if (image == null)
			{
				if (frame == 0)
				{
					LoadFirstFrames();
					image = this.images[0];
				}
				else
				{
					needsLoad = true;
					// Falls back to the closest earlier loaded frame, and needsLoad then skips the
					// release step below.
					for (int i = frame; i >= 0 && image == null; i --)
					{
						image = this.images[i];
					}
				}
			}

			if (image != null)
			{
				image.Bounds = bounds;
				image.Draw(canvas);
				if (!needsLoad && !repeats)
				{
					DisposeFrame(frame);
				}
			}

			this.LoadAdjacentFrames(frame);
		}

		void LoadAdjacentFrames(int frame)
		{
			if (scheduled[frame])
			{
				return;
			}
			scheduled[frame] = true;

			Scheduler.Defer(() =>
			{
                if (!disposed)
                {
					scheduled[frame] = false;
					// Loads the frame and up to count frames after it: with 25 frames and frame 5,
					// count is 2, so frames 5 to 7 load.
					var count = Math.Max(1, (int)(frames / 10f));					
					for (int i = 0, j = frame; i <= count && j < frames; i ++, j ++)
					{
						if (this.images[j] == null)
						{
							this.images[j] = LoadFrame(j);
						}
					}
                }
			});
		}

		void LoadFirstFrames()
		{
			// At least one frame, otherwise a tenth: 25 frames load frames 0 and 1.
			var count = Math.Max(1, (int)(frames / 10f));
			for (int i = 0; i < count; i ++)
			{
				if (this.images[i] == null)
				{
					this.images[i] = LoadFrame(i);
				}
			}
		}

		Drawable LoadFrame(int frame)
		{
			// Path "Images/spin" and frame 3 give "Images/spin_03", looked up as drawable resource
			// "spin_03" in the app package. Mutate keeps bounds set here from affecting other
			// users of that resource.
			var p = string.Format("{0}_{1:D2}", this.path, frame);
			if (p.StartsWith("Images/"))
			{
				var context = global::Android.App.Application.Context;
				var res = context.Resources;
				var r = p.Substring("Images/".Length);
				var id = res.GetIdentifier(r, "drawable", context.PackageName);
				return global::Android.Support.V4.Content.Res.ResourcesCompat
					.GetDrawable(res, id, null).Mutate();
			}
			throw new NotSupportedException(string.Format("Cannot load image from path '{0}'", p));
		}

		void DisposeFrame(int frame)
		{
			// Frame 0 is never released here, since drawing frame 1 returns early and drawing
			// frame 2 releases frame 1.
			if (frame <= 1)
			{
				return;
			}
			Scheduler.Defer(() =>
			{
                if (!disposed)
                {
					var image = this.images[frame - 1];
					if (image != null)
					{
						image.Dispose();
					}
					this.images[frame - 1] = null;
                }
			});
		}
	}
}

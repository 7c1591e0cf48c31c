/*
 * Hosts an MBNotificationToastContent for an MBPage and lets the user drag it sideways. An
 * MBGestureDetector receives this view's touches and calls the listener methods, which move the
 * content's TranslationX and, on release, ask the page to hide the toast. Showing the toast starts
 * the content's countdown circle, buzzes and plays a sound unless the level is Silent, and issues
 * a fresh Token. Title, Subtitle, Level and Duration are stored on the content.
 */
using System;
using Dorladex.Models;

namespace Dorladex.Controls
{
	// Used by MBPage.
	internal class MBNotificationToast : MBView, IMBGestureDetectorListener
	{
		#region Variables

		private MBGestureDetector detector;

		private MBPage container;
		private MBNotificationToastContent content;

		private bool isShown;
		private bool isInteracting;
		private Action action;
		private object token;

		#endregion
		#region Construction

		public MBNotificationToast(MBPage container)
		{
			this.container = container;
			InitializeTheme();
		}

		public MBNotificationToast(IntPtr ptr, Android.Runtime.JniHandleOwnership ownership)
			: base(ptr, ownership)
		{
		}

		#endregion
		#region Public API

		public MBView Content
		{
			get
			{
				return content;
			}
		}

		public bool IsInteracting
		{
			get
			{
				return isInteracting;
			}
		}

		public bool IsNotificationToastShown
		{
			get
			{
				return isShown;
			}
			set
			{
				if (isShown != value)
				{
					isShown = value;
					// Passing the shown state to the content toggles its progress circle's
					// visibility, which starts or stops the countdown.
					content.IsNotificationToastShown = value;
					if (value)
					{
						// new toast has become visible on screen

						// reset state
						// other toasts might still be running, but over-riding it with
						// a new ID so that we can know it is not the current toast that
						// should disappear
						if (Level != NotificationLevel.Silent)
						{
							MBDevice.Buzz();
							PlaySound();
						}

						token = new object();
					}
					else
					{
						// toast is removed
						isInteracting = false;
					}
				}
			}
		}

		public object Token
		{
			get
			{
				return token;
			}
		}

		public string Title
		{
			get
			{
				return content.Title;
			}
			set
			{
				content.Title = value;
			}
		}

		public string Subtitle
		{
			get
			{
				return content.Subtitle;
			}
			set
			{
				content.Subtitle = value;
			}
		}

		public NotificationLevel Level
		{
			get
			{
				return content.Level;
			}
			set
			{
				content.Level = value;
			}
		}

		public TimeSpan Duration
		{
			get
			{
				return content.Duration;
			}
			set
			{
				content.Duration = value;
			}
		}

		public Action Action
		{
			get
			{
				return action;
			}
			set
			{
				if (action != value)
				{
					action = value;
					SetNeedsDisplay();
					SetNeedsLayout();
				}
			}
		}

		#endregion
		#region IGestureDetectListener Impl

		bool IMBGestureDetectorListener.OnTouchCancel(float x, float y)
		{
			// stop interaction
			isInteracting = false;
			return true;
		}

		bool IMBGestureDetectorListener.OnTouchDown(float x, float y)
		{
			// can only start interacting with this.Content
			if (content.TranslationX <= x)
			{
				isInteracting = true;
				return true;
			}

			return false;
		}

		bool IMBGestureDetectorListener.OnTouchFling(float velocityX, float velocityY)
		{
			return true;
		}

		bool IMBGestureDetectorListener.OnTouchScroll(float x, float y, float distanceX, float distanceY)
		{
			if (IsInteracting)
			{
				// stop the animation
				// dragging makes the progress animation stutter,
				// so stop it, and have the user take control
				if (Duration.TotalSeconds > 0)
				{
					Duration = TimeSpan.FromSeconds(0);
				}

				float effectiveX = content.TranslationX;
				// For example, translation 40 with distanceX -20 gives 60. The result is clamped
				// to 0..Width, so the content never moves left of its rest position or past the
				// full width.
				effectiveX -= distanceX;

				float width = Width;
				if (effectiveX < 0)
				{
					effectiveX = 0;
				}
				else if (effectiveX > width)
				{
					effectiveX = width;
				}

				content.TranslationX = effectiveX;
				return true;
			}

			return false;
		}

		bool IMBGestureDetectorListener.OnTouchTap(float x, float y)
		{
			// can only start interacting with this.Content
			if (content.TranslationX <= x)
			{
				Action action = this.action;
				if (action != null)
				{
					action();
				}
				return true;
			}

			return false;
		}

		bool IMBGestureDetectorListener.OnTouchUp(float x, float y)
		{
			// receive up and cancels
			if (isInteracting)
			{
				isInteracting = false;

				float translationX = content.TranslationX;
				// Released at rest, a new three-second duration is set and passed along with the
				// hide request. Released fully off the right edge, the toast is hidden with false.
				// Anywhere in between, it is hidden with true.
				if (translationX == 0)
				{
					Duration = TimeSpan.FromSeconds(3.0);

					container.HideNotificationToast(true, Duration);
				}
				else if (translationX >= Width)
				{
					container.HideNotificationToast(false);
				}
				else
				{
					container.HideNotificationToast(true);
				}
			}

			return true;
		}

		#endregion
		#region Layout

		public void PositionViews()
		{
			MBRectangleF rect = GetRelativeFrame();

			// The content is placed one full height above this view's top, and the gestures change
			// only its TranslationX.
			content.SetFrame(new MBRectangleF(0, -rect.Height, rect.Width, rect.Height), false);
		}

		#endregion
		#region MBView overrides

		protected override bool OnTouchEvent(MBTouchEvent e)
		{
			// After disposal the detector is null, so touches are not consumed.
			return detector != null && detector.OnTouchEvent(e);
		}

		protected override void OnDisposed()
		{
			container = null;

			if (content != null)
			{
				content.RemoveFromSuperviewAndDispose();
				content = null;
			}

			if (detector != null)
			{
				detector.Dispose();
				detector = null;
			}
			
			base.OnDisposed();
		}

		protected override MBSizeF OnMeasure(MBSizeF size)
		{
			return content.Measure(size);
		}

		protected override void OnLayout(bool changed)
		{
			PositionViews();
		}

		#endregion
		#region Private Helpers

		private void PlaySound()
		{
			Sounds.AlertIn.Play(TimeSpan.FromMilliseconds(125));
		}

		#endregion
		#region Theme

		private void InitializeTheme()
		{
			SetBackground(Colors.Transparent);
			SetSoftwareLayerIfNeeded();

			// The content gets the same page reference, and the detector takes this view as its
			// listener, so the explicit interface methods above receive its events.
			content = new MBNotificationToastContent(container);
			AddSubview(content);

			detector = new MBGestureDetector((IMBGestureDetectorListener)this);
		}

		#endregion
	}
}

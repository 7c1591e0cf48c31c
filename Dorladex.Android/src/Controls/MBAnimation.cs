/*
 * Wraps either an Android property animator or a custom IMBAnimation, together with its target
 * view, timing, interpolator and completion callbacks. The static factory methods build the
 * animator or custom animation. Execute checks that the view still belongs to the page of the
 * current controller, or of the nearest non-popup controller under a popup, and then starts it.
 * When interactions are disabled, the current controller is notified when the animation begins and
 * ends. End and cancel events from either source meet in OnCompleted, which disposes the wrapper
 * and then runs the completed or canceled callback.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Android.App;
using Android.OS;
using Android.Graphics;
using Android.Views;
using Android.Animation;
using Android.Views.Animations;

namespace Dorladex.Controls
{
	internal partial class MBAnimation : IDisposable, IMBExecutable
	{
		/// <summary>
		/// Platform animator built by the factory methods, either a single ObjectAnimator or an
		/// AnimatorSet. The chained constructors set either this field or custom, and OnAnimating
		/// starts whichever one is non-null, checking this one first.
		/// </summary>
		private Android.Animation.Animator animator;
		private IMBAnimation custom;

		/// <summary>
		/// OnCompleted runs this when the animation finished without being canceled. When canceled
		/// is set, it runs callbackCancel instead.
		/// </summary>
		private Action callback;
		private Action callbackCancel;

		private TimeSpan duration;
		/// <summary>
		/// Optional start delay. When it is null, no delay is set on the animator or the custom
		/// animation, and Duration counts it as zero.
		/// </summary>
		private TimeSpan? delay;

		private Android.Views.View view;

		/// <summary>
		/// OnCompleted sets completed before calling Dispose, which keeps Dispose from reporting
		/// the end to the controller a second time. The canceled flag decides which callback runs.
		/// </summary>
		private bool completed;
		private bool canceled;

		private IMBInterpolator interpolator;

		/// <summary>
		/// Defaults to true, so unless it is turned off, each run stores the current controller and
		/// reports begin and end to it.
		/// </summary>
		private bool disableInteractions = true;
		private bool disposed;
		/// <summary>
		/// Controller captured when the animation begins. The end notice goes to this same instance
		/// even if the application's current controller has changed in the meantime.
		/// </summary>
		private Controllers.DorladexController controller;

		private MBAnimation(Android.Views.View view, TimeSpan duration)
		{
			this.duration = duration;
			this.view = view;
		}

		private MBAnimation(Android.Views.View view, TimeSpan duration, Android.Animation.Animator animator)
			: this(view, duration)
		{
			this.animator = animator;
		}

		private MBAnimation(Android.Views.View view, TimeSpan duration, IMBAnimation custom)
			: this(view, duration)
		{
			this.custom = custom;
		}

		public bool IsUserInteractionDisabled
		{
			get { return disableInteractions; }
			set { disableInteractions = value; }
		}

		public IMBInterpolator Interpolator
		{
			get { return interpolator; }
			set { interpolator = value; }
		}

		public TimeSpan? Delay
		{
			get { return delay; }
			set { delay = value; }
		}

		public bool IsCompleted
		{
			get { return completed; }
		}

		public bool IsCanceled
		{
			get { return canceled; }
		}

		public int Duration
		{
			// Total run time in whole milliseconds, including the start delay, with each part
			// truncated separately. For example, 300.6 ms plus a 100 ms delay gives 400.
			get { return (int)this.duration.TotalMilliseconds + (int)this.delay.GetValueOrDefault().TotalMilliseconds; }
		}

		public void Dispose()
		{
			// Repeated calls return at once. OnCompleted checks the same flag, so any event that
			// arrives after this point is ignored.
			if (disposed)
			{
				return;
			}

			disposed = true;

			// The handlers are removed so that no further animator events reach this object.
			if (animator != null)
			{
				animator.AnimationCancel -= OnAnimatorCanceled;
				animator.AnimationEnd -= OnAnimatorEnded;
				animator.Dispose();
				animator = null;
			}

			if (custom != null)
			{
				custom.AnimationEnd -= OnCustomEnded;
				custom.Dispose();
				custom = null;
			}

			// The interpolator is disposed only when it implements IDisposable. Otherwise the
			// reference is just dropped.
			if (interpolator != null)
			{
				IDisposable disposable;
				if ((disposable = interpolator as IDisposable) != null)
				{
					disposable.Dispose();
				}

				interpolator = null;
			}

			// An animation torn down before it finished, whether by Cancel or by a direct Dispose,
			// still reports its end to the controller captured at begin. If NotifyAnimationBegan
			// never stored a controller, nothing is sent.
			if (!completed)
			{
				NotifyAnimationEnded();
			}

			callback = null;

			controller = null;
			view = null;
		}

		public void Cancel()
		{
			// Ignored once the animation is canceled or completed. Because canceled is set first,
			// any cancel or end event raised by animator.Cancel() or custom.Cancel() reaches
			// OnCompleted with the canceled callback chosen. Dispose then finishes whatever is
			// left, or returns early if OnCompleted already disposed.
			if (!canceled && !completed)
			{
				canceled = true;

				if (animator != null)
				{
					animator.Cancel();
				}

				if (custom != null)
				{
					custom.Cancel();
				}

				Dispose();
			}
		}

		public void Execute(Action completed = null, Action canceled = null)
		{
			// The cancel callback is stored before the target check, so the invalid-target path,
			// which cancels, already has it in place. The completion callback is stored only after
			// the check passes.
			this.callbackCancel = canceled;

			// If the view is no longer inside the owning page, the animation is canceled instead
			// of started, and NotifyAnimationBegan is not called on this path.
			if (!IsAnimationTargetValid())
			{
				Cancel();
				return;
			}

			// Resetting completed makes Dispose treat the run as unfinished until OnCompleted
			// marks it done.
			this.completed = false;
			this.callback = completed;

			OnAnimating();
		}

		/// <summary>
		/// Starts the platform or custom animation with the duration, delay and interpolator set,
		/// and listens for its end; the controller is told first, so input is held meanwhile.
		/// </summary>
		private void OnAnimating()
		{
			NotifyAnimationBegan();

			if (animator != null)
			{
				// Duration, delay and interpolator are applied right before Start. Changes made
				// through Delay or Interpolator after construction but before Execute therefore
				// take effect.
				animator.SetDuration((long)duration.TotalMilliseconds);
				if (delay.HasValue)
				{
					animator.StartDelay = (long)delay.Value.TotalMilliseconds;
				}

				// Only platform interpolators can drive a platform animator.
				ITimeInterpolator timeInterpolator = interpolator as ITimeInterpolator;
				if (timeInterpolator != null)
				{
					animator.SetInterpolator(timeInterpolator);
				}

				// Both handlers are attached just before Start. OnAnimatorCanceled and
				// OnAnimatorEnded each detach both, so only the first of the two events runs
				// OnCompleted.
				animator.AnimationCancel += OnAnimatorCanceled;
				animator.AnimationEnd += OnAnimatorEnded;
				animator.Start();
			}
			else if (custom != null)
			{
				// Custom animations receive only the delay, as whole milliseconds. Neither the
				// duration nor the interpolator is passed here.
				if (delay.HasValue)
				{
					custom.Delay = (int)delay.Value.TotalMilliseconds;
				}

				custom.AnimationEnd += OnCustomEnded;
				custom.Start();
			}
		}

		/// <summary>
		/// Reads the platform animation clock, in milliseconds.
		/// </summary>
		public static long GetCurrentAnimationTime()
		{
			return AnimationUtils.CurrentAnimationTimeMillis();
		}

		private void NotifyAnimationBegan()
		{
			if (disableInteractions)
			{
				// The controller is read at begin time and kept in the field for the matching end
				// notice.
				controller = DorladexApplication.Current.Controller;
				if (controller != null)
				{
					controller.NotifyAnimationBegan(this);
				}
			}
		}

		private void NotifyAnimationEnded()
		{
			if (disableInteractions && controller != null)
			{
				controller.NotifyAnimationEnded(this);
			}
		}

		private bool IsAnimationTargetValid()
		{
			// The current controller is the first choice. It qualifies if it is not disposed and
			// its page view contains the target view.
			Controllers.DorladexController controller = DorladexApplication.Current.Controller;
			if (!controller.IsDisposed && IsControllerOwnerOfView(controller))
			{
				return true;
			}

			// When a popup controller is current, the target may belong to the page underneath. In
			// that case the last non-popup controller in the array copied from ControllerStack is
			// checked instead.
			if (controller is Controllers.IPopupController)
			{
				Controllers.DorladexController[] stack = DorladexApplication.Current.ControllerStack.ToArray();
				Controllers.DorladexController nonPopup = stack.LastOrDefault(c => !(c is Controllers.IPopupController));

				if (nonPopup != null)
				{
					return IsControllerOwnerOfView(nonPopup);
				}
			}

			return false;
		}

		private bool IsControllerOwnerOfView(Controllers.DorladexController controller)
		{
			// A missing controller, page or page view counts as not owning the view.
			if (controller != null)
			{
				Page page = controller.Page;
				if (page != null)
				{
					MBPage view = page.View;
					if (view != null)
					{
						return view.ContainsSubview(this.view);
					}
				}
			}

			return false;
		}

		private void OnCompleted()
		{
			// Runs at most once, because Dispose sets disposed. Completed is set before Dispose so
			// that Dispose skips its own end notice. Both callbacks are copied first because
			// Dispose clears callback, and the chosen one runs after disposal is finished.
			if (!disposed)
			{
				completed = true;
				NotifyAnimationEnded();

				Action cb1 = callback;
				Action cb2 = callbackCancel;
				Dispose();

				if (canceled)
				{
					if (cb2 != null)
					{
						cb2();
					}
				}
				else
				{
					if (cb1 != null)
					{
						cb1();
					}
				}
			}
		}

		private void OnAnimatorCanceled(object sender, EventArgs e)
		{
			// A platform cancel is turned into a canceled completion. Detaching both handlers here
			// keeps the end event that Android raises after a cancel from running OnCompleted
			// again.
			canceled = true;
			animator.AnimationCancel -= OnAnimatorCanceled;
			animator.AnimationEnd -= OnAnimatorEnded;
			OnCompleted();
		}

		private void OnAnimatorEnded(object sender, EventArgs e)
		{
			animator.AnimationCancel -= OnAnimatorCanceled;
			animator.AnimationEnd -= OnAnimatorEnded;
			OnCompleted();
		}

		private void OnCustomEnded(object sender, EventArgs e)
		{
			// Custom animations report cancellation through their Canceled property rather than
			// through a separate event. It is copied here before OnCompleted picks the callback.
			canceled = custom.Canceled;
			custom.AnimationEnd -= OnCustomEnded;

			OnCompleted();
		}

		// Public API

		public static MBAnimation FadeOutView(Android.Views.View view, TimeSpan duration)
		{
			// Animates alpha from its current value to 0. A single-value ObjectAnimator reads its
			// start value from the view when it starts.
			return new MBAnimation(view, duration, ObjectAnimator.OfFloat(view, "alpha", new float[] { 0.0f }));
		}

		public static MBAnimation FadeOutView(Android.Views.View view, float alpha, TimeSpan duration)
		{
			// This overload and the alpha overload of FadeInView build the same animator: alpha
			// moves to the given value, in whichever direction that is.
			return new MBAnimation(view, duration, ObjectAnimator.OfFloat(view, "alpha", new float[] { alpha }));
		}

		public static MBAnimation FadeInView(Android.Views.View view, TimeSpan duration)
		{
			return new MBAnimation(view, duration, ObjectAnimator.OfFloat(view, "alpha", new float[] { 1.0f }));
		}

		public static MBAnimation FadeInView(Android.Views.View view, float alpha, TimeSpan duration)
		{
			return new MBAnimation(view, duration, ObjectAnimator.OfFloat(view, "alpha", new float[] { alpha }));
		}

		public static MBAnimation MoveView(Android.Views.View view, MBPointF point, TimeSpan duration)
		{
			// The offset is relative: a view at translationX 10 moved by point.X 5 animates to 15.
			// Both axes run together in one AnimatorSet.
			point.X = view.TranslationX + point.X;
			point.Y = view.TranslationY + point.Y;

			Android.Animation.Animator[] animators = new Android.Animation.Animator[] {
				ObjectAnimator.OfFloat(view, "translationX", new float[] { point.X }),
				ObjectAnimator.OfFloat(view, "translationY", new float[] { point.Y })
			};

			AnimatorSet set = new AnimatorSet();
			set.PlayTogether(animators);

			return new MBAnimation(view, duration, set);
		}

		public static MBAnimation MoveViews(Android.Views.View view, Android.Views.View[] views, MBPointF point, TimeSpan duration)
		{
			// Each view gets two animators, at indexes 2i for X and 2i+1 for Y, so three views
			// give six. Offsets are relative to each view's current translation. Only the first
			// argument serves as the stored view for the ownership check.
			Android.Animation.Animator[] animators = new Android.Animation.Animator[views.Length * 2];

			for (int i = 0; i < views.Length; i++)
			{
				float x = views[i].TranslationX + point.X;
				float y = views[i].TranslationY + point.Y;

				animators[i * 2] = ObjectAnimator.OfFloat(views[i], "translationX", new float[] { x });
				animators[i * 2 + 1] = ObjectAnimator.OfFloat(views[i], "translationY", new float[] { y });
			}

			AnimatorSet set = new AnimatorSet();
			set.PlayTogether(animators);

			return new MBAnimation(view, duration, set);
		}

		public static MBAnimation ResizeView(Android.Views.View view, MBSizeF size, TimeSpan duration)
		{
			return new MBAnimation(view, duration, new MBResizeAnimation(view, size, MBResizeAnimationOptions.None));
		}

		public static MBAnimation ResizeView(Android.Views.View view, MBSizeF size, MBResizeAnimationOptions options, TimeSpan duration)
		{
			return new MBAnimation(view, duration, new MBResizeAnimation(view, size, options));
		}

		public static MBAnimation CrossFadeBackgroundColor(Android.Views.View view, MBColor from, MBColor to, TimeSpan duration)
		{
			// ArgbEvaluator interpolates each packed ARGB channel separately between the two
			// ToArgb values, rather than interpolating the raw integers.
			return new MBAnimation(view, duration, ObjectAnimator.OfObject(view, "backgroundColor", new ArgbEvaluator(), from.ToArgb(), to.ToArgb()));
		}

		public static MBAnimation Fling(Android.Views.View view, float start, float velocity, float min, float max, Action<int> callback)
		{
			MBFlingAnimation animation = new MBFlingAnimation(view, start, velocity, min, max, callback);
			// The wrapper's duration is whatever MBFlingAnimation.Duration reports, read as
			// milliseconds, rather than a span given by the caller.
			return new MBAnimation(view, TimeSpan.FromMilliseconds(animation.Duration), animation);
		}

		public static MBAnimation Scroll(Android.Views.View view, float start, float delta, Action<int> callback, TimeSpan duration)
		{
			// Here the duration goes both to the wrapper and into MBScrollAnimation itself.
			return new MBAnimation(view, duration, new MBScrollAnimation(start, delta, callback, duration));
		}

		public static MBAnimation Custom(Android.Views.View view, Action<float> callback, TimeSpan duration)
		{
			MBCustomAnimation custom = new MBCustomAnimation(callback);

			return new MBAnimation(view, duration, custom);
		}

		public static MBAnimation RotateView(Android.Views.View view, float degrees, TimeSpan duration)
		{
			// Rotation is relative: a view at 90 degrees rotated by 45 animates to 135.
			return new MBAnimation(view, duration, ObjectAnimator.OfFloat(view, "rotation", new float[] { view.Rotation + degrees }));
		}

		public static MBAnimation Zoom(Android.Views.View view, float zoom, TimeSpan duration)
		{
			// Unlike rotation and move, the zoom factor is absolute. Both scale axes go to zoom,
			// so 1.0 restores the normal size.
			Android.Animation.Animator[] animators = new Android.Animation.Animator[] {
				ObjectAnimator.OfFloat(view, "scaleX", new float[] { zoom }),
				ObjectAnimator.OfFloat(view, "scaleY", new float[] { zoom }),
			};

			AnimatorSet set = new AnimatorSet();
			set.PlayTogether(animators);

			return new MBAnimation(view, duration, set);
		}
			
		public static MBAnimation BackgroundReveal(MBAnimatedBackgroundView view, TimeSpan duration)
		{
			MBBackgroundRevealAnimation animation = new MBBackgroundRevealAnimation(view);
			return new MBAnimation(view, duration, animation);
		}

		public static MBAnimation BackgroundResize(MBAnimatedBackgroundView view, float height, TimeSpan duration)
		{
			MBBackgroundResizeAnimation animation = new MBBackgroundResizeAnimation(view, height);
			return new MBAnimation(view, duration, animation);
		}
	}
}

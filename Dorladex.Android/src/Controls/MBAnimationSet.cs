/*
 * Groups child animations so they run together and reports once when all of them have ended.
 * Execute hands each child the set's delay and interpolator and starts it with the set's private
 * callbacks. Every child callback funnels into OnCompleted, which checks the state of all
 * children. It fires the caller's completed or canceled callback only once no child is still
 * running, guarded by a one-shot flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Dorladex.Controls
{
	/// <summary>
	/// Defines a set of custom animations.
	/// </summary>
	internal class MBAnimationSet : IMBExecutable
	{
		List<IMBExecutable> animations;
		Action callback;
		Action callbackCanceled;
		TimeSpan? delay;
		IMBInterpolator interpolator;
		/// <summary>
		/// Set when either caller callback fires and never cleared, so at most one of the two
		/// callbacks runs for the lifetime of the set.
		/// </summary>
		bool completed;

		#region Constructors

		public MBAnimationSet(params IMBExecutable[] animations)
		{
			this.animations = new List<IMBExecutable>(animations);
		}

		#endregion

		#region Properties

		public Int32 Count
		{
			get { return this.animations.Count; }
		}

		/// <summary>
		/// All on an empty list is true, so an empty set counts as completed.
		/// </summary>
		public Boolean IsCompleted
		{
			get { return this.animations.All(a => a.IsCompleted || a.IsCanceled); }
		}

		public Boolean IsCanceled
		{
			// Only reports canceled when every child was canceled (an empty set never is); any
			// completed child makes the set report completion instead.
			get { return this.animations.Count > 0 && this.animations.All(a => a.IsCanceled); }
		}

		public TimeSpan? Delay
		{
			get { return this.delay; }
			set { this.delay = value; }
		}

		public IMBInterpolator Interpolator
		{
			get { return this.interpolator; }
			set { this.interpolator = value; }
		}

		#endregion

		#region Methods

		public void Add(IMBExecutable animation)
		{
			this.animations.Add(animation);
		}

		public void Execute(Action completed = null, Action canceled = null)
		{
			this.callback = completed;
			this.callbackCanceled = canceled;

			foreach (var animation in this.animations)
			{
				// A child keeps its own delay unless the set has one, but its interpolator is
				// overwritten even when the set's is null.
				if (this.delay.HasValue)
				{
					animation.Delay = this.delay;
				}
				animation.Interpolator = this.interpolator;
				animation.Execute(this.OnAnimationCompleted, this.OnAnimationCanceled);
			}

			// An empty set has no child to report back, so it completes at once.
			if (this.animations.Count == 0)
			{
				this.OnCompleted();
			}
		}

		public void Cancel()
		{
			foreach (var animation in this.animations)
			{
				// Children that have already ended are skipped, so each one is canceled at most
				// once from here.
				if (!animation.IsCanceled && !animation.IsCompleted) animation.Cancel();
			}
		}

		private void OnAnimationCompleted()
		{
			this.OnCompleted();
		}

		private void OnAnimationCanceled()
		{
			this.OnCompleted();
		}

		private void OnCompleted()
		{
			if (this.IsCanceled)
			{
				if (!this.completed)
				{
					this.completed = true;
					var handler = this.callbackCanceled;
					if(handler != null)
					{
			    		handler();
					}
				}
			}
			else if (this.IsCompleted && !this.completed)
			{
				this.completed = true;
				var handler = this.callback;
				if(handler != null)
				{
			    	handler();
				}
			}
		}

		#endregion
	}
}

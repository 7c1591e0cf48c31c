using System;
using System.Collections.Generic;
using System.Linq;
using Dorladex.Data;

namespace Dorladex.Controls
{
	/// <summary>
	/// Runs a screen's animation steps one after another. Each step names its control by Id;
	/// Prepare finds the controls under a root and puts each in its starting state, for example
	/// hiding what will fade in later.
	/// </summary>
	internal class Animator : IDisposable
	{
		#region Constants

		static readonly TimeSpan DurationNormal = TimeSpan.FromMilliseconds(300);
		static readonly TimeSpan DurationFast = TimeSpan.FromMilliseconds(150);
		static readonly TimeSpan DurationListItem = TimeSpan.FromMilliseconds(150);
		const float Offset = 20;

		#endregion

		#region Fields

		Step[] steps;
		Control[] targets;
		MBAnimationChain chain;
		Binding trigger;
		bool triggered;

		#endregion

		#region Constructors

		public Animator(params Step[] steps)
		{
			this.steps = steps;
		}

		#endregion

		#region Properties

		/// <summary>
		/// Target of the ExecuteWhen binding: the steps run each time it turns true.
		/// </summary>
		bool IsTriggered
		{
			get { return triggered; }
			set
			{
				if (triggered != value)
				{
					triggered = value;
					if (value)
					{
						Execute();
					}
				}
			}
		}

		#endregion

		#region Methods

		/// <summary>
		/// Finds each step's control under root and sets its starting state. A step whose control
		/// is not found is left out.
		/// </summary>
		public void Prepare(Control root)
		{
			targets = steps.Select(step => Find(root, step.Id)).ToArray();
			for (int i = 0; i < steps.Length; i++)
			{
				if (targets[i] != null && steps[i].Prepare != null)
				{
					steps[i].Prepare(targets[i]);
				}
			}
		}

		/// <summary>
		/// Runs the steps in order; a run still going is cancelled first.
		/// </summary>
		public void Execute()
		{
			Cancel();

			var queued = new MBAnimationChain();
			var count = 0;
			for (int i = 0; i < steps.Length; i++)
			{
				Step step = steps[i];
				Control target = targets != null ? targets[i] : null;
				if (target != null)
				{
					queued.Then(() => step.Create(target), step.Complete != null ? () => step.Complete(target) : (Action)null);
					count++;
				}
			}

			if (count > 0)
			{
				chain = queued;
				chain.Execute(() => chain = null, () => chain = null);
			}
		}

		/// <summary>
		/// Runs the steps whenever the bound value turns true.
		/// </summary>
		public void ExecuteWhen(Binding binding)
		{
			if (trigger != null)
			{
				trigger.Dispose();
			}

			trigger = binding;
			trigger.Target = this;
			trigger.TargetPath = "IsTriggered";
			trigger.UpdateTarget();
		}

		public void Cancel()
		{
			if (chain != null)
			{
				var running = chain;
				chain = null;
				running.Cancel();
			}
		}

		public void Dispose()
		{
			Cancel();
			if (trigger != null)
			{
				trigger.Dispose();
				trigger = null;
			}
			targets = null;
		}

		static Control Find(Control control, string id)
		{
			if (control.Id == id)
			{
				return control;
			}

			return ChildrenOf(control).Select(child => Find(child, id)).FirstOrDefault(found => found != null);
		}

		/// <summary>
		/// A control with no children yet has no list of them.
		/// </summary>
		static IEnumerable<Control> ChildrenOf(Control control)
		{
			return control.Children ?? Enumerable.Empty<Control>();
		}

		/// <summary>
		/// Shows or hides a control through its own IsVisible, which every Control has on its
		/// typed base.
		/// </summary>
		static void SetVisible(Control control, bool visible)
		{
			control.GetType().GetProperty("IsVisible").SetValue(control, visible);
		}

		#endregion

		#region Steps

		public static Step CreateDelay(string id, int milliseconds)
		{
			return new Step(id,
				null,
				control => MBAnimation.Custom(control.UIView, progress => { }, TimeSpan.FromMilliseconds(milliseconds)),
				null);
		}

		public static Step CreateFadeIn(string id)
		{
			return CreateFadeIn(id, DurationNormal);
		}

		public static Step CreateFastFadeIn(string id)
		{
			return CreateFadeIn(id, DurationFast);
		}

		public static Step CreateFadeOut(string id)
		{
			return CreateFadeOut(id, DurationNormal);
		}

		public static Step CreateFastFadeOut(string id)
		{
			return CreateFadeOut(id, DurationFast);
		}

		/// <summary>
		/// Fades in while moving down into place.
		/// </summary>
		public static Step CreateFadeDown(string id)
		{
			return CreateFadeMove(id, -Offset);
		}

		/// <summary>
		/// Fades in while moving up into place.
		/// </summary>
		public static Step CreateFadeUp(string id)
		{
			return CreateFadeMove(id, Offset);
		}

		public static Step CreateBackgroundReveal(string id)
		{
			return new Step(id,
				control => ((MBAnimatedBackgroundView)control.UIView).Revealed = 0f,
				control => MBAnimation.BackgroundReveal((MBAnimatedBackgroundView)control.UIView, DurationNormal),
				null);
		}

		/// <summary>
		/// Changes the background's panel to the given unscaled height.
		/// </summary>
		public static Step CreateBackgroundResize(string id, float height)
		{
			return new Step(id,
				null,
				control => MBAnimation.BackgroundResize((MBAnimatedBackgroundView)control.UIView, height, DurationNormal),
				null);
		}

		/// <summary>
		/// Fades the list's items in one after another, each moving up into place.
		/// </summary>
		public static Step CreateList(string id)
		{
			return new Step(id,
				control => {
					foreach (Control child in ChildrenOf(control))
					{
						child.UIView.Alpha = 0f;
						child.UIView.TranslationY = MBMetrics.Scale(Offset);
					}
				},
				control => {
					var set = new MBAnimationSet();
					int index = 0;
					foreach (Control child in ChildrenOf(control))
					{
						set.Add(CreateItemAnimation(child, 1f, -MBMetrics.Scale(Offset), index++));
					}
					return set;
				},
				null);
		}

		/// <summary>
		/// Fades the list's items out one after another, then hides the list.
		/// </summary>
		public static Step CreateListOut(string id)
		{
			return new Step(id,
				null,
				control => {
					var set = new MBAnimationSet();
					int index = 0;
					foreach (Control child in ChildrenOf(control))
					{
						set.Add(CreateItemAnimation(child, 0f, 0f, index++));
					}
					return set;
				},
				control => {
					SetVisible(control, false);
					foreach (Control child in ChildrenOf(control))
					{
						child.UIView.Alpha = 1f;
					}
				});
		}

		static Step CreateFadeIn(string id, TimeSpan duration)
		{
			return new Step(id,
				control => SetVisible(control, false),
				control => {
					control.UIView.Alpha = 0f;
					SetVisible(control, true);
					return MBAnimation.FadeInView(control.UIView, duration);
				},
				null);
		}

		static Step CreateFadeOut(string id, TimeSpan duration)
		{
			return new Step(id,
				null,
				control => MBAnimation.FadeOutView(control.UIView, duration),
				control => {
					SetVisible(control, false);
					control.UIView.Alpha = 1f;
				});
		}

		/// <summary>
		/// Fades in from an unscaled vertical offset back to the control's place.
		/// </summary>
		static Step CreateFadeMove(string id, float offset)
		{
			return new Step(id,
				control => SetVisible(control, false),
				control => {
					control.UIView.Alpha = 0f;
					control.UIView.TranslationY = MBMetrics.Scale(offset);
					SetVisible(control, true);
					return new MBAnimationSet(
						MBAnimation.FadeInView(control.UIView, DurationNormal),
						MBAnimation.MoveView(control.UIView, new MBPointF(0f, -MBMetrics.Scale(offset)), DurationNormal));
				},
				null);
		}

		/// <summary>
		/// One list item's fade and move, started a little after the item before it.
		/// </summary>
		static IMBExecutable CreateItemAnimation(Control child, float alpha, float move, int index)
		{
			var item = new MBAnimationSet(
				alpha > 0f ? MBAnimation.FadeInView(child.UIView, DurationListItem) : MBAnimation.FadeOutView(child.UIView, DurationListItem),
				MBAnimation.MoveView(child.UIView, new MBPointF(0f, move), DurationListItem));
			item.Delay = TimeSpan.FromMilliseconds(index * DurationListItem.TotalMilliseconds / 2);
			return item;
		}

		#endregion

		#region Nested Types

		/// <summary>
		/// One step: the Id of its control, the starting state Prepare sets, the animation built
		/// when the step's turn comes, and the state left once it has run.
		/// </summary>
		internal class Step
		{
			public Step(string id, Action<Control> prepare, Func<Control, IMBExecutable> create, Action<Control> complete)
			{
				Id = id;
				Prepare = prepare;
				Create = create;
				Complete = complete;
			}

			public string Id { get; private set; }

			public Action<Control> Prepare { get; private set; }

			public Func<Control, IMBExecutable> Create { get; private set; }

			public Action<Control> Complete { get; private set; }
		}

		#endregion
	}
}

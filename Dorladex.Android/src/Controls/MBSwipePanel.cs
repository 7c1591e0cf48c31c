using System;
using System.Collections.Generic;
using Android.Views;

namespace Dorladex.Controls
{
	/// <summary>
	/// Helper view that displays horizontally swipeable panels.
	/// </summary>
	class MBSwipePanel : MBView
	{
		#region Fields

		/// <summary>
		/// Queue of actions
		/// </summary>
		private Queue<Action> queue = new Queue<Action>();

		/// <summary>
		/// Selected index
		/// </summary>
		private int index;
		/// <summary>
		/// Whether the page is currently animated
		/// </summary>
		private bool animating;
		/// <summary>
		/// Swiping backstore
		/// </summary>
		private bool swiping;
		/// <summary>
		/// Swiping offset
		/// </summary>
		private float swipeOffset;
		/// <summary>
		/// Initial swiping offset
		/// </summary>
		private float swipeOffsetInitial;

		/// <summary>
		/// Swiping velocity tracker
		/// </summary>
		private MBTouchVelocityTracker swipeTracker;

		/// <summary>
		/// Height of the indicator panel
		/// </summary>
		private float indicatorHeight;
		/// <summary>
		/// Height of a single dot in the indicator panel
		/// </summary>
		private float indicatorDotHeight;
		/// <summary>
		/// Indicator dot backstore
		/// </summary>
		private MBColor indicatorDotColor;

		/// <summary>
		/// Analytics name backstore
		/// </summary>
		private string analyticsName;
		#endregion

		#region Constructors

		/// <summary>
		/// Constructor
		/// </summary>
		public MBSwipePanel()
			: base()
		{
			// Only this constructor sets up the theme defaults; the queue is created by its field
			// initializer for both constructors.
			InitializeTheme();
		}

		/// <summary>
		/// Constructor to be used by Android through reflection.
		/// </summary>
		/// <param name="ptr">The handle.</param>
		/// <param name="ownership">The <c>Android.Runtime.JniHandleOwnership</c> of <c>ptr</c>.</param>
		public MBSwipePanel(IntPtr ptr, Android.Runtime.JniHandleOwnership ownership)
			: base(ptr, ownership)
		{
		}
		#endregion

		#region Properties

		/// <summary>
		/// Gets or sets value indicating whether to track analytics for this view.
		/// </summary>
		public string AnalyticsName
		{
			get { return analyticsName; }
			set { analyticsName = value; }
		}
		/// <summary>
		/// Gets or sets the height of the indicator panel.
		/// </summary>
		public float IndicatorHeight
		{
			get { return indicatorHeight; }
			set
			{
				if (indicatorHeight != value)
				{
					indicatorHeight = value;
					SetNeedsDisplay();
					this.SetNeedsLayoutOnSuperviews();
				}
			}
		}
		/// <summary>
		/// Gets or sets the height of a single dot in the indicator panel.
		/// </summary>
		public float IndicatorDotHeight
		{
			get { return indicatorDotHeight; }
			set
			{
				if (indicatorDotHeight != value)
				{
					indicatorDotHeight = value;
					SetNeedsDisplay();
					this.SetNeedsLayoutOnSuperviews();
				}
			}
		}
		/// <summary>
		/// Gets or sets the color of a single dot in the indicator panel.
		/// </summary>
		public MBColor IndicatorDotColor
		{
			get { return indicatorDotColor; }
			set
			{
				if (!MBColor.Equals(indicatorDotColor, value))
				{
					indicatorDotColor = value;
					SetNeedsDisplay();
				}
			}
		}
		/// <summary>
		/// Gets currently selected panel index.
		/// </summary>
		protected int Index
		{
			get { return index; }
		}
		/// <summary>
		/// Gets the current swipe offset.
		/// </summary>
		protected float Offset
		{
			get { return swipeOffset; }
		}
		#endregion

		#region Methods

		/// <summary>
		/// Add a panel at the specified index.
		/// </summary>
		/// <param name="index">Index where the panel will be added.</param>
		/// <param name="view">Panel.</param>
		public void AddPanel(int index, MBSwipePanelItem view)
		{
			// Changes that arrive mid-animation or mid-swipe are deferred, so child indices stay
			// stable while views are translated; each completed change dequeues exactly one
			// further action.
			if (animating || swiping)
			{
				queue.Enqueue(() => AddPanel(index, view));
			}
			else
			{
				// An index past the end appends; e.g. with 3 children, index 10 becomes 3.
				index = Math.Min(index, ChildCount);
				InsertSubview(view, index);

				// Update the selected index if a view is added before it
				if (index < this.index)
				{
					this.index++;
				}

				// The first panel added is reported to analytics at once, since no swipe will ever
				// report it.
				if (ChildCount == 1)
				{
					if (!string.IsNullOrEmpty(analyticsName))
					{
						// Uses the clamped index, which is 0 here because this is the only child.
						MBSwipePanelItem item = (MBSwipePanelItem)GetChildAt(index);
						DorladexApplication.Current.Analytics.OnSwipePanelInteraction(analyticsName, item.AnalyticsName);
					}

					OnVisiblePanelChanged();
				}
				else
				{
					OnVisiblePanelChanged();
					SetNeedsDisplay();
					PositionViews();
				}

				// Runs at most one queued action; that action drains the next in turn when it
				// completes.
				ProcessQueue();
			}
		}
		/// <summary>
		/// Remove the specified panel.
		/// </summary>
		/// <param name="view">Panel.</param>
		public void RemovePanel(MBSwipePanelItem view)
		{
			if (animating || swiping)
			{
				queue.Enqueue(() => RemovePanel(view));
			}
			else
			{
				// A view that is not a child gives -1, which never equals a valid selection and is
				// below any selection, so the selection is decremented.
				int index = IndexOfChild(view);

				// Animate the removal
				if (index == this.index)
				{
					// Set before the animation starts so concurrent changes and touches are queued
					// or ignored until it ends.
					animating = true;

					GetRemovePanelAnimation(view, index).Execute(() =>
					{
						animating = false;

						// The animation can finish after the panel was disposed; no more state is
						// touched then.
						if (IsDisposed)
						{
							return;
						}

						// Update selected index so it selects the last panel
						if (index > 0 && index == ChildCount - 1)
						{
							this.index--;
						}

						view.RemoveFromSuperviewAndDispose();

						OnVisiblePanelChanged();
						ProcessQueue();
					});
				}
				else
				{
					view.RemoveFromSuperviewAndDispose();

					// Update the selected index if a view before was removed
					if (index < this.index)
					{
						this.index--;
					}

					SetNeedsDisplay();
					PositionViews();
					ProcessQueue();
				}
			}
		}

		/// <summary>
		/// Update the specified panels.
		/// </summary>
		/// <param name="views">Panels.</param>
		public void UpdatePanels(List<MBSwipePanelItem> views)
		{
			if (animating || swiping)
			{
				queue.Enqueue(() => UpdatePanels(views));
			}
			else
			{
				// Snapshot of the current children, taken before new panels are added, so only the
				// old ones are faded out and disposed.
				MBView[] old = GetChildViews();

				if (old.Length > 0)
				{
					// Both the fade-out and fade-in phases run under this flag; it is cleared only
					// in the final callback.
					animating = true;

					MBAnimationChain chain = new MBAnimationChain();
					chain.StartWith(() =>
						{
							TimeSpan duration = TimeSpan.FromMilliseconds(250);
							MBAnimationSet animations = new MBAnimationSet();

							for (int i = 0, c = old.Length; i < c; i++)
							{
								animations.Add(MBAnimation.FadeOutView(old[i], duration));
							}

							return animations;
						},
						() =>
						{
							for (int i = 0, c = old.Length; i < c; i++)
							{
								old[i].RemoveFromSuperviewAndDispose();
							}

							index = 0;
						},
						null);

					// With an empty list the chain only removes the old panels, leaving the panel
					// with no children.
					if (views.Count > 0)
					{
						chain.Then(() =>
						{
							// The selection resets to the first panel whenever the set is
							// replaced.
							index = 0;

							MBView[] items = views.ToArray();
							AddSubviews(items);

							// Hide all the items first
							for (int i = 0, c = views.Count; i < c; i++)
							{
								views[i].Opacity = 0f;
							}

							PositionViews();

							// Animate the panels
							TimeSpan duration = TimeSpan.FromMilliseconds(250);
							MBAnimationSet animations = new MBAnimationSet();

							foreach (MBSwipePanelItem view in views)
							{
								animations.Add(MBAnimation.FadeInView(view, duration));
							}

							return animations;
						}, null, null);
					}

					chain.Execute(() =>
					{
						// When disposed before completion, animating stays true and the queue is
						// left as is.
						if (!IsDisposed)
						{
							animating = false;

							OnVisiblePanelChanged();
							ProcessQueue();
						}
					}, null);
				}
				else
				{
					// No old panels, so the new ones appear at once without animation.
					index = 0;

					MBView[] items = views.ToArray();
					AddSubviews(items);

					OnVisiblePanelChanged();
					ProcessQueue();
				}
			}
		}

		/// <summary>
		/// Called when the size changes.
		/// </summary>
		/// <param name="oldSize">The old size.</param>
		/// <param name="newSize">The new size.</param>
		protected override void OnSizeChanged(MBSizeF oldSize, MBSizeF newSize)
		{
			// Work queued while the view had no size is drained once it first gets a non-empty
			// size.
			if (oldSize.IsEmpty && !newSize.IsEmpty)
			{
				ProcessQueue();
			}

			base.OnSizeChanged(oldSize, newSize);
		}
		/// <summary>
		/// Called when a touch event is dispatched to a view.
		/// </summary>
		/// <param name="e">The touch event.</param>
		/// <returns>Whether event was consumed.</returns>
		protected override bool OnTouchEvent(MBTouchEvent e)
		{
			// Returning false while animating lets the touch pass to other views instead of
			// starting a swipe.
			if (animating)
			{
				return false;
			}

			if (ChildCount <= 1)
			{
				// The touch is still consumed with one or no panels, so parents do not receive it
				// either.
				return true; // Don't swipe if there is only one panel
			}

			if (e.Action == MBTouchEventAction.Down)
			{
				OnTouchDown(e);
			}
			else if (swiping == true)
			{
				switch (e.Action)
				{
					case MBTouchEventAction.Move:
						OnTouchMove(e);
						break;
					case MBTouchEventAction.Up:
						OnTouchUp(e);
						break;
					case MBTouchEventAction.Cancel:
						OnTouchCanceled(e);
						break;
				}
			}

			return true;
		}
		/// <summary>
		/// Called to draw the view.
		/// </summary>
		/// <param name="canvas">The canvas to draw the view on.</param>
		protected override void OnDraw(MBCanvas canvas)
		{
			DrawIndicator(canvas);

			base.OnDraw(canvas);
		}
		/// <summary>
		/// Called to lay out the view.
		/// </summary>
		/// <param name="changed">Whether the size changed.</param>
		protected override void OnLayout(bool changed)
		{
			// We don't want to re-position the views while animating
			if (animating || swiping)
			{
				return;
			}

			PositionViews();
		}
		/// <summary>
		/// Called when a view is measured.
		/// </summary>
		/// <param name="size">The desired size.</param>
		/// <returns>The measured size.</returns>
		protected override MBSizeF OnMeasure(MBSizeF size)
		{
			float width = 0f;
			float height = 0f;

			for (int i = 0, c = ChildCount; i < c; i++)
			{
				MBSizeF childSize = GetChildAt(i).Measure(size);
				height = Math.Max(childSize.Height, height);
				width = Math.Max(childSize.Width, width);
			}

			// We need some extra space for the indicator
			height += indicatorHeight;

			return new MBSizeF(width, height);
		}

		/// <summary>
		/// Position all the views based on the selected index and the swipe offset.
		/// </summary>
		protected virtual void PositionViews()
		{
			MBRectangleF frame = GetRelativeFrame();
			// The bottom strip of indicatorHeight is kept for the page dots.
			frame.Height -= indicatorHeight;

			for (int i = 0, c = ChildCount; i < c; i++)
			{
				// Panels sit side by side one width apart, the selected one at 0; e.g. width 300,
				// index 1 puts panel 0 at -300 and panel 2 at 300.
				float left = frame.Width * (i - index);
				frame.X = left;

				MBView view = GetChildAt(i);
				// Translations from swiping are cleared so the frame alone sets the position.
				view.TranslationX = 0f;
				view.SetFrame(frame);
			}
		}

		/// <summary>
		/// Get an animation set which will be used to remove the selected panel.
		/// </summary>
		/// <param name="view">The view.</param>
		/// <param name="index">Index of the view.</param>
		/// <returns>The animation set.</returns>
		protected virtual MBAnimationSet GetRemovePanelAnimation(MBView view, int index)
		{
			MBAnimationSet set = new MBAnimationSet();
			set.Add(MBAnimation.FadeOutView(view, TimeSpan.FromMilliseconds(250)));

			MBRectangleF frame = GetRelativeFrame();

			// Move the next or previous view onscreen
			if (index + 1 < ChildCount)
			{
				MBAnimation move = MBAnimation.MoveView(GetChildAt(index + 1), new MBPointF(-frame.Width, 0f), TimeSpan.FromMilliseconds(250));
				// The slide starts 100 ms into the 250 ms fade.
				move.Delay = TimeSpan.FromMilliseconds(100);
				move.Interpolator = new MBDecelerateInterpolator();
				set.Add(move);
			}
			else if (index - 1 >= 0)
			{
				MBAnimation move = MBAnimation.MoveView(GetChildAt(index - 1), new MBPointF(frame.Width, 0f), TimeSpan.FromMilliseconds(250));
				move.Delay = TimeSpan.FromMilliseconds(100);
				move.Interpolator = new MBDecelerateInterpolator();
				set.Add(move);
			}

			return set;
		}
		/// <summary>
		/// Get an animation set which will be used to animate to the specified idnex.
		/// </summary>
		/// <param name="index">Index to animate to.</param>
		/// <param name="left">The x position.</param>
		/// <returns>The animation set.</returns>
		protected virtual MBAnimationSet GetMoveToAnimation(int index, float left)
		{
			MBView[] views = GetChildViews();

			return new MBAnimationSet(MBAnimation.MoveViews(this, views, new MBPointF(left, 0f), TimeSpan.FromMilliseconds(200)));
		}

		/// <summary>
		/// Called when the user has pressed down.
		/// </summary>
		/// <param name="e">Touch event.</param>
		protected virtual void OnTouchDown(MBTouchEvent e)
		{
			// Start tracking swiping
			swiping = true;
			swipeOffset = 0f;
			swipeOffsetInitial = e.GetX();

			if (swipeTracker == null)
			{
				swipeTracker = new MBTouchVelocityTracker();
			}

			swipeTracker.Clear();
			swipeTracker.AddMovement(e);
		}
		/// <summary>
		/// Called when the user is moving across the screen.
		/// </summary>
		/// <param name="e">Touch event.</param>
		protected virtual void OnTouchMove(MBTouchEvent e)
		{
			swipeTracker.AddMovement(e);

			// Offset is relative to the Down position; all panels move together.
			swipeOffset = e.GetX() - swipeOffsetInitial;

			for (int i = 0, c = ChildCount; i < c; i++)
			{
				MBView view = GetChildAt(i);
				view.TranslationX = swipeOffset;
			}
		}
		/// <summary>
		/// Called when the user has stopped swiping.
		/// </summary>
		/// <param name="e">Touch event.</param>
		protected virtual void OnTouchUp(MBTouchEvent e)
		{
			swiping = false;

			// Velocity is in pixels per second (units of 1000 ms) and is added to the drag
			// distance, so a fast short flick can still pass the threshold.
			swipeTracker.ComputeVelocity(1000);
			swipeOffset += swipeTracker.VelocityX;

			MBRectangleF frame = GetRelativeFrame();
			// A quarter of the width decides the change; e.g. width 400 needs more than 100
			// combined offset and velocity.
			float fourthWidth = frame.Width / 4;

			if (Math.Abs(swipeOffset) <= fourthWidth)
			{
				AnimateTo(index);
			}
			else if (swipeOffset < 0)
			{
				// Swiping past either end snaps back to the current panel.
				if (index + 1 == ChildCount)
				{
					AnimateTo(index);
				}
				else
				{
					AnimateTo(index + 1);
				}
			}
			else
			{
				if (index == 0)
				{
					AnimateTo(index);
				}
				else
				{
					AnimateTo(index - 1);
				}
			}
		}
		/// <summary>
		/// Called when the user has stopped swiping. Will snap back immediatlye.
		/// </summary>
		/// <param name="e">Touch event.</param>
		protected virtual void OnTouchCanceled(MBTouchEvent e)
		{
			swiping = false;
			AnimateTo(index);
		}

		/// <summary>
		/// Called when the selected panel index has changed.
		/// </summary>
		protected virtual void OnVisiblePanelChanged()
		{
			SetNeedsDisplay();
			PositionViews();
		}


		/// <summary>
		/// Process actions on the queue.
		/// </summary>
		private void ProcessQueue()
		{
			if (queue.Count > 0)
			{
				Action action = queue.Dequeue();
				action();
			}
		}

		/// <summary>
		/// Animate to the specified index.
		/// </summary>
		/// <param name="index">Index.</param>
		private void AnimateTo(int index)
		{
			// A move requested while another runs is dropped, not queued.
			if (animating)
			{
				return;
			}

			// Calculate target position
			MBRectangleF frame = GetRelativeFrame();
			float left = frame.Width;

			MBView targetView = GetChildAt(index);

			if (index == this.index)
			{
				// Casting to int drops the fractional part of the translation before the distance
				// is computed.
				left = -(int)targetView.TranslationX;
			}
			else if (index < this.index)
			{
				// Moving to the previous panel needs one width minus what was already dragged,
				// e.g. width 400, dragged 150 gives 250.
				left = frame.Width - (int)Math.Abs(targetView.TranslationX);
			}
			else if (index > this.index)
			{
				left = -frame.Width + (int)Math.Abs(targetView.TranslationX);
			}

			// Animate to target
			animating = true;
			MBAnimationSet animations = GetMoveToAnimation(index, left);

			bool changed = this.index != index;
			// The selection changes before the animation finishes so the indicator and layout use
			// the new panel afterwards.
			this.index = index;

			animations.Execute(() =>
			{
				if (!IsDisposed)
				{
					animating = false;

					// Analytics fire only when the selected panel actually changed, not on
					// snap-back.
					if (changed && !string.IsNullOrEmpty(analyticsName))
					{
						// The lambda's index is the method parameter, i.e. the new selection.
						MBSwipePanelItem item = (MBSwipePanelItem)GetChildAt(index);
						DorladexApplication.Current.Analytics.OnSwipePanelInteraction(analyticsName, item.AnalyticsName);
					}

					OnVisiblePanelChanged();
					ProcessQueue();
				}
			});
		}

		/// <summary>
		/// Draw the page indicator.
		/// </summary>
		/// <param name="canvas">The canvas to draw the view on.</param>
		private void DrawIndicator(MBCanvas canvas)
		{
			int c = ChildCount;

			if (c <= 1)
			{
				return; // No indicator when there's no need for it
			}

			// Calculate the layout
			float tex = indicatorDotHeight;
			MBRectangleF frame = GetRelativeFrame();

			// Dots are one dot height wide with one dot height gaps; e.g. 3 dots of 5 span 3*5 +
			// 2*5 = 25, centred in the width.
			float left = frame.Width.Center(c * indicatorDotHeight + (c - 1) * indicatorDotHeight);
			// Centres the dots vertically within the indicator strip at the bottom.
			float top = frame.Height - indicatorHeight + indicatorHeight.Center(indicatorDotHeight);

			// Calculate the colors
			MBColor color = indicatorDotColor;

			// Unselected dots use 30% of the colour's opacity and the selected dot 80%.
			MBColor off = color.TransparentMultiply(0.3f);
			MBColor on = color.TransparentMultiply(0.8f);

			// Draw the dots
			canvas.SetShouldAntialias(true);

			for (int i = 0; i < c; i++)
			{
				canvas.SetFillColor(i == index ? on : off);
				canvas.FillEllipseInRect(new MBRectangleF(left, top, tex, tex));

				// Advances by dot plus gap, two dot heights.
				left += indicatorDotHeight * 2;
			}
		}
		/// <summary>
		/// Initialize the theme.
		/// </summary>
		private void InitializeTheme()
		{
			SetDrawingEnabled(true);

			// Initialize fields
			index = 0;

			// Set theme
			indicatorHeight = MBMetrics.Scale(20);
			indicatorDotColor = Colors.White;
			indicatorDotHeight = MBMetrics.Scale(5);
		}
		#endregion
	}

	/// <summary>
	/// Item added to a <see cref="MBSwipePanel" />.
	/// </summary>
	class MBSwipePanelItem : MBView
	{
		#region Fields

		/// <summary>
		/// Analytics name backstore
		/// </summary>
		private string analyticsName;
		#endregion

		#region Constructors

		/// <summary>
		/// Constructor
		/// </summary>
		public MBSwipePanelItem()
			: base()
		{
		}

		/// <summary>
		/// Constructor to be used by Android through reflection.
		/// </summary>
		/// <param name="ptr">The handle.</param>
		/// <param name="ownership">The <c>Android.Runtime.JniHandleOwnership</c> of <c>ptr</c>.</param>
		public MBSwipePanelItem(IntPtr ptr, Android.Runtime.JniHandleOwnership ownership)
			: base(ptr, ownership)
		{
		}
		#endregion

		#region Properties

		/// <summary>
		/// Gets or sets value indicating whether to track analytics for this view.
		/// </summary>
		public string AnalyticsName
		{
			get { return analyticsName; }
			set { analyticsName = value; }
		}
		#endregion

		#region Methods

		/// <summary>
		/// Called to layout the view.
		/// </summary>
		/// <param name="changed">Whether the size changed.</param>
		protected override void OnLayout(bool changed)
		{
			// Every child fills the whole item.
			MBRectangleF frame = GetRelativeFrame();

			MBView[] children = GetChildViews();

			for (int i = 0, c = children.Length; i < c; i++)
			{
				children[i].SetFrame(frame);
			}

			base.OnLayout(changed);
		}
		/// <summary>
		/// Called when the view is measured.
		/// </summary>
		/// <param name="size">Desired size.</param>
		/// <returns>Measured size.</returns>
		protected override MBSizeF OnMeasure(MBSizeF size)
		{
			float height = 0f;
			float width = 0f;

			MBView[] children = GetChildViews();

			for (int i = 0, c = children.Length; i < c; i++)
			{
				MBSizeF childSize = children[i].Measure(size);
				height = Math.Max(height, childSize.Height);
				width = Math.Max(width, childSize.Width);
			}

			return new MBSizeF(width, height);
		}
		#endregion
	}

}

/*
 * Animates moving, adding and removing rows of a table view as chained steps: fade out, slide the
 * neighbouring rows, update the layout, then fade in. Each step continues from an animation's
 * completion handler, and every handler stops early if the view has been disposed. IsFrozen is set
 * when an animated sequence starts and cleared in its last step, and the operation's callback is
 * passed to InvokeCallback at the end, or at once when nothing is animated. The operation classes
 * carry positions, flags and the optional callback through the chain. Basket cells draw the
 * pressed background and the adorner image only while IsInBasket is true.
 */
using System;
using System.Linq;
using Android.Runtime;
using Dorladex.Data;
using Dorladex.Models;
using Java.Lang;

namespace Dorladex.Controls
{
	class MBBasketTableView : MBTableView
	{
		public MBBasketTableView()
			: base()
		{
		}

		public MBBasketTableView(IntPtr ptr, JniHandleOwnership ownership)
			: base(ptr, ownership)
		{
		}

		public void MoveItem(MBBasketTableViewMoveOperation operation)
		{
			// Without a completed initial fill, or with a source index beyond the existing views,
			// the table is refilled from the top with no animation.
			if (!IsInitialFillCompleted || operation.PositionFrom >= Views.Count)
			{
				FillFromTop();
				InvokeCallback(operation.Callback);
			}
			else if (operation.PositionFrom == operation.PositionTo)
			{
				// Moving a row onto itself only refreshes the existing views.
				FillFromExisting(true);
				InvokeCallback(operation.Callback);
			}
			else
			{
				IsFrozen = true;
				var views = Views;
				var from = operation.PositionFrom;
				MBAnimation.FadeOutView(views[from], TimeSpan.FromMilliseconds(150)).Execute(() =>
				{
					if (IsDisposed)
						return;

					OnMoveItemFadeOutCompleted(operation);
				});
			}
		}

		public void AddItem(MBBasketTableViewAddItemOperation operation)
		{
			IsFrozen = true;

			if (operation.RemoveLastSuggestion)
			{
				var views = Views;
				// Assumes at least one view exists, because the last view is faded out before the
				// insertion continues.
				MBAnimation.FadeOutView(views[views.Count - 1], TimeSpan.FromMilliseconds(150)).Execute(() =>
				{
					if (IsDisposed)
						return;

					OnAddItemFadeOutCompleted(operation);
				});
			}
			else
				OnAddItemFadeOutCompleted(operation);
		}

		public void RemoveItem(MBBasketTableViewRemoveItemOperation operation)
		{
			var views = Views;
			var position = operation.Position;

			// An out-of-range position skips the animation and leaves IsFrozen unchanged, running
			// only the callback.
			if (position < views.Count)
			{
				IsFrozen = true;
				MBAnimation.FadeOutView(views[position], TimeSpan.FromMilliseconds(150)).Execute(() =>
				{
					if (IsDisposed)
						return;

					OnRemoveItemFadeOutCompleted(operation);
				});
			}
			else
				InvokeCallback(operation.Callback);
		}

		void OnMoveItemFadeOutCompleted(MBBasketTableViewMoveOperation operation)
		{
			MBView[] viewsToMove = new MBView[0];
			MBPointF translationOffset = MBPointF.Empty;
			// Moving up: the rows from PositionTo up to just before PositionFrom slide down by the
			// moved row's height. For a move from 5 to 2 that is rows 2, 3 and 4.
			if (operation.PositionFrom > operation.PositionTo)
			{
				viewsToMove = GetViewRange(operation.PositionTo, operation.PositionFrom - operation.PositionTo);
				translationOffset = new MBPointF(0, GetViewHeight(operation.PositionFrom));
			}
			else
			{
				// Moving down: the range starts at the faded-out row and runs through PositionTo,
				// sliding up by its height. For a move from 2 to 5 that is rows 2 to 5.
				viewsToMove = GetViewRange(operation.PositionFrom, operation.PositionTo - operation.PositionFrom + 1);
				translationOffset = new MBPointF(0, -GetViewHeight(operation.PositionFrom));
			}
			var animation = MBAnimation.MoveViews(this, viewsToMove, translationOffset, TimeSpan.FromMilliseconds(250));
			animation.Interpolator = new MBDecelerateInterpolator(1.25f);
			animation.Execute(() =>
			{
				if (IsDisposed)
					return;

				OnMoveItemMoveCompleted(operation);
			});
		}

		void OnMoveItemMoveCompleted(MBBasketTableViewMoveOperation operation)
		{
			var views = Views;
			// Both cells are read before the list is reordered, so viewTo is the row that sat at
			// PositionTo before the move. Setting IsInBasket redraws the moved cell.
			var viewFrom = (MBBasketTableViewCell)views[operation.PositionFrom];
			viewFrom.IsInBasket = operation.IsToBasket;
			var viewTo = (MBBasketTableViewCell)views[operation.PositionTo];
			views.RemoveAt(operation.PositionFrom);
			views.Insert(operation.PositionTo, viewFrom);
			var viewFromFrame = viewFrom.GetFrame();
			var viewToFrame = viewTo.GetFrame();
			RemoveSubviewInLayout(viewFrom);
			// The layout index is offset by GetStartingIndexOfViews, so the subview order matches
			// the Views order.
			AddSubviewInLayout(viewFrom, operation.PositionTo + GetStartingIndexOfViews(), viewFromFrame.Width, viewFromFrame.Height);
			if (operation.PositionFrom > operation.PositionTo)
			{
				// The moved row takes the target row's old Y, and the target row shifts by the
				// moved row's height in the direction of the move.
				viewFromFrame.Y = viewToFrame.Y;
				viewToFrame.Y += viewFromFrame.Height;
			}
			else
			{
				viewFromFrame.Y = viewToFrame.Y;
				viewToFrame.Y -= viewFromFrame.Height;
			}
			// Translation from the slide animation is cleared on these two cells so their position
			// comes from the frames just set.
			viewFrom.TranslationY = 0;
			viewFrom.SetFrame(viewFromFrame, false);
			viewTo.TranslationY = 0;
			viewTo.SetFrame(viewToFrame, false);

			MBAnimation.FadeInView(viewFrom, TimeSpan.FromMilliseconds(150)).Execute(() =>
			{
				if (IsDisposed)
					return;

				OnMoveItemFadeInCompleted(operation);
			});
		}

		void OnMoveItemFadeInCompleted(MBBasketTableViewMoveOperation operation)
		{
			IsFrozen = false;
			// The final refill lays out the remaining rows after the reorder, and it runs only
			// after IsFrozen is cleared.
			FillFromExisting(true);
			InvokeCallback(operation.Callback);
		}

		void OnAddItemFadeOutCompleted(MBBasketTableViewAddItemOperation operation)
		{
			var views = Views;
			// Adding at the end has no rows below to slide, so the slide step is skipped.
			if (views.Count == operation.Position)
				OnAddItemMoveCompleted(operation);
			else
			{
				var viewsToMove = GetViewRange(operation.Position, views.Count - operation.Position);
				// Rows from Position to the end slide down by the height GetViewHeight gives for
				// Position.
				var translationOffset = new MBPointF(0, GetViewHeight(operation.Position));
				var animation = MBAnimation.MoveViews(this, viewsToMove, translationOffset, TimeSpan.FromMilliseconds(200));
				animation.Interpolator = new MBDecelerateInterpolator(1.25f);
				animation.Execute(() =>
				{
					if (IsDisposed)
						return;

					OnAddItemMoveCompleted(operation);
				});
			}
		}

		void OnAddItemMoveCompleted(MBBasketTableViewAddItemOperation operation)
		{
			// FillItemAtPosition creates the new row; it fades in only if a view now exists at
			// Position.
			FillItemAtPosition(operation.Position);
			var views = Views;
			if (views.Count > operation.Position)
			{
				MBAnimation.FadeInView(views[operation.Position], TimeSpan.FromMilliseconds(100)).Execute(() =>
				{
					if (IsDisposed)
						return;

					OnAddItemFadeInCompleted(operation);
				});
			}
			else
				OnAddItemFadeInCompleted(operation);
		}

		void OnAddItemFadeInCompleted(MBBasketTableViewAddItemOperation operation)
		{
			IsFrozen = false;
			InvokeCallback(operation.Callback);
		}

		void OnRemoveItemFadeOutCompleted(MBBasketTableViewRemoveItemOperation operation)
		{
			var views = Views;
			// Removing the last row has nothing below it to slide.
			if (views.Count == operation.Position + 1)
				OnRemoveItemMoveCompleted(operation);
			else
			{
				var viewsToMove = GetViewRange(operation.Position, views.Count - operation.Position + 1);
				var translationOffset = new MBPointF(0, -GetViewHeight(operation.Position));
				var animation = MBAnimation.MoveViews(this, viewsToMove, translationOffset, TimeSpan.FromMilliseconds(200));
				animation.Interpolator = new MBDecelerateInterpolator(1.25f);
				animation.Execute(() =>
				{
					if (IsDisposed)
						return;

					OnRemoveItemMoveCompleted(operation);
				});
			}
		}

		void OnRemoveItemMoveCompleted(MBBasketTableViewRemoveItemOperation operation)
		{
			var views = Views;
			var view = views[operation.Position];
			// The removed view is handed to ReturnView, then the table is refilled from the
			// remaining views.
			ReturnView(view);
			FillFromExisting(true);
			if (operation.AddLastSuggestion)
			{
				var lastView = views[views.Count - 1];
				// The new last row starts fully transparent so it can fade in.
				lastView.Opacity = 0;
				MBAnimation.FadeInView(lastView, TimeSpan.FromMilliseconds(100)).Execute(() =>
				{
					if (IsDisposed)
						return;

					OnRemoveItemFadeInCompleted(operation);
				});
			}
			else
				OnRemoveItemFadeInCompleted(operation);
		}

		void OnRemoveItemFadeInCompleted(MBBasketTableViewRemoveItemOperation operation)
		{
			IsFrozen = false;
			InvokeCallback(operation.Callback);
		}
	}

	class MBBasketTableViewCell : MBTableViewCell
	{
		bool isInBasket;

		public MBBasketTableViewCell()
			: base()
		{
		}

		public MBBasketTableViewCell(IntPtr ptr, JniHandleOwnership ownership)
			: base(ptr, ownership)
		{
		}

		/// <summary>
		/// Changing this redraws the cell's content; setting the same value does nothing.
		/// </summary>
		public bool IsInBasket
		{
			get
			{
				return isInBasket;
			}
			set
			{
				if (isInBasket == value)
					return;

				isInBasket = value;
				UpdateContent(false, false);
			}
		}

		protected override float PositionAdornerImage(MBRectangleF rect, float top, float bottom, float left, float right)
		{
			// A cell outside the basket returns 0 instead of the base adorner position.
			if (!isInBasket)
				return 0;

			return base.PositionAdornerImage(rect, top, bottom, left, right);
		}

		protected override void DrawBackground(MBRectangleF rect, MBCanvas canvas)
		{
			MBColor background = Colors.Transparent;
			// A basket cell always draws the pressed color; other cells use it only while
			// highlighted.
			if (IsInBasket)
				background = BackgroundPressColor;
			else
				background = IsHighlighted ? BackgroundPressColor : BackgroundColor;

			// SaveState and RestoreState keep the fill color change from affecting later drawing
			// on the same canvas.
			canvas.SaveState();
			canvas.SetFillColor(background);
			canvas.FillRect(rect);
			canvas.RestoreState();
		}

		protected override void DrawAdornerImage(MBRectangleF rect, MBCanvas canvas)
		{
			if (IsInBasket)
				base.DrawAdornerImage(rect, canvas);
		}
	}

	/// <summary>
	/// Immutable description of a move between two row indexes. IsToBasket becomes the moved cell's
	/// IsInBasket, and Callback defaults to null.
	/// </summary>
	class MBBasketTableViewMoveOperation
	{
		int positionFrom;
		int positionTo;
		Action callback;
		bool isToBasket;

		public MBBasketTableViewMoveOperation(int positionFrom, int positionTo, bool isToBasket, Action callback = null)
		{
			this.callback = callback;
			this.isToBasket = isToBasket;
			this.positionFrom = positionFrom;
			this.positionTo = positionTo;
		}

		public Action Callback
		{
			get
			{
				return callback;
			}
		}

		public bool IsToBasket
		{
			get
			{
				return isToBasket;
			}
		}

		public int PositionFrom
		{
			get
			{
				return positionFrom;
			}
		}

		public int PositionTo
		{
			get
			{
				return positionTo;
			}
		}
	}

	/// <summary>
	/// Immutable description of an insertion at Position. RemoveLastSuggestion fades out the
	/// current last row first.
	/// </summary>
	class MBBasketTableViewAddItemOperation
	{
		int position;
		Action callback;
		bool removeLastSuggestion;

		public MBBasketTableViewAddItemOperation(int position, bool removeLastSuggestion, Action callback = null)
		{
			this.callback = callback;
			this.position = position;
			this.removeLastSuggestion = removeLastSuggestion;
		}

		public Action Callback
		{
			get
			{
				return callback;
			}
		}

		public int Position
		{
			get
			{
				return position;
			}
		}

		public bool RemoveLastSuggestion
		{
			get
			{
				return removeLastSuggestion;
			}
		}
	}

	/// <summary>
	/// Immutable description of a removal at Position. AddLastSuggestion fades in the last row
	/// after the refill.
	/// </summary>
	class MBBasketTableViewRemoveItemOperation
	{
		int position;
		Action callback;
		bool addLastSuggestion;

		public MBBasketTableViewRemoveItemOperation(int position, bool addLastSuggestion, Action callback = null)
		{
			this.callback = callback;
			this.position = position;
			this.addLastSuggestion = addLastSuggestion;
		}

		public Action Callback
		{
			get
			{
				return callback;
			}
		}

		public int Position
		{
			get
			{
				return position;
			}
		}

		public bool AddLastSuggestion
		{
			get
			{
				return addLastSuggestion;
			}
		}
	}
}

/*
 * Table source that turns collection changes into animated row moves. While an item is selected,
 * Move events and single-item Remove or Add events about it are folded into one remembered move
 * instead of reaching the base. With no selection, events that arrive during a move are queued,
 * and Move or Remove events the table lists as handled are run as moves through its
 * MoveItemCallback. A move blocks taps and presses until its completion callback refreshes cells,
 * views and panels; its reload callback replays one queued event.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;

namespace Dorladex.Controls
{
	internal abstract class DynamicTableViewSource<T> : TableViewSource<T>
		where T : class
	{
		/// <summary>
		/// Accumulated move for the selected item: OldStartingIndex is where it started, and
		/// NewStartingIndex is where it ended up, or int.MaxValue after a removal that no add has
		/// followed yet.
		/// </summary>
		private NotifyCollectionChangedEventArgs _pendingMove;
		private Queue<NotifyCollectionChangedEventArgs> _pendingChanges;
		private bool _isMovingItem;

		public DynamicTableViewSource(TableView<T> table)
			: base(table)
		{
			this._pendingChanges = new Queue<NotifyCollectionChangedEventArgs>();
		}

		public new DynamicTableView<T> Table
		{
			get
			{
				return (DynamicTableView<T>)base.Table;
			}
		}

		#region TableViewSource<T> Implementation

		protected override TableViewCell CreateCell()
		{
			return new DynamicTableViewCell();
		}

		/// <summary>
		/// Runs the base update first, then marks the cell's focus as overridden when the item at
		/// the cell's position is selected.
		/// </summary>
		protected override void UpdateCell(TableViewCell c, T item)
		{
			base.UpdateCell(c, item);

			var dtvc = (DynamicTableViewCell)c;
			var section = dtvc.Section;
			var row = dtvc.Row;
			var position = GetItemPosition(section, row);
			dtvc.View.IsFocusOverriden = IsItemSelected(position);
		}

		protected override void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			if (SelectedItem != null)
			{
				T selected = SelectedItem;

				switch (e.Action)
				{
					case NotifyCollectionChangedAction.Move:
						// A second move keeps the first move's start and takes this move's end, so
						// 2 to 4 followed by 4 to 6 is remembered as 2 to 6.
						if (this._pendingMove != null)
						{
							// Move the item twice if there is already a pending move.
							this._pendingMove = new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Move, selected, e.NewStartingIndex, this._pendingMove.OldStartingIndex);
						}
						else
						{
							this._pendingMove = e;
						}
						return;
					case NotifyCollectionChangedAction.Remove: // Item removed.
						IList oldItems = e.OldItems;
						if (oldItems.Count == 1)
						{
							T item = (T)oldItems[0];
							// Only a single-item removal of the selected item is read as the first
							// half of a move; for example, removing it from index 2 with no
							// pending move remembers 2 to int.MaxValue.
							if (IsSameItem(item, selected))
							{
								// Item moved, not removed.
								if (this._pendingMove != null)
								{
									this._pendingMove = new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Move, selected, int.MaxValue, this._pendingMove.OldStartingIndex);
								}
								else
								{
									this._pendingMove = new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Move, selected, int.MaxValue, e.OldStartingIndex);
								}
								return;
							}
						}
						break;
					case NotifyCollectionChangedAction.Add: // Item added.
						IList newItems = e.NewItems;
						if (newItems.Count == 1)
						{
							T item = (T)newItems[0];
							// Completes a remove-then-add: with a pending 2 to int.MaxValue,
							// re-adding at 5 gives 2 to 5, while re-adding at 2 cancels the move.
							if (this._pendingMove != null && IsSameItem(item, selected))
							{
								// Item moved, not added.
								if (this._pendingMove.OldStartingIndex == e.NewStartingIndex)
								{
									this._pendingMove = null; // Item removed and added to the same position.
								}
								else
								{
									this._pendingMove = new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Move, selected, e.NewStartingIndex, this._pendingMove.OldStartingIndex);
								}
								return;
							}
						}
						break;
				}

				// While an item is selected, any event not absorbed above goes straight to the
				// base without being queued, even during a move.
				base.OnCollectionChanged(sender, e);
			}
			else if (IsAnimating())
			{
				this._pendingChanges.Enqueue(e);
			}
			else if (e.Action == NotifyCollectionChangedAction.Move && Table.HandledNotifyCollectionChangedActions.Contains(NotifyCollectionChangedAction.Move))
			{
				MoveItem((T)e.NewItems[0], e);
			}
			else if (e.Action == NotifyCollectionChangedAction.Remove && Table.HandledNotifyCollectionChangedActions.Contains(NotifyCollectionChangedAction.Remove))
			{
				// A removal is animated as a move of the old item from its old index to
				// int.MaxValue.
				NotifyCollectionChangedEventArgs newEventArgs = new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Move, e.OldItems[0], int.MaxValue, e.OldStartingIndex);
				MoveItem((T)e.OldItems[0], newEventArgs);
			}
			else
			{
				base.OnCollectionChanged(sender, e);
			}
		}

		protected override void OnCellViewPressDown(MBTableViewCell cell)
		{
			if (!this._isMovingItem)
			{
				base.OnCellViewPressDown(cell);
			}
		}

		protected override void OnCellViewPressUp(MBTableViewCell view)
		{
			if (!this._isMovingItem)
			{
				base.OnCellViewPressUp(view);
			}
		}

		/// <summary>
		/// During a move, taps are ignored; otherwise a tap with a selection only clears it, and a
		/// tap without one goes to the base.
		/// </summary>
		protected override void OnCellViewTapped(MBTableViewCell view)
		{
			if (!this._isMovingItem)
			{
				if (SelectedItem != null)
				{
					SelectItem(default(T));
				}
				else
				{
					base.OnCellViewTapped(view);
				}
			}
		}

		/// <summary>
		/// Resolves the view's row and section to its item and passes it to the virtual overload.
		/// </summary>
		protected override void OnCellViewCustomAction(MBTableViewCell view, string id)
		{
			var row = view.Row;
			var section = view.Section;
			var item = GetItem(section, row);

			OnCellViewCustomAction(item, id);
		}

		protected virtual void OnCellViewCustomAction(T item, string id)
		{
		}

		public override void OnListTapped()
		{
			if (!this._isMovingItem)
			{
				if (SelectedItem != null)
				{
					SelectItem(default(T));
				}
				else
				{
					base.OnListTapped();
				}
			}
		}

		#endregion

		protected virtual void MoveItem(T item, NotifyCollectionChangedEventArgs change)
		{
			// Equal old and new indices skip the animation and complete at once, with no shadow
			// list.
			if (change.NewStartingIndex != change.OldStartingIndex)
			{
				MoveItem(item, change.OldStartingIndex, change.NewStartingIndex);
			}
			else
			{
				OnMoveItemCompleted(item);
			}
		}

		protected virtual void MoveItem(T item, int positionOld, int positionNew)
		{
			// When no cell view exists at the old position, the move completes without animation.
			// Otherwise Items is copied first, so the completion callback receives the list as it
			// was before the swap.
			MBTableViewCell view = GetCellView(positionOld);
			if (view != null)
			{
				// Clone the old item before change.
				// The item will get removed/added twice.
				ArrayList shadow = new ArrayList(Items);

				// Move item.
				MoveItem(item, new MBDynamicTableViewMoveOperation(positionOld, positionNew,
					(MBDynamicTableViewCell)view,
					null, null, null,
					() => // Move item completed.
					{
						// Reload shadow items after the move operation is complete.
						OnMoveItemCompleted(item, shadow);
					},
					() => // The move operation include a reload table.
					{
						// Move events are being handled by the swap.
						// Prepare for the next swap.
						OnMoveItemReloadCompleted(item);
					}));
			}
			else
			{
				// Move not possible. Move completed with no change.
				OnMoveItemCompleted(item);
			}
		}

		protected virtual void MoveItem(T item, MBDynamicTableViewMoveOperation operation)
		{
			Action<MBDynamicTableViewMoveOperation> swap = Table.MoveItemCallback;
			if (swap != null)
			{
				// The flag is set before the swap runs, so events raised meanwhile are queued
				// whenever nothing is selected.
				this._isMovingItem = true;
				swap(operation);
			}
			else
			{
				// Move not possible. Move completed with no change.
				OnMoveItemCompleted(item);
			}
		}

		protected virtual bool HasPendingMove(T item)
		{
			// The item argument is not consulted; the result depends only on whether a remembered
			// move changes position.
			return this._pendingMove != null && this._pendingMove.NewStartingIndex != this._pendingMove.OldStartingIndex;
		}

		// Is table animating transitions?
		protected virtual bool IsAnimating()
		{
			return this._isMovingItem;
		}

		protected override void OnSelectItem(T item)
		{
			base.OnSelectItem(item);
		}

		protected virtual void OnMoveItemCompleted(T item, ArrayList shadowItems = null)
		{
			// Clears the flag before refreshing so taps work again; shadowItems is null when no
			// animation ran.
			this._isMovingItem = false;
			UpdateCells();
			UpdateCellViews();
			UpdatePanels();
			ReloadShadowItems(shadowItems);
		}

		protected virtual void OnMoveItemReloadCompleted(T item)
		{
			ProcessPendingChange();
		}

		protected virtual void ProcessPendingChange()
		{
			if (this._pendingChanges.Count > 0)
			{
				// Each call replays at most one queued event, re-entering OnCollectionChanged with
				// this source as the sender.
				NotifyCollectionChangedEventArgs change = this._pendingChanges.Dequeue();
				if (change != null)
				{
					OnCollectionChanged(this, change);
				}
			}
		}

		private void UpdatePanels()
		{
			foreach (var item in Cells)
			{
				DynamicTableViewCell cell = (DynamicTableViewCell)item.Value;

				if (cell.IsSelected)
				{
					var typeItem = GetItem(cell.Section, cell.Row);
					UpdatePanel(cell, typeItem);
				}
				else
				{
					cell.RemovePanel();
				}
			}
		}

		private void PlaySound()
		{
			Sounds.Shard.Play();
		}

		protected abstract void UpdatePanel(DynamicTableViewCell cell, T item);
		protected abstract bool IsSameItem(T a, T b);
	}
}

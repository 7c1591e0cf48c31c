/*
 * Base for pick-from-a-list screens. A subclass sets Values, which rebuilds Items as a
 * ProjectedObservableCollection that maps each value through CreateItem. The view binds to Items,
 * SelectedItem and the two commands. Done reports the tapped item's value, or else the current
 * selection, through InvokeCallback and then goes back; Cancel calls InvokeCancelCallback and goes
 * back. Disposal disposes the projected collection.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;

using Dorladex.Collections;

namespace Dorladex.ViewModels
{
	public abstract class PickerViewModel<T> : ViewModel
	{
		private readonly ICommand commandCancel;
		private readonly ICommand commandDone;

		private PickerItemViewModel<T> selectedItem;

		private IEnumerable<T> values;
		private ProjectedObservableCollection<T, PickerItemViewModel<T>> items;

		protected PickerViewModel()
		{
			commandCancel = new Command(Cancel);
			commandDone = new Command<PickerItemViewModel<T>>(Done);
		}

		#region Commands

		public ICommand CancelCommand
		{
			get { return commandCancel; }
		}

		public ICommand DoneCommand
		{
			get { return commandDone; }
		}

		#endregion

		public virtual PickerItemViewModel<T> SelectedItem
		{
			get { return selectedItem; }
			set
			{
				if (selectedItem != value)
				{
					selectedItem = value;
					OnPropertyChanged("SelectedItem");
					OnPropertyChanged("SelectedValue");
				}
			}
		}

		public virtual ObservableCollection<PickerItemViewModel<T>> Items
		{
			get { return items; }
		}

		protected IEnumerable<T> Values
		{
			get { return values; }
			set
			{
				// The check compares references, so assigning the same sequence again does
				// nothing, while a different instance rebuilds Items. Raising IsEmpty again keeps
				// empty-state bindings in step.
				if (values != value)
				{
					values = value;
					items = new ProjectedObservableCollection<T, PickerItemViewModel<T>>(values, v => CreateItem(v));
					OnPropertyChanged("Items");
					OnPropertyChanged("Values");
					OnPropertyChanged("IsEmpty");
				}
			}
		}

		public bool IsEmpty
		{
			// Null Values counts as not empty, so the empty state shows only after a sequence has
			// been set and turns out to have no elements.
			get { return values != null && values.Count() == 0; }
		}

		protected virtual void Cancel()
		{
			InvokeCancelCallback();

			Navigator.Back();
		}

		protected virtual void Done(PickerItemViewModel<T> item)
		{
			// A null parameter falls back to the current selection; when there is neither,
			// default(T) is reported.
			if (item == null)
			{
				item = selectedItem;
			}

			InvokeCallback(item != null ? item.Value : default(T));

			Navigator.Back();
		}

		protected virtual void SelectByValue(T value)
		{
			if (items != null)
			{
				// Compares each item's Value with Equals; when nothing matches, SelectedItem
				// becomes null.
				SelectedItem = items.FirstOrDefault(i => i.Value.Equals(value));
			}
		}

		protected virtual void SelectBy(Func<PickerItemViewModel<T>, bool> predicate)
		{
			if (items != null)
			{
				SelectedItem = items.FirstOrDefault(predicate);
			}
		}

		protected virtual PickerItemViewModel<T> CreateItem(T item)
		{
			return new PickerItemViewModel<T>(item);
		}

		protected override void OnDisposed()
		{
			if (items != null)
			{
				items.Dispose();
				items = null;
			}

			base.OnDisposed();
		}
	}
}

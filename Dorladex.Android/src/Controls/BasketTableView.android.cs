/*
 * Wraps an MBBasketTableView as a typed table that holds, besides the base items, a collection of
 * suggested items, an optional binding that fills that collection, a command and a row limit kept
 * on its source. Suggestions reach the source only through AssignItemsToSource, which forwards
 * them before it runs the base assignment.
 */
using System.Collections.ObjectModel;
using Dorladex.Data;

namespace Dorladex.Controls
{
	internal abstract class BasketTableView<T> : TableView<T>
		where T : class
	{
		private Binding _suggestedItemsBinding;
		private ObservableCollection<T> _suggestedItems;
		private ICommand _suggestionCommand;

		public BasketTableView()
			: base(new MBBasketTableView())
		{
		}

		public new MBBasketTableView View
		{
			get
			{
				return (MBBasketTableView)base.View;
			}
		}

		public ICommand SuggestionCommand
		{
			get
			{
				return this._suggestionCommand;
			}
			set
			{
				if (this._suggestionCommand != value)
				{
					this._suggestionCommand = value;
					OnPropertyChanged("SuggestionCommand");
				}
			}
		}

		public ObservableCollection<T> SuggestedItems
		{
			get
			{
				return this._suggestedItems;
			}
			set
			{
				if (this._suggestedItems != value)
				{
					this._suggestedItems = value;
					// Pushes the new collection to the source right away; a null collection pushes
					// nothing.
					AssignItemsToSource();
					OnPropertyChanged("SuggestedItems");
				}
			}
		}

		public Binding SuggestedItemsBinding
		{
			get
			{
				return this._suggestedItemsBinding;
			}
			set
			{
				if (this._suggestedItemsBinding != value)
				{
					if (this._suggestedItemsBinding != null)
					{
						// The replaced binding is disposed before the new one is aimed at
						// SuggestedItems. The new one then pulls its current value, which runs the
						// SuggestedItems setter.
						this._suggestedItemsBinding.Dispose();
					}
					this._suggestedItemsBinding = value;
					if (this._suggestedItemsBinding != null)
					{
						this._suggestedItemsBinding.Target = this;
						this._suggestedItemsBinding.TargetPath = "SuggestedItems";
						this._suggestedItemsBinding.UpdateTarget();
					}
					OnPropertyChanged("SuggestionItemsBinding");
				}
			}
		}

		public int SuggestedItemLimit
		{
			get
			{
				return Source.SuggestedItemLimit;
			}
			set
			{
				if (Source.SuggestedItemLimit != value)
				{
					Source.SuggestedItemLimit = value;
					OnPropertyChanged("SuggestedItemsLimit");
				}
			}
		}

		protected new BasketTableViewSource<T> Source
		{
			get
			{
				return (BasketTableViewSource<T>)base.Source;
			}
		}

		/// <summary>
		/// Does nothing, not even the base assignment, while no suggested collection is set, so the
		/// source receives items only once suggestions exist.
		/// </summary>
		protected override void AssignItemsToSource()
		{
			if (this._suggestedItems != null)
			{
				Source.SuggestedItems = this._suggestedItems;

				base.AssignItemsToSource();
			}
		}

		protected override void OnDisposed()
		{
			SuggestedItemsBinding = null;

			base.OnDisposed();
		}
	}
}

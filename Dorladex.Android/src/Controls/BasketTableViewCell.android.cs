/*
 * Table cell over an MBBasketTableViewCell that keeps its IsInBasket flag on that view and raises
 * a change notification only when the flag actually changes.
 */
using Dorladex.Data;

namespace Dorladex.Controls
{
	internal class BasketTableViewCell : TableViewCell
	{
		public BasketTableViewCell()
			: base(new MBBasketTableViewCell())
		{
		}

		public new MBBasketTableViewCell View
		{
			get
			{
				return (MBBasketTableViewCell)base.View;
			}
		}

		public bool IsInBasket
		{
			get
			{
				return View.IsInBasket;
			}
			set
			{
				if (View.IsInBasket != value)
				{
					View.IsInBasket = value;
					OnPropertyChanged("IsInBasket");
				}
			}
		}
	}
}

/*
 * Wraps a fresh MBTableViewFooter view as a control with no added behaviour.
 */
using Android.Content.Res;
using Android.Widget;
using Dorladex.Data;

namespace Dorladex.Controls
{
	internal class TableViewFooter : Control<MBTableViewFooter>
	{
		/* Constructors */
		public TableViewFooter()
			: base(new MBTableViewFooter())
		{ }
	}
}

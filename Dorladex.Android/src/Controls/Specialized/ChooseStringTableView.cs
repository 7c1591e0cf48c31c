/*
 * Gives each string picker row a height from its word-wrapped text, measured across the table
 * view's width.
 */
using Dorladex.ViewModels;

namespace Dorladex.Controls.Specialized
{
	internal class ChooseStringTableView : TableView<object>
	{
		protected override TableViewSource<object> CreateSource()
		{
			return new ChooseStringTableViewSource(this);
		}

		private class ChooseStringTableViewSource : TableViewSource<object>
		{
			public ChooseStringTableViewSource(ChooseStringTableView table): base(table)
			{
			}

			public override int GetViewHeight(int position)
			{
				var item = (PickerItemViewModel<string>)GetItem(position);
				var target = Table.View;
				const int paddings = 13;
				var delta = target.MeasureText(item.Value, Fonts.FontMedium, target.Width - MBMetrics.Scale(paddings, paddings), MBTextFlow.WordWrap);
				// Rounds the unscaled text height up to a multiple of 15, adds 30, and never goes
				// under 65: height 32 gives 45 + 30 = 75, while 20 gives 60, raised to 65.
				return (int)(System.Math.Max(System.Math.Ceiling(MBMetrics.Unscale(delta.Height) / 15f) * 15.0 + 30.0, 65.0));
			}
		}
	}
}

namespace Dorladex.Controls
{
	/// <summary>
	/// Implements the header view for the <see cref="Dorladex.Controls.TableView"/>.
	/// </summary>
	internal class TableViewHeader : Control<MBTableViewHeader>
	{
		/// <summary>
		/// Wraps a native header that pads and lays out its first child.
		/// </summary>
		public TableViewHeader()
			: base(new MBTableViewHeader())
		{ }
	}
}

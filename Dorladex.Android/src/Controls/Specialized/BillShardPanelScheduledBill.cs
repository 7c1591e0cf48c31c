/*
 * Builds a bill-base panel around a new scheduled-bill view created from the cell's view.
 */
namespace Dorladex.Controls.Specialized
{
	class BillShardPanelScheduledBill : BillShardPanelBillBase
	{
		public BillShardPanelScheduledBill (DynamicTableViewCell cell)
			: base (new MBBillShardPanelScheduledBill (cell.View))
		{
		}
	}
}

/*
 * Wraps the given cell's view in an MBBillShardPanelPaidBill and hands it to the shared bill-panel
 * base.
 */
namespace Dorladex.Controls.Specialized
{
    internal class BillShardPanelPaidBill : BillShardPanelBillBase
    {
        public BillShardPanelPaidBill(DynamicTableViewCell cell) : base(new MBBillShardPanelPaidBill(cell.View))
        {
        }

    }
}

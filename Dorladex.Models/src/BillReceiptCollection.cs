namespace Dorladex.Models
{
    public class BillReceiptCollection : ModelCollection<BillReceipt>
    {
        public BillReceiptCollection()
        {
        }

        protected override string GetId(BillReceipt item)
        {
            return item.Id;
        }
    }
}

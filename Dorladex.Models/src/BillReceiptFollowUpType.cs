namespace Dorladex.Models
{
    public enum BillReceiptFollowUpType
    {
        None,
    }
}

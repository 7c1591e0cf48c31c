namespace Dorladex.Models
{
    public static class BillstubStatusExtensions
    {
        /// <summary>
        /// The bill status a reminder's bill shows when the shard has no bill status of its own;
        /// a billstub not yet acted on is a bill still due.
        /// </summary>
        public static BillStatus ToBillStatus(this BillstubStatus status)
        {
            switch (status)
            {
                case BillstubStatus.Paid:
                    return BillStatus.Paid;
                case BillstubStatus.Scheduled:
                    return BillStatus.Scheduled;
                case BillstubStatus.Skipped:
                    return BillStatus.PartialSkipped;
                case BillstubStatus.Dismissed:
                    return BillStatus.Dropped;
                default:
                    return BillStatus.Due;
            }
        }
    }
}

/*
 * Names paystub states numbered 0 (None) to 4 (NeedsUpdate) in declared order.
 */
namespace Dorladex.Models
{
    public enum PaystubStatus
    {
        None,
        Unpaid,
        Paid,
        Confirmed,
        NeedsUpdate,
    }
}

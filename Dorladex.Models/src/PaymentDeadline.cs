/*
 * Daily payment cutoff times, in Eastern or local time.
 */
namespace Dorladex.Models
{
    public enum PaymentDeadline
    {
        None,
        Eastern5pm,
        Eastern6pm,
        Eastern7pm,
        Eastern8pm,
        Eastern9pm,
        Eastern10pm,
        Eastern11pm,
        Eastern12am,
        Local5pm,
        Local6pm,
        Local7pm,
        Local8pm,
        Local9pm,
        Local10pm,
        Local11pm,
        Local12am,
        /// <summary>
        /// Eastern4pm and Local4pm take values 17 and 18, after Local12am (16), so numeric order is
        /// not time order.
        /// </summary>
        Eastern4pm,
        Local4pm
    }
}

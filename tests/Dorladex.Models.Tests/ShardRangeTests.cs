/*
 * Tests which shards ShardRange.InRange keeps for a month that is already over.
 */
using System;
using Dorladex.Models;
using Xunit;

namespace Dorladex.Models.Tests
{
    public class ShardRangeTests
    {
        [Fact]
        public void APastMonthKeepsItsPaidBillsAndPaystubsButNotItsUnpaidBills()
        {
            var today = new DateTime(2024, 5, 20);
            // March 2024 is marked past. The "today" passed to InRange is 20 May 2024, and times
            // are in UTC.
            var march = new ShardRange { Year = 2024, Month = 3, IsPast = true };
            var paid = new Shard { Type = ShardType.PaidBill, BillPaidDate = new DateTime(2024, 3, 10) };
            var paystub = new Shard { Type = ShardType.Paystub, PaystubDate = new DateTime(2024, 3, 15) };
            var unpaid = new Shard { Type = ShardType.UnpaidBill, BillDueDate = new DateTime(2024, 3, 10) };

            Assert.True(march.InRange(paid, today, TimeZoneInfo.Utc, false));
            Assert.True(march.InRange(paystub, today, TimeZoneInfo.Utc, false));
            // The unpaid bill is due in March yet is left out, because unpaid bills are excluded
            // from a past month.
            Assert.False(march.InRange(unpaid, today, TimeZoneInfo.Utc, false));
            // A paid bill from another month stays out.
            Assert.False(march.InRange(new Shard { Type = ShardType.PaidBill, BillPaidDate = new DateTime(2024, 4, 10) }, today, TimeZoneInfo.Utc, false));
        }
    }
}

/*
 * Tests Merge on the model collections and on Service, including the bool it returns for whether
 * anything changed.
 */
using System;
using System.Linq;
using Dorladex.Models;
using Xunit;

namespace Dorladex.Models.Tests
{
    public class CollectionMergeTests
    {
        /// <summary>
        /// Accessed is set to a day in January 2024 and is the key the collection sorts by.
        /// </summary>
        private static Device NewDevice(string id, int accessedDay)
        {
            return new Device { Id = id, Name = id, Accessed = new DateTime(2024, 1, accessedDay) };
        }

        [Fact]
        public void AFullListReplacesTheCollectionAndKeepsItSorted()
        {
            var devices = new DeviceCollection { NewDevice("a", 1), NewDevice("b", 2) };
            var kept = devices.GetById("b");
            // Most recently accessed first.
            Assert.Equal(new[] { "b", "a" }, devices.Select(d => d.Id));

            // A full list replaces the contents: a is dropped, c is added, b is updated. The call
            // returns true because something changed.
            Assert.True(devices.Merge(new[] { NewDevice("b", 1), NewDevice("c", 3) }));

            Assert.Equal(new[] { "c", "b" }, devices.Select(d => d.Id));
            // b keeps the same instance, and its fields take the incoming values (Accessed moves
            // to day 1).
            Assert.Same(kept, devices.GetById("b"));
            Assert.Equal(new DateTime(2024, 1, 1), kept.Accessed);
            Assert.Null(devices.GetById("a"));

            // The same items in another order change nothing and return false. A null list also
            // returns false.
            Assert.False(devices.Merge(new[] { NewDevice("c", 3), NewDevice("b", 1) }));
            Assert.False(devices.Merge(null));
        }

        [Fact]
        public void DetailedServiceMergeMovesAPaidBillOutOfTheUnpaidBills()
        {
            var service = new Service { Id = "s1" };
            service.UnpaidBills.Add(new Bill { Id = "bill1", DueDate = new DateTime(2024, 3, 1) });

            // Only an update marked Detailed carries the service's bill lists, here bill1 as paid.
            var update = new Service { Id = "s1", Detailed = true };
            update.PaidBills.Add(new Bill { Id = "bill1", DueDate = new DateTime(2024, 3, 1) });

            // After the merge, bill1 is no longer unpaid and is found among the paid bills.
            Assert.True(service.Merge(update));
            Assert.Empty(service.UnpaidBills);
            Assert.NotNull(service.PaidBills.GetById("bill1"));
        }
    }
}

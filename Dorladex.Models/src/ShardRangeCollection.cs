using System;
using System.Linq;

namespace Dorladex.Models
{
    /// <summary>
    /// The home screen's months, one range per year and month.
    /// </summary>
    public class ShardRangeCollection : SortedObservableCollection<ShardRange>
    {
        public ShardRangeCollection()
        {
        }

        public ShardRange GetByDate(int year, int month)
        {
            return this.FirstOrDefault(r => r.Year == year && r.Month == month);
        }

        /// <summary>
        /// The range of this month on the device's calendar, or null before it was loaded.
        /// </summary>
        public ShardRange GetCurrent()
        {
            var today = DateTime.Today;
            return GetByDate(today.Year, today.Month);
        }
    }
}

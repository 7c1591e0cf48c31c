/*
 * Abstract contract that MBListView reads: item count, a view per position, and disposal.
 */
using System;

namespace Dorladex.Controls
{
    internal abstract class MBListViewSource : IDisposable
    {
        public abstract int Count { get; }

        public abstract void Dispose();

        public abstract MBView GetView(int position);
    }
}

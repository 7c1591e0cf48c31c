/*
 * Holds one queued collection-change notification behind read-only properties: its sender, its
 * event arguments and a list captured when the event arrived, so the event can be replayed later
 * against that captured list.
 */
using System.Collections;
using System.Collections.Specialized;
using Dorladex.Data;

namespace Dorladex.Controls
{
	internal class BasketTableViewPendingCollectionChange
	{
		private object _sender;
		private NotifyCollectionChangedEventArgs _args;
		private IList _combinedItemsSnapshot;

		public BasketTableViewPendingCollectionChange(object sender, NotifyCollectionChangedEventArgs args, IList combinedItemsSnapshot)
		{
			_args = args;
			_combinedItemsSnapshot = combinedItemsSnapshot;
			_sender = sender;
		}

		public NotifyCollectionChangedEventArgs Arguments
		{
			get
			{
				return _args;
			}
		}

		public IList CombinedItemsSnapshot
		{
			get
			{
				return _combinedItemsSnapshot;
			}
		}

		public object Sender
		{
			get
			{
				return _sender;
			}
		}
	}
}

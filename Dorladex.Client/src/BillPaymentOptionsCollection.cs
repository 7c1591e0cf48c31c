using System.Collections.Generic;
using Dorladex.Models;

namespace Dorladex
{
	/// <summary>
	/// The payment options the server sent for each bill, kept in memory only and keyed by the
	/// service and bill they belong to. A later set for the same bill replaces the earlier one.
	/// </summary>
	internal sealed class BillPaymentOptionsCollection
	{
		private readonly Dictionary<string, BillPaymentOptions> items = new Dictionary<string, BillPaymentOptions>();

		public BillPaymentOptions GetById(string billerId, string billId)
		{
			BillPaymentOptions options;
			return items.TryGetValue(GetKey(billerId, billId), out options) ? options : null;
		}

		public void Add(IEnumerable<BillPaymentOptions> options)
		{
			foreach (var option in options)
			{
				items[GetKey(option.ServiceId, option.BillId)] = option;
			}
		}

		public void Clear()
		{
			items.Clear();
		}

		private static string GetKey(string billerId, string billId)
		{
			return billerId + "/" + billId;
		}
	}
}

/*
 * A dynamic table for the bill shard that rebuilds its rows from scratch, through the base
 * FillReset, whenever its visible items change.
 */
using System;
using Android.Runtime;

namespace Dorladex.Controls.Specialized
{
	internal class MBBillShardTableView : MBDynamicTableView
	{
		#region Constructors

		public MBBillShardTableView()
		{
		}

		public MBBillShardTableView(IntPtr ptr, JniHandleOwnership ownership) : base(ptr, ownership)
		{
		}

		#endregion
		
		public void OnVisibleItemsChanged()
		{
			FillReset();
		}
	}
}

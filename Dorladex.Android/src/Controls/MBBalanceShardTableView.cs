/*
 * Declares an MBDynamicTableView subclass with only the default constructor and the JNI handle
 * constructor.
 */
using System;

namespace Dorladex.Controls
{
    internal class MBBalanceShardTableView : MBDynamicTableView
    {
        public MBBalanceShardTableView()
        {
        }

        public MBBalanceShardTableView(IntPtr ptr, Android.Runtime.JniHandleOwnership ownership)
            : base(ptr, ownership)
        {
        }
    }
}

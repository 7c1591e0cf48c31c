/*
 * Declares an MBView subclass with no behavior of its own beyond the default constructor and the
 * JNI handle constructor.
 */
using System;

namespace Dorladex.Controls
{
    internal class MBBalanceShardBar : MBView
    {
        public MBBalanceShardBar()
        {
        }

        public MBBalanceShardBar(IntPtr ptr, Android.Runtime.JniHandleOwnership ownership)
            : base(ptr, ownership)
        {
        }
    }
}

/*
 * Declares an MBDynamicTableView subclass with only the default constructor and the JNI handle
 * constructor.
 */
using System;

namespace Dorladex.Controls
{
    internal class MBHelpTopicTableView : MBDynamicTableView
    {
        public MBHelpTopicTableView()
        {
        }

        public MBHelpTopicTableView(IntPtr ptr, Android.Runtime.JniHandleOwnership ownership)
            : base(ptr, ownership)
        {
        }
    }
}

/*
 * Abstract control base for list rows, wrapping an MBListViewEntry, a plain MBView subclass with
 * default and JNI-handle constructors.
 */
namespace Dorladex.Controls
{
    internal abstract class ListViewEntry : Control<MBListViewEntry>
    {
        protected ListViewEntry(MBListViewEntry view)
            : base(view)
        {
        }
    }

    internal class MBListViewEntry : MBView
    {
        public MBListViewEntry()
        {
        }

        public MBListViewEntry(System.IntPtr ptr, Android.Runtime.JniHandleOwnership ownership)
            : base(ptr, ownership)
        {
        }
    }
}

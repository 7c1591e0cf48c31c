/*
 * Event data pairing a Control with an integer index; both are fixed by the constructor and
 * read-only afterwards.
 */
using System;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace Dorladex.Controls
{
    class GridItemProviderEventArgs : EventArgs
    {
        public GridItemProviderEventArgs(Control item, int index)
        {
            this.Index = index;
            this.Item = item;
        }

        public int Index { get; private set; }
        public Control Item { get; private set; }
    }
}

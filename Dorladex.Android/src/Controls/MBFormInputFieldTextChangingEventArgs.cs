/*
 * Event data for a pending text change that handlers can veto by setting IsAllowed to false; it
 * defaults to allowed.
 */
using System;

namespace Dorladex.Controls
{
    internal class MBFormInputFieldTextChangingEventArgs : EventArgs
    {
        public MBFormInputFieldTextChangingEventArgs(string oldText, string newText)
        {
            OldText = oldText;
            NewText = newText;
            IsAllowed = true;
        }

        public bool IsAllowed { get; set; }

        public string NewText { get; private set; }

        public string OldText { get; private set; }
    }
}

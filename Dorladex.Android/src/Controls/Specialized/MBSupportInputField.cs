/*
 * Configures a form input field for multi-line entry with no clear button and no padding, and
 * exposes the inner Input's IsFullHeight and Lines as pass-through properties.
 */
using System;
using Android.Content;

namespace Dorladex.Controls.Specialized
{
    internal class MBSupportInputField : MBFormInputField
    {
        public MBSupportInputField()
        {
            InitializeTheme();
        }

        public MBSupportInputField(IntPtr ptr, Android.Runtime.JniHandleOwnership ownership)
            : base(ptr, ownership)
        {
        }

        public bool IsFullHeight
        {
            get { return this.Input.IsFullHeight; }
            set { this.Input.IsFullHeight = value; }
        }

        public int Lines
        {
            get { return this.Input.Lines; }
            set { this.Input.Lines = value; }
        }

        private void InitializeTheme()
        {
            // Applied only by the parameterless constructor.
            this.Input.IsMultiline = true;
            this.IsClearHidden = true;
            this.Padding = MBThickness.Empty;
        }
    }
}

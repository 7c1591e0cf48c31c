/*
 * Base class for action sheet rows: it turns on custom drawing and gives derived rows OnClicked to
 * raise the Clicked event that the action sheet control listens to.
 */
using System;
using Android.Graphics;

namespace Dorladex.Controls
{
	internal abstract class MBActionSheetItem : MBView
	{
		#region Constructors

		protected MBActionSheetItem() { InitializeTheme(); }

		public MBActionSheetItem(IntPtr ptr, Android.Runtime.JniHandleOwnership ownership)
			: base(ptr, ownership) { }

		#endregion

		#region Handlers

		public event EventHandler Clicked;

		#endregion

		#region Methods

		protected void OnClicked()
		{
			Clicked?.Invoke(this, EventArgs.Empty);
		}

		#endregion

		#region Theme

		private void InitializeTheme()
		{
			SetDrawingEnabled(true);
		}

		#endregion
	}
}

/*
 * Describes, read-only, one cell move between an old and a new position, with optional header and
 * footer changes on each side. For each side, it holds the affected view, a behavior value, and
 * its current and next heights. Five callbacks cover the fade-out, layout, fade-in, moved and
 * reloaded stages. All values are fixed at construction.
 */
using System;

namespace Dorladex.Controls
{
	internal class MBDynamicTableViewMoveOperation
	{
		public readonly int PositionOld;
		public readonly int PositionNew;
		public readonly MBDynamicTableViewCell View;
		public readonly MBView HeaderNew;
		public readonly MBView HeaderOld;
		public readonly MBDynamicTableViewMoveOperationHeaderBehavior HeaderNewAction;
		public readonly MBDynamicTableViewMoveOperationHeaderBehavior HeaderOldAction;
		/// <summary>
		/// Current and next heights for the header at the new position. Like all header and footer
		/// fields, they stay 0 when the short constructor is used.
		/// </summary>
		public readonly int HeaderNewHeightCurrent;
		public readonly int HeaderNewHeightNext;
		public readonly int HeaderOldHeightCurrent;
		public readonly int HeaderOldHeightNext;
		public readonly MBView FooterNew;
		public readonly MBView FooterOld;
		public readonly MBDynamicTableViewMoveOperationFooterBehavior FooterNewAction;
		public readonly MBDynamicTableViewMoveOperationFooterBehavior FooterOldAction;
		public readonly int FooterNewHeightCurrent;
		public readonly int FooterNewHeightNext;
		public readonly int FooterOldHeightCurrent;
		public readonly int FooterOldHeightNext;
		public readonly Action FadeOutCallback;
		public readonly Action LayoutCallback;
		public readonly Action FadeInCallback;
		public readonly Action MovedCallback;
		public readonly Action ReloadedCallback;

		/// <summary>
		/// Sets only the positions, the cell and the five callbacks. Header and footer views stay
		/// null, and their behaviors and heights keep default values.
		/// </summary>
		public MBDynamicTableViewMoveOperation (int positionOld, int positionNew, MBDynamicTableViewCell view, Action fadeOutCallback, Action layoutCallback, Action fadeInCallback, Action movedCallback, Action reloadedCallback)
		{
			FadeInCallback = fadeInCallback;
			FadeOutCallback = fadeOutCallback;
			LayoutCallback = layoutCallback;
			MovedCallback = movedCallback;
			ReloadedCallback = reloadedCallback;
			PositionNew = positionNew;
			PositionOld = positionOld;
			View = view;
		}

		/// <summary>
		/// Chains to the short constructor for the positions, cell and callbacks, then fills in
		/// every header and footer field for both the old and new sides.
		/// </summary>
		public MBDynamicTableViewMoveOperation (int positionOld, int positionNew, MBDynamicTableViewCell view, MBView headerOld, MBView headerNew, MBDynamicTableViewMoveOperationHeaderBehavior headerOldAction, MBDynamicTableViewMoveOperationHeaderBehavior headerNewAction, int headerOldHeightCurrent, int headerOldHeightNext, int headerNewHeightCurrent, int headerNewHeightNext, MBView footerOld, MBView footerNew, MBDynamicTableViewMoveOperationFooterBehavior footerOldAction, MBDynamicTableViewMoveOperationFooterBehavior footerNewAction, int footerOldHeightCurrent, int footerOldHeightNext, int footerNewHeightCurrent, int footerNewHeightNext, Action fadeOutCallback, Action layoutCallback, Action fadeInCallback, Action movedCallback, Action reloadedCallback) :
			this (positionOld, positionNew, view, fadeOutCallback, layoutCallback, fadeInCallback, movedCallback, reloadedCallback)
		{
			HeaderNew = headerNew;
			HeaderNewAction = headerNewAction;
			HeaderNewHeightCurrent = headerNewHeightCurrent;
			HeaderNewHeightNext = headerNewHeightNext;
			HeaderOld = headerOld;
			HeaderOldAction = headerOldAction;
			HeaderOldHeightCurrent = headerOldHeightCurrent;
			HeaderOldHeightNext = headerOldHeightNext;
			FooterNew = footerNew;
			FooterNewAction = footerNewAction;
			FooterNewHeightCurrent = footerNewHeightCurrent;
			FooterNewHeightNext = footerNewHeightNext;
			FooterOld = footerOld;
			FooterOldAction = footerOldAction;
			FooterOldHeightCurrent = footerOldHeightCurrent;
			FooterOldHeightNext = footerOldHeightNext;
		}
	}
}

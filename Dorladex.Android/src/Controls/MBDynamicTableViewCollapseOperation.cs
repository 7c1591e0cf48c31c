/*
 * Holds, read-only, the position, cell, moving flag and the two callbacks of one cell-collapse
 * request.
 */
using System;

namespace Dorladex.Controls
{
	internal class MBDynamicTableViewCollapseOperation
	{
		public readonly int Position;
		public readonly MBDynamicTableViewCell View;
		public readonly bool IsMoving;
		public readonly Action LayoutCallback;
		public readonly Action CollapsedCallback;

		public MBDynamicTableViewCollapseOperation (int position, MBDynamicTableViewCell view, bool isMoving, Action layoutCallback, Action collapsedCallback)
		{
			CollapsedCallback = collapsedCallback;
			IsMoving = isMoving;
			LayoutCallback = layoutCallback;
			Position = position;
			View = view;
		}
	}
}

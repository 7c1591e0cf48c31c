/*
 * Holds, read-only, the position, collapse footer view and the two callbacks of one group-expand
 * request.
 */
using System;

namespace Dorladex.Controls
{
	internal class MBDynamicTableViewExpandGroupOperation
	{
		public readonly int Position;
		public readonly MBTableViewSectionCollapseFooter View;
		public readonly Action LayoutCallback;
		public readonly Action ExpandedCallback;
		
		public MBDynamicTableViewExpandGroupOperation (int position, MBTableViewSectionCollapseFooter view, Action layoutCallback, Action expandedCallback)
		{
			ExpandedCallback = expandedCallback;
			LayoutCallback = layoutCallback;
			Position = position;
			View = view;
		}
	}
}

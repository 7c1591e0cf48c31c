/*
 * Holds, read-only, the position, cell and the two callbacks of one cell-expand request.
 */
using System;

namespace Dorladex.Controls
{
	internal class MBDynamicTableViewExpandOperation
	{
		public readonly int Position;
		public readonly MBDynamicTableViewCell View;
		public readonly Action LayoutCallback;
		public readonly Action ExpandedCallback;

		public MBDynamicTableViewExpandOperation (int position, MBDynamicTableViewCell view, Action layoutCallback, Action expandedCallback)
		{
			ExpandedCallback = expandedCallback;
			LayoutCallback = layoutCallback;
			Position = position;
			View = view;
		}
	}
}

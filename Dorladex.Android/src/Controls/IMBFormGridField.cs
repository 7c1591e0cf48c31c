/*
 * Contract for a form grid field that raises focus, touch and completion events, reports its
 * visibility, tracks its neighbors' pressed and focused state, and holds its grid position and tab
 * index.
 */
using System;

namespace Dorladex.Controls
{
	internal interface IMBFormGridField
	{
		event EventHandler FieldCompleted;
		event EventHandler FieldGotFocus;
		event EventHandler FieldLostFocus;
		event EventHandler FieldTouchDown;
		event EventHandler FieldTouchUp;
		
		bool IsEdgeToEdge { get; }
		bool IsVisible { get; }
		bool IsVisuallyVisible { get; }
		
		bool IsPreviousSiblingPressed { get; set; }
		bool IsPreviousSiblingFocused { get; set; }
		
		bool IsNextSiblingPressed     { get; set; }
		bool IsNextSiblingFocused     { get; set; }
		
		MBFormGridFieldPosition Position { get; set; }
		
		int TabIndex { get; set; }
		
		void Focus();
		void RemoveFocus();
	}
}

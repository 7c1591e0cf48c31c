/*
 * Wraps an MBDynamicTableViewCell, passing its swipe actions through to the native cell and
 * managing at most one DynamicTableViewPanel. An attached panel is registered both as a child
 * control and as the native cell's panel view. SwipeActionsBinding uses the same pattern: it
 * disposes the old binding, aims the new one at SwipeActions and pushes the value.
 * UpdateSwipeActionsBinding creates that binding on first use and later re-points it. Disposal
 * clears the binding and disposes any attached panel.
 */
namespace Dorladex.Controls
{
	using System;
	using Android.Content;
	using Dorladex.Data;
	
	internal class DynamicTableViewCell : TableViewCell
	{
		private Binding swipeActionsBinding;
		private DynamicTableViewPanel panel;
		
		public DynamicTableViewCell (MBDynamicTableViewCell cell)
			: base(cell)
		{
			
		}
		
		public DynamicTableViewCell ()
			: this(new MBDynamicTableViewCell ())
		{
			
		}
		
		public MBDynamicTableViewCell View {
			get { return ((MBDynamicTableViewCell)base.View); }
		}
		
		public DynamicTableViewPanel Panel {
			get { return this.panel; }
		}
		
		public MBDynamicTableViewCellAction[] SwipeActions {
			get { return this.View.SwipeActions; }
			set {
				// This is a reference comparison, so a new array with the same actions still
				// replaces the native value and notifies.
				if (this.View.SwipeActions != value) {
					this.View.SwipeActions = value;
					this.OnPropertyChanged ("SwipeActions");
				}
			}
		}
		
		public Binding SwipeActionsBinding {
			get { return this.swipeActionsBinding; }
			set {
				if (this.swipeActionsBinding != value) {
					if (this.swipeActionsBinding != null) {
						this.swipeActionsBinding.Dispose ();
					}
					this.swipeActionsBinding = value;
					if (this.swipeActionsBinding != null) {
						this.swipeActionsBinding.Target = this;
						this.swipeActionsBinding.TargetPath = "SwipeActions";
						this.swipeActionsBinding.UpdateTarget ();
					}
					this.OnPropertyChanged ("SwipeActionsBinding");
				}
			}
		}
		
		public void AddPanel (DynamicTableViewPanel panel)
		{
			// A second AddPanel while a panel is attached is ignored, so call RemovePanel first to
			// swap panels.
			if (this.panel == null) {
				this.panel = panel;
				this.AddControl (this.panel);
				this.View.AddPanel (this.panel.View);
			}
		}
		
		public void RemovePanel ()
		{
			if (this.panel != null) {
				// The native panel is detached before the control is removed. The panel is not
				// disposed here, unlike in OnDisposed.
				this.View.RemovePanel ();
				this.RemoveControl (this.panel);
				this.panel = null;
			}
		}
		
		public void HidePanel (Action callback)
		{
			// Both HidePanel and ShowPanel hand the callback straight to the native cell.
			this.View.HidePanel (callback);
		}
		
		public void ShowPanel (Action callback)
		{
			this.View.ShowPanel (callback);
		}
		
		public void UpdateSwipeActionsBinding (object source, string sourcePath)
		{
			this.UpdateSwipeActionsBinding (source, sourcePath, null);
		}
		
		public void UpdateSwipeActionsBinding (object source, string sourcePath, IValueConverter converter)
		{
			// The first call goes through the setter, which sets the target path and updates.
			// Later calls change the existing binding in place, bypass the setter, and so must
			// call UpdateTarget themselves.
			if (this.swipeActionsBinding == null) {
				this.SwipeActionsBinding = new Binding ()
				{Converter = converter, Source = source, SourcePath = sourcePath};
			} else {
				this.swipeActionsBinding.Converter = converter;
				this.swipeActionsBinding.Source = source;
				this.swipeActionsBinding.SourcePath = sourcePath;
				this.swipeActionsBinding.UpdateTarget ();
			}
		}
		
		protected override void OnDisposed ()
		{
			// Clearing through the setter disposes the binding. An attached panel is disposed
			// here, whereas RemovePanel only detaches it.
			this.SwipeActionsBinding = null;
			if (this.panel != null) {
				this.panel.Dispose ();
				this.panel = null;
			}
			
			base.OnDisposed ();
		}
	}
}

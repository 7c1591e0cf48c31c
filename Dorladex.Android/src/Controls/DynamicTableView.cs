/*
 * Wraps an MBDynamicTableView in a typed table control that passes swipe enablement through to the
 * native view. It also holds a move callback, a group collapse or expand command and an array of
 * handled collection-change actions, and each setter raises a property-changed notification only
 * when the value actually changes. IsSwipeEnabledBinding ties an external Binding to the
 * IsSwipeEnabled property. Disposal clears that binding before base teardown.
 */
namespace Dorladex.Controls
{
	using System;
	using Android.Content;
	using Dorladex.Data;
	
	internal abstract class DynamicTableView<T> : TableView<T> where T : class
	{
		private Action<MBDynamicTableViewMoveOperation> callbackMove;
		private Binding isSwipeEnabledBinding;
		private ICommand collapseOrExpandGroupCommand;
		private System.Collections.Specialized.NotifyCollectionChangedAction[] handledNotifyCollectionChangedActions;
		
		protected DynamicTableView (MBDynamicTableView table)
			: base (table)
		{
			// Starts as an empty array, so the getter returns no null until a caller assigns one.
			this.handledNotifyCollectionChangedActions = new System.Collections.Specialized.NotifyCollectionChangedAction[0];
		}
		
		protected DynamicTableView ()
			: this(new MBDynamicTableView ())
		{
		}
		
		public MBDynamicTableView View {
			// The cast holds because both constructors give the base an MBDynamicTableView.
			get { return ((MBDynamicTableView)base.View); }
		}
		
		public Action<MBDynamicTableViewMoveOperation> MoveItemCallback {
			get { return this.callbackMove; }
			set {
				this.callbackMove = value;
			}
		}
		
		public bool IsSwipeEnabled {
			get { return this.View.IsSwipeEnabled; }
			set {
				// The native view is written and notified only on a real change, so a binding that
				// pushes the current value raises no extra event.
				if (this.View.IsSwipeEnabled != value) {
					this.View.IsSwipeEnabled = value;
					this.OnPropertyChanged ("IsSwipeEnabled");
				}
			}
		}
		
		public Binding IsSwipeEnabledBinding {
			get { return this.isSwipeEnabledBinding; }
			set {
				// The old binding is disposed before replacement. The new one is then aimed at
				// this control's IsSwipeEnabled, and UpdateTarget applies the source value at
				// once.
				if (this.isSwipeEnabledBinding != value) {
					if (this.isSwipeEnabledBinding != null) {
						this.isSwipeEnabledBinding.Dispose ();
					}
					this.isSwipeEnabledBinding = value;
					if (this.isSwipeEnabledBinding != null) {
						this.isSwipeEnabledBinding.Target = this;
						this.isSwipeEnabledBinding.TargetPath = "IsSwipeEnabled";
						this.isSwipeEnabledBinding.UpdateTarget ();
					}
					this.OnPropertyChanged ("IsSwipeEnabledBinding");
				}
			}
		}
		
		public System.Collections.Specialized.NotifyCollectionChangedAction[] HandledNotifyCollectionChangedActions {
			get { return this.handledNotifyCollectionChangedActions; }
			set {
				// This is a reference comparison, so assigning a different array with identical
				// contents still notifies.
				if (this.handledNotifyCollectionChangedActions != value) {
					this.handledNotifyCollectionChangedActions = value;
					this.OnPropertyChanged ("HandledNotifyCollectionChangedActions");
				}
			}
		}
		
		public ICommand CollapseOrExpandGroupCommand {
			get { return this.collapseOrExpandGroupCommand; }
			set {
				if (this.collapseOrExpandGroupCommand != value) {
					this.collapseOrExpandGroupCommand = value;
					this.OnPropertyChanged ("CollapseOrExpandGroupCommand");
				}
			}
		}
		
		protected override void OnDisposed ()
		{
			// Going through the setter disposes the current binding rather than just dropping the
			// reference.
			this.IsSwipeEnabledBinding = null;
			
			base.OnDisposed ();
		}
	}
}

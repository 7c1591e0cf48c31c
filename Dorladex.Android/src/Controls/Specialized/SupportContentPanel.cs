/*
 * Wraps MBSupportContentPanel as a bindable control. Each boolean property forwards to the view
 * and raises a change notification only when the value differs, and a matching Binding property
 * attaches a binding to it. The Add methods register a child control and also hand its view to the
 * panel, so children are tracked at both levels.
 */
using Android.Content;
using Android.Views;
using Dorladex.Data;
using Dorladex.ViewModels;

namespace Dorladex.Controls.Specialized {
	internal class SupportContentPanel : Control<MBSupportContentPanel> {
		private Binding isEmptyBinding;
		private Binding isSendingBinding;
		private Binding isInputVisibleBinding;

		public SupportContentPanel() : base(new MBSupportContentPanel()) {
		}

		#region Public properties

		public bool IsEmpty {
			get {
				return View.IsEmpty;
			}
			set {
				if (View.IsEmpty != value) {
					View.IsEmpty = value;

					OnPropertyChanged("IsEmpty");
				}
			}
		}

		public Binding IsEmptyBinding {
			get {
				return this.isEmptyBinding;
			}
			// Replacing a binding disposes the old one first. A new binding is pointed at this
			// control's IsEmpty and applied at once with UpdateTarget, so the view takes the
			// source value as soon as the binding is assigned. Setting null only detaches.
			set {
				if (this.isEmptyBinding != value) {
					if (this.isEmptyBinding != null) {
						this.isEmptyBinding.Dispose();
					}

					this.isEmptyBinding = value;
					if (this.isEmptyBinding != null) {
						this.isEmptyBinding.Target = this;
						this.isEmptyBinding.TargetPath = "IsEmpty";

						this.isEmptyBinding.UpdateTarget();
					}

					this.OnPropertyChanged("IsEmptyBinding");
				}
			}
		}

		public bool IsSending {
			get {
				return View.IsSending;
			}
			set {
				if (View.IsSending != value) {
					View.IsSending = value;

					OnPropertyChanged("IsSending");
				}
			}
		}

		public Binding IsSendingBinding {
			get {
				return this.isSendingBinding;
			}
			// Same replace-and-apply rule as IsEmptyBinding, aimed at IsSending.
			set {
				if (this.isSendingBinding != value) {
					if (this.isSendingBinding != null) {
						this.isSendingBinding.Dispose();
					}

					this.isSendingBinding = value;
					if (this.isSendingBinding != null) {
						this.isSendingBinding.Target = this;
						this.isSendingBinding.TargetPath = "IsSending";

						this.isSendingBinding.UpdateTarget();
					}

					this.OnPropertyChanged("IsSendingBinding");
				}
			}
		}

		public bool IsInputVisible {
			get {
				return View.IsInputVisible;
			}
			set {
				if (View.IsInputVisible != value) {
					View.IsInputVisible = value;

					OnPropertyChanged("IsInputVisible");
				}
			}
		}

		public Binding IsInputVisibleBinding {
			get {
				return this.isInputVisibleBinding;
			}
			set {
				if (this.isInputVisibleBinding != value) {
					if (this.isInputVisibleBinding != null) {
						this.isInputVisibleBinding.Dispose();
					}

					this.isInputVisibleBinding = value;
					if (this.isInputVisibleBinding != null) {
						this.isInputVisibleBinding.Target = this;
						this.isInputVisibleBinding.TargetPath = "IsInputVisible";

						this.isInputVisibleBinding.UpdateTarget();
					}

					this.OnPropertyChanged("IsInputVisibleBinding");
				}
			}
		}

		#endregion

		public void AddHeader(SupportHeader header) {
			this.AddControl(header);
			View.AddHeader(header.View);
		}

		public void AddMessages(SupportMessageList messages) {
			this.AddControl(messages);
			View.AddMessages(messages.View);
		}

		public void AddInput(SupportInput input) {
			this.AddControl(input);
			View.AddInput(input.View);
		}

		/// <summary>
		/// Setting each binding to null goes through the setters above, which dispose it before the
		/// base disposal runs.
		/// </summary>
		protected override void OnDisposed() {
			this.IsEmptyBinding = null;
			this.IsInputVisibleBinding = null;
			this.IsSendingBinding = null;

			base.OnDisposed();
		}
	}
}

/*
 * Bindable wrapper for MBSupportHeader that forwards CaseTitle to the view and raises a change
 * only when the title differs. Assigning CaseTitleBinding disposes any previous binding, then aims
 * the new one at CaseTitle and applies it at once. Disposal sets the binding to null, so it is
 * disposed too.
 */
using Android.Content;
using Android.Util;
using Dorladex.Data;

namespace Dorladex.Controls.Specialized {
	internal class SupportHeader : Control<MBSupportHeader> {
		private Binding caseTitleBinding;
		public SupportHeader() : base(new MBSupportHeader()) {
		}

		#region Public properties

		public string CaseTitle {
			get {
				return View.CaseTitle;
			}
			set {
				if (View.CaseTitle != value) {
					View.CaseTitle = value;

					OnPropertyChanged("CaseTitle");
				}
			}
		}

		public Binding CaseTitleBinding {
			get {
				return this.caseTitleBinding;
			}
			set {
				if (this.caseTitleBinding != value) {
					if (this.caseTitleBinding != null) {
						this.caseTitleBinding.Dispose();
					}

					this.caseTitleBinding = value;
					if (this.caseTitleBinding != null) {
						this.caseTitleBinding.Target = this;
						this.caseTitleBinding.TargetPath = "CaseTitle";

						this.caseTitleBinding.UpdateTarget();
					}

					this.OnPropertyChanged("CaseTitleBinding");
				}
			}
		}

		#endregion

		protected override void OnDisposed() {
			this.CaseTitleBinding = null;

			base.OnDisposed();
		}
	}
}

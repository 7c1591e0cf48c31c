/*
 * Bindable wrapper for MBSupportInput. IsStandalone is forwarded to the view, with its binding
 * replaced, applied and disposed the same way as in the other controls. A tap on the view runs
 * AddMessageCommand, which has no binding property and is assigned directly.
 */
using Android.Content;
using Android.Views;
using Dorladex.Data;
using Dorladex.Resources;

namespace Dorladex.Controls.Specialized {
	internal class SupportInput : Control<MBSupportInput> {
		private ICommand addMessageCommand;
		private Binding isStandaloneBinding;

		public SupportInput() : base(new MBSupportInput()) {
			this.InitializeTheme();
		}

		#region Public properties

		public bool IsStandalone {
			get {
				return View.IsStandalone;
			}
			set {
				if (View.IsStandalone != value) {
					View.IsStandalone = value;

					OnPropertyChanged("IsStandalone");
				}
			}
		}

		public Binding IsStandaloneBinding {
			get {
				return this.isStandaloneBinding;
			}
			set {
				if (this.isStandaloneBinding != value) {
					if (this.isStandaloneBinding != null) {
						this.isStandaloneBinding.Dispose();
					}

					this.isStandaloneBinding = value;
					if (this.isStandaloneBinding != null) {
						this.isStandaloneBinding.Target = this;
						this.isStandaloneBinding.TargetPath = "IsStandalone";

						this.isStandaloneBinding.UpdateTarget();
					}

					this.OnPropertyChanged("IsStandaloneBinding");
				}
			}
		}

		public ICommand AddMessageCommand {
			get {
				return this.addMessageCommand;
			}
			set {
				if (this.addMessageCommand != value) {
					this.addMessageCommand = value;

					this.OnPropertyChanged("AddMessageCommand");
				}
			}
		}

		#endregion

		protected override void OnDisposed() {
			this.IsStandaloneBinding = null;

			base.OnDisposed();
		}

		/// <summary>
		/// Runs the command with a null parameter. With no command set, a tap does nothing.
		/// </summary>
		private void OnClicked(object sender, System.EventArgs e) {
			if (this.AddMessageCommand != null) {
				this.AddMessageCommand.Execute(null);
			}
		}

		/// <summary>
		/// The view's Clicked event is the only route from a tap to the command.
		/// </summary>
		private void InitializeTheme() {
			View.Clicked += this.OnClicked;
		}
	}
}

/*
 * Wraps MBWelcomeMessageView as a control that turns its four click events into four bindable
 * ICommand properties. The constructor subscribes handlers through InitializeTheme, and OnDisposed
 * removes them. Each handler runs its command with the view as the parameter, since the view
 * raises its events with itself as sender, and does nothing while the command is null. Each setter
 * raises a property change only when a different command is assigned.
 */
using System;
using Dorladex.ViewModels;

namespace Dorladex.Controls.Specialized {

	internal class WelcomeMessageControl : Control<MBWelcomeMessageView> {

		private ICommand backButtonCommand;
		private ICommand billsButtonCommand;
		private ICommand themeButtonCommand;
		private ICommand addBillButtonCommand;

		public WelcomeMessageControl() : base(new MBWelcomeMessageView()) {
			InitializeTheme();
		}

		public ICommand BackButtonCommand {
			get { return backButtonCommand; }
			set {
				if (backButtonCommand != value) {
					backButtonCommand = value;
					OnPropertyChanged("BackButtonCommand");
				}
			}
		}

		public ICommand BillsButtonCommand {
			get { return billsButtonCommand; }
			set {
				if (billsButtonCommand != value) {
					billsButtonCommand = value;
					OnPropertyChanged("BillsButtonCommand");
				}
			}
		}

		public ICommand ThemeButtonCommand {
			get { return themeButtonCommand; }
			set {
				if (themeButtonCommand != value) {
					themeButtonCommand = value;
					OnPropertyChanged("ThemeButtonCommand");
				}
			}
		}

		public ICommand AddBillButtonCommand {
			get { return addBillButtonCommand; }
			set {
				if (addBillButtonCommand != value) {
					addBillButtonCommand = value;
					OnPropertyChanged("AddBillButtonCommand");
				}
			}
		}

		protected override void OnDisposed() {
			// Removes exactly the handlers added in InitializeTheme, so the view no longer calls
			// into this control.
			View.Clicked -= OnBackButtonClicked;
			View.BillButtonClicked -= OnBillsButtonClicked;
			View.ThemeButtonClicked -= OnThemeButtonClicked;
			View.AddBillButtonClicked -= OnAddBillerButtonClicked;
		}

		private void InitializeTheme() {
			// Mapping: Clicked goes to BackButtonCommand, BillButtonClicked to BillsButtonCommand,
			// ThemeButtonClicked to ThemeButtonCommand, and AddBillButtonClicked to
			// AddBillButtonCommand.
			View.Clicked += OnBackButtonClicked;
			View.BillButtonClicked += OnBillsButtonClicked;
			View.ThemeButtonClicked += OnThemeButtonClicked;
			View.AddBillButtonClicked += OnAddBillerButtonClicked;
		}

		private void OnBackButtonClicked(object sender, EventArgs e) {
			BackButtonCommand?.Execute(sender);
		}

		private void OnBillsButtonClicked(object sender, EventArgs e) {
			BillsButtonCommand?.Execute(sender);
		}

		private void OnThemeButtonClicked(object sender, EventArgs e) {
			ThemeButtonCommand?.Execute(sender);
		}

		private void OnAddBillerButtonClicked(object sender, EventArgs e) {
			AddBillButtonCommand?.Execute(sender);
		}



	}
}

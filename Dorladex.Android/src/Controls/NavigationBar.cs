/*
 * Presents the MBNavigationBar view as a control. Its properties forward to the view and raise a
 * change notification only when the view's value actually changes. Buttons arrive as control
 * wrappers: the wrappers are kept here, their views are handed to the view, and the wrappers are
 * disposed with this control.
 */
using Dorladex.Controls;
using System.Linq;

namespace Dorladex.Controls
{
	class NavigationBar : Control<MBNavigationBar>
	{
		public bool IsBackEnabled {
			get {
				return View.IsBackEnabled;
			}
			set {
				if (View.IsBackEnabled != value) {
					View.IsBackEnabled = value;
					OnPropertyChanged ("IsBackEnabled");
				}
			}
		}

		public bool IsBusy {
			get {
				return View.IsBusy;
			}
			set {
				if (View.IsBusy != value) {
					View.IsBusy = value;
					OnPropertyChanged ("IsBusy");
				}
			}
		}

		public bool IsHidden {
			get {
				return View.IsHidden;
			}
			set {
				if (value != View.IsHidden) {
					View.IsHidden = value;
					// The notification is raised as IsNavigationBarHidden, not IsHidden, so
					// listeners must watch that name.
					OnPropertyChanged ("IsNavigationBarHidden");
				}
			}
		}

		public bool IsTransparent {
			get {
				return View.IsTransparent;
			}
			set {
				if (value != View.IsTransparent) {
					View.IsTransparent = value;
					OnPropertyChanged ("IsTransparent");
				}
			}
		}

		public bool IsLogoEnabled {
			get {
				return View.IsLogoEnabled;
			}
			set {
				if (value != View.IsLogoEnabled) {
					View.IsLogoEnabled = value;
					OnPropertyChanged ("IsLogoEnabled");
				}
			}
		}

		public bool IsLogoPlus {
			get {
				return View.IsLogoPlus;
			}
			set {
				if (View.IsLogoPlus != value) {
					View.IsLogoPlus = value;
					OnPropertyChanged ("IsLogoPlus");
				}
			}
		}

		public string Title {
			get {
				return View.Title;
			}
			set {
				if (value != View.Title) {
					View.Title = value;
					OnPropertyChanged ("Title");
				}
			}
		}

		public string Subtitle {
			get {
				return View.Subtitle;
			}
			set {
				if (View.Subtitle != value) {
					View.Subtitle = value;
					OnPropertyChanged ("Subtitle");
				}
			}
		}

		public int TitleStep {
			get {
				return View.TitleStep;
			}
			set {
				if (value != View.TitleStep) {
					View.TitleStep = value;
					OnPropertyChanged ("TitleStep");
				}
			}
		}

		public int TitleSteps {
			get {
				return View.TitleSteps;
			}
			set {
				if (value != View.TitleSteps) {
					View.TitleSteps = value;
					OnPropertyChanged ("TitleSteps");
				}
			}
		}

		NavigationBarButton[] buttonsLeft;
		NavigationBarButton[] buttonsRight;

		public NavigationBar ()
			: base (new MBNavigationBar ())
		{
		}

		/// <summary>
		/// Returns the array last passed to SetLeftButtons, or null before any call.
		/// </summary>
		public NavigationBarButton[] GetLeftButtons ()
		{
			return buttonsLeft;
		}

		public NavigationBarButton[] GetRightButtons ()
		{
			return buttonsRight;
		}

		/// <summary>
		/// buttons must not be null because Select runs on it. An empty array makes the view show
		/// its back button on the left.
		/// </summary>
		public void SetLeftButtons (NavigationBarButton[] buttons)
		{
			buttonsLeft = buttons;
			View.SetLeftButtons (buttons.Select (b => b.View).ToArray ());
		}

		/// <summary>
		/// buttons must not be null. The view keeps the button views, while this control keeps the
		/// wrappers so it can dispose them later.
		/// </summary>
		public void SetRightButtons (NavigationBarButton[] buttons)
		{
			buttonsRight = buttons;
			View.SetRightButtons (buttons.Select (b => b.View).ToArray ());
		}

		/// <summary>
		/// Each wrapper passed to the setters is disposed here, so a button array must not be
		/// shared with another navigation bar that is still in use.
		/// </summary>
		protected override void OnDisposed ()
		{
			if (buttonsLeft != null) {
				foreach (var button in buttonsLeft) {
					button.Dispose ();
				}
				buttonsLeft = null;
			}
			if (buttonsRight != null) {
				foreach (var button in buttonsRight) {
					button.Dispose ();
				}
				buttonsRight = null;
			}
			base.OnDisposed ();
		}
	}
}

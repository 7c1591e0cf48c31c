/*
 * Pairs an overlay control with its Android view. PageOverlay exposes a sticky flag with change
 * notification and forwards Show and Hide to MBPageOverlay, which hands both to its parent MBPage.
 * The view starts hidden with drawing enabled.
 */
using System;
using Android.Graphics;

namespace Dorladex.Controls {
	abstract class PageOverlay : Control<MBPageOverlay> {
		bool sticky;

		protected PageOverlay (MBPageOverlay overlay) : base (overlay) {}

		public bool IsSticky {
			get {
				return sticky;
			}
			set {
				if (sticky != value) {
					sticky = value;
					OnPropertyChanged (nameof (IsSticky));
				}
			}
		}

		public void Show (bool animated, Action callback) {
			View.Show (animated, callback);
		}

		public void Hide (Action callback) {
			View.Hide (callback);
		}
	}

	abstract class MBPageOverlay : MBView {
		bool isShown;

		protected MBPageOverlay () {
			InitializeTheme ();
		}

		/// <summary>
		/// Runtime-wrapping constructor; it skips InitializeTheme, so drawing and visibility are
		/// not set here.
		/// </summary>
		public MBPageOverlay (System.IntPtr ptr, Android.Runtime.JniHandleOwnership ownership) : base (ptr, ownership) {}

		public bool IsAnimatingIn { get; set; }

		public Action IsAnimatingInCallback { get; set; }

		public bool IsAnimatingOut { get; set; }

		public Action IsAnimatingOutCallback { get; set; }

		public bool IsShown => isShown;

		public virtual bool IsBackgroundOverlayHidden => false;

		/// <summary>
		/// Does nothing unless the parent is an MBPage; IsShown turns true at once, but false only
		/// when the page finishes hiding.
		/// </summary>
		public virtual void Show (bool animated, Action callback) {
			var page = Parent as MBPage;
			if (page != null) {
				isShown = true;
				page.ShowOverlay (this, animated, callback);
			}
		}

		public virtual void Hide (Action callback) {
			var page = Parent as MBPage;
			if (page != null) {
				page.HideOverlay (this, () => {
					isShown = false;
					callback?.Invoke ();
				});
			}
		}

		/// <summary>
		/// Reports every touch as handled.
		/// </summary>
		protected override bool OnTouchEvent (MBTouchEvent e) {
			return true;
		}

		void InitializeTheme () {
			SetDrawingEnabled (true);
			SetVisibility (false);
		}
	}
}

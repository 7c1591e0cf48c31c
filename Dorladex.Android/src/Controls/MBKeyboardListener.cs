/*
 * Detects whether the soft keyboard is showing and raises static events when that changes. A
 * single layout listener is attached to the view of the controller's top page when a handler is
 * added, and detached once every handler of all four events is gone. On each global layout pass it
 * compares the window's visible height with the root view's height and updates IsKeyboardVisible,
 * which raises the Before and After events in that order. The event arguments always report empty
 * bounds, zero duration and no animation.
 */
using System;
using Android.Graphics;
using Android.Views;
using Android.Runtime;

namespace Dorladex.Controls
{
	class MBKeyboardListenerEventArgs: EventArgs
	{
		public MBRectangleF Bounds
		{
			get
			{
				return MBRectangleF.Empty;
			}
		}

		public TimeSpan Duration
		{
			get
			{
				return TimeSpan.FromMilliseconds(0);
			}
		}

		public bool IsAnimationRequired
		{
			get
			{
				return false;
			}
		}
	}

	static class MBKeyboardListener
	{
		static bool isKeyboardVisible;

		static Page page;
		/// <summary>
		/// One listener instance is reused across pages, so its remembered height carries over when
		/// it moves to another page.
		/// </summary>
		static MBKeyboardGlobalListener listener = new MBKeyboardGlobalListener();
		static EventHandler<MBKeyboardListenerEventArgs> beforeShowHandler;
		static EventHandler<MBKeyboardListenerEventArgs> beforeHideHandler;
		static EventHandler afterShowHandler;
		static EventHandler afterHideHandler;

		public static event EventHandler<MBKeyboardListenerEventArgs> BeforeShow
		{
		    // Each added handler re-checks the top page, so the listener follows the current page.
		    add
			{
				beforeShowHandler += value;
				AttachGlobalEventListener();
			}
		    remove
			{
				beforeShowHandler -= value;
				DetachGlobalEventListener();
			}
		}

		public static event EventHandler<MBKeyboardListenerEventArgs> BeforeHide
		{
			add
			{
				beforeHideHandler += value;
				AttachGlobalEventListener();
			}
			remove
			{
				beforeHideHandler -= value;
				DetachGlobalEventListener();
			}
		}

		public static event EventHandler AfterShow
		{
			add
			{
				afterShowHandler += value;
				AttachGlobalEventListener();
			}
			remove
			{
				afterShowHandler -= value;
				DetachGlobalEventListener();
			}
		}

		public static event EventHandler AfterHide
		{
			add
			{
				afterHideHandler += value;
				AttachGlobalEventListener();
			}
			remove
			{
				afterHideHandler -= value;
				DetachGlobalEventListener();
			}
		}

		public static bool IsKeyboardVisible
		{
			get
			{
				return isKeyboardVisible;
			}
			set
			{
				if (isKeyboardVisible == value)
					return;

				isKeyboardVisible = value;
				// Handlers run synchronously with a null sender, Before ahead of After, and only
				// when the value actually changes.
				if (value)
				{
					Invoke(beforeShowHandler);
					Invoke(afterShowHandler);
				}
				else
				{
					Invoke(beforeHideHandler);
					Invoke(afterHideHandler);
				}
			}
		}

		static void AttachGlobalEventListener()
		{
			var controller = Dorladex.DorladexApplication.Current.Controller;
			var oldPage = page;
			var mostTopPage = controller.Page;
			// The listener moves only when the top page has changed, so adding handlers repeatedly
			// on the same page does not register it twice.
			if (mostTopPage != null && mostTopPage != oldPage)
			{
				if (oldPage != null)
				{
					MBPage view = oldPage.View;
					if (view != null && view.ViewTreeObserver != null)
						view.ViewTreeObserver.RemoveOnGlobalLayoutListener(listener);
				}

				page = mostTopPage;
				MBPage newView = mostTopPage.View;
				if (newView != null && newView.ViewTreeObserver != null)
					newView.ViewTreeObserver.AddOnGlobalLayoutListener(listener);
			}
		}

		static void DetachGlobalEventListener()
		{
			// The listener stays attached until the last handler of all four events is removed.
			if (afterHideHandler == null && afterShowHandler == null && beforeHideHandler == null && beforeShowHandler == null)
			{
				if (page != null)
				{
					MBPage view = page.View;
					if (view != null && view.ViewTreeObserver != null)
						view.ViewTreeObserver.RemoveOnGlobalLayoutListener(listener);
					page = null;
				}
			}
		}

		static void Invoke(EventHandler e)
		{
			if (e != null)
				e(null, EventArgs.Empty);
		}

		static void Invoke(EventHandler<MBKeyboardListenerEventArgs> e)
		{
			if (e != null)
				e(null, new MBKeyboardListenerEventArgs());
		}

		class MBKeyboardGlobalListener: Java.Lang.Object, ViewTreeObserver.IOnGlobalLayoutListener
		{
			int usableHeightPrev;

			public MBKeyboardGlobalListener() : base()
			{
			}

			public MBKeyboardGlobalListener(IntPtr javaReference, JniHandleOwnership ownership) : base(javaReference, ownership)
			{
			}

			public void OnGlobalLayout()
			{
				var height = GetUsableHeight();

				// Work is skipped unless the usable height changed since the last layout pass; the
				// stored height starts at 0.
				if (height != usableHeightPrev)
				{
					usableHeightPrev = height;

					var p = MBKeyboardListener.page;
					if (p != null)
					{
						var page = p.View;
						if (page != null && !page.IsDisposed)
						{
							var isVisible = false;
							var pageHeight = page.RootView.Height;
							// The keyboard counts as visible when more than a fifth of the root
							// height is hidden. With a root height of 2000 and a visible height of
							// 1500, the 500 hidden exceeds 400, so it is visible; a visible height
							// of 1700 hides only 300 and counts as hidden.
							if (pageHeight - height > pageHeight/5f)
								isVisible = true;

							if (MBKeyboardListener.IsKeyboardVisible != isVisible)
							{
								// Superviews are asked to lay out again before the flag changes,
								// so this request comes before the handlers run.
								ViewExtensions.SetNeedsLayoutOnSuperviews(page);
								MBKeyboardListener.IsKeyboardVisible = isVisible;
							}
						}
					}
				}
			}

			int GetUsableHeight()
			{
				var r = new Rect();
				var p = MBKeyboardListener.page;
				if (p != null)
				{
					var page = p.View;
					if (page != null)
						page.GetWindowVisibleDisplayFrame(r);
				}
				// With no page or view the rectangle stays empty and the height is 0.
				return (r.Bottom - r.Top);
			}
		}
	}
}

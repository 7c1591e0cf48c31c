/*
 * Wraps an MBPage view as a control, building a navigation bar, a content container and an action
 * sheet at construction and attaching each one to the view. Most properties forward to the view
 * and raise a change notification only when the value actually differs. Overlays are tracked in a
 * list so that DisposeContent can remove the non-sticky ones while content is torn down. Message
 * boxes, toasts, action sheets and lifecycle calls pass straight through to the view.
 */
using System;
using System.Collections.Generic;
using Dorladex.Models;

namespace Dorladex.Controls
{
	internal class Page
		: Control<MBPage>
	{
		NavigationBar bar;
		PageContainer container;
		ActionSheet actionSheet;
		List<PageOverlay> overlays;

		public Page()
			: base(new MBPage())
		{
			InitializeTheme();
		}

		public bool CanShowNotification
		{
			get { return View.CanShowNotification; }
		}

		public TimeSpan PassiveMessageDelay
		{
			get { return View.PassiveMessageDelay; }
			set
			{
				if (View.PassiveMessageDelay != value)
				{
					View.PassiveMessageDelay = value;
					OnPropertyChanged(nameof(PassiveMessageDelay));
				}
			}
		}

		public bool IsStatusBarTransparent
		{
			get { return View.IsStatusBarTransparent; }
			set
			{
				if (View.IsStatusBarTransparent != value)
				{
					View.IsStatusBarTransparent = value;
					OnPropertyChanged(nameof(IsStatusBarTransparent));
				}
			}
		}

		public bool IsStatusBarHidden
		{
			get { return View.IsStatusBarHidden; }
			set
			{
				if (View.IsStatusBarHidden != value)
				{
					View.IsStatusBarHidden = value;
					OnPropertyChanged(nameof(IsStatusBarHidden));
				}
			}
		}

		public MBColor StatusBarColor
		{
			get { return View.StatusBarColor; }
			set
			{
				if (View.StatusBarColor != value)
				{
					View.StatusBarColor = value;
					OnPropertyChanged(nameof(StatusBarColor));
				}
			}
		}

		public bool IsResizeForKeyboardDisabled
		{
			get { return View.IsResizeForKeyboardDisabled; }
			set
			{
				if (View.IsResizeForKeyboardDisabled != value)
				{
					View.IsResizeForKeyboardDisabled = value;
					OnPropertyChanged(nameof(IsResizeForKeyboardDisabled));
				}
			}
		}

		public override MBImage BackgroundImage
		{
			get { return View.BackgroundImage; }
			set
			{
				if (!MBImage.Equals(value, View.BackgroundImage))
				{
					View.BackgroundImage = value;
					OnPropertyChanged(nameof(BackgroundImage));
				}
			}
		}

		public MBColor BackgroundImageOverlayColor
		{
			get { return View.BackgroundImageOverlayColor; }
			set
			{
				if (!MBColor.Equals(value, View.BackgroundImageOverlayColor))
				{
					View.BackgroundImageOverlayColor = value;
					OnPropertyChanged(nameof(BackgroundImageOverlayColor));
				}
			}
		}

		public override MBColor BackgroundColor
		{
			get { return View.BackgroundColor; }
			set
			{
				if (View.BackgroundColor != value)
				{
					View.BackgroundColor = value;
					OnPropertyChanged(nameof(BackgroundColor));
				}
			}
		}

		public NavigationBar NavigationBar
		{
			get { return bar; }
		}

		public ActionSheet ActionSheet
		{
			get { return actionSheet; }
		}

		public void AddContent(Control control)
		{
			// Content controls are inserted at index 1 of the container rather than appended.
			container.InsertControlView(control, 1);
		}

		public void AddOverlay(PageOverlay overlay)
		{
			// The overlays list, the child controls and the view's overlays are updated together,
			// and RemoveOverlay undoes all three.
			overlays.Add(overlay);
			AddControl(overlay);
			View.AddOverlay(overlay.View);
		}

		public void RemoveOverlay(PageOverlay overlay)
		{
			// Only overlays found in the list are detached, so removing one twice, or removing one
			// that was never added, does nothing.
			if (overlays.Remove(overlay))
			{
				View.RemoveOverlay(overlay.View);
				RemoveControl(overlay);
			}
		}

		public void HideActionSheet(bool animated, Action callback = null)
		{
			View.HideActionSheet(animated, callback);
		}

		public void ShowActionSheet(MBActionSheetItem[] items, Action callback = null)
		{
			View.ShowActionSheet(items, callback);
		}

		public void ShowNotificationToast(string title, string subtitle, NotificationLevel level, Action action, bool animated)
		{
			View.ShowNotificationToast(title, subtitle, level, action, animated);
		}

		public void HideNotificationToast(bool animated)
		{
			View.HideNotificationToast(animated);
		}

		/// <summary>
		/// Registers the button as a child control and then hands its view to the page view.
		/// </summary>
		public void SetContextualButton(ContextualButton button)
		{
			AddControl(button);
			View.AddContextualButton(button.View);
		}

		public void RemoveContextualButton(ContextualButton button)
		{
			RemoveControl(button);
			View.RemoveContextualButton();
		}

		public void HideMessageBox(bool animated, Action callback = null)
		{
			View.HideMessageBox(animated, callback);
		}

		public void ShowMessageBox(string title, string text, string confirmText, Action confirmCallback, string cancelText,
			Action cancelCallback, Action hiddenCallback)
		{
			View.ShowMessageBox(title, text, confirmText, confirmCallback, cancelText, cancelCallback, hiddenCallback);
		}

		public void OnAppearing()
		{
			View.OnAppearing();
		}

		public void OnAppeared()
		{
			View.OnAppeared();
		}

		public void OnDisappeared()
		{
			View.OnDisappeared();
		}

		public void OnDisappearing()
		{
			View.OnDisappearing();
		}

		public void DisposeContent()
		{
			container.RemoveAllControls();
			// The overlays are copied to an array first because RemoveOverlay shrinks the list
			// while the loop runs.
			var overlaysToDispose = overlays.ToArray();

			for (int i = 0; i < overlaysToDispose.Length; i++)
			{
				// Sticky overlays survive a content disposal: with overlays [A sticky, B, C], only
				// B and C are removed.
				if (!overlaysToDispose[i].IsSticky)
				{
					RemoveOverlay(overlaysToDispose[i]);
				}
			}

			// The view is told only after the container content and the overlays are gone.
			View.OnContentDisposed();
		}

		private void InitializeTheme()
		{
			// The overlays list must exist before AddOverlay can be called. Child controls are
			// registered first, and their views are attached to the page view afterwards.
			overlays = new List<PageOverlay>();

			bar = new NavigationBar();
			container = new PageContainer(this);
			actionSheet = new ActionSheet(this);

			AddControl(bar);
			AddControl(container);
			AddControl(actionSheet);

			MBPage view = View;
			view.AddContainer(container.View);
			view.AddNavigationBar(bar.View);
			view.AddActionSheet(actionSheet.View);
		}
	}
}

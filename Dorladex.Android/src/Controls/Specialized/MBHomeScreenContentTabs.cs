/*
 * Draws the home-screen bottom tab bar. InitializeTheme builds one button for each of five
 * HomeScreenView values, stores them in a dictionary and marks Bills selected. A tap plays a sound
 * and looks up the tapped button's key. It updates the selection and raises SelectedTabChanged
 * only when the selection actually changed. Setting SelectedTab in code updates the highlights
 * without raising the event. Layout splits the width equally among visible buttons, and drawing
 * paints either a tinted background image or a thin top border.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Runtime;
using Dorladex.Models;

namespace Dorladex.Controls.Specialized
{
	internal class MBHomeScreenContentTabs : MBView
	{
		#region Constructors

		public MBHomeScreenContentTabs()
		{
			InitializeTheme();
		}

		public MBHomeScreenContentTabs(IntPtr ptr, JniHandleOwnership ownership) : base(ptr, ownership)
		{
		}

		#endregion

		#region Events

		public event EventHandler SelectedTabChanged;

		#endregion

		#region Variables

		private static readonly float BorderHeight = MBMetrics.Scale(1f);
		public static readonly float ButtonSpacing = MBMetrics.Scale(15);
		public static readonly float TabHeight = MBMetrics.Scale(55f);
		/// <summary>
		/// Whole bar height: 80 scaled units when DeviceInfo.IsIPhoneX is true, which leaves 25
		/// units below the 55-unit buttons; otherwise it equals TabHeight.
		/// </summary>
		public static readonly float TabsHeight = DeviceInfo.IsIPhoneX ? MBMetrics.Scale(80f) : MBMetrics.Scale(55f);

		/// <summary>
		/// One static image shared by every tab bar instance.
		/// </summary>
		public static readonly MBImage ImageBackground = new MBImage("Images/background_tabs")
		{
			DisposeDisabled = true
		};

		private Dictionary<HomeScreenView, MBHomeScreenContentTab> buttons;
		private HomeScreenView selectedTab;
		private int notificationCount;
		private MBSound sound;
		#endregion

		#region Properties

		/// <summary>
		/// A change made here moves the highlight but never raises SelectedTabChanged; only button
		/// taps do.
		/// </summary>
		public HomeScreenView SelectedTab
		{
			get { return selectedTab; }
			set
			{
				if (selectedTab == value)
					return;

				UpdateSelectedTab(value);
			}
		}

		public int NotificationCount
		{
			get { return notificationCount; }
			set
			{
				if (notificationCount == value)
					return;

				notificationCount = value;
				// Forwarded to the Notifications button's Count; the field only serves the
				// equality check above.
				buttons[HomeScreenView.Notifications].Count = value;
			}
		}

		#endregion

		#region Protected Methods

		protected override MBSizeF OnMeasure(MBSizeF size)
		{
			return new MBSizeF(size.Width, TabsHeight);
		}

		protected override void OnLayout(bool changed)
		{
			MBRectangleF frame = GetRelativeFrame();
			MBSizeF size = frame.Size;

			// Only visible children share the width. Example: width 375 with five visible gives 75
			// each at x 0, 75, 150, 225, 300. Hiding one widens the other four to 93.75. Each
			// button is TabHeight tall, whatever TabsHeight is.
			IEnumerable<MBView> views = GetChildViews().Where(c => c.GetVisibility());
			float spacing = size.Width/views.Count();

			int i = 0;
			foreach (MBView view in views)
			{
				view.SetFrame(new MBRectangleF(spacing * i, 0f, spacing, TabHeight));
				i++;
			}
		}

		protected override void OnDraw(MBCanvas canvas)
		{
			MBRectangleF frame = GetRelativeFrame();

			// Material design stretches the background image over the frame and covers it with the
			// navigation colour at 0.65 alpha. Otherwise only a BorderHeight line is filled across
			// the top.
			if (DeviceInfo.IsMaterialDesign == true)
			{
				MBImage image = ImageBackground;
				image.SetBounds(frame);
				image.Draw(canvas);

				canvas.SetFillColor(Colors.NavigationBarBackground.Transparent(0.65f));
				canvas.FillRect(frame);
			}
			else
			{
				canvas.SetFillColor(Colors.HomeScreenTabsBorder);
				canvas.FillRect(new MBRectangleF(0f, 0f, frame.Width, BorderHeight));
			}

			base.OnDraw(canvas);
		}

		protected override void OnDisposed()
		{
			if (buttons != null)
			{
				// Each Clicked handler is removed before its button is disposed, then the
				// dictionary is emptied.
				foreach (KeyValuePair<HomeScreenView, MBHomeScreenContentTab> entry in buttons)
				{
					MBHomeScreenContentTab button = entry.Value;
					button.Clicked -= OnButtonClicked;
					button.RemoveFromSuperviewAndDispose();
				}

				buttons.Clear();
			}

			base.OnDisposed();
		}

		#endregion

		#region Private Methods

		/// <summary>
		/// Returns whether the selection changed. The old button is cleared before the new one is
		/// set. Both keys must be in buttons, or the dictionary indexer throws.
		/// </summary>
		private bool UpdateSelectedTab(HomeScreenView selected)
		{
			if (selectedTab != selected)
			{
				HomeScreenView oldSelected = selectedTab;
				buttons[oldSelected].IsSelected = false;

				buttons[selected].IsSelected = true;
				selectedTab = selected;

				return true;
			}

			return false;
		}

		/// <summary>
		/// Each call builds a new MBImage. A value outside the five handled cases throws, as in the
		/// two mappings below.
		/// </summary>
		private MBImage GetImage(HomeScreenView view)
		{
			switch (view)
			{
				case HomeScreenView.Calendar:
					return new MBImage("Images/tab_calendar");
				case HomeScreenView.Notifications:
					return new MBImage("Images/tab_notifications");
				case HomeScreenView.Bills:
					return new MBImage("Images/tab_bills");
				case HomeScreenView.Balances:
					return new MBImage("Images/tab_money");
				case HomeScreenView.Account:
					return new MBImage("Images/tab_account");
				default:
					throw new ArgumentOutOfRangeException("view");
			}
		}

		private MBImage GetImagePressed(HomeScreenView view)
		{
			switch (view)
			{
				case HomeScreenView.Calendar:
					return new MBImage("Images/tab_calendar_fill");
				case HomeScreenView.Notifications:
					return new MBImage("Images/tab_notifications_fill");
				case HomeScreenView.Bills:
					return new MBImage("Images/tab_bills_fill");
				case HomeScreenView.Balances:
					return new MBImage("Images/tab_money_fill");
				case HomeScreenView.Account:
					return new MBImage("Images/tab_account_fill");
				default:
					throw new ArgumentOutOfRangeException("view");
			}
		}

		private string GetLabel(HomeScreenView view)
		{
			switch (view)
			{
				case HomeScreenView.Calendar:
					return Dorladex.Resources.Strings.HomeScreenTabCalendar;
				case HomeScreenView.Notifications:
					return Dorladex.Resources.Strings.HomeScreenTabNotifications;
				case HomeScreenView.Bills:
					return Dorladex.Resources.Strings.HomeScreenTabBills;
				case HomeScreenView.Balances:
					return Dorladex.Resources.Strings.HomeScreenTabMoney;
				case HomeScreenView.Account:
					return Dorladex.Resources.Strings.HomeScreenTabAccount;
				default:
					throw new ArgumentOutOfRangeException("view");
			}
		}

		private MBHomeScreenContentTab InitializeButton(HomeScreenView tab)
		{
			return InitializeButton(GetLabel(tab), GetImage(tab), GetImagePressed(tab));
		}
		private MBHomeScreenContentTab InitializeButton(string label, MBImage image, MBImage imagePressed)
		{
			MBHomeScreenContentTab button = new MBHomeScreenContentTab(label, image, imagePressed);
			button.Clicked += OnButtonClicked;
			return button;
		}

		private void OnButtonClicked(object sender, EventArgs e)
		{
			// The sound plays on every tap, including a tap on the tab already selected.
			sound.Play();

			// Finds the tapped button by reference and stops at the first match. The event fires
			// only if UpdateSelectedTab reports a change, so re-tapping the current tab raises
			// nothing.
			foreach (KeyValuePair<HomeScreenView, MBHomeScreenContentTab> entry in buttons)
			{
				if (entry.Value != sender)
					continue;
			
				if (UpdateSelectedTab(entry.Key) == true)
					OnSelectedTabChanged();

				break;
			}
		}

		private void OnSelectedTabChanged()
		{
			if (SelectedTabChanged != null)
				SelectedTabChanged(this, EventArgs.Empty);
		}

		private void InitializeTheme()
		{
			SetDrawingEnabled(true);

			// Runs only from the parameterless constructor, so the handle-based constructor leaves
			// buttons and sound unset.
			sound = Sounds.Button;

			buttons = new Dictionary<HomeScreenView, MBHomeScreenContentTab>();

			buttons[HomeScreenView.Bills] = InitializeButton(HomeScreenView.Bills);
			buttons[HomeScreenView.Calendar] = InitializeButton(HomeScreenView.Calendar);
			buttons[HomeScreenView.Balances] = InitializeButton(HomeScreenView.Balances);
			buttons[HomeScreenView.Notifications] = InitializeButton(HomeScreenView.Notifications);
			buttons[HomeScreenView.Account] = InitializeButton(HomeScreenView.Account);

			// The buttons are added in this order: Bills, Calendar, Balances, Notifications,
			// Account. OnLayout positions the visible children left to right in the order
			// GetChildViews returns them.
			AddSubviews(buttons[HomeScreenView.Bills], buttons[HomeScreenView.Calendar], buttons[HomeScreenView.Balances],
				buttons[HomeScreenView.Notifications], buttons[HomeScreenView.Account]);
			// Only the Bills button's highlight is set here; the selectedTab field is not
			// assigned.
			buttons[HomeScreenView.Bills].IsSelected = true;
		}

		#endregion
	}
}

/*
 * Builds the first-run screen that asks how long before a due date reminders should arrive. Three
 * toggles bind two-way to the view model's two-weeks, one-week and three-days flags. A timeline
 * beneath them mirrors those same flags: bell icons tinted by a shared converter, a rounded bar,
 * and short labels. Only on iOS is a push-notification toggle added. The Next button runs the view
 * model's NextCommand, and all layout is built once in OnInitialized and handed to
 * AddScrollableRootGrid.
 */
#pragma warning disable 612


using Dorladex.Controls;
using Dorladex.Data;
using Dorladex.ViewModels;
using Dorladex.ViewModels.StartNew;

using ActivityAttribute = Android.App.ActivityAttribute;

namespace Dorladex.Controllers.StartNew
{
	/// <summary>
	/// First run configure notifications controller.
	/// </summary>
	[Activity (Name = "com.dorladex.android.startnew.FirstRunConfigureNotificationsActivity", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
	internal class FirstRunConfigureNotificationsController : DorladexController, IEntryPointController
	{
		#region Constructors
		/// <summary>
		/// Creates a new view model for the base class to hold and sets the same presentation flags
		/// as the channels screen: fade animations, no navigation bar, a transparent status bar,
		/// and no base busy indicator or popup.
		/// </summary>
		public FirstRunConfigureNotificationsController ()
			: base (new FirstRunConfigureNotificationsViewModel ())
		{
			BackgroundImage = new MBImage ("Images/background_start_new_blue");
			CanShowDeepLinkOrNotificationPopup = false;
			InAnimation = DorladexControllerAnimation.Fade;
			OutAnimation = DorladexControllerAnimation.Fade;
			IsBusyIndicatorEnabled = false;
			IsNavigationBarHidden = true;
			IsStatusBarTransparent = true;
		}
		#endregion


		#region XamarinController
		/// <summary>
		/// Rows are added to rootGrid from top to bottom. Content rows alternate with fixed
		/// spacers, many of which are sized by DeviceInfo flags.
		/// </summary>
		protected override void OnInitialized ()
		{
			// Variables
			FirstRunConfigureNotificationsViewModel vm = GetViewModel<FirstRunConfigureNotificationsViewModel> ();

			// Controls
			RootGrid rootGrid = new RootGrid () {
				Padding = new MBThickness (20, 20, 20, 20)
			};

			HorizontalGrid headerGrid = new HorizontalGrid ();
			headerGrid.Add (MBGridSizing.Auto, MBGridAlignment.Center, new ImageView ("Images/start_upsell_notification_new"));
			headerGrid.Add (MBGridSizing.Fixed, 10);
			headerGrid.Add (MBGridSizing.Star, MBGridAlignment.Center, 1, new Label () {
				Font = Fonts.FontNormalBold,
				Text = "How early do you want to be notified before your due date?",
				TextAlignment = MBTextAlignment.Center,
				TextColor = Colors.WhiteText,
				TextFlow = MBTextFlow.WordWrap
			});
			rootGrid.Add (MBGridSizing.Auto, MBGridAlignment.Center, headerGrid);

			// This spacer sits directly before the one added ahead of checkboxGrid, so the two
			// stack up: 30 + 40 = 70 on tall devices, 30 + 25 = 55 otherwise.
			rootGrid.Add (MBGridSizing.Fixed, 30);

			// Each toggle writes its choice back to the view model, and the matching timeline icon
			// below reads the same property. Any combination of the three can be on at once.
			VerticalGrid checkboxGrid = new VerticalGrid ();
			checkboxGrid.Add (MBGridSizing.Auto, MBGridAlignment.Start, new ToggleSwitch () {
				BackgroundOffColor = Colors.White.Transparent (0.15f),
				BackgroundOnColor = Colors.White,
				BorderColor = Colors.White,
				CheckColor = MBColor.FromRgb (0x2AB3FF),
				IsCheckedBinding = new Binding (vm, "IsTwoWeeksChecked", BindingMode.TwoWay),
				Text = "Two weeks before",
				TextColor = Colors.WhiteText
			});
			checkboxGrid.Add (MBGridSizing.Fixed, 10);
			checkboxGrid.Add (MBGridSizing.Auto, MBGridAlignment.Start, new ToggleSwitch () {
				BackgroundOffColor = Colors.White.Transparent (0.15f),
				BackgroundOnColor = Colors.White,
				BorderColor = Colors.White,
				CheckColor = MBColor.FromRgb (0x2AB3FF),
				IsCheckedBinding = new Binding (vm, "IsOneWeekChecked", BindingMode.TwoWay),
				Text = "One week before",
				TextColor = Colors.WhiteText
			});
			checkboxGrid.Add (MBGridSizing.Fixed, 10);
			checkboxGrid.Add (MBGridSizing.Auto, MBGridAlignment.Start, new ToggleSwitch () {
				BackgroundOffColor = Colors.White.Transparent (0.15f),
				BackgroundOnColor = Colors.White,
				BorderColor = Colors.White,
				CheckColor = MBColor.FromRgb (0x2AB3FF),
				IsCheckedBinding = new Binding (vm, "IsThreeDaysChecked", BindingMode.TwoWay),
				Text = "Three days before",
				TextColor = Colors.WhiteText
			});
			// A trailing 10 spacer follows the last toggle, so this column ends with spacing as
			// well.
			checkboxGrid.Add (MBGridSizing.Fixed, 10);

			rootGrid.Add (MBGridSizing.Fixed, DeviceInfo.IsTall ? 40 : 25);
			rootGrid.Add (MBGridSizing.Auto, MBGridAlignment.Center, checkboxGrid);

			// One converter instance serves all three icon bindings, switching each icon between
			// white and a light blue according to its flag.
			BooleanToColorConverter converter = new BooleanToColorConverter (Colors.White, MBColor.FromRgb (0x70CCFF));

			// Icon row: a 15 edge, three bell icons each followed by an equal star spacer, then
			// the bill image and another 15 edge.
			HorizontalGrid imageGrid = new HorizontalGrid ();
			imageGrid.Add (MBGridSizing.Fixed, 15);
			imageGrid.Add (MBGridSizing.Auto, MBGridAlignment.End, new ImageView ("Images/firstrun_notifications_when") {
				ImageColorBinding = new Binding (vm, "IsTwoWeeksChecked", converter)
			});
			imageGrid.Add (MBGridSizing.Star, 1);
			imageGrid.Add (MBGridSizing.Auto, MBGridAlignment.End, new ImageView ("Images/firstrun_notifications_when") {
				ImageColorBinding = new Binding (vm, "IsOneWeekChecked", converter)
			});
			imageGrid.Add (MBGridSizing.Star, 1);
			imageGrid.Add (MBGridSizing.Auto, MBGridAlignment.End, new ImageView ("Images/firstrun_notifications_when") {
				ImageColorBinding = new Binding (vm, "IsThreeDaysChecked", converter)
			});
			imageGrid.Add (MBGridSizing.Star, 1);
			// A smaller bill image is used when the device is not tall.
			imageGrid.Add (MBGridSizing.Auto, MBGridAlignment.End, new ImageView (DeviceInfo.IsTall ? "Images/firstrun_notifications_bill" : "Images/firstrun_notifications_bill_small"));
			imageGrid.Add (MBGridSizing.Fixed, 15);

			rootGrid.Add (MBGridSizing.Fixed, DeviceInfo.IsTall ? 40 : 25);
			rootGrid.Add (MBGridSizing.Auto, imageGrid);

			rootGrid.Add (MBGridSizing.Fixed, DeviceInfo.IsSmall ? 10 : 15);

			// A fixed 6-high rounded bar forms the timeline line. CornerRadius 3 is half its
			// height, which gives the ends a full round. Its 15 margins are on the left and right
			// (MBThickness takes top, left, bottom, right).
			rootGrid.Add (MBGridSizing.Fixed, 6, new Border () {
				BackgroundColor = Colors.White,
				BorderThickness = MBThickness.Empty,
				Corners = MBCorners.All,
				CornerRadius = 3,
				Margin = new MBThickness (0, 15, 0, 15)
			});

			rootGrid.Add (MBGridSizing.Fixed, DeviceInfo.IsSmall ? 8 : 10);

			// The label row copies the icon row's column pattern: 15 edges, three items each
			// followed by an equal star spacer, and a last column whose width switches on IsTall
			// just as the bill image does.
			HorizontalGrid textGrid = new HorizontalGrid ();
			textGrid.Add (MBGridSizing.Fixed, 15);
			textGrid.Add (MBGridSizing.Fixed, 39, new Label () {
				Font = Fonts.FontNormal,
				Text = "2w",
				TextAlignment = MBTextAlignment.Center,
				TextColor = Colors.WhiteText
			});
			textGrid.Add (MBGridSizing.Star, 1);
			textGrid.Add (MBGridSizing.Fixed, 39, new Label () {
				Font = Fonts.FontNormal,
				Text = "1w",
				TextAlignment = MBTextAlignment.Center,
				TextColor = Colors.WhiteText
			});
			textGrid.Add (MBGridSizing.Star, 1);
			textGrid.Add (MBGridSizing.Fixed, 39, new Label () {
				Font = Fonts.FontNormal,
				Text = "3d",
				TextAlignment = MBTextAlignment.Center,
				TextColor = Colors.WhiteText
			});
			textGrid.Add (MBGridSizing.Star, 1);
			// This empty column sits where the bill image is in the icon row: 55 on tall devices,
			// 38 otherwise.
			textGrid.Add (MBGridSizing.Fixed, DeviceInfo.IsTall ? 55 : 38);
			textGrid.Add (MBGridSizing.Fixed, 15);

			rootGrid.Add (MBGridSizing.Auto, textGrid);

			// On every platform other than iOS this screen has no control bound to IsPushChecked.
			if (DeviceInfo.IsIOS) {
				rootGrid.Add (MBGridSizing.Fixed, 25);
				rootGrid.Add (MBGridSizing.Auto, MBGridAlignment.Center, new ToggleSwitch () {
					BackgroundOffColor = Colors.White.Transparent (0.15f),
					BackgroundOnColor = Colors.White,
					BorderColor = Colors.White,
					CheckColor = MBColor.FromRgb (0x2AB3FF),
					IsCheckedBinding = new Binding (vm, "IsPushChecked", BindingMode.TwoWay),
					Text = "Send me push notifications",
					TextColor = Colors.WhiteText
				});
			}

			rootGrid.Add (MBGridSizing.Fixed, DeviceInfo.IsSmall ? 20 : 30);

			// The star row takes up the leftover height, which keeps the Next button at the
			// bottom.
			rootGrid.Add (MBGridSizing.Star, 1);

			// The leading star column pushes the button to the right edge, and the trailing fixed
			// 15 keeps it inset.
			HorizontalGrid buttonGrid = new HorizontalGrid ();
			buttonGrid.Add (MBGridSizing.Star, 1);
			buttonGrid.Add (MBGridSizing.Auto, new Button (MBButtonStyle.None) {
				BackgroundColor = Colors.Transparent,
				BackgroundPressColor = Colors.Transparent,
				BorderThickness = MBThickness.Empty,
				ContentAlignment = MBTextAlignment.Right,
				Command = vm.NextCommand,
				Image = new MBImage (DeviceInfo.IsSmall ? "Images/command_next_firstrun_medium" : "Images/command_next_firstrun"),
				ImageColor = Colors.White,
				ImagePressColor = MBColor.FromRgb (0x2CA9EF),
				Padding = MBThickness.Empty,
				Text = "Next",
				TextColor = Colors.WhiteText,
				TextFont = DeviceInfo.IsSmall ? Fonts.FontMediumLargeNarrowBold : Fonts.FontLargeNarrowBold,
				TextPressColor = MBColor.FromRgb (0x2CA9EF)
			});
			buttonGrid.Add (MBGridSizing.Fixed, 15);

			rootGrid.Add (MBGridSizing.Auto, buttonGrid);

			// Properties
			AddScrollableRootGrid (rootGrid, true);
		}
		#endregion
	}
}

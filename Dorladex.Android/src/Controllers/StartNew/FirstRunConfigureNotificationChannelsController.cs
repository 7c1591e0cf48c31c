/*
 * Builds the first-run screen where the user picks which reminder channels to use: push, email and
 * text message. The constructor creates a new view model and hands it to the base class, and
 * OnInitialized reads it back with GetViewModel. Every toggle, input field and visibility switch
 * is tied to that view model through bindings, so the screen holds little state of its own. The
 * two input fields are kept in fields so OnNextClicked can move focus to whichever visible entry
 * is invalid. The Finish button runs the view model's NextCommand and trades places with a
 * progress circle while IsBusy is true.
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
	/// First run configure notification channels controller.
	/// </summary>
	[Activity (Name = "com.dorladex.android.startnew.FirstRunConfigureNotificationChannelsActivity", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
	internal class FirstRunConfigureNotificationChannelsController : DorladexController, IEntryPointController
	{
		#region Variables
		/// <summary>
		/// Unlike the other controls, these two are kept as fields so OnNextClicked can focus them.
		/// They are set only in OnInitialized and stay null until it has run.
		/// </summary>
		FormInputField inputEmail;
		FormInputField inputPhone;
		#endregion


		#region Constructors
		/// <summary>
		/// Passes a fresh view model to the base class, which stores it for GetViewModel. The rest
		/// sets presentation flags: a blue background, fade in and out, a hidden navigation bar, a
		/// transparent status bar, the base busy indicator turned off and the deep-link or
		/// notification popup turned off.
		/// </summary>
		public FirstRunConfigureNotificationChannelsController ()
			: base (new FirstRunConfigureNotificationChannelsViewModel ())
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
		/// Builds the whole layout in a single pass. Each Add call on rootGrid adds the next row,
		/// with spacer rows between the content, and the finished grid is handed to
		/// AddScrollableRootGrid at the end.
		/// </summary>
		protected override void OnInitialized ()
		{
			// Variables
			FirstRunConfigureNotificationChannelsViewModel vm = GetViewModel<FirstRunConfigureNotificationChannelsViewModel> ();

			// Controls
			RootGrid rootGrid = new RootGrid () {
				Padding = new MBThickness (20, 35, 20, 35)
			};

			// Header row: icon, a fixed 10 gap, then a star column that takes the remaining width
			// so the title can word-wrap.
			HorizontalGrid headerGrid = new HorizontalGrid ();
			headerGrid.Add (MBGridSizing.Auto, MBGridAlignment.Center, new ImageView ("Images/start_upsell_notification_new"));
			headerGrid.Add (MBGridSizing.Fixed, 10);
			headerGrid.Add (MBGridSizing.Star, MBGridAlignment.Center, 1, new Label () {
				Font = Fonts.FontNormalBold,
				Text = "Choose how Prism reminds you",
				TextAlignment = MBTextAlignment.Center,
				TextColor = Colors.WhiteText,
				TextFlow = MBTextFlow.WordWrap
			});
			rootGrid.Add (MBGridSizing.Auto, MBGridAlignment.Center, headerGrid);

			// The spacer grows on tall devices: 45 against 30 here, and 40 against 25 after the
			// question label.
			rootGrid.Add (MBGridSizing.Fixed, DeviceInfo.IsTall ? 45 : 30);

			rootGrid.Add (MBGridSizing.Auto, new Label () {
				Font = DeviceInfo.IsTall ? Fonts.FontMedium : Fonts.FontNormal,
				Padding = new MBThickness (0, 20, 0, 20),
				Text = "What's the best way for us to let you know your bill is due?",
				TextAlignment = MBTextAlignment.Center,
				TextColor = Colors.WhiteText,
				TextFlow = MBTextFlow.WordWrap
			});

			rootGrid.Add (MBGridSizing.Fixed, DeviceInfo.IsTall ? 40 : 25);

			// Push row: toggle, a gap of 15 on narrow devices or 20 otherwise, icon, a 10 gap,
			// then the label. Unlike email and text, push has no input field beneath it.
			HorizontalGrid pushGrid = new HorizontalGrid ();
			pushGrid.Add (MBGridSizing.Auto, MBGridAlignment.Center, new ToggleSwitch () {
				BackgroundOffColor = Colors.White.Transparent (0.15f),
				BackgroundOnColor = Colors.White,
				BorderColor = Colors.White,
				CheckColor = MBColor.FromRgb (0x2AB3FF),
				IsCheckedBinding = new Binding (vm, "IsPushChecked", BindingMode.TwoWay)
			});
			pushGrid.Add (MBGridSizing.Fixed, DeviceInfo.IsNarrow ? 15 : 20);
			pushGrid.Add (MBGridSizing.Auto, MBGridAlignment.Center, new ImageView ("Images/firstrun_notifications_push"));
			pushGrid.Add (MBGridSizing.Fixed, 10);
			pushGrid.Add (MBGridSizing.Auto, MBGridAlignment.Center, new Label () {
				Font = Fonts.FontNormal,
				Text = "Push notifications",
				TextColor = Colors.WhiteText
			});

			// The email block stacks the toggle row above the address field, so the field can
			// appear or disappear under its own toggle.
			VerticalGrid emailGrid = new VerticalGrid ();
			HorizontalGrid emailControlGrid = new HorizontalGrid ();
			emailControlGrid.Add (MBGridSizing.Auto, MBGridAlignment.Center, new ToggleSwitch () {
				BackgroundOffColor = Colors.White.Transparent (0.15f),
				BackgroundOnColor = Colors.White,
				BorderColor = Colors.White,
				CheckColor = MBColor.FromRgb (0x2AB3FF),
				IsCheckedBinding = new Binding (vm, "IsEmailChecked", BindingMode.TwoWay)
			});
			emailControlGrid.Add (MBGridSizing.Fixed, DeviceInfo.IsNarrow ? 15 : 20);
			emailControlGrid.Add (MBGridSizing.Auto, MBGridAlignment.Center, new ImageView ("Images/firstrun_notifications_email"));
			emailControlGrid.Add (MBGridSizing.Fixed, 15);
			emailControlGrid.Add (MBGridSizing.Auto, MBGridAlignment.Center, new Label () {
				Font = Fonts.FontNormal,
				Text = "Email",
				TextColor = Colors.WhiteText
			});
			// Shown only while IsEmailChecked is true, with the check image shown only while
			// IsEmailAddressValid is true. The text binds two-way to EmailAddress, and TabIndex 1
			// puts it ahead of the phone field.
			inputEmail = new FormEmailAddressInputField () {
				ActionImage = new MBImage ("Images/firstrun_notifications_check"),
				BackgroundColor = Colors.Transparent,
				CaretColor = Colors.White,
				Font = Fonts.FontMediumNarrowBold,
				IsActionVisibleBinding = new Binding (vm, "IsEmailAddressValid"),
				IsClearHidden = true,
				IsVisibleBinding = new Binding (vm, "IsEmailChecked"),
				Padding = MBThickness.Empty,
				PlaceholderMode = MBFormPlaceholderMode.Classic,
				PlaceholderText = "Enter your email",
				PlaceholderTextColor = Colors.WhiteText,
				TabIndex = 1,
				TextBinding = new Binding (vm, "EmailAddress", BindingMode.TwoWay),
				TextColor = Colors.WhiteText
			};
			emailGrid.Add (MBGridSizing.Auto, emailControlGrid);
			// The field's margin has one nonzero side, 85 on narrow devices and 121 otherwise; the
			// other sides are 0.
			emailGrid.Add (MBGridSizing.Auto, MBGridAlignment.Start, new MBThickness (0, DeviceInfo.IsNarrow ? 85 : 121, 0, 0), inputEmail);

			VerticalGrid textGrid = new VerticalGrid ();
			HorizontalGrid textControlGrid = new HorizontalGrid ();
			textControlGrid.Add (MBGridSizing.Auto, MBGridAlignment.Center, new ToggleSwitch () {
				BackgroundOffColor = Colors.White.Transparent (0.15f),
				BackgroundOnColor = Colors.White,
				BorderColor = Colors.White,
				CheckColor = MBColor.FromRgb (0x2AB3FF),
				IsCheckedBinding = new Binding (vm, "IsTextChecked", BindingMode.TwoWay)
			});
			textControlGrid.Add (MBGridSizing.Fixed, DeviceInfo.IsNarrow ? 15 : 20);
			textControlGrid.Add (MBGridSizing.Auto, MBGridAlignment.Center, new ImageView ("Images/firstrun_notifications_text"));
			textControlGrid.Add (MBGridSizing.Fixed, 15);
			textControlGrid.Add (MBGridSizing.Auto, MBGridAlignment.Center, new Label () {
				Font = Fonts.FontNormal,
				Text = "Text message",
				TextColor = Colors.WhiteText
			});
			// Same pattern as the email field, keyed to IsTextChecked, IsPhoneNumberValid and
			// PhoneNumber, with TabIndex 2.
			inputPhone = new FormPhoneNumberInputField () {
				ActionImage = new MBImage ("Images/firstrun_notifications_check"),
				BackgroundColor = Colors.Transparent,
				CaretColor = Colors.White,
				Font = Fonts.FontMediumNarrowBold,
				IsActionVisibleBinding = new Binding (vm, "IsPhoneNumberValid"),
				IsClearHidden = true,
				IsVisibleBinding = new Binding (vm, "IsTextChecked"),
				Padding = MBThickness.Empty,
				PlaceholderMode = MBFormPlaceholderMode.Classic,
				PlaceholderText = "Enter your phone",
				PlaceholderTextColor = Colors.WhiteText,
				TabIndex = 2,
				TextBinding = new Binding (vm, "PhoneNumber", BindingMode.TwoWay),
				TextColor = Colors.WhiteText
			};
			textGrid.Add (MBGridSizing.Auto, textControlGrid);
			textGrid.Add (MBGridSizing.Auto, MBGridAlignment.Start, new MBThickness (0, DeviceInfo.IsNarrow ? 85 : 121, 0, 0), inputPhone);

			// Stacks the push, email and text blocks with gaps of 20 on tall devices or 10
			// otherwise, then centers the stack as one row.
			VerticalGrid innerRootGrid = new VerticalGrid ();
			innerRootGrid.Add (MBGridSizing.Auto, MBGridAlignment.Start, pushGrid);
			innerRootGrid.Add (MBGridSizing.Fixed, DeviceInfo.IsTall ? 20 : 10);
			innerRootGrid.Add (MBGridSizing.Auto, MBGridAlignment.Start, emailGrid);
			innerRootGrid.Add (MBGridSizing.Fixed, DeviceInfo.IsTall ? 20 : 10);
			innerRootGrid.Add (MBGridSizing.Auto, MBGridAlignment.Start, textGrid);
			rootGrid.Add (MBGridSizing.Auto, MBGridAlignment.Center, innerRootGrid);

			// This star row takes up the leftover height, which pushes the Finish button and
			// progress circle to the bottom.
			rootGrid.Add (MBGridSizing.Star, 1);

			// Bound to IsBusy through InvertBooleanConverter, while the progress circle below
			// binds to IsBusy as it is. Exactly one of the two is visible at any time.
			rootGrid.Add (MBGridSizing.Auto, MBGridAlignment.End, new Button (MBButtonStyle.None) {
				BackgroundColor = Colors.Transparent,
				BackgroundPressColor = Colors.Transparent,
				BorderThickness = MBThickness.Empty,
				ContentAlignment = MBTextAlignment.Right,
				Command = vm.NextCommand,
				Image = new MBImage (DeviceInfo.IsSmall ? "Images/command_next_firstrun_medium" : "Images/command_next_firstrun"),
				ImageColor = Colors.White,
				ImagePressColor = MBColor.FromRgb (0x2CA9EF),
				IsVisibleBinding = new Binding (vm, "IsBusy", new InvertBooleanConverter ()),
				Padding = MBThickness.Empty,
				Text = "Finish!",
				TextColor = Colors.WhiteText,
				TextFont = DeviceInfo.IsSmall ? Fonts.FontMediumLargeNarrowBold : Fonts.FontLargeNarrowBold,
				TextPressColor = MBColor.FromRgb (0x2CA9EF)
			});
			// The circle's size is MBMetrics.Scale of 32 on small devices or 45 otherwise.
			rootGrid.Add (MBGridSizing.Auto, MBGridAlignment.End, new MBThickness (0, 0, 10, 0), new ProgressCircle () {
				ColorEnd = Colors.White.Transparent (0.5f),
				ColorStart = Colors.White,
				IsVisibleBinding = new Binding (vm, "IsBusy"),
				SquareSize = MBMetrics.Scale (DeviceInfo.IsSmall ? 32 : 45)
			});

			// Properties
			AddScrollableRootGrid (rootGrid, true);
		}
		#endregion


		#region Events
		/// <summary>
		/// Runs NextCommand when the view model reports CanSubmit. Otherwise it focuses the first
		/// invalid field whose channel is switched on.
		/// </summary>
		void OnNextClicked ()
		{
			FirstRunConfigureNotificationChannelsViewModel vm = GetViewModel<FirstRunConfigureNotificationChannelsViewModel> ();
			if (vm.CanSubmit) {
				vm.NextCommand.Execute (null);
			} else {
				// Email is checked before phone, so when both are invalid the email field gets
				// focus. If CanSubmit is false and neither condition holds, nothing happens.
				if ((vm.IsEmailChecked) && (!vm.IsEmailAddressValid)) {
					inputEmail.Focus ();
				} else if ((vm.IsTextChecked) && (!vm.IsPhoneNumberValid)) {
					inputPhone.Focus ();
				}
			}
		}
		#endregion
	}
}

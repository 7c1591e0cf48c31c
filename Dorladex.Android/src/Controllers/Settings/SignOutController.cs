/*
 * Shows a full-screen, fade-in waiting screen while signing out, with the navigation bar hidden
 * and the status bar transparent. It also marks itself as an entry-point controller. On
 * initialization it plays the signed-out sound and centers a spinner above a label.
 */
using System;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Dorladex.Controls;

namespace Dorladex.Controllers.Settings
{
	[Activity(Name = "com.dorladex.android.settings.SignOutActivity", Theme = "@style/StartTheme", ScreenOrientation = ScreenOrientation.Portrait)]
	class SignOutController : DorladexController, IEntryPointController
	{
		public SignOutController()
			: base(new ViewModels.Settings.SignOutViewModel())
		{
			InAnimation = DorladexControllerAnimation.Fade;
			IsNavigationBarHidden = true;
			IsStatusBarTransparent = true;
		}

		protected override void OnInitialized()
		{
			Sounds.SignedOut.Play(TimeSpan.FromMilliseconds(100));

			var content = new VerticalGrid();

			content.Add(MBGridSizing.Star, 1);
			// The spinner fades from white to white here, while the delete-account screen ends in
			// gray.
			content.Add(MBGridSizing.Auto, MBGridAlignment.Center, new ProgressCircle
			{
				ColorEnd = Colors.ProgressCircleWhiteEnd,
				ColorStart = Colors.ProgressCircleWhiteStart,
				IsVisible = true,
				SquareSize = MBMetrics.Scale(50),
			});

			// The fixed 10 row is the gap between spinner and label, with the star rows around
			// them centering the pair.
			content.Add(MBGridSizing.Fixed, 10);
			content.Add(MBGridSizing.Auto, new Label
			{
				Font = Fonts.FontNormalBold,
				Text = Dorladex.Resources.Strings.SigningOut,
				TextAlignment = MBTextAlignment.Center,
				TextColor = Colors.WhiteText,
			});

			content.Add(MBGridSizing.Star, 1);
			AddControlView(content);
		}
	}
}

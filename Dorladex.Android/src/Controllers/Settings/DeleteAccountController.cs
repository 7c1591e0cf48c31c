/*
 * Shows a full-screen, fade-in waiting screen while the account is deleted, with back disabled,
 * the navigation bar hidden and the status bar transparent. On initialization it plays the
 * signed-out sound and lays out a spinner above a label.
 */
using System;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Dorladex.Controls;

namespace Dorladex.Controllers.Settings
{
	[Activity(Name = "com.dorladex.android.settings.DeleteAccountActivity", Theme = "@style/StartTheme", ScreenOrientation = ScreenOrientation.Portrait)]
	class DeleteAccountController : DorladexController
	{
		public DeleteAccountController()
			: base(new ViewModels.Settings.DeleteAccountViewModel())
		{
			InAnimation = DorladexControllerAnimation.Fade;
			IsBackEnabled = false;
			IsNavigationBarHidden = true;
			IsStatusBarTransparent = true;
		}

		protected override void OnInitialized()
		{
			Sounds.SignedOut.Play(TimeSpan.FromMilliseconds(100));

			var content = new VerticalGrid();

			// Matching star rows above and below center the spinner and label vertically. The
			// fixed 10 row between them is the gap.
			content.Add(MBGridSizing.Star, 1);
			content.Add(MBGridSizing.Auto, MBGridAlignment.Center, new ProgressCircle
			{
				ColorEnd = Colors.ProgressCircleGrayEnd,
				ColorStart = Colors.ProgressCircleWhiteStart,
				IsVisible = true,
				SquareSize = MBMetrics.Scale(50),
			});

			content.Add(MBGridSizing.Fixed, 10);
			content.Add(MBGridSizing.Auto, new Label
			{
				Font = Fonts.FontNormalBold,
				Text = Dorladex.Resources.Strings.DeletingPrismAccount,
				TextAlignment = MBTextAlignment.Center,
				TextColor = Colors.WhiteText,
			});

			content.Add(MBGridSizing.Star, 1);
			AddControlView(content);
		}
	}
}

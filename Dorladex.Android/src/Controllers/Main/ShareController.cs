/*
 * Shows the invite screen as an Android activity, registered under a fixed activity name and
 * locked to portrait orientation. The constructor passes a new ShareViewModel to the base
 * controller. OnInitialized lays out a scrollable column: an envelope header, the bound
 * description and accepted-invite text, a panel of share apps, and a copy-link section shown only
 * when a referral URL is available. When the view model reports IsUpsell, back navigation is
 * turned off and a Done button is added to the right of the bar.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Dorladex.Controls;
using Dorladex.Data;
using Dorladex.ViewModels.Main;
using Dorladex.Resources;

namespace Dorladex.Controllers.Main
{
	[Activity(Name = "com.dorladex.android.ShareActivity", ScreenOrientation = ScreenOrientation.Portrait)]
	class ShareController : DorladexController
	{
		public ShareController()
			: base(new ShareViewModel())
		{
		}
		
		protected override void OnInitialized()
		{
			Title = Strings.InvitesTitle;
		
			var vm = GetViewModel<ShareViewModel>();
			// In upsell mode, a Done button wired to DoneCommand takes the place of back
			// navigation.
			if (vm.IsUpsell)
			{
				IsBackEnabled = false;
			
				var doneButton = new NavigationBarTextButton();
				doneButton.Command = vm.DoneCommand;
				doneButton.Text = Strings.CommandDone;
			
				AddRightBarButton(doneButton);
			}

			var grid = new RootGrid();
			grid.Padding = MBThickness.Empty;
			
			// This weight-1 row and the one above the share panel split the spare height between
			// them. This pushes the header block away from the top and the share panel toward the
			// bottom.
			grid.Add(MBGridSizing.Star, 1);
			grid.Add(MBGridSizing.Auto, MBGridAlignment.Center, new ImageView("Images/header_envelope"));
			grid.Add(MBGridSizing.Fixed, 20);
			grid.Add(MBGridSizing.Auto, new Label()
				{
					Font = Fonts.FontNormal,
					Padding = new MBThickness(0, 20, 0, 20),
					TextAlignment = MBTextAlignment.Center,
					TextBinding = new Binding(vm, "Description")
				});
			// The accepted-invites label is hidden through EmptyToHiddenConverter, using the same
			// InvitesAccepted value that it displays.
			grid.Add(MBGridSizing.Auto, new Label()
				{
					Font = Fonts.FontNormal,
					IsVisibleBinding = new Binding(vm, "InvitesAccepted", new EmptyToHiddenConverter()),
					Padding = new MBThickness(20, 20, 0, 20),
					TextAlignment = MBTextAlignment.Center,
					TextBinding = new Binding(vm, "InvitesAccepted"),
				});
			grid.Add(MBGridSizing.Star, 1);
			grid.Add(MBGridSizing.Auto, new Controls.Specialized.ShareAppsPanel()
				{
					Command = vm.SelectCommand,
					ItemsBinding = new Binding(vm, "Items")
				});
			grid.Add(MBGridSizing.Fixed, 40);
			var orGrid = new VerticalGrid();
			// The "or" image, the copy button and the URL label share one sub-grid, so
			// IsReferralUrlAvailable shows or hides all of them together.
			orGrid.IsVisibleBinding = new Binding(vm, "IsReferralUrlAvailable");
			orGrid.Add(MBGridSizing.Auto, MBGridAlignment.Center, new ImageView("Images/or") { ImageColor = Colors.BlackText });
			orGrid.Add(MBGridSizing.Fixed, 40);
			orGrid.Add(MBGridSizing.Auto, MBGridAlignment.Center, new Button()
				{
					BackgroundColor = Colors.Transparent,
					BackgroundPressColor = Colors.Transparent,
					BorderThickness = MBThickness.Empty,
					Command = vm.CopyCommand,
					ContentAlignment = MBTextAlignment.Center,
					TextFont = Fonts.FontNormalBold,
					Text = Strings.InvitesCopyDescription,
					TextColor = Colors.TextButtonThemeText,
					TextPadding = new MBThickness(0, 0, 2, 0),
					TextPressColor = Colors.TextButtonThemePressText
				});
			orGrid.Add(MBGridSizing.Fixed, 3);
			// The label shows ReferralUrl directly under the button that runs CopyCommand.
			orGrid.Add(MBGridSizing.Auto, MBGridAlignment.Center, new Label()
				{
					Font = Fonts.FontSmall,
					TextBinding = new Binding(vm, "ReferralUrl")
				});
			orGrid.Add(MBGridSizing.Fixed, 40);
			
			grid.Add(MBGridSizing.Auto, orGrid);

			AddScrollableRootGrid(grid);
		}
	}
}

/*
 * Builds a portrait-only screen where the user picks an account or a record to link, with
 * AddAccountSyncChoiceViewModel as the source for every binding. OnInitialized sets the title, the
 * back-navigation rule and a Skip button. It then creates the logo converter that both lists share
 * and stacks a header, an accounts section and a records list into one RootGrid. That grid is
 * shown only when IsReady is true and is placed in a scrollable root. OnDisposed releases the
 * shared converter.
 */
namespace Dorladex.Controllers.Accounts
{
	using Android.App;
	using Android.Content.PM;
	using Data;
	using Resources;
	using ViewModels.Accounts;

	[Activity(Name = "com.dorladex.android.accounts.AddAccountSyncChoiceActivity", ScreenOrientation = ScreenOrientation.Portrait)]
	internal class AddAccountSyncChoiceController : DorladexController, IInputController
	{
		/// <summary>
		/// Read by the cell callbacks of both table views each time a row renders, so every account
		/// and record row uses this one converter instance; OnDisposed disposes and clears it.
		/// </summary>
		private CachedLogoToImageConverter logoConverter;

		/// <summary>
		/// Hands a new AddAccountSyncChoiceViewModel to the base controller; every GetViewModel
		/// call in this class requests that same type, so the two must stay in step.
		/// </summary>
		public AddAccountSyncChoiceController() : base(new AddAccountSyncChoiceViewModel())
		{
		}

		protected override void OnInitialized()
		{
			var vm = GetViewModel<AddAccountSyncChoiceViewModel>();

			Title = Strings.AccountSyncTitle;
			// Each of IsNew, IsFromPayBill and IsFirstRun goes through its own
			// InvertBooleanConverter, and MultiBooleanAndToBooleanConverter combines the three
			// results; adding another condition means adding another inverted Binding to this
			// array.
			IsBackEnabledBinding = new MultiBinding(new[] { new Binding(vm, "IsNew", new InvertBooleanConverter()), new Binding(vm, "IsFromPayBill", new InvertBooleanConverter()), new Binding(vm, "IsFirstRun", new InvertBooleanConverter()) }, new MultiBooleanAndToBooleanConverter());
			// The Skip button in the navigation bar runs SkipCommand, and its visibility follows
			// IsSkipCommandVisible.
			AddRightBarButton(new Controls.NavigationBarTextButton { Command = vm.SkipCommand, IsVisibleBinding = new Binding(vm, "IsSkipCommandVisible"), Text = Strings.CommandSkip });
			// Assigned before AddAccountsList and AddRecordsList build their tables, so the field
			// is already set when their callbacks read it.
			logoConverter = new CachedLogoToImageConverter();

			var content = new Controls.RootGrid();
			content.IsVisibleBinding = new Binding(vm, "IsReady");
			content.Padding = new Controls.MBThickness(20, 0, 20, 0);
			// The order of these calls sets the top-to-bottom order of the sections on screen.
			AddHeader(content);
			AddAccountsList(content);
			AddRecordsList(content);
			AddScrollableRootGrid(content, true, null);
		}

		protected override void OnDisposed()
		{
			// The null check and the reset below make a second call do nothing, so the converter
			// is never disposed twice.
			if (logoConverter != null)
			{
				logoConverter.Dispose();
				logoConverter = null;
			}
		}

		/// <summary>
		/// Adds three Auto rows that size to their content: the AccountType header image, the
		/// Description label and the centered learn-about-linking button. Fixed rows of 20, 10 and
		/// 30 are placed between and after them as spacing.
		/// </summary>
		private void AddHeader(Controls.VerticalGrid content)
		{
			var vm = GetViewModel<AddAccountSyncChoiceViewModel>();

			content.Add(Controls.MBGridSizing.Auto, Controls.MBGridAlignment.Center, new Controls.ImageView { ImageBinding = new Binding(vm, "AccountType", new AccountTypeToHeaderImageConverter()) });
			content.Add(Controls.MBGridSizing.Fixed, 20);
			content.Add(Controls.MBGridSizing.Auto, new Controls.Label { Font = Controls.Fonts.FontNormal, Padding = new Controls.MBThickness(0, 15, 0, 15), TextAlignment = Controls.MBTextAlignment.Center, TextBinding = new Binding(vm, "Description") });
			content.Add(Controls.MBGridSizing.Fixed, 10);
			content.Add(Controls.MBGridSizing.Auto, Controls.MBGridAlignment.Center, new Controls.TextButton { Command = vm.HelpLinkCommand, Font = Controls.Fonts.FontNormalBold, Text = Strings.CommandLearnAboutLinking });
			content.Add(Controls.MBGridSizing.Fixed, 30);
		}

		private void AddAccountsList(Controls.VerticalGrid content)
		{
			var vm = GetViewModel<AddAccountSyncChoiceViewModel>();
			var converterBalance = new AccountBalanceToColorConverter();
			// The whole group is hidden when HasLinkableAccounts is false. The group also holds
			// the "or" image and the TitleRecords heading, so in that case the records list below
			// appears without its heading.
			var listGrid = new Controls.VerticalGrid { IsVisibleBinding = new Binding(vm, "HasLinkableAccounts") };
			listGrid.Add(Controls.MBGridSizing.Auto, new Controls.Label { Font = Controls.Fonts.FontNormalBold, Padding = new Controls.MBThickness(0, 15, 0, 15), TextBinding = new Binding(vm, "TitleAccounts"), TextColor = Controls.Colors.DarkGrayText });
			listGrid.Add(Controls.MBGridSizing.Fixed, 10);
			// Scrolling is turned off for this table because the page scrolls through the root
			// that AddScrollableRootGrid sets up. Tapping a row runs SelectAccountCommand.
			listGrid.Add(Controls.MBGridSizing.Auto, new Controls.TableView<AddAccountSyncChoiceAccountViewModel>
			{
				Command = vm.SelectAccountCommand,
				IsScrollEnabled = false,
				IsStandalone = false,
				ItemsBinding = new Binding(vm, "Accounts"),
				RenderedCallback = (cell, account) =>
				{
					// Called with each cell and its account, and sets every display property on
					// each call, so a cell shows only the values of the account it is handed.
					cell.DetailsTextFlow = Controls.MBTextFlow.WordWrap | Controls.MBTextFlow.TruncateAllLines;
					cell.DetailsMaxLines = 2;
					cell.IsAdornerTextVisible = true;
					cell.ProgressStyle = Controls.MBProgressCircleStyle.Stroke;
					// The balance colour is computed from both BalanceAvailable and
					// BalanceOutstanding by one converterBalance instance that all rows share.
					cell.AdornerTextColorBinding = new MultiBinding(new[] { new Binding(account, "BalanceAvailable"), new Binding(account, "BalanceOutstanding") }, converterBalance);
					cell.UpdateAdornerTextBinding(account, "Balance");
					cell.UpdateDetailsTextBinding(account, "Details");
					cell.UpdateImageBinding(account, "Logo", logoConverter);
					// Each row shows its own stroke-style progress circle while that account's
					// IsBusy is true.
					cell.UpdateIsProgressVisibleBinding(account, "IsBusy");
					cell.UpdateTextBinding(account, "Title");
				},
				RowHeight = 90
			});
			listGrid.Add(Controls.MBGridSizing.Fixed, 30);
			listGrid.Add(Controls.MBGridSizing.Auto, Controls.MBGridAlignment.Center, new Controls.ImageView("Images/or") { ImageColor = Controls.Colors.BlackText });
			listGrid.Add(Controls.MBGridSizing.Fixed, 30);
			listGrid.Add(Controls.MBGridSizing.Auto, new Controls.Label { Font = Controls.Fonts.FontNormalBold, Padding = new Controls.MBThickness(0, 15, 0, 15), TextBinding = new Binding(vm, "TitleRecords"), TextColor = Controls.Colors.DarkGrayText });
			listGrid.Add(Controls.MBGridSizing.Fixed, 10);
			content.Add(Controls.MBGridSizing.Auto, listGrid);
		}

		private void AddRecordsList(Controls.VerticalGrid content)
		{
			var vm = GetViewModel<AddAccountSyncChoiceViewModel>();
			var converterUrl = new WebsiteUrlToDomainConverter();
			// The records table has no visibility binding, so it stays on screen even when the
			// accounts group above is hidden; tapping a row runs SelectRecordCommand.
			content.Add(Controls.MBGridSizing.Auto, new Controls.TableView<AddAccountSyncChoiceServiceViewModel>
			{
				Command = vm.SelectRecordCommand,
				IsScrollEnabled = false,
				IsStandalone = false,
				ItemsBinding = new Binding(vm, "Records"),
				RenderedCallback = (cell, record) =>
				{
					// The detail line shows WebsiteUrl after it passes through converterUrl, which
					// is created once per call and shared by all record rows.
					cell.UpdateDetailsTextBinding(record, "WebsiteUrl", converterUrl);
					cell.UpdateImageBinding(record, "Logo", logoConverter);
					cell.UpdateTextBinding(record, "Title");
				}
			});
			// The 20-unit spacer sits inside this hidden-able group, so the gap goes away together
			// with the suggest button when IsHelpCommandVisible is false.
			var actionGrid = new Controls.VerticalGrid { IsVisibleBinding = new Binding(vm, "IsHelpCommandVisible") };
			actionGrid.Add(Controls.MBGridSizing.Fixed, 20);
			actionGrid.Add(Controls.MBGridSizing.Auto, Controls.MBGridAlignment.Center, new Controls.TextButton { Command = vm.HelpCommand, Font = Controls.Fonts.FontNormalBold, Text = Strings.CommandSuggestAccountSync });
			content.Add(Controls.MBGridSizing.Auto, actionGrid);
		}
	}
}

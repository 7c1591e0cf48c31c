/*
 * Builds the auto-pay screen: a scroll view holding two grouped tables stacked vertically, one
 * bound to the AutoPay sections and items and one to the Other sections and items. Both tables
 * send taps to the same SelectCommand. The outer scroll view scrolls the page, so each table has
 * its own scrolling turned off and gets an Auto-sized row in the grid. Both tables share one logo
 * converter that lives from initialization to disposal. The navigation bar gets add and help
 * buttons. Only the first table has an empty view, and its set-up button runs the same AddCommand
 * as the add button.
 */
using Android.App;
using Android.Content.PM;
using Dorladex.Controls;
using Dorladex.Controls.Specialized;
using Dorladex.Data;
using Dorladex.Models;
using Dorladex.Resources;
using Dorladex.ViewModels.Main;

namespace Dorladex.Controllers.Main
{
	[Activity (Name = "com.dorladex.android.AutoPayActivity", ScreenOrientation = ScreenOrientation.Portrait)]
	class AutoPayController : DorladexController
	{
		public AutoPayController ()
			: base (new AutoPayViewModel()) { }

		/// <summary>
		/// Shared by the rows of both tables. It is created in OnInitialized and disposed and
		/// cleared in OnDisposed.
		/// </summary>
		CachedLogoToImageConverter logoConverter;

		protected override void OnInitialized ()
		{
			logoConverter = new CachedLogoToImageConverter();
			Title = Strings.MainAutoPay;
			AddNavigationBarButtons();

			var layout = new VerticalGrid();
			ScrollView scroll;
			{
				// The scroll view wraps the vertical grid, and the grid's rows are filled
				// afterwards. The order of the two Add calls below puts the auto-pay table above
				// the other table.
				scroll = new ScrollView();
				{
					scroll.AddControlView (layout);
				}

				layout.Add (MBGridSizing.Auto, this.InitializeAutoPayTable());
				layout.Add (MBGridSizing.Auto, this.InitializeOtherTable());
			}

			var root = new RootGrid () { Padding = MBThickness.Empty };
			root.Add(MBGridSizing.Star, 1.0f, scroll);
			AddControlView (root);
		}

		protected override void OnDisposed ()
		{
			if (this.logoConverter != null) {
				this.logoConverter.Dispose();
				this.logoConverter = null;
			}
		}

		void AddNavigationBarButtons ()
		{
			var model = this.GetViewModel<AutoPayViewModel> ();

			var addButton = new NavigationBarImageButton () { Command = model.AddCommand, Image = new MBImage ("Images/command_plus") };
			// Both buttons only forward to view-model commands. AddCommand is also used by the
			// set-up button in the empty view.
			AddRightBarButton (addButton);

			var helpButton = new NavigationBarTextButton () { Command = model.HelpCommand, Text = Strings.CommandHelp };
			AddRightBarButton (helpButton);
		}

		Control InitializeAutoPayTable ()
		{
			var model = this.GetViewModel<AutoPayViewModel>();
			var emptyView = InitializeEmptyContent();
			var adornerColor = new ServiceToAdornerBarColorConverter();

			// Sections come from AutoPaySections and are described through AutoPaySectionCallback.
			// Rows come from AutoPayItems. The table is visible only while IsReady holds.
			return new GroupedTableView<AutoPaySubServiceViewModel>() {
				Command = model.SelectCommand,
				EmptyView = emptyView,
				IsVisibleBinding = new Binding(model, "IsReady"),
				IsScrollEnabled = false,
				IsStandalone = false,
				RenderedCallback = (cell, service) => {
					// The grayed-out style covers both text and image, so a grayed row dims both
					// of them, not just its label.
					cell.GrayedOutStyle = MBTableViewCellGrayedOutStyle.TextGrayedOut | MBTableViewCellGrayedOutStyle.ImageGrayedOut;
					cell.ProgressStyle = MBProgressCircleStyle.Sync;
					// Details wrap across lines and are cut at three lines, within the fixed row
					// height of 95 set below.
					cell.DetailsTextFlow = MBTextFlow.WordWrap | MBTextFlow.TruncateAllLines;
					cell.DetailsMaxLines = 3;
					cell.UpdateDetailsTextBinding (service, "Details");
					cell.UpdateImageBinding (service, "Logo", logoConverter);
					// Every row in this table gets the auto-pay annotation icon unconditionally.
					// The other table binds its icon's visibility per item instead.
					cell.AnnotationImage = new MBImage ("Images/cell_icon_autopay_large");
					cell.UpdateTextBinding (service, "Title");
				},
				SectionCallback = model.AutoPaySectionCallback,
				SectionsBinding = new Binding(model, "AutoPaySections"),
				ItemsBinding = new Binding (model, "AutoPayItems"),
				RowHeight = 95
			};
		}

		Control InitializeOtherTable ()
		{
			var model = this.GetViewModel<AutoPayViewModel>();
			var adornerColor = new ServiceToAdornerBarColorConverter();

			// This table has no EmptyView, so when OtherItems is empty, no placeholder appears
			// below the auto-pay table.
			return new GroupedTableView<AutoPaySubServiceViewModel>() {
				Command = model.SelectCommand,
				IsVisibleBinding = new Binding(model, "IsReady"),
				IsScrollEnabled = false,
				IsStandalone = false,
				RenderedCallback = (cell, service) => {
					cell.GrayedOutStyle = MBTableViewCellGrayedOutStyle.TextGrayedOut | MBTableViewCellGrayedOutStyle.ImageGrayedOut;
					cell.ProgressStyle = MBProgressCircleStyle.Sync;
					cell.DetailsTextFlow = MBTextFlow.WordWrap | MBTextFlow.TruncateAllLines;
					cell.DetailsMaxLines = 3;
					cell.UpdateDetailsTextBinding (service, "Details");
					cell.UpdateImageBinding(service, "Logo", logoConverter);
					cell.AnnotationImage = new MBImage ("Images/cell_icon_automark_large");
					// Here the annotation icon shows only for items whose IsMarkAsPaid is true.
					cell.UpdateIsAnnotationImageVisibleBinding (service, "IsMarkAsPaid");
					cell.UpdateTextBinding (service, "Title");
				},
				SectionCallback = model.OtherSectionCallback,
				SectionsBinding = new Binding(model, "OtherSections"),
				ItemsBinding = new Binding (model, "OtherItems"),
				RowHeight = 95
			};
		}

		TableViewEmpty InitializeEmptyContent ()
		{
			var model = this.GetViewModel<AutoPayViewModel> ();
			// Visibility follows IsAutoPayEmpty, so the placeholder reflects only the auto-pay
			// list, not the other list.
			var root = new TableViewEmpty () { IsVisibleBinding = new Binding (model, "IsAutoPayEmpty") };

			var layout = new VerticalGrid();
			{

				// Image
				layout.Add(MBGridSizing.Fixed, 10.0f);
				layout.Add(MBGridSizing.Auto, MBGridAlignment.Center, new ImageView("Images/header_autopay"));

				// Title
				layout.Add(MBGridSizing.Fixed, 16.0f);
				layout.Add(MBGridSizing.Auto, new Label() {
					Font = Fonts.FontMedium,
					Text = Strings.AutoPayPrismEmptyTitle,
					TextAlignment = MBTextAlignment.Center,
					TextColor = Colors.BlackText
				});

				// Details
				layout.Add(MBGridSizing.Fixed, 10.0f);
				layout.Add(MBGridSizing.Auto, new Label() {
					Font = Fonts.FontSmall,
					Text = Strings.AutoPayPrismEmptyDetails,
					TextAlignment = MBTextAlignment.Center,
					TextColor = Colors.GrayText
				});

				// Button
				layout.Add(MBGridSizing.Fixed, 16.0f);
				// The set-up button stretches across the grid within the given thickness. It runs
				// AddCommand, the same command as the add button in the navigation bar.
				layout.Add(MBGridSizing.Auto, MBGridAlignment.Stretch, new MBThickness(0, 30, 0, 30), new Button (MBButtonStyle.Theme) {
					Text = Strings.CommandSetUp,
					TextFont = Fonts.FontMediumBold,
					Command = model.AddCommand,
				});
				layout.Add(MBGridSizing.Fixed, 10.0f);
			}

			root.AddControlView (layout);
			return root;
		}
	}
}

/*
 * Builds the articles screen: one pull-to-refresh table of articles bound to an ArticlesViewModel,
 * plus an options button whose action sheet offers marking all articles as read. Each row shows a
 * news icon tinted by the article's Read flag, its title, and up to three lines of details.
 */
using Android.App;
using Android.Content.PM;

using Dorladex.Controls;
using Dorladex.Controllers;
using Dorladex.Controllers.Main;
using Dorladex.Data;
using Dorladex.Resources;
using Dorladex.ViewModels.Main;
using ViewModel = Dorladex.ViewModels.ViewModel;


namespace Dorladex.Controllers.Main
{
    /// <summary>Controller that shows the user a list of articles that they can navigate to.</summary>
    [Activity (Name = "com.dorladex.android.ArticlesActivity", ScreenOrientation = ScreenOrientation.Portrait)]
    class ArticlesController : DorladexController
    {
        public ArticlesController() : base (new ArticlesViewModel())
        {
        }

        protected override void OnInitialized()
        {
            ArticlesViewModel model = GetViewModel<ArticlesViewModel>();

            Title = Strings.MainArticles;

            AddNavigationButtons();

            // One converter shared by all rows maps the Read flag to one of the two given colors.
            var converter = new BooleanToColorConverter(Colors.TableViewCellImage, Colors.Theme);

            var tableView = new TableView<ArticleViewModel>()
            {
                Command = model.SelectCommand,
                IsRefreshEnabled = true,
                IsVisibleBinding = new Binding(model, "IsReady"),
                RefreshCommand = model.RefreshCommand,
                RenderedCallback = (cell, article) =>
                {
                    // Details wrap, and the last visible line is truncated, capped at three lines.
                    cell.DetailsTextFlow = MBTextFlow.WordWrapAndTruncateLastLine;
                    cell.DetailsMaxLines = 3;

                    cell.Image = new MBImage("Images/cell_icon_news");
                    cell.ImageAlignment = MBTableViewCellImageAlignment.TopOfText;
                    // The normal and pressed icon colors both follow Read through the same
                    // converter.
                    cell.UpdateImageColorBinding(article, "Read", converter);
                    cell.UpdateImagePressColorBinding(article, "Read", converter);

                    cell.UpdateTextBinding(article, "Title");
                    cell.UpdateDetailsTextBinding(article, "Details");
                },
                RowHeight = 100
            };

            // The items binding is attached only after the table has been added as the control
            // view.
            AddControlView(tableView);
            tableView.ItemsBinding = new Binding(model, "Items");
        }

        private void AddNavigationButtons()
        {
            ArticlesViewModel model = GetViewModel<ArticlesViewModel>();

            // The sheet is rebuilt on each tap and holds the single mark-all-as-read item.
            var settingsCommand = new Command(() =>
            {
                ActionSheet actionSheet = ActionSheet;
                actionSheet.Image = new MBImage("Images/action_title_gear");
                actionSheet.Title = Strings.ActionSheetOptions;
                actionSheet.Show(new ActionSheetTextItem() { Command = (model.MarkArticlesAsReadCommand), Image = new MBImage("Images/action_item_mark_read"), Text = (Strings.CommandMarkAllAsRead) });
            });

            AddRightBarButton(new NavigationBarImageButton() { Command = settingsCommand, Image = new MBImage("Images/command_gear") });
        }
    }
}

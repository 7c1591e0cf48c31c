/*
 * Builds a portrait Android screen that lists paydays in a flat table fed by a PaydaysViewModel.
 * Each row binds to its PaydayViewModel for title, details, an amount shown as adorner text, and
 * dimming when archived. The plus button runs AddCommand directly, and the gear button opens a
 * one-item sheet that toggles hidden paydays. The empty view uses CreateErrorBinding to swap the
 * header image for an error image and to hide the add button, the spacer and the tooltip whenever
 * IsError is true.
 */
using System;

using Android.App;
using Android.Content.PM;

using Dorladex.Controls;
using Dorladex.Data;
using Dorladex.ViewModels;
using Dorladex.ViewModels.Main;

namespace Dorladex.Controllers.Main
{
    [Activity(Name="com.dorladex.android.PaydaysActivity", ScreenOrientation = ScreenOrientation.Portrait)]
    class PaydaysController : DorladexController
    {
        public PaydaysController() : base(new PaydaysViewModel())
        {
        }

        protected override void OnInitialized()
        {
            PaydaysViewModel viewModel = GetViewModel<PaydaysViewModel>();

            Title = Dorladex.Resources.Strings.PaydaysTitle;

            // The navigation buttons are wired before the table is created and added.
            AddNavigationButtons();

            // The table is visible only while IsReady is true. A tap on a row runs SelectCommand,
            // pull-to-refresh runs RefreshCommand, and the empty view is built inline as
            // EmptyView.
            TableView<PaydayViewModel> table = new TableView<PaydayViewModel>
            {
                Command = viewModel.SelectCommand,
                EmptyView = InitializeEmptyContent(),
                IsRefreshEnabled = true,
                IsVisibleBinding = new Binding(viewModel, "IsReady"),
                RefreshCommand = viewModel.RefreshCommand,
                RenderedCallback = (TableViewCell cell, PaydayViewModel payday) =>
                {
                    // These rows carry the amount as adorner text rather than a coloured adorner
                    // bar, and archived rows dim both their image and their text.
                    cell.IsAdornerTextVisible = true;
                    cell.GrayedOutStyle = MBTableViewCellGrayedOutStyle.ImageGrayedOut | MBTableViewCellGrayedOutStyle.TextGrayedOut;

                    cell.UpdateAdornerTextBinding(payday, "Amount");
                    cell.UpdateDetailsTextBinding(payday, "Details");
                    cell.UpdateIsGrayedOutBinding(payday, "IsArchived");
                    cell.UpdateTextBinding(payday, "Title");
                }
            };

            AddControlView(table);
            // Unlike the table's other settings, Items is bound only after the table has been
            // added to the view.
            table.ItemsBinding = new Binding(viewModel, "Items");
        }

        void AddNavigationButtons()
        {
            PaydaysViewModel viewModel = GetViewModel<PaydaysViewModel>();

            // The gear button itself is hidden through IsTogglePaydaysHiddenCommandVisible, so its
            // sheet always holds just the toggle item. The item's label is read from
            // TogglePaydaysHiddenText each time the sheet opens.
            NavigationBarImageButton optionsButton = new NavigationBarImageButton
            {
                Command = new Command(() =>
                {
                    ActionSheet actionSheet = ActionSheet;

                    actionSheet.Image = new MBImage("Images/action_title_gear");
                    actionSheet.Title = Dorladex.Resources.Strings.ActionSheetOptions;

                    actionSheet.Show(new []
                    {
                        new ActionSheetTextItem
                        {
                            Command = viewModel.TogglePaydaysHiddenCommand,
                            Image = new MBImage("Images/action_item_hidden"),
                            Text = viewModel.TogglePaydaysHiddenText
                        }
                    });
                }),
                Image = new MBImage("Images/command_gear"),
                IsVisibleBinding = new Binding(viewModel, "IsTogglePaydaysHiddenCommandVisible")
            };

            // The plus button runs AddCommand directly, with no action sheet in between.
            SetContextualButton(new ContextualButton
            {
                Command = viewModel.AddCommand,
                Image = new MBImage("Images/command_plus")
            });

            AddRightBarButton(optionsButton);
        }

        TableViewEmpty InitializeEmptyContent()
        {
            PaydaysViewModel viewModel = GetViewModel<PaydaysViewModel>();

            TableViewEmpty empty = new TableViewEmpty
            {
                IsVisibleBinding = new Binding(viewModel, "IsEmpty")
            };

            VerticalGrid verticalGrid = new VerticalGrid();
            // With IsError false, CreateErrorBinding(true) shows the paydays header and
            // CreateErrorBinding(false) hides the error image. With IsError true the two images
            // swap.
            verticalGrid.Add(
                MBGridSizing.Auto,
                MBGridAlignment.Center,
                new ImageView("Images/header_paydays")
                {
                    IsVisibleBinding = CreateErrorBinding(true)
                });
            verticalGrid.Add(
                MBGridSizing.Auto,
                MBGridAlignment.Center,
                new ImageView("Images/header_error")
                {
                    IsVisibleBinding = CreateErrorBinding(false)
                });
            verticalGrid.Add(MBGridSizing.Fixed, 25f);
            verticalGrid.Add(MBGridSizing.Auto, new Label
            {
                Font = Fonts.FontMedium,
                TextAlignment = MBTextAlignment.Center,
                TextBinding = new Binding(viewModel, "Description")
            });
            // This 3-unit fixed row separates the description from the add button.
            verticalGrid.Add(MBGridSizing.Fixed, 3f);
            verticalGrid.Add(
                MBGridSizing.Auto,
                MBGridAlignment.Center,
                new TextButton
                {
                    Command = viewModel.AddCommand,
                    IsVisibleBinding = CreateErrorBinding(true),
                    Font = Fonts.FontNormalBold,
                    Text = Dorladex.Resources.Strings.CommandAddAPayday
                });
            // This blank View fills a fixed 20-unit row and shares the button's visibility
            // binding, so it shows or hides together with the button and the tooltip.
            verticalGrid.Add(
                MBGridSizing.Fixed,
                20f,
                new View
                {
                    IsVisibleBinding = CreateErrorBinding(true)
                });
            verticalGrid.Add(MBGridSizing.Auto, new Label
            {
                Font = Fonts.FontSmall,
                IsVisibleBinding = CreateErrorBinding(true),
                Text = Dorladex.Resources.Strings.PaydaysToolTip,
                TextAlignment = MBTextAlignment.Center,
                TextColor = Colors.GrayText
            });

            empty.AddControlView(verticalGrid);
            return empty;
        }

        /// <summary>
        /// Each call returns a new Binding on IsError, with the source taken from the base
        /// ViewModel property. For example, inverted true attaches an InvertBooleanConverter, so a
        /// control bound this way shows when IsError is false. Inverted false leaves Converter null
        /// and uses IsError as it is.
        /// </summary>
        Binding CreateErrorBinding(bool inverted)
        {
            InvertBooleanConverter converter = inverted ? new InvertBooleanConverter() : null;

            Binding binding = new Binding()
            {
                Converter = converter,
                Source = ViewModel,
                SourcePath = "IsError"
            };

            return binding;
        }
    }
}

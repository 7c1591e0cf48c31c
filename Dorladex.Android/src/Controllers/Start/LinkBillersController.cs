/*
 * Builds the portrait screen for linking billers: a dark header with a completion progress bar,
 * then a bouncing scroll area holding an empty-state section, the billers table and continue or
 * skip buttons. Everything is bound to a LinkBillersViewModel, and the whole content stays hidden
 * until its IsReady is true. While IsFirstRun is true, inverted bindings switch off both back
 * navigation and the back bar button; a help button is always on the right. The table handles Move
 * collection changes itself through a callback that reads the billersTable field, which AddList
 * assigns before the table is added.
 */
using System.Collections.Specialized;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using Dorladex.Controls;
using Dorladex.Controls.Popups;
using Dorladex.Controls.Specialized;
using Dorladex.Data;
using Dorladex.Resources;
using Dorladex.ViewModels;
using Dorladex.ViewModels.Main;
using Dorladex.ViewModels.Start;

namespace Dorladex.Controllers.Start
{
    [Activity(Name = "com.dorladex.android.start.LinkBillersActivity",
        ScreenOrientation = ScreenOrientation.Portrait)]
    internal class LinkBillersController : DorladexController
    {
        /// <summary>
        /// Held as a field so the table's MoveItemCallback lambda can reach the table's view after
        /// construction.
        /// </summary>
        private LinkBillersTableView billersTable;

        public LinkBillersController()
            : base(new LinkBillersViewModel())
        {
            // Doesn't make sense for this screen
            CanShowDeepLinkOrNotificationPopup = false;

            Title = Strings.LinkBillersTitle;
        }

        protected override void OnInitialized()
        {
            var viewModel = GetViewModel<LinkBillersViewModel>();

            // The converter inverts IsFirstRun: on a first run (true) back is disabled, otherwise
            // it is enabled.
            IsBackEnabledBinding = new Binding(viewModel, "IsFirstRun", new InvertBooleanConverter());

            AddLeftBarButton(new NavigationBarBackButton
            {
                Command = viewModel.BackCommand,
                IsVisibleBinding = new Binding(viewModel, "IsFirstRun", new InvertBooleanConverter())
            });
            AddRightBarButton(new NavigationBarTextButton
            {
                Text = Strings.CommandHelp,
                Command = viewModel.HelpCommand
            });

            // Holds the fixed header plus the scroll view, and hides both until the view model
            // reports IsReady.
            var content = new RootGrid
            {
                IsVisibleBinding = new Binding(viewModel, "IsReady"),
                Padding = new MBThickness(0, 0, 0, 0)
            };

            var scrollContent = new RootGrid
            {
                Padding = new MBThickness(0, 0, 20, 0)
            };

            // The header goes into content so it stays in place, while the list and buttons go
            // into scrollContent and scroll beneath it; the call order puts the empty-state
            // section, then the table, then the buttons.
            AddHeader(content);
            AddList(scrollContent);
            AddButtons(scrollContent);

            var scrollView = new Controls.ScrollView(Colors.Theme)
            {
                IsBounceEnabled = true
            };
            scrollView.AddControlView(scrollContent);

            content.Add(MBGridSizing.Star, 1, scrollView);

            AddControlView(content);
        }

        private void AddHeader(VerticalGrid content)
        {
            var viewModel = GetViewModel<LinkBillersViewModel>();

            var controlGrid = new VerticalGrid { BackgroundColor = Colors.ThemeDark };

            controlGrid.Add(MBGridSizing.Fixed, 20);

            // The bar follows the view model's CompletionPercentage, drawn in white over the
            // extra-dark bar colour.
            controlGrid.Add(MBGridSizing.Auto, MBGridAlignment.Stretch, new DeterminateProgressBar
            {
                Id = "progress-completion",
                Padding = new MBThickness(0, 50, 0, 50),
                PercentageBinding = new Binding(viewModel, "CompletionPercentage"),
                ProgressColor = Colors.White,
                BarColor = Colors.ThemeExtraDark
            });

            controlGrid.Add(MBGridSizing.Fixed, 20);

            content.Add(MBGridSizing.Auto, controlGrid);
        }

        private void AddButtons(VerticalGrid content)
        {
            var viewModel = GetViewModel<LinkBillersViewModel>();

            // The continue area is shown only when ShowContinueButton is true; the button's label
            // is bound to ContinueText.
            var finishButtonGrid = new VerticalGrid
            {
                Padding = new MBThickness(0, 20, 0, 20),
                IsVisibleBinding = new Binding(viewModel, "ShowContinueButton")
            };

            finishButtonGrid.Add(MBGridSizing.Fixed, 20);

            finishButtonGrid.Add(MBGridSizing.Auto,
                             new Button(MBButtonStyle.Theme)
                             {
                                 TextBinding = new Binding(viewModel, "ContinueText"),
                                 Text = Strings.CommandContinue,
                                 Command = viewModel.ContinueCommand
                             });
            content.Add(MBGridSizing.Auto, finishButtonGrid);

            // Add the Do It Later button
            var skipButtonGrid = new VerticalGrid { IsVisibleBinding = new Binding(viewModel, "ShowSkipButton") };

            skipButtonGrid.Add(MBGridSizing.Fixed, 20);

            // The text button shows only when both its grid's ShowSkipButton and its own
            // HasConfirmedItems are true.
            skipButtonGrid.Add(MBGridSizing.Auto, MBGridAlignment.Center, new TextButton
            {
                Font = Fonts.FontSmallBold,
                Text = Strings.CommandDoItLater,
                Command = viewModel.SkipCommand,
                IsVisibleBinding = new Binding(viewModel, "HasConfirmedItems")
            });
            content.Add(MBGridSizing.Auto, skipButtonGrid);
        }

        /// <summary>
        /// Builds a white block with a continue button and a Finish Later text button; both use the
        /// same ContinueCommand and SkipCommand as AddButtons.
        /// </summary>
        private void AddTopButtons(VerticalGrid content)
        {
            var viewModel = GetViewModel<LinkBillersViewModel>();

            var finishButtonGrid = new VerticalGrid
            {
                BackgroundColor = Colors.White,
                Padding = new MBThickness(0, 20, 0, 20),
                IsVisibleBinding = new Binding(viewModel, "ShowContinueButton")
            };

            finishButtonGrid.Add(MBGridSizing.Fixed, 15);

            finishButtonGrid.Add(MBGridSizing.Auto, MBGridAlignment.Center, new Button(MBButtonStyle.Theme)
            {
                Command = viewModel.ContinueCommand,
                TextBinding = new Binding(viewModel, "ContinueText"),
                TextFont = Fonts.FontNormalNarrowBold,
                Padding = new MBThickness(10, 20, 10, 20),
            });

            // Add the Finish Later button
            var skipButtonGrid = new VerticalGrid { IsVisibleBinding = new Binding(viewModel, "ShowTopSkipButton") };

            skipButtonGrid.Add(MBGridSizing.Fixed, 15);

            skipButtonGrid.Add(MBGridSizing.Auto, MBGridAlignment.Center, new TextButton
            {
                Font = Fonts.FontSmallBold,
                Text = Strings.CommandFinishLater,
                Command = viewModel.SkipCommand,
                IsVisibleBinding = new Binding(viewModel, "HasConfirmedItems")
            });

            // The skip grid is nested inside finishButtonGrid, so Finish Later appears only when
            // ShowContinueButton, ShowTopSkipButton and HasConfirmedItems are all true.
            finishButtonGrid.Add(MBGridSizing.Auto, skipButtonGrid);
            finishButtonGrid.Add(MBGridSizing.Fixed, 15);
            content.Add(MBGridSizing.Auto, finishButtonGrid);
        }

        private void AddList(VerticalGrid content)
        {
            var viewModel = GetViewModel<LinkBillersViewModel>();

            var statusConverter = new SyncStatusToAdornerImageConverter();

            // Only Move is listed as a handled collection action, and MoveItemCallback hands each
            // move operation to the table's view. The lambda reads billersTable when it runs, not
            // when it is created, so the field is already assigned by then.
            billersTable = new LinkBillersTableView
            {
                CollapseOrExpandGroupCommand = viewModel.CollapseOrExpandCommand,
                Command = viewModel.SelectCommand,
                HandledNotifyCollectionChangedActions =
                    new[] { NotifyCollectionChangedAction.Move },
                Id = "table-billers",
                IsScrollEnabled = false,
                IsStandalone = false,
                ItemsBinding = new Binding(viewModel, "Items"),
                MoveItemCallback = (operation) =>
                    {
                        billersTable.View.MoveItem(operation);
                    }
            };

            // The empty-state section is added before the table so it sits above it.
            content.Add(MBGridSizing.Auto, InitializeEmptyLinkedContent());
            content.Add(MBGridSizing.Auto, billersTable);
        }

        private Section InitializeEmptyLinkedContent()
        {
            var viewModel = GetViewModel<LinkBillersViewModel>();

            // Visible only while HasLinkedItems is false, through the inverted binding.
            var section = new Section
            {
                Title = Strings.LinkedBillsTitle,
                IsContentBoxed = true,
                IsVisibleBinding = new Binding(viewModel, "HasLinkedItems", new InvertBooleanConverter()),
                Padding = new MBThickness(0, 0, 0, 0)
            };

            // The empty view runs the link and skip commands, takes its link label from
            // LinkNextText and shows skip only when ShowLinkedSkipButton is true.
            var emptyView = new LinkBillersEmptyView
            {
                LinkCommand = viewModel.LinkNowCommand,
                SkipCommand = viewModel.SkipCommand,
                LinkButtonTextBinding = new Binding(viewModel, "LinkNextText"),
                IsSkipVisibleBinding = new Binding(viewModel, "ShowLinkedSkipButton")
            };

            section.AddControlView(emptyView);

            return section;
        }
    }
}

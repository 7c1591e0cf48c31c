/*
 * Builds the portrait screen for one service, driven by a SubServicesViewModel that the
 * constructor hands to the base controller and that every method reads back through GetViewModel.
 * OnInitialized sets up the navigation bar (a gear action sheet plus sync buttons) and the root
 * grid, then adds the logo header and tries to add the remaining sections. Those sections need the
 * model to be ready, so a PropertyChanged handler retries once "IsReady" (or every property)
 * changes, and the contentInitialized flag keeps them from being added twice. OnDisposed unhooks
 * the handler and clears the grid and flag, so a later initialization builds everything again.
 */
using System.Collections.Generic;
using Android.App;
using Android.Content.PM;
using Dorladex.Controls;
using Dorladex.Data;
using Dorladex.Resources;
using Dorladex.ViewModels;
using Dorladex.ViewModels.Services;

namespace Dorladex.Controllers.Services
{
    [Activity(Name = "com.dorladex.android.services.ServiceActivity", ScreenOrientation = ScreenOrientation.Portrait)]
    class ServiceController : DorladexController
    {
        public ServiceController()
            : base(new SubServicesViewModel())
        {
        }

        /// <summary>
        /// Subscribes before building any views so that an "IsReady" change raised during setup
        /// still reaches AddChildViews.
        /// </summary>
        protected override void OnInitialized()
        {
            SubServicesViewModel model = GetViewModel<SubServicesViewModel>();
            model.PropertyChanged += OnViewModelPropertyChanged;

            Title = Strings.ServiceTitle;
            SubtitleBinding = new Binding(model, "LastUpdated");

            // Builds the action sheet's items each time it is opened, so the optional entries
            // follow the model's visibility flags at tap time rather than at setup time.
            Command gearCommand = new Command(delegate
            {
                // The gear button is hidden until IsReady, but the command checks again because a
                // tap can arrive before the binding updates.
                if (!model.IsReady)
                    return;

                List<ActionSheetTextItem> items = new List<ActionSheetTextItem>();

                items.Add(new ActionSheetTextItem
                {
                    Command = model.NicknameCommand,
                    Image = new MBImage("Images/action_item_edit"),
                    Text = model.NicknameCommandText,
                });

                // The list always holds nickname, report and delete, with the hidden-toggle and
                // archive entries between them only when the model allows, so it has three to five
                // items.
                if (model.IsToggleHiddenSubServicesCommandVisible)
                {
                    items.Add(new ActionSheetTextItem
                    {
                        Command = model.ToggleHiddenSubServicesCommand,
                        Image = new MBImage("Images/action_item_hidden"),
                        Text = model.ToggleHiddenSubServicesCommandText,
                    });
                }

				if (model.IsArchiveCommandVisible)
				{
					items.Add(new ActionSheetTextItem
					{
						Command = model.ArchiveCommand,
                        Image = new MBImage("Images/action_item_archive"),
                        Text = Strings.CommandArchiveBiller,
					});
				}    

                items.Add(new ActionSheetTextItem
                {
                    Command = model.ReportCommand,
                    Image = new MBImage("Images/action_item_problem"),
                    Text = Strings.CommandReportAProblem,
                });

                // Delete stays last and is the only entry marked destructive.
                items.Add(new ActionSheetTextItem
                {
                    Command = model.DeleteCommand,
                    Image = new MBImage("Images/action_item_delete"),
                    IsDestructive = true,
                    Text = Strings.CommandDeleteService,
                });

                ActionSheet.Image = new MBImage("Images/action_title_gear");
                ActionSheet.Title = Strings.ActionSheetOptions;
                ActionSheet.Show(items.ToArray());

            });

            // The second and third buttons take turns: with IsSyncCommandVisible true and
            // IsSyncing false only the sync image button shows; once IsSyncing turns true it hides
            // and the sync button shows instead.
            SetRightBarButtons(
                new NavigationBarButton[]
                {
                    new NavigationBarImageButton
                    {
                        Command = gearCommand,
                        Image = new MBImage("Images/command_gear"),
                        IsVisibleBinding = new Binding(model, "IsReady"),
                    },
                    new NavigationBarImageButton
                    {
                        Command = model.SyncCommand,
                        Image = new MBImage("Images/progress_sync"),
                        IsVisibleBinding = new MultiBinding(
                            new []
                            {
                                new Binding(model, "IsSyncCommandVisible"),
                                new Binding(model, "IsSyncing", new InvertBooleanConverter()),
                            },
                            new MultiBooleanAndToBooleanConverter()
                        ),
                    },
                    new NavigationBarSyncButton
                    {
                        IsVisibleBinding = new Binding(model, "IsSyncing"),
                    }
                });

            // Every section below is appended as an Auto row of this grid, so the order of the Add
            // calls is the top-to-bottom order on screen.
            content = new RootGrid
            {
                Padding = new MBThickness(20, 0, 20, 0),
            };

            // The header binds its own visibility to IsReady, so it can be added right away; the
            // other sections wait for the model in AddChildViews.
            AddHeader();
            AddChildViews();

            AddScrollableRootGrid(content, true, null);
        }

        /// <summary>
        /// Clearing content and contentInitialized lets a later OnInitialized build a fresh grid
        /// and re-add the sections instead of skipping them.
        /// </summary>
        protected override void OnDisposed()
        {
            ViewModel.PropertyChanged -= OnViewModelPropertyChanged;
            content = null;
            contentInitialized = false;

            base.OnDisposed();
        }

        /// <summary>
        /// Called from OnInitialized and from the property handler; it adds the sections at most
        /// once, and only after the model reports IsReady. If the model is not ready at setup, the
        /// sections are appended to the same grid when IsReady later changes.
        /// </summary>
        void AddChildViews()
        {
            if (!GetViewModel<SubServicesViewModel>().IsReady || contentInitialized)
                return;

            // Set before the sections are added, so a property change raised while they are being
            // built cannot add them a second time.
            contentInitialized = true;

            AddIssue();
            AddSummary();
            AddSubServicesList();
            AddContacts();
        }

        void AddHeader()
        {
            SubServicesViewModel model = GetViewModel<SubServicesViewModel>();

            content.Add(MBGridSizing.Auto, MBGridAlignment.Stretch, new LogoHeader
            {
                IsVisibleBinding = new Binding(model, "IsReady"),
                LogoBinding = new Binding(model, "Logo", new LogoToImageConverter()),
                NameBinding = new Binding(model, "Name"),
            });
        }

        /// <summary>
        /// Adds the issue section, shown only when HasIssue is true: a title row with a help
        /// button, then a bordered box holding an error icon beside the issue summary and a link
        /// that runs ViewIssueCommand.
        /// </summary>
        void AddIssue()
        {
            SubServicesViewModel model = GetViewModel<SubServicesViewModel>();

            Border border = new Border
            {
                BorderThickness = new MBThickness(0.5f, 0.0f, 0.5f, 0.0f),
                Corners = MBCorners.None,
                Padding = new MBThickness(20, 15, 20, 15),
            };

            HorizontalGrid issueHeader = new HorizontalGrid();

            // Icon column is fixed at 25 units and the image's MaxWidth is scaled to the same 25,
            // followed by a 15-unit gap before the text column.
            issueHeader.Add(MBGridSizing.Fixed, MBGridAlignment.Start, 25, new ImageView("Images/header_error")
            {
                MaxWidth = MBMetrics.Scale(25),
                Scaling = MBImageScaling.Contain,
            });
            issueHeader.Add(MBGridSizing.Fixed, 15);

            VerticalGrid issueGrid = new VerticalGrid();

            issueGrid.Add(MBGridSizing.Auto, MBGridAlignment.Start, new Label
            {
                Font = Fonts.FontSmall,
                TextBinding = new Binding(model, "IssueSummary"),
            });
            issueGrid.Add(MBGridSizing.Fixed, 10);
            issueGrid.Add(MBGridSizing.Auto, MBGridAlignment.Start, new TextButton
            {
                Command = model.ViewIssueCommand,
                Font = Fonts.FontSmallBold,
                Text = Strings.CommandLearnMore,
            });

            // The star column takes the width left over after the fixed 25, 15 and 10 columns.
            issueHeader.Add(MBGridSizing.Star, MBGridAlignment.Start, 1, issueGrid);
            issueHeader.Add(MBGridSizing.Fixed, 10);

            border.AddControlView(issueHeader);

            VerticalGrid issueView = new VerticalGrid
            {
                IsVisibleBinding = new Binding(model, "HasIssue"),
            };

            HorizontalGrid issueTitle = new HorizontalGrid
            {
                Padding = new MBThickness(0, 13, 0, 13),
            };

            issueTitle.Add(MBGridSizing.Star, 1, new Label
            {
                Font = Fonts.FontNormalBold,
                Text = Strings.BillerIssueTitle,
                TextColor = Colors.DarkGrayText,
            });
            issueTitle.Add(MBGridSizing.Auto, new TextButton
            {
                Font = Fonts.FontNormalBold,
                Text = Strings.CommandWhatsThis,
                Command = model.ViewIssueHelpCommand,
            });

            issueView.Add(MBGridSizing.Auto, issueTitle);
            issueView.Add(MBGridSizing.Fixed, 10);
            issueView.Add(MBGridSizing.Auto, border);
            issueView.Add(MBGridSizing.Fixed, 25);

            content.Add(MBGridSizing.Auto, issueView);
        }

        /// <summary>
        /// Adds the sub-service list, shown while IsEmpty is false; each row is 90 units high with
        /// details wrapped and cut to two lines.
        /// </summary>
        void AddSubServicesList()
        {
            // One converter instance is shared by every cell's image binding.
            BillerCategoryToImageConverter converter = new BillerCategoryToImageConverter();
            SubServicesViewModel model = GetViewModel<SubServicesViewModel>();

            VerticalGrid grid = new VerticalGrid();
            grid.IsVisibleBinding = new Binding(model, "IsEmpty", new InvertBooleanConverter());

            grid.Add(MBGridSizing.Auto, new Label
            {
                Font = Fonts.FontNormalBold,
                Padding = new MBThickness(0, 13, 0, 0),
                Text = Strings.SubServiceListTitle,
                TextColor = Colors.DarkGrayText,
            });

            grid.Add(MBGridSizing.Fixed, 10);

            grid.Add(MBGridSizing.Auto, new TableView<SubServiceViewModel>
            {
                Command = model.SelectCommand,
                IsScrollEnabled = false,
                IsStandalone = false,
                ItemsBinding = new Binding(model, "Items"),
                RenderedCallback = delegate(TableViewCell cell, SubServiceViewModel sub)
                {
                    cell.DetailsTextFlow = MBTextFlow.WordWrap | MBTextFlow.TruncateAllLines;
                    cell.DetailsMaxLines = 2;
                    // Sub-services whose IsHidden is true are drawn with both image and text
                    // grayed out.
                    cell.GrayedOutStyle = MBTableViewCellGrayedOutStyle.ImageGrayedOut | MBTableViewCellGrayedOutStyle.TextGrayedOut;
                    cell.ImageColor = Colors.TableViewCellImage;

                    cell.UpdateDetailsTextBinding(sub, "Details");
                    cell.UpdateImageBinding(sub, "BillerCategory", converter);
                    cell.UpdateIsGrayedOutBinding(sub, "IsHidden");
                    cell.UpdateTextBinding(sub, "Title");
                },
                RowHeight = 90,
            });

            grid.Add(MBGridSizing.Fixed, 25);

            // AddHiddenContent appends its own block to the root grid here, before the list grid
            // is added below, so the hidden-content notice sits above the list on screen.
            AddHiddenContent();

            content.Add(MBGridSizing.Auto, grid);
        }

        /// <summary>
        /// Adds the block shown when IsEverythingHidden is true: a bordered panel with an icon, the
        /// model's Description and a button that runs ToggleHiddenSubServicesCommand, under the
        /// same list title the list section uses.
        /// </summary>
        void AddHiddenContent()
        {
            SubServicesViewModel model = GetViewModel<SubServicesViewModel>();

            VerticalGrid grid = new VerticalGrid();

            grid.Add(MBGridSizing.Auto, MBGridAlignment.Center, new ImageView("Images/header_services"));
            grid.Add(MBGridSizing.Fixed, 25);
            grid.Add(MBGridSizing.Auto, new Label
            {
                Font = Fonts.FontMedium,
                TextAlignment = MBTextAlignment.Center,
                TextBinding = new Binding(model, "Description"),
            });
            grid.Add(MBGridSizing.Fixed, 3);
            grid.Add(MBGridSizing.Auto, new TextButton
            {
                Command = model.ToggleHiddenSubServicesCommand,
                Font = Fonts.FontNormalBold,
                Text = Strings.CommandShowHiddenSubServices,
            });

            Border border = new Border
            {
                BorderThickness = new MBThickness(0.5f, 0.0f, 0.5f, 0.0f),
                Corners = MBCorners.None,
                IsVisibleBinding = new Binding(model, "IsEverythingHidden"),
                Padding = new MBThickness(20, 15, 20, 15),
            };

            border.AddControlView(grid);

            // This local variable hides the content field inside this method, which is why the
            // last line uses this.content to reach the root grid.
            VerticalGrid content = new VerticalGrid
            {
                IsVisibleBinding = new Binding(model, "IsEverythingHidden"),
            };

            content.Add(MBGridSizing.Auto, new Label
            {
                Font = Fonts.FontNormalBold,
                Padding = new MBThickness(0, 13, 0, 0),
                Text = Strings.SubServiceListTitle,
                TextColor = Colors.DarkGrayText,
            });

            content.Add(MBGridSizing.Fixed, 10);
            content.Add(MBGridSizing.Auto, border);
            content.Add(MBGridSizing.Fixed, 25);

            this.content.Add(MBGridSizing.Auto, content);
        }

        /// <summary>
        /// Summary and contacts are child views started with this controller's Parameters; AddView
        /// registers each one with the controller after its View has been put into the grid.
        /// </summary>
        void AddSummary()
        {
            SubServicesSummaryView view = new SubServicesSummaryView();

            view.Initialize(Parameters);

            content.Add(MBGridSizing.Auto, view.View);
            AddView(view);
        }

        void AddContacts()
        {
            SubServicesContactView view = new SubServicesContactView();

            view.Initialize(Parameters);

            content.Add(MBGridSizing.Auto, view.View);
            AddView(view);
        }

        /// <summary>
        /// An empty property name reports that all properties may have changed, so it is treated
        /// like a change to IsReady.
        /// </summary>
        void OnViewModelPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsReady" || e.PropertyName == "")
                AddChildViews();
        }

        /// <summary>
        /// True once AddChildViews has added the sections; reset in OnDisposed.
        /// </summary>
        bool contentInitialized;
        RootGrid content;
    }
}

/*
 * Builds the Android home screen activity: one tabbed panel, bound to a HomeScreenViewModel, that
 * holds bills, balances, notifications, notices and "more" panels, plus navigation bar buttons and
 * a follow-up overlay. Setup runs in two steps. OnInitialized creates the outer content panel, its
 * tab strip and the bar buttons. OnInitializeDeferred builds each tab's panel through the
 * Initialize helpers and adds them to that panel, so it depends on the content field already being
 * set. The helpers keep palettes and table views in fields so that the back button can collapse an
 * expanded row and OnDisposed can dispose the palettes.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using Android.App;
using Android.Content.PM;
using Dorladex.Controls;
using Dorladex.Controls.Specialized;
using Dorladex.Data;
using Dorladex.Models;
using Dorladex.Resources;
using Dorladex.ViewModels;
using Dorladex.ViewModels.Main;

namespace Dorladex.Controllers.Main
{
    /// <summary>
    /// Registers the class as an Android activity under a fixed Java class name and locks it to
    /// portrait orientation, so anything that starts the activity by that name depends on the Name
    /// string staying the same.
    /// </summary>
    [Activity(Name = "com.dorladex.android.HubActivity", ScreenOrientation = ScreenOrientation.Portrait)]
    internal class HomeScreenController : DorladexController, IEntryPointController
    {
        /// <summary>
        /// The outer tabbed panel. It is created in OnInitialized and later receives every tab
        /// panel. The bill and balance move callbacks also reach it through this.content.
        /// </summary>
        HomeScreenContentPanel content;
        HomeScreenBillsPanel contentBills;
        HomeScreenBalancesPanel contentBalances;
        HomeScreenNotificationsPanel contentNotifications;
        HomeScreenMorePanel contentMore;
        /// <summary>
        /// The three bill palettes are bound to different collections: calendar to Items, list to
        /// DisplayItems and bar to MonthItems. The bar palette is shared by the timeline and the
        /// bar chart. All four palettes are disposed in OnDisposed.
        /// </summary>
        BillShardPalette paletteBillsCalendar;
        BillShardPalette paletteBillsList;
        BillShardPalette paletteBillsBar;
        BalanceShardPalette paletteBalances;
        /// <summary>
        /// tableBills and tableBalances are kept so the back button can clear their selection.
        /// tableNotifications is read by its own list's move callback.
        /// </summary>
        BillShardTableView tableBills;
        BalanceShardTableView tableBalances;
        NotificationsTableView tableNotifications;

        /// <summary>
        /// Passes a new HomeScreenViewModel to the base controller. Every later
        /// GetViewModel&lt;HomeScreenViewModel&gt;() call retrieves it, together with its Bills,
        /// Balances, HomeScreenNotifications and More sub-models.
        /// </summary>
        public HomeScreenController()
            : base(new HomeScreenViewModel())
        {
            // Both flags are set in the constructor, so they are already in place before any
            // initialization hook of the base controller can run.
            IsBackEnabled = false;
            IsBusyIndicatorEnabled = false;
        }

        /// <summary>
        /// Picks a fade when the navigation parameters contain a "FirstRun" key. Only the key's
        /// presence is checked, not its value. For example, parameters {"FirstRun": false} still
        /// give Fade, while empty parameters fall through to the base animation.
        /// </summary>
        public override DorladexControllerAnimation GetInAnimation()
        {
            if (Parameters.ContainsKey("FirstRun"))
                return DorladexControllerAnimation.Fade;

            return base.GetInAnimation();
        }

        /// <summary>
        /// Builds only what must exist at once: the title, the bar buttons, and the outer panel
        /// with its tab strip. The tab contents are filled in later by OnInitializeDeferred.
        /// </summary>
        protected override void OnInitialized()
        {
            var model = GetViewModel<HomeScreenViewModel>();

            TitleBinding = new Binding(model, "Title");

            AddNavigationButtons();

            // The panel reads SelectedTab one way, to switch which tab content it shows.
            content = new HomeScreenContentPanel() {
                SelectedTabBinding = new Binding(model, "SelectedTab"),
            };

            // The tab strip binds SelectedTab TwoWay. A tap on a tab writes the new tab back to
            // the model, and the content panel and the bar button commands then read that value.
            // The strip also shows UnseenCount as a badge count.
            content.AddTabs(new HomeScreenContentTabs() {
                NotificationCountBinding = new Binding(model, "UnseenCount"),
                SelectedTabBinding = new Binding(model, "SelectedTab", BindingMode.TwoWay),
            });

            AddControlView(content);
        }

        protected override void OnInitializeDeferred()
        {
            // Relies on content having been created in OnInitialized. If this method ran without
            // it, the Add calls below would throw.
            var model = GetViewModel<HomeScreenViewModel>();

            // The notice panel is not stored in a field. It is reachable only through the content
            // panel it is added to.
            var notice = InitializeNotices();
            // Each helper also fills fields as a side effect: the bill helper sets the three bill
            // palettes and tableBills, the notifications helper sets tableNotifications, and the
            // balances helper sets paletteBalances and tableBalances.
            contentBills = InitializeBillsContent();
            contentNotifications = InitializeNotificationsContent();
            contentBalances = InitializeBalancesContent();
            contentMore = InitializeMoreContent();

            content.AddBalances(contentBalances);
            content.AddBills(contentBills);
            content.AddMore(contentMore);
            content.AddNotices(notice);
            content.AddNotifications(contentNotifications);
            // HasNotice and IsReady are bound only after every panel has been added, so when the
            // panel reacts to them all of its children already exist.
            content.HasNoticeBinding = new Binding(model, "HasNotice");
            content.IsReadyBinding = new Binding(model, "IsReady");

            // The overlay reflects the model's follow-up item and its pending and completed
            // operation states, each with its own text. It is added on top of the content.
            var overlay = new FollowUpOverlay() {
                FollowUpBinding = new Binding(model, "FollowUp"),
                IsOperationCompletedBinding = new Binding(model, "IsOperationCompleted"),
                IsOperationPendingBinding = new Binding(model, "IsOperationPending"),
                OperationCompletedTextBinding = new Binding(model, "OperationCompletedText"),
                OperationPendingTextBinding = new Binding(model, "OperationPendingText"),
            };

            AddOverlay(overlay);
        }

        /// <summary>
        /// Each press undoes one thing. While an animation runs, the press is ignored. An expanded
        /// bill is collapsed first, then an expanded balance, and only when neither is selected
        /// does the base handle the press. For example, with both a bill and a balance selected,
        /// the first press clears the bill, the second clears the balance, and the third reaches
        /// the base.
        /// </summary>
        protected override void OnPhysicalBackButtonPressed()
        {
            if (IsAnimationRunning)
                return;

            // if bill expanded, collapse it first

            if (tableBills != null && tableBills.SelectedItem != null) {
                tableBills.SelectedItem = null;
                return;
            }

            // if balance expanded, collapse it first

            if (tableBalances != null && tableBalances.SelectedItem != null) {
                tableBalances.SelectedItem = null;
                return;
            }

            base.OnPhysicalBackButtonPressed();
        }

        /// <summary>
        /// Disposes and nulls each palette under a null check, so a palette that was never built,
        /// or one already cleared by an earlier call, is skipped. The base cleanup runs last, after
        /// this controller's own fields are released.
        /// </summary>
        protected override void OnDisposed()
        {
            if (paletteBalances != null) {
                paletteBalances.Dispose();
                paletteBalances = null;
            }
            if (paletteBillsCalendar != null) {
                paletteBillsCalendar.Dispose();
                paletteBillsCalendar = null;
            }
            if (paletteBillsList != null) {
                paletteBillsList.Dispose();
                paletteBillsList = null;
            }
            if (paletteBillsBar != null) {
                paletteBillsBar.Dispose();
                paletteBillsBar = null;
            }

            // The panel and table references are dropped here, but only the palettes get an
            // explicit Dispose call.
            content = null;
            contentBalances = null;
            contentBills = null;
            contentMore = null;
            contentNotifications = null;
            tableBills = null;

            base.OnDisposed();
        }

        /// <summary>
        /// Adds three right-hand bar buttons in this order: the timeline toggle, add, and gear.
        /// Each button's visibility is bound to its own model flag. The commands read
        /// model.SelectedTab when they run, not when they are created, so one button serves every
        /// tab.
        /// </summary>
        void AddNavigationButtons()
        {
            var model = GetViewModel<HomeScreenViewModel>();
            // Sets the sheet's image and title before switching on the tab. Bills and Timeline
            // share the same three items (service, manual bill, payday) and Balances shows six
            // account types. Any other tab sets the image and title but shows no sheet.
            var action = new Command(() => {
                ActionSheet.Image = new MBImage("Images/action_title_add");
                ActionSheet.Title = Strings.ActionSheetAdd;
                switch (model.SelectedTab) {
                    case HomeScreenView.Bills:
                    case HomeScreenView.Timeline:
                        ActionSheet.Show(
                            new ActionSheetTextItem() {
                            Command = model.AddServiceCommand,
                            Image = new MBImage("Images/action_item_biller"),
                            Text = Strings.CommandAddBill,
                            },
                            new ActionSheetTextItem() {
                            Command = model.AddReminderCommand,
                            Image = new MBImage("Images/action_item_biller"),
                            Text = Strings.CommandAddManualBill,
                            },
                            new ActionSheetTextItem() {
                            Command = model.AddPaydayCommand,
                            Image = new MBImage("Images/action_item_payday"),
                            Text = Strings.CommandAddPayday,
                            }
                        );
                        break;
                    case HomeScreenView.Balances:
                        ActionSheet.Show(
                            new ActionSheetTextItem() {
                            Command = model.AddBankBalanceCommand,
                            Image = new MBImage("Images/action_item_bank"),
                            Text = Strings.CommandAddBankBalance,
                            },
                            new ActionSheetTextItem() {
                            Command = model.AddPrepaidBalanceCommand,
                            Image = new MBImage("Images/action_item_balance"),
                            Text = Strings.CommandAddPrepaidBalance,
                            },
                            new ActionSheetTextItem() {
                            Command = model.AddCreditBalanceCommand,
                            Image = new MBImage("Images/action_item_credit"),
                            Text = Strings.CommandAddCreditBalance,
                            },
                            new ActionSheetTextItem() {
                            Command = model.AddLoanBalanceCommand,
                            Image = new MBImage("Images/action_item_loan"),
                            Text = Strings.CommandAddLoanBalance,
                            },
                            new ActionSheetTextItem() {
                            Command = model.AddGiftCardBalanceCommand,
                            Image = new MBImage("Images/action_item_gift"),
                            Text = Strings.CommandAddGiftBalance,
                            },
                            new ActionSheetTextItem() {
                            Command = model.AddOtherBalanceCommand,
                            Image = new MBImage("Images/action_item_cash"),
                            Text = Strings.CommandAddOtherBalance,
                            }
                        );
                        break;
                }
            });
            // Acts only on the Notifications tab, where it offers a single mark-all-as-read item.
            // On other tabs the command does nothing, and whether the button is shown is governed
            // separately by IsGearCommandVisible.
            var gear = new Command(() => {
                if (model.SelectedTab == HomeScreenView.Notifications) {
                    ActionSheet.Image = new MBImage("Images/action_title_gear");
                    ActionSheet.Title = Strings.ActionSheetOptions;
                    ActionSheet.Show(
                        new ActionSheetTextItem() {
                        Command = model.MarkNotificationsAsReadCommand,
                        Image = new MBImage("Images/action_item_mark_read"),
                        Text = Strings.CommandMarkAllAsRead
                    });
                }
            });
            var gearButton = new NavigationBarImageButton() {
                Command = gear,
                Image = new MBImage("Images/command_gear"),
                IsVisibleBinding = new Binding(model, "IsGearCommandVisible"),
            };
            // The toggle's icon follows IsTimelineDisplayed through BooleanToImageConverter, which
            // chooses between the bar and timeline images. Its command flips the mode on the
            // model.
            var timilineButton = new NavigationBarImageButton() {
                Command = model.ToggleTimelineCommand,
                ImageBinding = new Binding(model, "IsTimelineDisplayed", new BooleanToImageConverter("Images/command_toggle_bar", "Images/command_toggle_timeline")),
                IsVisibleBinding = new Binding(model, "IsTimelineToggleVisible"),
            };
            AddRightBarButton(timilineButton);
            AddRightBarButton(new NavigationBarImageButton() {
                Command = action,
                Image = new MBImage("Images/command_plus"),
                IsVisibleBinding = new Binding(model, "IsAddCommandVisible"),
            });
            AddRightBarButton(gearButton);
        }

        /// <summary>
        /// Wraps the model's Notices in a panel. The result is handed straight to
        /// content.AddNotices and is not kept in a field.
        /// </summary>
        HomeScreenNoticePanel InitializeNotices()
        {
            var model = GetViewModel<HomeScreenViewModel>();
            return new HomeScreenNoticePanel() {
                NoticesBinding = new Binding(model, "Notices"),
            };
        }

        /// <summary>
        /// Builds the bills tab: three palettes, the outer panel, the bill list with its empty
        /// view, a month pivot, a timeline, a bar chart and a calendar. All of them bind to
        /// model.Bills, except the highlight gate, which also reads the top-level SelectedTab. The
        /// list is stored in tableBills before returning.
        /// </summary>
        HomeScreenBillsPanel InitializeBillsContent()
        {
            var model = GetViewModel<HomeScreenViewModel>();
            var viewModel = model.Bills;
            // IsUpdateOnCollectionChangeEnabled is always the inverse of IsSplitTestHomeScreenV2.
            // With the V2 flag true, each palette is marked as V2 and has collection-change
            // updates turned off; with it false, the reverse holds. The same rule applies to all
            // three palettes.
            paletteBillsCalendar = new BillShardPalette() {
                IsHomeScreenV2 = viewModel.IsSplitTestHomeScreenV2,
                IsUpdateOnCollectionChangeEnabled = !viewModel.IsSplitTestHomeScreenV2,
                ItemsBinding = new Binding(viewModel, "Items"),
            };
            paletteBillsList = new BillShardPalette() {
                IsHomeScreenV2 = viewModel.IsSplitTestHomeScreenV2,
                IsUpdateOnCollectionChangeEnabled = !viewModel.IsSplitTestHomeScreenV2,
                ItemsBinding = new Binding(viewModel, "DisplayItems"),
            };
            paletteBillsBar = new BillShardPalette() {
                IsHomeScreenV2 = viewModel.IsSplitTestHomeScreenV2,
                IsUpdateOnCollectionChangeEnabled = !viewModel.IsSplitTestHomeScreenV2,
                ItemsBinding = new Binding(viewModel, "MonthItems"),
            };
            // The panel's visibility follows IsTabShown. SelectedDate, the calendar and timeline
            // flags, and IsReady are bound one way here.
            var result = new HomeScreenBillsPanel() {
                SelectedDateBinding = new Binding(viewModel, "SelectedDate"),
                IsCalendarVisibleBinding = new Binding(viewModel, "IsCalendarVisible"),
                IsTimelineVisibleBinding = new Binding(viewModel, "IsTimelineVisible"),
                IsReadyBinding = new Binding(viewModel, "IsReady"),
                IsPanelVisibleBinding = new Binding(viewModel, "IsTabShown"),
            };
            // The converter turns the selected tab into a boolean.
            // MultiBooleanAndToBooleanConverter then combines it with IsHighlightBillEnabled, so
            // the bill highlight shows only when both are true.
            var tabConverter = new HomeScreenTabToBooleanConverter();
            var content = InitializeBillsEmptyContent();
            // The list uses the list palette or the calendar palette depending on
            // IsCalendarPaletteUsed, through BooleanToPaletteConverter. The
            // configure-notifications checklist step is fixed as completed rather than bound,
            // while the other checklist steps follow model flags. SelectedBill is bound TwoWay, so
            // expanding or collapsing a row is reported to the model.
            var list = new BillShardTableView() {
                IsSwipeEnabled = true,
                EmptyView = content,
                HighlightEnabledBinding = new MultiBinding(new Binding[] {
                    new Binding(model, "SelectedTab", tabConverter),
                    new Binding(viewModel, "IsHighlightBillEnabled"),
                }, new MultiBooleanAndToBooleanConverter()),
                HighlightedItemBinding = new Binding(viewModel, "HighlightedBill"),
                HighlightDescriptionBinding = new Binding(viewModel, "HighlightedBillDescription"),
                HighlightDismissedCommand = viewModel.HighlightDismissedCommand,
                HighlightDismissText = Strings.CommandOKGotIt,
                HighlightIdBinding = new Binding(viewModel, "HighlightedBillAnalyticsId"),
                HighlightTitleBinding = new Binding(viewModel, "HighlightedBillTitle"),
                IsCalendarVisibleBinding = new Binding(viewModel, "IsCalendarVisible"),
                IsGroupedBinding = new Binding(viewModel, "IsGrouped"),
                IsHomeScreenV2 = viewModel.IsSplitTestHomeScreenV2,
                IsRefreshEnabled = true,
                IsChecklistVisibleBinding = new Binding(viewModel, "IsChecklistVisible"),
                IsChecklistPickBillersCompletedBinding = new Binding(viewModel, "IsChecklistPickBillersCompleted"),
                IsChecklistAddPaydayCompletedBinding = new Binding(viewModel, "IsChecklistAddPaydayCompleted"),
                IsChecklistConfigureNotificationsCompleted = true,
                IsChecklistSyncBillerCompletedBinding = new Binding(viewModel, "IsChecklistSyncBillersCompleted"),
                ChecklistAddPaydayCommand = viewModel.ChecklistAddPaydayCommand,
                ChecklistCloseCommand = viewModel.ChecklistCloseCommand,
                ChecklistConfigureNotificationsCommand = viewModel.ChecklistConfigureNotificationsCommand,
                ChecklistPickBillersCommand = viewModel.ChecklistPickBillersCommand,
                ChecklistSyncBillerCommand = viewModel.ChecklistSyncBillerCommand,
                ItemsBinding = new Binding(viewModel, "DisplayItems"),
                PaletteBinding = new Binding(viewModel, "IsCalendarPaletteUsed", new BooleanToPaletteConverter<HomeScreenBillViewModel>(paletteBillsCalendar, paletteBillsList)),
                RefreshCommand = viewModel.RefreshCommand,
                SelectedDateBinding = new Binding(viewModel, "SelectedDate"),
                SelectedItemBinding = new Binding(viewModel, "SelectedBill", BindingMode.TwoWay),
                MoveItemCallback = new System.Action<MBDynamicTableViewMoveOperation>(operation => {
                    // this.content names the outer panel field. Without the prefix, content would
                    // mean the local empty view declared above, which shadows the field.
                    this.content.MoveBillShard(operation);
                }),
            };
            // The pivot's range comes from MinDate/MaxDate, and its start and end values come from
            // HistoricDate/FutureDate. SelectedMonth is TwoWay, so the month picked here reaches
            // the model, and the calendar reads it back one way.
            var calendar = new BillShardMonthPivot() {
                EndValueBinding = new Binding(viewModel, "FutureDate"),
                MaxValueBinding = new Binding(viewModel, "MaxDate"),
                MinValueBinding = new Binding(viewModel, "MinDate"),
                SelectedItemBinding = new Binding(viewModel, "SelectedMonth", BindingMode.TwoWay),
                StartValueBinding = new Binding(viewModel, "HistoricDate"),
            };
            // The timeline colors bills with the bar palette, which is bound to MonthItems. It
            // reads the balance-month bills and paydays and the remaining expense totals.
            var timeline = new BillShardTimeline() {
                BillColors = paletteBillsBar,
                BillsBinding = new Binding(viewModel, "BalanceBillItems"),
                RemainingExpenseCountBinding = new Binding(viewModel, "RemainingExpenseCount"),
                RemainingExpensesBinding = new Binding(viewModel, "RemainingExpenses"),
                MonthBinding = new Binding(viewModel, "SelectedBalanceMonth"),
                PaydaysBinding = new Binding(viewModel, "BalancePaydayItems"),
            };
            result.AddTimeline(timeline);
            // The bar shares that palette with the timeline and reads SelectedBill one way, so a
            // bill expanded in the list is also marked on the bar.
            var bar = new BillShardBar() {
                Palette = paletteBillsBar,
                ExpensesBinding = new Binding(viewModel, "TotalExpenses"),
                IncomeBinding = new Binding(viewModel, "TotalIncome"),
                ItemsBinding = new Binding(viewModel, "BalanceItems"),
                SelectedItemBinding = new Binding(viewModel, "SelectedBill"),
            };
            result.AddBar(bar);
            // A one-time read of IsTimelineEnabled at build time, separate from the
            // IsTimelineVisibleBinding given to the panel above.
            result.IsTimelineVisible = viewModel.IsTimelineEnabled;
            // The calendar writes SelectedDate back TwoWay. The list and the panel read that date
            // one way, so picking a day in the calendar drives both.
            var billShardCalendar = new BillShardCalendar() {
                Palette = paletteBillsCalendar,
                ItemsBinding = new Binding(viewModel, "Items"),
                MaxDateBinding = new Binding(viewModel, "MaxDate"),
                MinDateBinding = new Binding(viewModel, "MinDate"),
                SelectedDateBinding = new Binding(viewModel, "SelectedDate", BindingMode.TwoWay),
                SelectedMonthBinding = new Binding(viewModel, "SelectedMonth"),
            };
            result.AddList(list);
            result.AddMonthPivot(calendar);
            result.AddCalendar(billShardCalendar);
            // Stored so that OnPhysicalBackButtonPressed can clear the expanded bill.
            tableBills = list;
            return result;
        }

        /// <summary>
        /// Builds the view shown when model.Bills has no items, with visibility bound to IsEmpty. A
        /// header image and its spacer are added only on devices that are not short. Either the
        /// bills header or the error image is visible, because IsError drives one of them directly
        /// and the other through InvertBooleanConverter.
        /// </summary>
        TableViewEmpty InitializeBillsEmptyContent()
        {
            var viewModel = GetViewModel<HomeScreenViewModel>().Bills;
            var result = new TableViewEmpty() {
                IsVisibleBinding = new Binding(viewModel, "IsEmpty"),
            };
            var content = new VerticalGrid();
            if (!DeviceInfo.IsShort) {
                content.Add(MBGridSizing.Auto, MBGridAlignment.Center,
                    new ImageView("Images/header_bills") {
                    IsVisibleBinding = new Binding(viewModel, "IsError", new InvertBooleanConverter()),
                });
                content.Add(MBGridSizing.Auto, MBGridAlignment.Center,
                    new ImageView("Images/header_error") {
                    IsVisibleBinding = new Binding(viewModel, "IsError"),
                });
                content.Add(MBGridSizing.Fixed, 25);
            }
            content.Add(MBGridSizing.Auto,
                new Label() {
                Font = Fonts.FontMedium,
                TextAlignment = MBTextAlignment.Center,
                TextBinding = new Binding(viewModel, "Description"),
            });
            // Two buttons with a 25-unit gap between them. They are wrapped in a vertical grid
            // with a 20-unit top spacer, and AreActionsVisible hides the whole group, spacer
            // included.
            var actions = new HorizontalGrid();
            actions.Add(MBGridSizing.Auto,
                new TextButton() {
                Command = viewModel.AddBillerCommand,
                Font = Fonts.FontNormalBold,
                Text = Strings.CommandAddAService,
            });
            actions.Add(MBGridSizing.Fixed, 25);
            actions.Add(MBGridSizing.Auto,
                new TextButton() {
                Command = viewModel.AddPayDayCommand,
                Font = Fonts.FontNormalBold,
                Text = Strings.CommandAddAPayday,
            });
            var more = new VerticalGrid();
            more.IsVisibleBinding = new Binding(viewModel, "AreActionsVisible");
            more.Add(MBGridSizing.Fixed, 20);
            more.Add(MBGridSizing.Auto, MBGridAlignment.Center, actions);
            content.Add(MBGridSizing.Auto, more);
            // Both the 20-unit spacer and the tooltip label are bound to IsToolTipVisible, so the
            // gap disappears together with the tooltip.
            content.Add(MBGridSizing.Fixed, 20, new View() {
                IsVisibleBinding = new Binding(viewModel, "IsToolTipVisible"),
            });
            content.Add(MBGridSizing.Auto,
                new Label() {
                IsVisibleBinding = new Binding(viewModel, "IsToolTipVisible"),
                Font = Fonts.FontSmall,
                TextBinding = new Binding(viewModel, "ToolTip"),
                TextAlignment = MBTextAlignment.Center,
                TextColor = Colors.GrayText,
            });
            result.AddControlView(content);
            return result;
        }

        /// <summary>
        /// Builds the notifications tab. The list and the welcome message share the flag
        /// IsWelcomeMessageNotificationVisible: the list sees it through InvertBooleanConverter and
        /// the welcome scroll view sees it directly, so exactly one of the two is visible.
        /// </summary>
        HomeScreenNotificationsPanel InitializeNotificationsContent()
        {
            var viewModel = GetViewModel<HomeScreenViewModel>().HomeScreenNotifications;
            var content = InitializeNotificationsEmptyContent();
            // Only Move and Remove are listed among the handled collection-change actions.
            var list = new NotificationsTableView() {
                Command = viewModel.SelectCommand,
                EmptyView = content,
                HandledNotifyCollectionChangedActions = new[] {
                    NotifyCollectionChangedAction.Move,
                    NotifyCollectionChangedAction.Remove,
                },
                IsRefreshEnabled = true,
                IsSwipeEnabled = true,
                ItemsBinding = new Binding(viewModel, "Items"),
                RefreshCommand = viewModel.RefreshCommand,
                MoveItemCallback = new System.Action<MBDynamicTableViewMoveOperation>(operation => {
                    // The lambda reads the tableNotifications field when the callback runs. The
                    // field is assigned just after this initializer, so it is already set by the
                    // time a move is reported.
                    tableNotifications.View.MoveItem(operation);
                }),
                IsVisibleBinding = new Binding(viewModel, "IsWelcomeMessageNotificationVisible", new InvertBooleanConverter()),
            };
            tableNotifications = list;
            var result = new HomeScreenNotificationsPanel() {
                IsReadyBinding = new Binding(viewModel, "IsReady"),
            };
            result.AddList(tableNotifications);
            // The welcome panel's four buttons call the notifications sub-model's back, bills,
            // theme and add-bill commands.
            var welcomeMessage = new ScrollView() {
                BackgroundColor = Colors.WelcomeMessageBackground,
                IsVisibleBinding = new Binding(viewModel, "IsWelcomeMessageNotificationVisible"),
            };
            welcomeMessage.AddControlView(
                new WelcomeMessageControl() {
                BackButtonCommand = viewModel.BackCommand,
                BillsButtonCommand = viewModel.BillsCommand,
                ThemeButtonCommand = viewModel.ThemeCommand,
                AddBillButtonCommand = viewModel.AddBillCommand
            });
            result.AddWelcomeMessage(welcomeMessage);
            return result;
        }

        /// <summary>
        /// The empty-inbox illustration is picked once, at build time, from the thirteen paths
        /// through RandomOrDefault, so it stays fixed for the life of this view. Unlike the bills
        /// and balances empty views, this one adds its images without checking DeviceInfo.IsShort,
        /// and its tooltip has no visibility binding.
        /// </summary>
        TableViewEmpty InitializeNotificationsEmptyContent()
        {
            var viewModel = GetViewModel<HomeScreenViewModel>().HomeScreenNotifications;
            var result = new TableViewEmpty() {
                IsVisibleBinding = new Binding(viewModel, "IsEmpty"),
            };
            var content = new VerticalGrid();
            var illos = new string[] {
                "Images/inbox_empty_1",
                "Images/inbox_empty_2",
                "Images/inbox_empty_3",
                "Images/inbox_empty_4",
                "Images/inbox_empty_5",
                "Images/inbox_empty_6",
                "Images/inbox_empty_7",
                "Images/inbox_empty_8",
                "Images/inbox_empty_9",
                "Images/inbox_empty_10",
                "Images/inbox_empty_11",
                "Images/inbox_empty_12",
                "Images/inbox_empty_13",
            };
            content.Add(MBGridSizing.Auto, MBGridAlignment.Center,
                new ImageView(illos.RandomOrDefault()) {
                IsVisibleBinding = new Binding(viewModel, "IsError", new InvertBooleanConverter()),
            });
            content.Add(MBGridSizing.Auto, MBGridAlignment.Center,
                new ImageView("Images/header_error") {
                IsVisibleBinding = new Binding(viewModel, "IsError"),
            });
            content.Add(MBGridSizing.Fixed, 25);
            content.Add(MBGridSizing.Auto,
                new Label() {
                Font = Fonts.FontMedium,
                TextAlignment = MBTextAlignment.Center,
                TextBinding = new Binding(viewModel, "Description"),
            });
            content.Add(MBGridSizing.Fixed, 10);
            content.Add(MBGridSizing.Auto,
                new Label() {
                Font = Fonts.FontNormal,
                TextBinding = new Binding(viewModel, "ToolTip"),
                TextAlignment = MBTextAlignment.Center,
                TextColor = Colors.GrayText,
            });
            result.AddControlView(content);
            return result;
        }

        /// <summary>
        /// Builds the balances tab. One palette, bound to Items, colors both the bar and the list.
        /// The type pivot writes SelectedType TwoWay, and the bar, the list and the panel read it
        /// one way, so choosing a type updates all three.
        /// </summary>
        HomeScreenBalancesPanel InitializeBalancesContent()
        {
            var viewModel = GetViewModel<HomeScreenViewModel>().Balances;
            paletteBalances = new BalanceShardPalette() {
                ItemsBinding = new Binding(viewModel, "Items"),
            };
            var typeList = new BalanceShardTypePivot() {
                SelectedItemBinding = new Binding(viewModel, "SelectedType", BindingMode.TwoWay),
            };
            var bar = new BalanceShardBar() {
                ItemsBinding = new Binding(viewModel, "Items"),
                Palette = paletteBalances,
                SelectedItemBinding = new Binding(viewModel, "SelectedBalance"),
                SelectedTypeBinding = new Binding(viewModel, "SelectedType"),
            };
            var content = InitializeBalancesEmptyContent();
            // SelectedBalance is TwoWay, which lets the back button's collapse and a row tap both
            // pass through the same property.
            var list = new BalanceShardTableView() {
                EmptyView = content,
                IsRefreshEnabled = true,
                IsSwipeEnabled = true,
                ItemsBinding = new Binding(viewModel, "Items"),
                Palette = paletteBalances,
                RefreshCommand = viewModel.RefreshCommand,
                SelectedItemBinding = new Binding(viewModel, "SelectedBalance", BindingMode.TwoWay),
                SelectedTypeBinding = new Binding(viewModel, "SelectedType"),
                MoveItemCallback = new System.Action<MBDynamicTableViewMoveOperation>(operation => {
                    // As in the bills list, this.content is needed because the local empty view
                    // named content shadows the outer panel field.
                    this.content.MoveBalanceShard(operation);
                }),
            };
            var result = new HomeScreenBalancesPanel() {
                IsReadyBinding = new Binding(viewModel, "IsReady"),
                SelectedTypeBinding = new Binding(viewModel, "SelectedType"),
            };
            result.AddList(list);
            result.AddTypePivot(typeList);
            result.AddBar(bar);
            // Stored so that OnPhysicalBackButtonPressed can collapse an expanded balance.
            tableBalances = list;
            return result;
        }

        /// <summary>
        /// Follows the same layout as the bills empty view: header images only on devices that are
        /// not short, an error image chosen by IsError, and a tooltip whose spacer and label share
        /// IsToolTipVisible. The difference is a single add button whose text comes from
        /// AddCommandText.
        /// </summary>
        TableViewEmpty InitializeBalancesEmptyContent()
        {
            var viewModel = GetViewModel<HomeScreenViewModel>().Balances;
            var result = new TableViewEmpty() {
                IsVisibleBinding = new Binding(viewModel, "IsEmpty"),
            };
            var content = new VerticalGrid();
            if (!DeviceInfo.IsShort) {
                content.Add(
                    MBGridSizing.Auto,
                    MBGridAlignment.Center,
                    new ImageView("Images/header_accounts") {
                    IsVisibleBinding = new Binding(viewModel, "IsError", new InvertBooleanConverter()),
                }
                );
                content.Add(
                    MBGridSizing.Auto, MBGridAlignment.Center,
                    new ImageView("Images/header_error") {
                    IsVisibleBinding = new Binding(viewModel, "IsError"),
                }
                );
                content.Add(MBGridSizing.Fixed, 25);
            }
            content.Add(
                MBGridSizing.Auto,
                new Label() {
                Font = Fonts.FontMedium,
                TextAlignment = MBTextAlignment.Center,
                TextBinding = new Binding(viewModel, "Description"),
            }
            );
            // The 20-unit spacer sits inside the actions grid, so hiding it through
            // AreActionsVisible removes the gap as well as the button.
            var actions = new VerticalGrid();
            actions.IsVisibleBinding = new Binding(viewModel, "AreActionsVisible");
            actions.Add(MBGridSizing.Fixed, 20);
            actions.Add(MBGridSizing.Auto, MBGridAlignment.Center,
                new TextButton() {
                Command = viewModel.AddCommand,
                Font = Fonts.FontNormalBold,
                TextBinding = new Binding(viewModel, "AddCommandText"),
            });
            content.Add(MBGridSizing.Auto, actions);
            content.Add(MBGridSizing.Fixed, 20,
                new View() {
                IsVisibleBinding = new Binding(viewModel, "IsToolTipVisible"),
            });
            content.Add(MBGridSizing.Auto,
                new Label() {
                IsVisibleBinding = new Binding(viewModel, "IsToolTipVisible"),
                Font = Fonts.FontSmall,
                TextBinding = new Binding(viewModel, "ToolTip"),
                TextAlignment = MBTextAlignment.Center,
                TextColor = Colors.GrayText,
            }
            );
            result.AddControlView(content);
            return result;
        }

        /// <summary>
        /// Builds the "more" panel from model.More: the item list with its select command,
        /// sign-out, and sign-up and verify entries whose visibility and sign-up text are bound.
        /// Nothing here is kept in a field except the returned panel, which OnInitializeDeferred
        /// stores in contentMore.
        /// </summary>
        HomeScreenMorePanel InitializeMoreContent()
        {
            var viewModel = GetViewModel<HomeScreenViewModel>().More;
            var result = new HomeScreenMorePanel() {
                IsSignUpVisibleBinding = new Binding(viewModel, "IsSignUpVisible"),
                IsVerifyVisibleBinding = new Binding(viewModel, "IsVerifyVisible"),
                ItemsBinding = new Binding(viewModel, "Items"),
                SelectCommand = viewModel.SelectCommand,
                SignOutCommand = viewModel.SignOutCommand,
                SignUpCommand = viewModel.SignUpCommand,
                SignUpCommandTextBinding = new Binding(viewModel, "SignUpCommandText"),
                VerifyCommand = viewModel.VerifyCommand,
            };
            return result;
        }
    }
}

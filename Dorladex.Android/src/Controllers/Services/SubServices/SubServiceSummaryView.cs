/*
 * Builds the summary section of a sub-service screen as a vertical stack of four parts in call
 * order: a notice box, a balances table, an unpaid-bills table and a description box. Each part is
 * its own grid whose visibility is bound to one view-model property (Notice, HasBalances,
 * HasUnpaidBills and Description), so a part whose property is unset is hidden as a whole. Inside
 * the notice box, six button groups are stacked, each shown by its own flags, so sync, help,
 * update, migration, invite and hide or unhide actions can appear in any combination. Every button
 * runs a command on the view model, and the view itself only arranges and binds.
 */
using Dorladex.Controls;
using Dorladex.Data;
using Dorladex.ViewModels.Services.SubServices;

namespace Dorladex.Controllers.Services.SubServices
{
    class SubServiceSummaryView : DorladexView<SubServiceSummaryViewModel>
    {
        protected override void OnInitialized()
        {
            VerticalGrid content = new VerticalGrid();

            AddNotice(content);
            AddBalances(content);
            AddUnpaidBills(content);
            AddDescription(content);

            View = content;
        }


        void AddNotice(VerticalGrid content)
        {
            SubServiceSummaryViewModel viewModel = ViewModel;

            // The border is created first but filled last: noticeGrid is built below and attached
            // with AddControlView once all its rows are in place. It uses the same border and
            // padding values as the box in AddDescription.
            Border noticeBorder = new Border() {
                BorderThickness = new MBThickness(0.5f, 0f, 0.5f, 0f),
                Corners = MBCorners.None,
                Padding = new MBThickness(20f, 15f, 20f, 15f)
            };

            VerticalGrid noticeGrid = new VerticalGrid();

            // The header image comes from one of two groups that switch on IsPendingProofsValid.
            // proofsGrid binds that flag directly and regularGrid binds it through
            // InvertBooleanConverter. Inside proofsGrid, the waiting and reached images follow
            // their own flags, IsPendingProofsValidWaiting and IsPendingProofsValidReached.
            VerticalGrid proofsGrid = new VerticalGrid();
            proofsGrid.IsVisibleBinding = new Binding(viewModel, "IsPendingProofsValid");
            proofsGrid.Add(MBGridSizing.Auto, MBGridAlignment.Center, new ImageView("Images/proofs_valid_pending"){
                IsVisibleBinding = new Binding(viewModel, "IsPendingProofsValidWaiting")
            });
            proofsGrid.Add(MBGridSizing.Auto, MBGridAlignment.Center, new ImageView("Images/proofs_valid"){
                IsVisibleBinding = new Binding(viewModel, "IsPendingProofsValidReached")
            });

            VerticalGrid regularGrid = new VerticalGrid();
            regularGrid.IsVisibleBinding = new Binding(viewModel, "IsPendingProofsValid", new InvertBooleanConverter());
            // header_error binds IsAttentionRequired directly and header_services binds it through
            // InvertBooleanConverter, so the regular group chooses between two images on one flag.
            regularGrid.Add(MBGridSizing.Auto, MBGridAlignment.Center, new ImageView("Images/header_error"){
                IsVisibleBinding = new Binding(viewModel, "IsAttentionRequired")
            });
            regularGrid.Add(MBGridSizing.Auto, MBGridAlignment.Center, new ImageView("Images/header_services"){
                IsVisibleBinding = new Binding(viewModel, "IsAttentionRequired", new InvertBooleanConverter())
            });


            noticeGrid.Add(MBGridSizing.Auto, proofsGrid);
            noticeGrid.Add(MBGridSizing.Auto, regularGrid);
            noticeGrid.Add(MBGridSizing.Fixed, 20);
            noticeGrid.Add(MBGridSizing.Auto, new Label() {
                Font = Fonts.FontNormal,
                TextBinding = new Binding(viewModel, "Notice"),
                TextAlignment = MBTextAlignment.Center,
                Padding = new MBThickness(0f, 15f, 0f, 15f)
            });

            // The order of these calls is the order in which the button groups appear under the
            // notice text. Each group sets its own visibility and holds its own spacing rows, so
            // the gap before a group belongs to that group.
            AddNoticeLockedButtons(noticeGrid);
            AddNoticeHelpButtons(noticeGrid);
            AddNoticeUpdateButtons(noticeGrid);
            AddNoticeDeprecatedButtons(noticeGrid);
            AddNoticeProofsValidButtons(noticeGrid);
            AddNoticeVisibilityButtons(noticeGrid);

            noticeBorder.AddControlView(noticeGrid);

            // The section title, the box and the trailing 25-unit gap all sit in this outer grid,
            // so they follow Notice together through EmptyToHiddenConverter.
            VerticalGrid grid = new VerticalGrid() {
                IsVisibleBinding = new Binding(viewModel, "Notice", new EmptyToHiddenConverter())
            };
            grid.Add(MBGridSizing.Auto, new Label() {
                Font = Fonts.FontNormalBold,
                Text = Resources.Strings.ServiceNotice,
                TextColor = Colors.DarkGrayText,
                Padding = new MBThickness(0f, 13f, 0f, 0f)
            });
            grid.Add(MBGridSizing.Fixed, 10);
            grid.Add(MBGridSizing.Auto, noticeBorder);
            grid.Add(MBGridSizing.Fixed, 25);

            content.Add(MBGridSizing.Auto, grid);
        }


        void AddNoticeDeprecatedButtons(VerticalGrid content)
        {
            SubServiceSummaryViewModel viewModel = ViewModel;

            // This group is shown only when IsDeprecated is set. It offers creating a migrated
            // account and adding a migrated biller. Under the create button is a small gray line
            // bound to CreateMigratedAccountUrl through WebsiteUrlToDomainConverter.
            VerticalGrid grid = new VerticalGrid() {
                IsVisibleBinding = new Binding(viewModel, "IsDeprecated")
            };

            // The leading 20-unit row separates this group from whichever group above it is
            // visible.
            grid.Add(MBGridSizing.Fixed, 20);
            grid.Add(MBGridSizing.Auto, MBGridAlignment.Center, new TextButton() {
                Command = viewModel.CreateMigratedAccountCommand,
                Font = Fonts.FontNormalBold,
                Text = Resources.Strings.CommandCreateMigratedAccount
            });
            grid.Add(MBGridSizing.Auto, MBGridAlignment.Center, new Label() {
                Font = Fonts.FontSmall,
                TextColor = Colors.GrayText,
                TextBinding = new Binding(viewModel, "CreateMigratedAccountUrl", new WebsiteUrlToDomainConverter())
            });
            grid.Add(MBGridSizing.Fixed, 15);
            grid.Add(MBGridSizing.Auto, MBGridAlignment.Center, new TextButton() {
                Command = viewModel.AddMigratedBillerCommand,
                Font = Fonts.FontNormalBold,
                Text = Resources.Strings.CommandAddMigratedBiller
            });

            content.Add(MBGridSizing.Auto, grid);
        }


        void AddNoticeProofsValidButtons(VerticalGrid content)
        {
            SubServiceSummaryViewModel viewModel = ViewModel;

            // This group follows the same IsPendingProofsValid flag as proofsGrid in AddNotice, so
            // these buttons appear together with the proofs images.
            VerticalGrid grid = new VerticalGrid() {
                IsVisibleBinding = new Binding(viewModel, "IsPendingProofsValid")
            };

            grid.Add(MBGridSizing.Fixed, 10);
            grid.Add(MBGridSizing.Auto, MBGridAlignment.Center, new TextButton() {
                Command = viewModel.HowSyncingWorksCommand,
                Font = Fonts.FontNormalBold,
                Text = Resources.Strings.CommandHowSyncingWorks,
                TextInline = true
            });
            grid.Add(MBGridSizing.Fixed, 15);
            // The text comes from InviteDescription, with the same padding and centering as the
            // notice label above.
            grid.Add(MBGridSizing.Auto, new Label() {
                Font = Fonts.FontNormal,
                Padding = new MBThickness(0f, 15f, 0f, 15f),
                TextAlignment = MBTextAlignment.Center,
                TextBinding = new Binding(viewModel, "InviteDescription")
            });
            grid.Add(MBGridSizing.Fixed, 10);

            // This is one centered row: the invite button, the fixed Or label, then the reminder
            // and account buttons, each shown by its own flag. The Or label has no binding, so it
            // stays whenever this row shows, whether or not either later button is visible.
            HorizontalGrid horizontalGrid = new HorizontalGrid();
            horizontalGrid.Add(MBGridSizing.Auto, new TextButton() {
                Command = viewModel.InviteCommand,
                Font = Fonts.FontNormalBold,
                Text = Resources.Strings.CommandInviteFriends,
                TextInline = true
            });
            horizontalGrid.Add(MBGridSizing.Auto, new Label(){
                Font = Fonts.FontNormal,
                Padding = new MBThickness(0f, 3f, 0f, 3f),
                Text = Resources.Strings.Or
            });
            horizontalGrid.Add(MBGridSizing.Auto, new TextButton() {
                Command = viewModel.ReminderCommand,
                Font = Fonts.FontNormalBold,
                IsVisibleBinding = new Binding(viewModel, "IsReminderCommandVisible"),
                Text = Resources.Strings.CommandSetReminder,
                TextInline = true
            });
            horizontalGrid.Add(MBGridSizing.Auto, new TextButton() {
                Command = viewModel.AccountCommand,
                Font = Fonts.FontNormalBold,
                IsVisibleBinding = new Binding(viewModel, "IsAccountCommandVisible"),
                Text = Resources.Strings.CommandAddAccount,
                TextInline = true
            });
            grid.Add(MBGridSizing.Auto, MBGridAlignment.Center, horizontalGrid);

            content.Add(MBGridSizing.Auto, grid);
        }


        void AddNoticeVisibilityButtons(VerticalGrid content)
        {
            SubServiceSummaryViewModel viewModel = ViewModel;

            // Three independent groups bind IsUnhideBillsCommandVisible,
            // IsUnhideBalancesCommandVisible and IsHideBillsCommandVisible. None depends on
            // another, so the view model decides which combination appears, and each group carries
            // its own 15-unit gap above its button.
            VerticalGrid hideFalseGrid = new VerticalGrid() {
                IsVisibleBinding = new Binding(viewModel, "IsUnhideBillsCommandVisible")
            };
            hideFalseGrid.Add(MBGridSizing.Fixed, 15);
            hideFalseGrid.Add(MBGridSizing.Auto, MBGridAlignment.Center, new TextButton() {
                Command = viewModel.UnhideBillsCommand,
                Font = Fonts.FontNormalBold,
                Text = Resources.Strings.CommandUnhideSubServiceBill
            });
            content.Add(MBGridSizing.Auto, hideFalseGrid);


            VerticalGrid hideAmountFalseGrid = new VerticalGrid() {
                IsVisibleBinding = new Binding(viewModel, "IsUnhideBalancesCommandVisible")
            };
            hideAmountFalseGrid.Add(MBGridSizing.Fixed, 15);
            hideAmountFalseGrid.Add(MBGridSizing.Auto, MBGridAlignment.Center, new TextButton() {
                Command = viewModel.UnhideBalancesCommand,
                Font = Fonts.FontNormalBold,
                Text = Resources.Strings.CommandUnhideSubServiceBalance
            });
            content.Add(MBGridSizing.Auto, hideAmountFalseGrid);


            VerticalGrid hideTrueGrid = new VerticalGrid() {
                IsVisibleBinding = new Binding(viewModel, "IsHideBillsCommandVisible")
            };
            hideTrueGrid.Add(MBGridSizing.Fixed, 15);
            hideTrueGrid.Add(MBGridSizing.Auto, MBGridAlignment.Center, new TextButton() {
                Command = viewModel.HideCommand,
                Font = Fonts.FontNormalBold,
                Text = Resources.Strings.CommandHideSubService
            });
            content.Add(MBGridSizing.Auto, hideTrueGrid);
        }


        void AddNoticeHelpButtons(VerticalGrid content)
        {
            SubServiceSummaryViewModel viewModel = ViewModel;

            VerticalGrid grid = new VerticalGrid();
            // This group is shown when IsIdentificationCodeRequired is set. Unlike the other
            // groups, it is added to the notice grid with center alignment.
            grid.IsVisibleBinding = new Binding(viewModel, "IsIdentificationCodeRequired");

            grid.Add(MBGridSizing.Fixed, 10);
            grid.Add(MBGridSizing.Auto, MBGridAlignment.Center, new TextButton() {
                Command = viewModel.IdentificationCodeHelpCommand,
                Font = Fonts.FontNormalBold,
                Text = Resources.Strings.WhatAreIdentificationCodes
            });

            content.Add(MBGridSizing.Auto, MBGridAlignment.Center, grid);
        }


        void AddNoticeLockedButtons(VerticalGrid content)
        {
            SubServiceSummaryViewModel viewModel = ViewModel;

            VerticalGrid grid = new VerticalGrid();
            // The group follows IsLockedOrOutage, but the sync button inside it follows IsLocked.
            // So when IsLockedOrOutage is true and IsLocked is false, only the 15-unit gap
            // appears.
            grid.IsVisibleBinding = new Binding(viewModel, "IsLockedOrOutage");
            grid.Add(MBGridSizing.Fixed, 15);
            grid.Add(MBGridSizing.Auto, MBGridAlignment.Center, new TextButton() {
                Command = viewModel.SyncCommand,
                Font = Fonts.FontNormalBold,
                IsVisibleBinding = new Binding(viewModel, "IsLocked"),
                Text = Resources.Strings.CommandSyncNow,
                TextInline = true
            });

            content.Add(MBGridSizing.Auto, grid);
        }


        void AddNoticeUpdateButtons(VerticalGrid content)
        {
            SubServiceSummaryViewModel viewModel = ViewModel;

            VerticalGrid updateGrid = new VerticalGrid();
            // The group and its button both bind CanUpdate, and unlike its neighbours this group
            // adds no spacing row.
            updateGrid.IsVisibleBinding = new Binding(viewModel, "CanUpdate");

            updateGrid.Add(MBGridSizing.Auto, MBGridAlignment.Center, new TextButton() {
                Command = viewModel.UpdateCommand,
                Font = Fonts.FontNormalBold,
                IsVisibleBinding = new Binding(viewModel, "CanUpdate"),
                Text = Resources.Strings.CommandUpdateNow
            });

            content.Add(MBGridSizing.Auto, updateGrid);
        }


        void AddBalances(VerticalGrid content)
        {
            SubServiceSummaryViewModel viewModel = ViewModel;

            VerticalGrid grid = new VerticalGrid();
            // The title, the table and the trailing gap all follow HasBalances.
            grid.IsVisibleBinding = new Binding(viewModel, "HasBalances");

            grid.Add(MBGridSizing.Auto, new Label() {
                Font = Fonts.FontNormalBold,
                Text = Resources.Strings.BalanceTitle,
                TextColor = Colors.DarkGrayText,
                Padding = new MBThickness(0f, 13f, 0f, 0f)
            });
            grid.Add(MBGridSizing.Fixed, 10);

            // This table sets no Command, unlike the unpaid-bills table, which uses SelectCommand.
            // The callback hides the adorner image and shows adorner text, so each row pairs Title
            // as its main text with Amount as its adorner.
            TableView<SubServiceBalanceViewModel> balancesTable = new TableView<SubServiceBalanceViewModel>() {
                IsScrollEnabled = false,
                IsStandalone = false,
                ItemsBinding = new Binding(viewModel, "Balances"),

                RenderedCallback = delegate(TableViewCell cell, SubServiceBalanceViewModel balance) {
                    cell.IsAdornerImageVisible = false;
                    cell.IsAdornerTextVisible = true;
                    cell.UpdateAdornerTextBinding(balance, "Amount");
                    cell.UpdateTextBinding(balance, "Title");
                }
            };

            grid.Add(MBGridSizing.Auto, balancesTable);
            grid.Add(MBGridSizing.Fixed, 25);

            content.Add(MBGridSizing.Auto, grid);
        }


        void AddUnpaidBills(VerticalGrid content)
        {
            SubServiceSummaryViewModel viewModel = ViewModel;

            VerticalGrid grid = new VerticalGrid();
            grid.IsVisibleBinding = new Binding(viewModel, "HasUnpaidBills");

            // The title is bound to UnpaidBillsTitle rather than a fixed string, so the view model
            // supplies the wording.
            grid.Add(MBGridSizing.Auto, new Label() {
                Font = Fonts.FontNormalBold,
                TextBinding = new Binding(viewModel, "UnpaidBillsTitle"),
                TextColor = Colors.DarkGrayText,
                Padding = new MBThickness(0f, 13f, 0f, 0f)
            });
            grid.Add(MBGridSizing.Fixed, 10);

            // Rows are fixed at 85 high and use small word-wrapped text with the last line
            // truncated. Each row's image is derived from the bill's Date through
            // DateTimeToImageConverter, and its text comes from the bill's Text.
            TableView<SubServiceUnpaidBillViewModel> unpaidBillsTable = new TableView<SubServiceUnpaidBillViewModel>() {
                Command = viewModel.SelectCommand,
                IsScrollEnabled = false,
                IsStandalone = false,
                ItemsBinding = new Binding(viewModel, "UnpaidBills"),
                RowHeight = 85,

                RenderedCallback = delegate(TableViewCell cell, SubServiceUnpaidBillViewModel bill) {
                    cell.TextFont = Fonts.FontSmall;
                    cell.TextFlow = MBTextFlow.WordWrapAndTruncateLastLine;
                    cell.UpdateImageBinding(bill, "Date", new DateTimeToImageConverter());
                    cell.UpdateTextBinding(bill, "Text");
                }
            };

            grid.Add(MBGridSizing.Auto, unpaidBillsTable);
            grid.Add(MBGridSizing.Fixed, 25);

            content.Add(MBGridSizing.Auto, grid);
        }


        void AddDescription(VerticalGrid content)
        {
            SubServiceSummaryViewModel viewModel = ViewModel;

            VerticalGrid headerGrid = new VerticalGrid();
            headerGrid.Add(MBGridSizing.Auto, MBGridAlignment.Center, new ImageView("Images/header_done"));
            headerGrid.Add(MBGridSizing.Fixed, 20);
            headerGrid.Add(MBGridSizing.Auto, new Label(){
                Font = Fonts.FontNormal,
                TextAlignment = MBTextAlignment.Center,
                TextBinding = new Binding(viewModel, "Description")
            });

            // DescriptionCommandText drives both this group's visibility, through
            // EmptyToHiddenConverter, and the button's label, so one property controls whether the
            // button shows and what it says.
            VerticalGrid seeMoreGrid = new VerticalGrid() {
                IsVisibleBinding = new Binding(viewModel, "DescriptionCommandText", new EmptyToHiddenConverter())
            };
            seeMoreGrid.Add(MBGridSizing.Fixed, 20);

            seeMoreGrid.Add(MBGridSizing.Auto, MBGridAlignment.Center, new TextButton() {
                Command = viewModel.DescriptionCommand,
                Font = Fonts.FontNormalBold,
                TextBinding = new Binding(viewModel, "DescriptionCommandText")
            });

            headerGrid.Add(MBGridSizing.Auto, seeMoreGrid);

            Border border = new Border() {
                BorderThickness = new MBThickness(0.5f, 0f, 0.5f, 0f),
                Corners = MBCorners.None,
                Padding = new MBThickness(20f, 15f, 20f, 15f)
            };
            border.AddControlView(headerGrid);

            // The whole section follows Description through EmptyToHiddenConverter, and the
            // centered label inside the box shows that same property.
            VerticalGrid grid = new VerticalGrid() {
                IsVisibleBinding = new Binding(viewModel, "Description", new EmptyToHiddenConverter())
            };

            grid.Add(MBGridSizing.Auto, new Label() {
                Font = Fonts.FontNormalBold,
                Text = Resources.Strings.SummaryUpcomingBills,
                TextColor = Colors.DarkGrayText,
                Padding = new MBThickness(0f, 13f, 0f, 0f)
            });
            grid.Add(MBGridSizing.Fixed, 10);
            // The box holds the header_done image, the description and the optional see-more
            // group, in that order.
            grid.Add(MBGridSizing.Auto, border);
            grid.Add(MBGridSizing.Fixed, 25);

            content.Add(MBGridSizing.Auto, grid);
        }
    }
}

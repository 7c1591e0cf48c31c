/*
 * Supplies the rows of the balance table. Items are grouped into balances, suggestions and valid
 * proofs, and each row's cell is bound to its HomeScreenBalanceViewModel. UpdateCell sets colors,
 * text flow and bindings for amounts, title, details, logo and sync state, and offers a sync swipe
 * action only when the item's IsSyncCommandVisible is true. Choosing that action runs the item's
 * SyncCommand. UpdatePanel adds a suggestion, card or generic panel, and the card and generic
 * panels share UpdatePanelBase. The converters are created once per source and shared by every
 * row.
 */
using System;

using Dorladex;
using Dorladex.Models;
using Dorladex.Resources;
using Dorladex.ViewModels.Main;
using Dorladex.Controls.Specialized.TableViewPanels;


namespace Dorladex.Controls.Specialized
{
    using Dorladex.Data;

    internal class BalanceShardTableViewSource
        : DynamicTableViewGroupedSource<HomeScreenBalanceViewModel>
    {
        #region Constants

        /// <summary>
        /// Id given to the sync swipe action in UpdateCell and matched in OnCellViewCustomAction;
        /// both places use this one constant.
        /// </summary>
        private const string SwipeActionSyncId = "sync";

        /// <summary>
        /// Section keys in display order. GetSectionKey returns one of these three strings for
        /// every item.
        /// </summary>
        private static readonly string[] Sections = new string[]
        {
            Strings.BalanceShardSectionBalances,
            Strings.BalanceShardSectionSuggestions,
            Strings.BalanceShardSectionProofsValid,
        };

        #endregion

        #region Converters

        /// <summary>
        /// Held as its concrete type because OnDisposed calls Dispose on it.
        /// </summary>
        private CachedLogoToImageConverter
            converterLogo;

        private IValueConverter
            converterAmount;

        private IValueConverter
            converterAmountNoneEmpty;

        private IValueConverter
            converterCents;

        private IMultiValueConverter
            converterAnnotation;

        private IMultiValueConverter
            converterAnnotationColor;

        #endregion

        #region Constructors

        public BalanceShardTableViewSource(
            TableView<HomeScreenBalanceViewModel> table)
            : base(table)
        {
            converterAmount                = new BalanceShardAmountToShortStringConverter();
            // The second amount converter turns IsNullConvertedToDash off and formats
            // SecondaryDisplayAmount; the first formats DisplayAmount.
            converterAmountNoneEmpty       = new BalanceShardAmountToShortStringConverter() { IsNullConvertedToDash = false };
            converterAnnotation            = new SyncStatusAndTimeToAnnotationImageConverter();
            converterAnnotationColor       = new SyncStatusAndTimeToAnnotationImageColorConverter();
            converterCents                 = new BalanceShardAmountToCentsConverter();
            converterLogo                  = new CachedLogoToImageConverter();
        }

        #endregion

        public new BalanceShardTableView Table
        {
            get
            {
                return (BalanceShardTableView)base.Table;
            }
        }

        protected override bool IsGrouped
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Checks run in order: a type for which IsSuggestion is true goes to Suggestions,
        /// otherwise ProofValid goes to valid proofs, and any other type falls into Balances.
        /// </summary>
        protected override string GetSectionKey(
            HomeScreenBalanceViewModel item)
        {
            var type = item.Type;

            if (type.IsSuggestion())
            {
                return Strings.BalanceShardSectionSuggestions;
            }

            if (type == BalanceType.ProofValid)
            {
                return Strings.BalanceShardSectionProofsValid;
            }

            return Strings.BalanceShardSectionBalances;
        }

        /// <summary>
        /// Returns the shared static array itself, not a copy.
        /// </summary>
        protected override string[] GetSectionKeys()
        {
            return Sections;
        }

        /// <summary>
        /// Each setting is assigned on every call, including SwipeActions being reset to null, so a
        /// cell reused for another item does not keep the previous item's swipe action.
        /// </summary>
        protected override void UpdateCell(
            TableViewCell cell,
            HomeScreenBalanceViewModel balance)
        {
            cell.Command                        = balance.ViewCommand;
            cell.AdornerTextColor               = Colors.ShardAmountText;
            cell.AdornerTextPressColor          = Colors.ShardAmountText;
            cell.DetailsTextColor               = Colors.ShardDetailsText;
            cell.DetailsTextPressColor          = Colors.ShardDetailsText;
            cell.ProgressStyle                  = MBProgressCircleStyle.Sync;
            cell.DetailsTextFlow                = MBTextFlow.WordWrap | MBTextFlow.TruncateAllLines;
            cell.DetailsMaxLines                = 2;

            // The annotation image and its color both depend on SyncStatusCode and Age together.
            // Each therefore gets a MultiBinding over both properties with its own converter, and
            // new MultiBindings are built on each call.
            cell.AnnotationImageBinding         = new MultiBinding(new Binding[]
                {
                    new Binding(balance, "SyncStatusCode"),
                    new Binding(balance, "Age"),
                },
                converterAnnotation);
            cell.AnnotationImageColorBinding    = new MultiBinding(new Binding[]
                {
                    new Binding(balance, "SyncStatusCode"),
                    new Binding(balance, "Age"),
                },
                converterAnnotationColor);

            // DisplayAmount feeds two parts: the cents converter fills the extra text and the
            // short-string converter fills the main text. SecondaryDisplayAmount below is split
            // the same way.
            cell.UpdateAdornerExtraTextBinding(balance, "DisplayAmount", converterCents);
            cell.UpdateAdornerTextBinding(balance, "DisplayAmount", converterAmount);
            cell.UpdateAdornerTextLabelBinding(balance, "DisplayAmountLabel");

            cell.UpdateDetailsTextBinding(balance, "Details");

            cell.UpdateImageBinding(balance, "Logo", converterLogo);

            cell.UpdateIsAnnotationImageVisibleBinding(balance, "IsRefreshCompleted");
            cell.UpdateIsProgressVisibleBinding(balance, "IsSyncing");

            cell.UpdateSecondaryAdornerExtraTextBinding(balance, "SecondaryDisplayAmount", converterCents);
            cell.UpdateSecondaryAdornerTextBinding(balance, "SecondaryDisplayAmount", converterAmountNoneEmpty);
            cell.UpdateTextBinding(balance, "Title");

            cell.SecondaryAdornerTextLabel = Strings.BalanceShardAvailable;

            // The cast assumes the cell is a DynamicTableViewCell; any other cell type throws
            // InvalidCastException.
            var dynamicCell = (DynamicTableViewCell)cell;

            // IsSyncCommandVisible is read once here rather than bound, so the swipe action
            // reflects its value at the time this cell was updated.
            if (balance.IsSyncCommandVisible)
            {
                dynamicCell.SwipeActions = new MBDynamicTableViewCellAction[]
                {
                    new MBDynamicTableViewCellAction()
                    {
                        Id = SwipeActionSyncId,
                        Image = new MBImage("Images/command_sync")
                    }
                };
            }
            else
            {
                dynamicCell.SwipeActions = null;
            }

            base.UpdateCell(cell, balance);
        }

        /// <summary>
        /// Rows are matched by Id alone, so two view model instances with the same Id count as the
        /// same item.
        /// </summary>
        protected override bool IsSameItem(
            HomeScreenBalanceViewModel item1,
            HomeScreenBalanceViewModel item2)
        {
            return item1.Id == item2.Id;
        }

        /// <summary>
        /// Every row uses the Palette style, whatever its position.
        /// </summary>
        protected override MBTableViewCellStyle GetItemStyle(int position)
        {
            return MBTableViewCellStyle.Palette;
        }

        /// <summary>
        /// Suggestion items always get a suggestion panel. Any other item gets a card panel when
        /// the table's SelectedType is Card and a generic panel otherwise.
        /// </summary>
        protected override void UpdatePanel(DynamicTableViewCell cell, HomeScreenBalanceViewModel item)
        {
            var type = item.Type;

            // The range test relies on the enum's numeric order: any value from MerchantSuggestion
            // to DorladexSuggestion inclusive counts, along with CrateConnectSuggestion.
            if (type == BalanceType.CrateConnectSuggestion || (type >= BalanceType.MerchantSuggestion && type <= BalanceType.DorladexSuggestion))
            {
                UpdatePanelSuggestion(cell, item);
                return;
            }

            var selectedType = Table.SelectedType;

            if (selectedType == BalanceShardRangeType.Card)
            {
                UpdatePanelCard(cell, item);
                return;
            }

            UpdatePanelGeneric(cell, item);
        }

        /// <summary>
        /// Only the sync swipe id is handled; other ids are ignored, and a null SyncCommand makes
        /// the action do nothing.
        /// </summary>
        protected override void OnCellViewCustomAction(HomeScreenBalanceViewModel item, string id)
        {
            if (id == SwipeActionSyncId)
            {
                var command = item.SyncCommand;

                if (command != null)
                {
                    command.Execute(null);
                }
            }
        }

        /// <summary>
        /// Only the logo converter is disposed; the two amount converter fields are just set to
        /// null.
        /// </summary>
        protected override void OnDisposed()
        {
            if (converterLogo != null)
            {
                converterLogo.Dispose();
                converterLogo = null;
            }

            converterAmount            = null;
            converterAmountNoneEmpty   = null;

            base.OnDisposed();
        }

        /// <summary>
        /// Shared by card and generic panels. The four commands are copied as they are now, while
        /// the description and visibility flags are bound to the item, so later changes reach the
        /// panel.
        /// </summary>
        private void UpdatePanelBase(BalanceShardPanel panel, HomeScreenBalanceViewModel item)
        {
            panel.SupportCommand                = item.SupportCommand;
            panel.SyncCommand                   = item.SyncCommand;
            panel.UpdateCommand                 = item.UpdateCommand;
            panel.ViewCommand                   = item.ViewCommand;

            panel.UpdateViewCommandTextBinding(item, "MoreOptionsCommandText");

            panel.UpdateDescriptionBinding(item, "Description");
            panel.UpdateIsSupportCommandVisibleBinding(item, "IsSupportCommandVisible");
            panel.UpdateIsSyncingBinding(item, "IsSyncing");
            panel.UpdateIsSyncCommandVisibleBinding(item, "IsSyncCommandVisible");
            panel.UpdateIsUpdateCommandVisibleBinding(item, "IsUpdateCommandVisible");
        }

        /// <summary>
        /// A new panel is built on every call and added to the cell.
        /// </summary>
        private void UpdatePanelGeneric(DynamicTableViewCell cell, HomeScreenBalanceViewModel item)
        {
            var panel = new BalanceShardPanel(cell);

            UpdatePanelBase(panel, item);

            cell.AddPanel(panel);
        }

        /// <summary>
        /// The card-only bindings are set before the shared ones; the panel's constructor has
        /// already subscribed its tap handlers.
        /// </summary>
        private void UpdatePanelCard(DynamicTableViewCell cell, HomeScreenBalanceViewModel item)
        {
            var panel = new BalanceShardPanelCard(cell);

            panel.UpdateCreditTextBinding(item, "CreditText");
            panel.UpdateOutstandingTextBinding(item, "OutstandingText");

            UpdatePanelBase(panel, item);

            cell.AddPanel(panel);
        }

        /// <summary>
        /// Suggestion panels get connect and delete commands instead, map the item's IsBusy to
        /// IsDeleting, and hide the view command.
        /// </summary>
        private void UpdatePanelSuggestion(DynamicTableViewCell cell, HomeScreenBalanceViewModel item)
        {
            var panel = new BalanceShardPanelSuggestion(cell);

            panel.ConnectCommand                      = item.ConnectSuggestionCommand;
            panel.DeleteCommand                       = item.DeleteSuggestionCommand;

            panel.UpdateConnectCommandTextBinding(item, "ConnectSuggestionCommandText");
            panel.UpdateDescriptionBinding(item, "Description");
            panel.UpdateIsConnectCommandVisibleBinding(item, "IsConnectSuggestionCommandVisible");
            panel.UpdateIsDeleteCommandVisibleBinding(item, "IsDeleteSuggestionCommandVisible");
            panel.UpdateIsDeletingBinding(item, "IsBusy");
            panel.IsViewCommandVisible = false;

            cell.AddPanel(panel);
        }
    }
}

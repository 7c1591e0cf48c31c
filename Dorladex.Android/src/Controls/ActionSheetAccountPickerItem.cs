/*
 * Builds an action-sheet row that shows a scrollable table of bill-payment accounts and reports
 * which one the user picks. The constructor lays out a grid holding one table, and each rendered
 * cell is bound to its account's Details, Logo and Title. Assigning Items hands the same
 * collection to both the native view and the table. Tapping a row runs SelectCommand with that
 * account, then tells the native view that an item was selected so the sheet reacts as it would to
 * a click.
 */
using System.Collections.ObjectModel;
using Dorladex.Data;
using Dorladex.ViewModels.Services.Bills;

namespace Dorladex.Controls
{
    internal class ActionSheetAccountPickerItem : ActionSheetItem
    {
        private ICommand selectCommand;
        private CachedLogoToImageConverter logoConverter;
        private Binding itemsBinding;
        private TableView<PayBillAccountViewModel> accountsTable;

        public ActionSheetAccountPickerItem()
            : base(new MBActionSheetAccountPickerItem())
        {
            InitializeTheme();
        }

        public ICommand SelectCommand
        {
            get { return selectCommand; }
            set
            {
                if (selectCommand != value)
                {
                    selectCommand = value;
                    // An empty property name tells listeners that every property may have changed,
                    // not only SelectCommand.
                    OnPropertyChanged(string.Empty);
                }
            }
        }

        public new MBActionSheetAccountPickerItem View
        {
            get { return (MBActionSheetAccountPickerItem)base.View; }
        }

        public ObservableCollection<PayBillAccountViewModel> Items
        {
            get { return View.Items; }
            set
            {
                if (View.Items != value)
                {
                    View.Items = value;
                    // The table holds its own reference to the collection, so it is updated here
                    // too; otherwise it would keep rendering the previous collection.
                    accountsTable.Items = View.Items;
                    OnPropertyChanged("Items");
                }
            }
        }

        public Binding ItemsBinding
        {
            get { return itemsBinding; }
            set
            {
                if (itemsBinding != value)
                {
                    if (itemsBinding != null)
                    {
                        itemsBinding.Dispose();
                    }

                    itemsBinding = value;

                    if (itemsBinding != null)
                    {
                        itemsBinding.Target = this;
                        itemsBinding.TargetPath = "Items";
                        // UpdateTarget pushes the source's current value through the Items setter
                        // at once, so the table fills without waiting for a change notification.
                        itemsBinding.UpdateTarget();
                    }
                }
            }
        }

        protected override void OnDisposed()
        {
            // Released here because the base Dispose clears only the four bindings it declares
            // itself.
            if (itemsBinding != null)
            {
                itemsBinding.Dispose();
                itemsBinding = null;
            }

            base.OnDisposed();
        }

        private void InitializeTheme()
        {
            logoConverter = new CachedLogoToImageConverter();

            var mainGrid = new VerticalGrid();

            accountsTable = new TableView<PayBillAccountViewModel>
            {
                Command = new Command<PayBillAccountViewModel>(ExecuteSelectCommand),
                IsScrollEnabled = true,
                IsStandalone = false,
                IsVisible = true,
                RenderedCallback = (cell, account) =>
                {
                    cell.UpdateDetailsTextBinding(account, "Details");
                    // One converter instance, created with the table, serves every cell.
                    cell.UpdateImageBinding(account, "Logo", logoConverter);
                    cell.UpdateTextBinding(account, "Title");

                    // Rows whose AccountId is null or empty get an arrow adornment; rows with an
                    // id get null, which clears any arrow set earlier on the cell.
                    cell.AdornerImage = string.IsNullOrEmpty(account.AccountId) ? new MBImage("Images/arrow_picker") : null;
                }
            };

            // Star sizing with weight 1 gives the table all of the grid's height, and the native
            // item's measure caps that height.
            mainGrid.Add(MBGridSizing.Star, 1f, accountsTable);
            AddControlView(mainGrid);
        }

        private void ExecuteSelectCommand(PayBillAccountViewModel account)
        {
            if (selectCommand != null)
            {
                selectCommand.Execute(account);
            }

            // Runs even when no SelectCommand is set, so the sheet still responds to the tap.
            View.OnItemSelected();
        }
    }
}

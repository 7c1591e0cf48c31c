/*
 * A table view of HomeScreenBalanceViewModel rows. It carries the selected BalanceShardRangeType,
 * which BalanceShardTableViewSource reads when it builds each row's panel. SelectedType can be set
 * directly or through an owned SelectedTypeBinding, and the row height is fixed at 90.
 */
using Dorladex;
using Dorladex.Models;
using Dorladex.ViewModels.Main;


namespace Dorladex.Controls.Specialized
{
    using Dorladex.Data;

    internal class BalanceShardTableView
        : DynamicTableView<HomeScreenBalanceViewModel>
    {
        #region Fields

        private BalanceShardRangeType
            selectedType;

        #endregion

        private Binding
            selectedTypeBinding;

        #region Constructors

        public BalanceShardTableView()
            : base(new MBBalanceShardTableView())
        {
            InitializeTheme();
        }

        #endregion

        public new MBBalanceShardTableView View
        {
            get
            {
                return (MBBalanceShardTableView)base.View;
            }
        }

        /// <summary>
        /// Changing the value only raises PropertyChanged and triggers no reload here; the source
        /// reads it in UpdatePanel when a row's panel is built.
        /// </summary>
        public BalanceShardRangeType SelectedType
        {
            get
            {
                return selectedType;
            }
            set
            {
                if (selectedType != value)
                {
                    selectedType = value;

                    OnPropertyChanged("SelectedType");
                }
            }
        }

        /// <summary>
        /// Replacing the binding disposes the old one, and a new binding is targeted at
        /// SelectedType and applied immediately.
        /// </summary>
        public Binding SelectedTypeBinding
        {
            get
            {
                return selectedTypeBinding;
            }
            set
            {
                if (selectedTypeBinding != value)
                {
                    if (selectedTypeBinding != null) selectedTypeBinding.Dispose();

                    selectedTypeBinding = value;

                    if (selectedTypeBinding != null)
                    {
                        selectedTypeBinding.Target = this;
                        selectedTypeBinding.TargetPath = "SelectedType";
                        selectedTypeBinding.UpdateTarget();
                    }

                    OnPropertyChanged("SelectedTypeBinding");
                }
            }
        }

        /// <summary>
        /// Supplies the grouped source that sorts balances into sections and picks each row's panel
        /// from SelectedType.
        /// </summary>
        protected override TableViewSource<HomeScreenBalanceViewModel> CreateSource()
        {
            return new BalanceShardTableViewSource(this);
        }

        /// <summary>
        /// The selected-type binding is released before base teardown.
        /// </summary>
        protected override void OnDisposed()
        {
            SelectedTypeBinding = null;

            base.OnDisposed();
        }

        private void InitializeTheme()
        {
            RowHeight = 90;
        }
    }
}

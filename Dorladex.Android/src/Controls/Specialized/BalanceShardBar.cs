/*
 * Shows combined balance totals for home-screen balance items on a shard bar, counting only items
 * whose type is not a suggestion. The selected range type decides which amounts are summed, and
 * whether one centred label or a left and right pair is shown. Total and Used then set the bar's
 * fill. SelectedType can be set directly or through SelectedTypeBinding, which targets this
 * control's SelectedType and pushes the current value in at once. When an item's amount changes,
 * that item's graph entry is refreshed and the totals are recomputed.
 */
using System;
using System.Linq;
using Dorladex.Data;
using Dorladex.Models;
using Dorladex.Resources;
using Dorladex.ViewModels.Main;

namespace Dorladex.Controls.Specialized
{
    internal class BalanceShardBar : ShardBar<HomeScreenBalanceViewModel>
    {
        /// <summary>
        /// Read by UpdateBalance each time it runs; setting the property stores the value and
        /// raises PropertyChanged.
        /// </summary>
        private BalanceShardRangeType selectedType;
        private Binding selectedTypeBinding;

        #region Constructors

        public BalanceShardBar()
        {
            InitializeTheme();
        }

        #endregion Constructors

        #region Position Properties

        public BalanceShardRangeType SelectedType
        {
            get
            {
                return selectedType;
            }
            set
            {
                // Assigning the same value raises no PropertyChanged.
                if (selectedType != value)
                {
                    selectedType = value;
                    OnPropertyChanged("SelectedType");
                }
            }
        }
        public Binding SelectedTypeBinding
        {
            get
            {
                return selectedTypeBinding;
            }
            set
            {
                // Reassigning the same binding instance does nothing, so it is not disposed and
                // rebound.
                if (!object.ReferenceEquals(selectedTypeBinding, value))
                {
                    if (selectedTypeBinding != null)
                    {
                        // The previous binding is disposed when it is replaced, so this control
                        // owns any binding assigned here.
                        selectedTypeBinding.Dispose();
                    }

                    selectedTypeBinding = value;
                    if (selectedTypeBinding != null)
                    {
                        selectedTypeBinding.Target = this;
                        selectedTypeBinding.TargetPath = "SelectedType";
                        // Pushes the binding's current source value into SelectedType straight
                        // away instead of waiting for the next source change.
                        selectedTypeBinding.UpdateTarget();
                    }
                    OnPropertyChanged("SelectedTypeBinding");
                }
            }
        }

        #endregion Position Properties

        /// <summary>
        /// Amount for the item's graph segment: Available if set, else Outstanding, else zero. For
        /// example, Available null and Outstanding 40 gives 40.
        /// </summary>
        protected override decimal GetItemAmount(HomeScreenBalanceViewModel item)
        {
            if (item.Available.HasValue)
            {
                return item.Available.Value;
            }

            if (item.Outstanding.HasValue)
            {
                return item.Outstanding.Value;
            }

            return decimal.Zero;
        }

        protected override string GetItemId(HomeScreenBalanceViewModel item)
        {
            return item.Id;
        }

        /// <summary>
        /// Every item is shown in the bar, whatever its type.
        /// </summary>
        protected override bool GetIsItemInBar(HomeScreenBalanceViewModel item)
        {
            return true;
        }

        protected override void UpdateBalance()
        {
            var view = View;
            // Labels are cleared first, so a null list or a list of only suggestions leaves the
            // bar with no text. Amounts, Total and Used keep their earlier values on those early
            // returns.
            view.BalanceTextLeft = null;
            view.BalanceTextCenter = null;
            view.BalanceTextRight = null;

            var items = Items;
            if (items == null)
            {
                return;
            }

            // Deferred query, evaluated again by Count and by each Sum below.
            var bars = items.Where(i => !i.Type.IsSuggestion());
            if (bars.Count() == 0)
            {
                return;
            }

            switch (selectedType)
            {
                case BalanceShardRangeType.Available:
                // Organizational is shown the same way as Available.
                case BalanceShardRangeType.Organizational:
                    var available = bars.Sum(s => s.Available.GetValueOrDefault());
                    view.BalanceAmountCenter = available;
                    view.BalanceTextCenter = Strings.ShardBarAvailable;
                    view.Total = available;
                    // Used equals Total, so a single-amount range always fills the whole bar.
                    view.Used = available;
                    break;
                case BalanceShardRangeType.Outstanding:
                    var outstanding = bars.Sum(s => s.Outstanding.GetValueOrDefault());
                    view.BalanceAmountCenter = outstanding;
                    view.BalanceTextCenter = Strings.ShardBarOutstanding;
                    view.Total = outstanding;
                    view.Used = outstanding;
                    break;
                // With outstanding 30 and credit 70: left shows 30 as outstanding, right shows 70
                // as available, Total is 100 and Used is 30.
                case BalanceShardRangeType.CreditAndOutstanding:
                    var credit = bars.Sum(s => s.Credit.GetValueOrDefault());
                    var amountOutstanding = bars.Sum(s => s.Outstanding.GetValueOrDefault());
                    view.BalanceAmountLeft = amountOutstanding;
                    view.BalanceTextLeft = Strings.ShardBarOutstanding;
                    view.BalanceAmountRight = credit;
                    view.BalanceTextRight = Strings.ShardBarAvailable;
                    view.Total = amountOutstanding + credit;
                    view.Used = amountOutstanding;
                    break;
            }
        }

        protected override void OnItemPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            var vm = (HomeScreenBalanceViewModel)sender;
            switch (e.PropertyName)
            {
                case "Available":
                case "Credit":
                case "Outstanding":
                // An empty property name means all properties changed, so it is handled like the
                // amount properties.
                case "":
                    var amount = GetItemAmount(vm);
                    var color = GetItemColor(vm);
                    var view = View;
                    // Only this item's segment is updated and redrawn before the totals are
                    // recomputed.
                    view.SetGraphItemDetails(vm.Id, amount, color);
                    view.SetNeedsDisplay();
                    UpdateBalance();
                    break;
            }
        }

        protected override void OnDisposed()
        {
            // Setting null disposes the current binding before base cleanup runs.
            SelectedTypeBinding = null;
            base.OnDisposed();
        }

        private void InitializeTheme()
        {
            // Balance amounts are shown in full rather than shortened.
            View.BalanceTruncateAmounts = false;
        }
    }
}

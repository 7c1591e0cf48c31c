/*
 * Shows a picker popup of Balance items from ChooseSupportBalancesViewModel, with title and detail
 * text per row. When the list is empty, the overlay's EmptyView shows a header image, the view
 * model's EmptyDescription text and a button that runs DoneCommand. Selection flows back through
 * the two-way SelectedItem binding.
 */
using Dorladex.Controls;
using Dorladex.Controls.Popups;
using Dorladex.Data;
using Dorladex.Models;
using Dorladex.ViewModels.Support;
using Dorladex.Resources;

namespace Dorladex.Controllers.Support
{
    class ChooseSupportBalancePopup : DorladexPopup
    {
        public ChooseSupportBalancePopup()
            : base(new ChooseSupportBalancesViewModel())
        {
        }

        protected override void OnInitialized()
        {
            var viewModel = GetViewModel<ChooseSupportBalancesViewModel>();

            var topGrid = new VerticalGrid();
            topGrid.Add(MBGridSizing.Auto, MBGridAlignment.Center, new ImageView("Images/header_support_problem"));
            topGrid.Add(MBGridSizing.Fixed, 30.0f);
            topGrid.Add(MBGridSizing.Auto, new Label { Font = Fonts.FontNormal, TextAlignment = MBTextAlignment.Center, TextBinding = new Binding(viewModel, "EmptyDescription") });
            // This button runs the same DoneCommand as the picker's Done, so the user can finish
            // without choosing a row; what happens with no selection is up to the view model.
            topGrid.Add(MBGridSizing.Auto, MBGridAlignment.Center, new TextButton { Command = viewModel.DoneCommand, Font = Fonts.FontNormalBold, Text = Strings.CommandExpectToSeeOne });

            var topView = new TableViewEmpty();
            topView.IsBoxed = false;
            // MultiBooleanAndToBooleanConverter shows the empty view only when IsEmpty and IsReady
            // are both true. For example, IsEmpty true with IsReady false, as while data is still
            // loading, keeps it hidden.
            topView.IsVisibleBinding = new MultiBinding(new Binding[]
                {
                    new Binding(viewModel, "IsEmpty"),
                    new Binding(viewModel, "IsReady")
                }, new MultiBooleanAndToBooleanConverter());
            topView.AddControlView(topGrid);

            AddControlView(new SimplePickerPopupOverlay<Balance>
            {
                CancelCommand = viewModel.CancelCommand,
                DoneCommand = viewModel.DoneCommand,
                EmptyView = topView,
                HeaderText = Strings.ChooseBalance,
                ItemDetailsBinding = new Binding { SourcePath = "Details" },
                ItemTitleBinding = new Binding { SourcePath = "Title" },
                ItemsBinding = new Binding(viewModel, "Items"),
                SelectedItemBinding = new Binding(viewModel, "SelectedItem", BindingMode.TwoWay)
            });
        }
    }
}

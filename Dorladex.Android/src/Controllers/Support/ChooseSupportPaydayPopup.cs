/*
 * Shows a picker popup of Payday items from ChooseSupportPaydaysViewModel, with title and detail
 * text per row and selection returned through the two-way SelectedItem binding. Rows have no
 * images, so unlike the account and biller pickers there is no converter to dispose.
 */
using Dorladex.Controls.Popups;
using Dorladex.Data;
using Dorladex.Models;
using Dorladex.ViewModels.Support;
using Dorladex.Resources;

namespace Dorladex.Controllers.Support
{
    class ChooseSupportPaydayPopup : DorladexPopup
    {
        public ChooseSupportPaydayPopup()
            : base(new ChooseSupportPaydaysViewModel())
        {
        }

        protected override void OnInitialized()
        {
            var viewModel = GetViewModel<ChooseSupportPaydaysViewModel>();

            AddControlView(new SimplePickerPopupOverlay<Payday>
            {
                CancelCommand = viewModel.CancelCommand,
                DoneCommand = viewModel.DoneCommand,
                HeaderText = Strings.ChoosePayday,
                ItemDetailsBinding = new Binding { SourcePath = "Details" },
                ItemTitleBinding = new Binding { SourcePath = "Title" },
                ItemsBinding = new Binding(viewModel, "Items"),
                SelectedItemBinding = new Binding(viewModel, "SelectedItem", BindingMode.TwoWay)
            });
        }
    }
}

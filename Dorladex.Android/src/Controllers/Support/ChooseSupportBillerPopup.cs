/*
 * Shows a picker popup of Biller items from ChooseSupportBillersViewModel, each row with only a
 * logo and a title. Cancel, Done and the two-way SelectedItem binding connect it to the view
 * model. The logo converter lives from OnInitialized until OnDispose releases it.
 */
using Dorladex.Controls.Popups;
using Dorladex.Data;
using Dorladex.Models;
using Dorladex.ViewModels.Support;
using Dorladex.Resources;

namespace Dorladex.Controllers.Support
{
    class ChooseSupportBillerPopup : DorladexPopup
    {
        /// <summary>
        /// Owned by this popup; it is null until OnInitialized and again after disposal.
        /// </summary>
        private CachedLogoToImageConverter converterLogo;

        public ChooseSupportBillerPopup()
            : base(new ChooseSupportBillersViewModel())
        {
        }

        protected override void OnInitialized()
        {
            var viewModel = GetViewModel<ChooseSupportBillersViewModel>();

            converterLogo = new CachedLogoToImageConverter();

            AddControlView(new SimplePickerPopupOverlay<Biller>
            {
                CancelCommand = viewModel.CancelCommand,
                DoneCommand = viewModel.DoneCommand,
                HeaderText = Strings.ChooseBiller,
                ItemImageBinding = new ThreadedBinding { Converter = converterLogo, SourcePath = "Logo" },
                ItemTitleBinding = new Binding { SourcePath = "Title" },
                ItemsBinding = new Binding(viewModel, "Items"),
                SelectedItemBinding = new Binding(viewModel, "SelectedItem", BindingMode.TwoWay)
            });
        }

        protected override void OnDispose()
        {
            // The null check skips disposal if the popup was never initialised, and resetting the
            // field makes a repeat OnDispose a no-op for it.
            if (converterLogo != null)
            {
                converterLogo.Dispose();
                converterLogo = null;
            }

            base.OnDispose();
        }
    }
}

/*
 * Shows a picker popup listing Account items from ChooseSupportAccountsViewModel, each row with a
 * logo, a title and up to two wrapped detail lines. Cancel and Done run the view model's commands,
 * and the chosen row reaches the view model through the two-way SelectedItem binding. The logo
 * converter is created in OnInitialized and released in OnDispose.
 */
using Dorladex.Controls.Popups;
using Dorladex.Data;
using Dorladex.Models;
using Dorladex.ViewModels.Support;
using Dorladex.Resources;

namespace Dorladex.Controllers.Support
{
    class ChooseSupportAccountPopup : DorladexPopup
    {
        /// <summary>
        /// Owned by this popup: null before OnInitialized runs and again after OnDispose.
        /// </summary>
        private CachedLogoToImageConverter converterLogo;

        public ChooseSupportAccountPopup()
            : base(new ChooseSupportAccountsViewModel())
        {
        }

        protected override void OnInitialized()
        {
            var viewModel = GetViewModel<ChooseSupportAccountsViewModel>();

            converterLogo = new CachedLogoToImageConverter();

            // Bindings given only a SourcePath are resolved against each row's item, while Items
            // and SelectedItem bind to the view model itself.
            AddControlView(new SimplePickerPopupOverlay<Account>
            {
                CancelCommand = viewModel.CancelCommand,
                DoneCommand = viewModel.DoneCommand,
                HeaderText = Strings.ChooseAccountTitle,
                ItemDetailsBinding = new Binding { SourcePath = "Details" },
                ItemDetailsMaxLines = 2,
                ItemDetailsTextFlow = Controls.MBTextFlow.WordWrap,
                ItemImageBinding = new ThreadedBinding { Converter = converterLogo, SourcePath = "Logo" },
                ItemTitleBinding = new Binding { SourcePath = "Title" },
                ItemsBinding = new Binding(viewModel, "Items"),
                RowHeight = 75,
                SelectedItemBinding = new Binding(viewModel, "SelectedItem", BindingMode.TwoWay)
            });
        }

        protected override void OnDispose()
        {
            // The null check skips disposal when OnInitialized never ran, and clearing the field
            // stops a second OnDispose from disposing the converter again.
            if (converterLogo != null)
            {
                converterLogo.Dispose();
                converterLogo = null;
            }

            base.OnDispose();
        }
    }
}

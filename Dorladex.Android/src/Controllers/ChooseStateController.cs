/*
 * Sets up the shared picker screen for choosing a state. OnInitialized copies the view model's
 * Cancel and Done commands and assigns the item, title and selection bindings. It calls
 * base.OnInitialized only after all of them are assigned.
 */
using Android.App;
using Android.Content.PM;
using Dorladex.Controls;
using Dorladex.Data;
using Dorladex.Models;
using Dorladex.ViewModels;

namespace Dorladex.Controllers
{
    [Activity(Name = "com.dorladex.android.core.ChooseStateActivity", ScreenOrientation = ScreenOrientation.Portrait)]
    internal class ChooseStateController : PickerController
    {
        public ChooseStateController() : base(new ChooseStateViewModel())
        {}

        protected override void OnInitialized()
        {
            ChooseStateViewModel viewModel = GetViewModel<ChooseStateViewModel>();
            CancelCommand = viewModel.CancelCommand;
            DoneCommand = viewModel.DoneCommand;
            // This binding has no source object; each item's Value is read and turned into its row
            // title by StringConverter.
            ItemTitleBinding = new Binding
            {
                Converter = new StringConverter(),
                SourcePath = "Value"
            };
            ItemsBinding = new Binding(viewModel, "Items");
            SelectedItemBinding = new Binding(viewModel, "SelectedItem", BindingMode.TwoWay);
            base.OnInitialized();
        }
    }
}

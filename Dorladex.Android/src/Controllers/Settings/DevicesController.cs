/*
 * Lists saved devices in a table bound to the DevicesViewModel. The view model supplies the Items
 * collection, the IsReady flag that controls the table's visibility, and the commands run on
 * selection and on refresh. Each rendered cell is bound to its DeviceViewModel's Title and Details
 * properties, so each row follows that item's values.
 */
namespace Dorladex.Controllers.Settings
{
    using Dorladex.ViewModels.Settings;

    using Android.App;
    using Android.Content.PM;

    using Dorladex.Controls;

    using Strings = Dorladex.Resources.Strings;
    using Dorladex.Data;

    /// <summary>
    /// Implements a screen controller to manage saved devices.
    /// </summary>
    [Activity(Name = "com.dorladex.android.settings.DevicesActivity", ScreenOrientation = ScreenOrientation.Portrait)]
    internal class DevicesController : DorladexController
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DevicesController"/> class.
        /// </summary>
        public DevicesController()
            : base(new DevicesViewModel())
        {
        }

        /// <summary>
        /// Performs custom initialization.
        /// </summary>
        protected override void OnInitialized()
        {
            var viewModel = GetViewModel<DevicesViewModel>();

            Title = Strings.DevicesTitle;

            var table = new TableView<DeviceViewModel>
            {
                Command = viewModel.SelectCommand,
                IsRefreshEnabled = true,
                IsVisibleBinding = new Binding(viewModel, "IsReady"),
                RefreshCommand = viewModel.RefreshCommand,
                RenderedCallback = (cell, device) =>
                    {
                        // Called with the cell and the item it shows. Both bindings point at that
                        // item, not at the screen's view model.
                        cell.UpdateDetailsTextBinding(device, "Details");
                        cell.UpdateTextBinding(device, "Title");
                    }
            };

            AddControlView(table);

            table.ItemsBinding = new Binding(viewModel, "Items");
        }
    }
}

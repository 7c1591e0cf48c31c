/*
 * Lists suggested billers in a table bound to the view model's Items, and a tapped row runs
 * SelectCommand. Each row shows the name, a logo from a cached converter owned by this controller,
 * and the website domain. That converter is created in OnInitialized and disposed in OnDisposed.
 */
using Android.App;
using Android.Content.PM;
using Dorladex.Controls;
using Dorladex.Data;
using Dorladex.ViewModels.Billers;

namespace Dorladex.Controllers.Billers
{
    [Activity(Name = "com.dorladex.android.billers.SuggestionsActivity", ScreenOrientation = ScreenOrientation.Portrait)]
    class SuggestionsController : DorladexController
    {
        /// <summary>
        /// The row callback reads this field each time it runs; it is disposed and cleared in
        /// OnDisposed.
        /// </summary>
        private CachedLogoToImageConverter logoConverter;

        public SuggestionsController() : base(new SuggestionsViewModel())
        {
        }

        protected override void OnInitialized()
        {
            logoConverter = new CachedLogoToImageConverter();

            var model = GetViewModel<SuggestionsViewModel>();

            Title = Dorladex.Resources.Strings.SuggestionsTitle;

            var converterUrl = new WebsiteUrlToDomainConverter();

            // Every row gets a logo; there is no suggestion check as in the category screen.
            var table = new TableView<RecordViewModel> { Command = model.SelectCommand, RenderedCallback = delegate(TableViewCell cell, RecordViewModel record)
            {
                cell.UpdateDetailsTextBinding(record, "WebsiteUrl", converterUrl);
                cell.UpdateImageBinding(record, "Logo", logoConverter);
                cell.UpdateTextBinding(record, "Name");
            } };
            AddControlView(table);

            // The items binding is attached after the table has been added to the controller.
            table.ItemsBinding = new Binding(model, "Items");
        }

        protected override void OnDisposed()
        {
            // The null check and reset make a second disposal do nothing.
            if (logoConverter != null)
            {
                logoConverter.Dispose();
                logoConverter = null;
            }
        }
    }
}

/*
 * Picker screen for choosing one proof option. It shows a word-wrapped description header above a
 * string table, and the list behaviour itself comes from the SimplePickerController base. Settings
 * are assigned first, then the base initialisation runs.
 */
using Android.App;
using Android.Content.PM;
using Dorladex.Controls;
using Dorladex.Controls.Specialized;
using Dorladex.Data;
using Dorladex.ViewModels.Billers;

namespace Dorladex.Controllers.Billers
{
    [Activity(Name = "com.dorladex.android.billers.ChooseProofChoiceActivity", ScreenOrientation = ScreenOrientation.Portrait)]
    class ChooseProofChoiceController : SimplePickerController
    {
        public ChooseProofChoiceController() : base(new ChooseProofChoiceViewModel())
        {
        }

        protected override void OnInitialized()
        {
            var model = GetViewModel<ChooseProofChoiceViewModel>();

            // Header
            TableViewHeader header = new TableViewHeader();
            header.AddControlView(new Label { Font = Fonts.FontMedium, TextAlignment = MBTextAlignment.Center, TextBinding = new Binding(model, "Description"), TextFlow = MBTextFlow.WordWrap });
            Header = header;

            // Item titles wrap rather than truncate, matching the header.
            ItemTitleFont = Fonts.FontMedium;
            ItemTitleTextFlow = MBTextFlow.WordWrap;

            InitializePicker(model, null, Dorladex.Resources.Strings.Choose);

            // Called last, after Header, the item font settings and InitializePicker have been
            // set.
            base.OnInitialized();
        }

        /// <summary>
        /// The base calls this to get its table; here it is a table of strings.
        /// </summary>
        protected override TableView<object> CreateTable()
        {
            return new ChooseStringTableView();
        }
    }
}

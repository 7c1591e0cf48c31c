/*
 * Popup for picking a date. A DatePicker is two-way bound to the view model's Date, a Done button
 * runs DoneCommand, and a Cancel button on the left bar runs CancelCommand.
 */
using Android.App;
using Android.Content.PM;
using Dorladex.Controls;
using Dorladex.Data;
using Dorladex.ViewModels.Billers;

namespace Dorladex.Controllers.Billers
{
    [Activity(Name = "com.dorladex.android.billers.ChooseProofDateActivity", ScreenOrientation = ScreenOrientation.Portrait)]
    class ChooseProofDateController : PopupController
    {
        public ChooseProofDateController() : base(new ChooseProofDateViewModel())
        {
        }

        protected override void OnInitialized()
        {
            var model = GetViewModel<ChooseProofDateViewModel>();

            // Falls back to the generic Choose text when the view model has no Description.
            Title = model.Description ?? Dorladex.Resources.Strings.Choose;

            AddLeftBarButton(new NavigationBarTextButton { Command = model.CancelCommand, Text = Dorladex.Resources.Strings.CommandCancel });

            DatePicker editor = new DatePicker { SelectedDateBinding = new Binding(model, "Date", BindingMode.TwoWay) };

            RootGrid root = new RootGrid { Padding = MBThickness.Empty };
            // This star row and the last one have equal weight, so the picker and button are
            // centred vertically.
            root.Add(MBGridSizing.Star, 1);
            root.Add(MBGridSizing.Auto, editor);
            root.Add(MBGridSizing.Fixed, 40);
            // The button stretches across the width, with 20 above it and the page's right padding
            // below it.
            root.Add(MBGridSizing.Auto, MBGridAlignment.Stretch, new MBThickness(0, 20, 0, Paddings.PageRight), new Button(MBButtonStyle.Theme) { Command = model.DoneCommand, Text = Dorladex.Resources.Strings.CommandDone });
            root.Add(MBGridSizing.Star, 1);

            AddControlView(root);
        }
    }
}

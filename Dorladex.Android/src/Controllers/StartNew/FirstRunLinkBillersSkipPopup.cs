/*
 * Builds a popup with an error header image, a title, a details text bound to
 * FirstRunLinkBillersSkipViewModel, a full-width confirm button and a smaller "do it later" text
 * button. The two buttons run ConfirmCommand and SkipCommand. Dismissing the overlay also runs
 * ConfirmCommand.
 */
using Dorladex.Controls;
using Dorladex.Controls.Popups;
using Dorladex.Data;
using Dorladex.Resources;
using Dorladex.ViewModels;
using Dorladex.ViewModels.StartNew;

namespace Dorladex.Controllers.StartNew
{
    class FirstRunLinkBillersSkipPopup : DorladexPopup
    {
        #region Methods

        public FirstRunLinkBillersSkipPopup() : base(new FirstRunLinkBillersSkipViewModel())
        {
        }

        protected override void OnInitialized()
        {
            var viewModel = GetViewModel<FirstRunLinkBillersSkipViewModel>();

            // Build views.
            var formGrid = new FormGrid { Padding = new MBThickness(30f, 20f, 20f, 20f) };
            formGrid.Add(MBGridSizing.Auto, MBGridAlignment.Center, new ImageView("Images/popup_header_error"));
            formGrid.Add(MBGridSizing.Fixed, 20f);
            formGrid.Add(MBGridSizing.Auto, new Label { Font = Fonts.FontNormalBold, Text = Strings.LinkBillersSkipTitle, TextAlignment = MBTextAlignment.Center });
            formGrid.Add(MBGridSizing.Fixed, 15f);
            formGrid.Add(MBGridSizing.Auto, new Label { Font = Fonts.FontNormal, TextBinding = new Binding(viewModel, "Details"), TextAlignment = MBTextAlignment.Center, TextFlow = MBTextFlow.WordWrap });

            // The single Star column lets the confirm button fill the width. The row holding this
            // grid is fixed at 40 high.
            var confirmGrid = new HorizontalGrid { Padding = new MBThickness(0f, 40f, 0f, 40f) };
            confirmGrid.Add(MBGridSizing.Star, 1f, new Button(MBButtonStyle.Theme) { TextFont = Fonts.FontMediumNarrowBold, Command = viewModel.ConfirmCommand, Padding = new MBThickness(15f, 0f, 15f, 0f), Text = "Okay, let's do it!" });

            formGrid.Add(MBGridSizing.Fixed, 30f);
            formGrid.Add(MBGridSizing.Fixed, 40f, confirmGrid);
            formGrid.Add(MBGridSizing.Fixed, 20f);
            formGrid.Add(MBGridSizing.Auto, MBGridAlignment.Center, new TextButton { Font = Fonts.FontSmallBold, Text = Strings.CommandDoItLater, Command = viewModel.SkipCommand });

            // CancelCommand is ConfirmCommand rather than SkipCommand, so cancelling the overlay
            // acts like pressing "Okay, let's do it!".
            var overlay = new PopupOverlay { CancelCommand = viewModel.ConfirmCommand };
            overlay.AddControlView(formGrid);

            AddControlView(overlay);
        }

        #endregion
    }
}

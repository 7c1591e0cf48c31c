/*
 * Builds a popup about skipping biller linking: an error header image, a bold title, and
 * word-wrapped details bound to the view model's Details. Below them sit a full-width theme button
 * and a Do It Later text button. The main button and the overlay's cancel both run ConfirmCommand,
 * so dismissing the overlay acts like pressing the main button; only the text button runs
 * SkipCommand. All controls go into one FormGrid, which is wrapped in a PopupOverlay and added as
 * the popup's single view.
 */
using Dorladex.Controls;
using Dorladex.Controls.Popups;
using Dorladex.Data;
using Dorladex.Resources;
using Dorladex.ViewModels;
using Dorladex.ViewModels.Start;
using Android.Content.PM;
using Android.App;
using Android.Graphics;

namespace Dorladex.Controllers.Start
{
    internal class LinkBillersSkipPopup : DorladexPopup
    {

        public LinkBillersSkipPopup()
            : base(new LinkBillersSkipViewModel())
        {

        }

        protected override void OnInitialized()
        {
            var viewModel = GetViewModel<LinkBillersSkipViewModel>();

            var controlGrid = new FormGrid
            {
                Padding = new MBThickness(30, 20, 20, 20)
            };

            controlGrid.Add(MBGridSizing.Auto, MBGridAlignment.Center, new ImageView("Images/popup_header_error"));
            controlGrid.Add(MBGridSizing.Fixed, 20);
            controlGrid.Add(MBGridSizing.Auto, new Label
            {
                Font = Fonts.FontNormalBold,
                Text = Strings.LinkBillersSkipTitle,
                TextAlignment = MBTextAlignment.Center
            });
            controlGrid.Add(MBGridSizing.Fixed, 15);
            // Word wrap lets a long Details text span several lines instead of widening the popup.
            controlGrid.Add(MBGridSizing.Auto, new Label
            {
                Font = Fonts.FontNormal,
                TextBinding = new Binding(viewModel, "Details"),
                TextAlignment = MBTextAlignment.Center,
                TextFlow = MBTextFlow.WordWrap
            });

            // The button takes the only Star 1 column, so it spans the full width left by the
            // padding.
            var closeActionsGrid = new HorizontalGrid
            {
                Padding = new MBThickness(0, 40, 0, 40)
            };
            closeActionsGrid.Add(MBGridSizing.Star, 1, new Button(MBButtonStyle.Theme)
            {
                TextFont = Fonts.FontMediumNarrowBold,
                Command = viewModel.ConfirmCommand,
                Padding = new MBThickness(15, 0, 15, 0),
                Text = Strings.CommandGotIt
            });

            controlGrid.Add(MBGridSizing.Fixed, 30);
            // This row is fixed at 40, so the button grid inside it stays 40 high whatever its own
            // padding.
            controlGrid.Add(MBGridSizing.Fixed, 40, closeActionsGrid);
            controlGrid.Add(MBGridSizing.Fixed, 20);
            controlGrid.Add(MBGridSizing.Auto, MBGridAlignment.Center, new TextButton
            {
                Font = Fonts.FontSmallBold,
                Text = Strings.CommandDoItLater,
                Command = viewModel.SkipCommand
            });

            // Cancelling the overlay runs ConfirmCommand, the same command as the main button, not
            // SkipCommand.
            var setupPopupOverlay = new PopupOverlay
            {
                CancelCommand = viewModel.ConfirmCommand
            };

            setupPopupOverlay.AddControlView(controlGrid);
            AddControlView(setupPopupOverlay);
        }
    }
}

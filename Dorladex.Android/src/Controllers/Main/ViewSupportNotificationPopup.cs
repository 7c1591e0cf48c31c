/*
 * Builds a support-message alert bound to a ViewSupportNotificationViewModel. It shows a bold
 * subtitle, a short preview of the message content and a single button that runs
 * ViewMessageCommand. Everything sits under a themed header with a masked image and a bound title.
 * The close control is turned off, so ViewMessageCommand is the only action the layout offers.
 */
using Dorladex.ViewModels.Payments;
using Dorladex.Controls;
using Dorladex.Controls.Popups;
using Dorladex.Data;
using Dorladex.Resources;

namespace Dorladex.Controllers.Main
{
    /// <summary>
    /// Presents a popup that displays a support chat message indicator.
    /// </summary>
    class ViewSupportNotificationPopup : DorladexPopup
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ViewSupportNotificationPopup" /> class.
        /// </summary>
        public ViewSupportNotificationPopup()
            : base(new ViewSupportNotificationViewModel())
        {
        }

        /// <summary>
        /// Called when the controller is initialized.
        /// </summary>
        protected override void OnInitialized()
        {
            var viewModel = GetViewModel<ViewSupportNotificationViewModel>();

            var content = new FormGrid
            {
                Padding = new MBThickness(30, 20, 20, 20)
            };

            content.Add(
                MBGridSizing.Auto,
                new Label
                {
                    Font = Fonts.FontSmallBold,
                    TextAlignment = MBTextAlignment.Center,
                    TextBinding = new Binding(viewModel, "Subtitle")
                }
            );

            content.Add(MBGridSizing.Fixed, 15);
            // The preview wraps to at most 3 lines and truncates the last one, so a long message
            // cannot grow the popup past three lines of text.
            content.Add(
                MBGridSizing.Auto,
                new Label
                {
                    Font = Fonts.FontSmall,
                    TextAlignment = MBTextAlignment.Center,
                    TextBinding = new Binding(viewModel, "Content"),
                    TextWrappingMaximumLines = 3,
                    TextFlow = MBTextFlow.WordWrapAndTruncateLastLine
                }
            );

            // Fixed 15-unit columns on both sides of the single Star column inset the button from
            // the edges.
            var buttonPanel = new HorizontalGrid();
            buttonPanel.Add(MBGridSizing.Fixed, 15);
            buttonPanel.Add(
                MBGridSizing.Star,
                1,
                new Button(MBButtonStyle.Theme)
                {
                    Command = viewModel.ViewMessageCommand,
                    TextFont = Fonts.FontMediumNarrowBold,
                    Text = Strings.CommandViewMessage
                }
            );

            buttonPanel.Add(MBGridSizing.Fixed, 15);

            content.Add(MBGridSizing.Fixed, 20);
            content.Add(MBGridSizing.Fixed, 40, buttonPanel);

            // AddMask(Colors.White) is applied to the image before it is handed to the overlay.
            var headerImage = new MBImage("Images/header_support_followup");
            headerImage.AddMask(Colors.White);

            // The header image shows only on tall devices. Unlike the payment popups, no
            // thin-header or wide setting is applied here.
            var overlay = new ThemedPopupOverlay
            {
                Image = headerImage,
                IsCloseVisible = false,
                IsImageVisible = DeviceInfo.IsTall,
                TitleBinding = new Binding(viewModel, "Title")
            };

            overlay.AddControlView(content);

            AddControlView(overlay);
        }
    }
}

/*
 * Builds a prompt asking the user to turn on notifications, laid out from a
 * NotificationsUpsellViewModel. A centred message sits above a row with an enable button and a "no
 * thanks" button, followed by a remind-later text link. Each button only forwards to
 * EnableCommand, DismissCommand or RemindCommand, so the popup keeps no state of its own. The
 * content goes under a themed overlay that shows a header image and a bound title, with its close
 * control turned off.
 */
using Dorladex.ViewModels.Main;
using Dorladex.Controls;
using Dorladex.Controls.Popups;
using Dorladex.Data;
using Dorladex.Resources;

namespace Dorladex.Controllers.Main
{
    /// <summary>
    /// Presents a popup that prompts user to enable notifications.
    /// </summary>
    class NotificationsUpsellPopup : DorladexPopup
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="NotificationsUpsellPopup" /> class.
        /// </summary>
        public NotificationsUpsellPopup()
            : base(new NotificationsUpsellViewModel())
        {
        }

        /// <summary>
        /// Called when the controller is initialized.
        /// </summary>
        protected override void OnInitialized()
        {
            var viewModel = GetViewModel<NotificationsUpsellViewModel>();

            // The left padding of 40 is double the 20 used on the top, right and bottom.
            var content = new FormGrid
            {
                Padding = new MBThickness(40, 20, 20, 20)
            };

            content.Add(
                MBGridSizing.Auto,
                new Label
                {
                    Font = Fonts.FontNormal,
                    TextBinding = new Binding(viewModel, "Message"),
                    TextAlignment = MBTextAlignment.Center
                }
            );

            // Both buttons are Star-sized with weight 1, so they split whatever width remains
            // after the fixed 15-unit gap equally.
            var buttonPanel = new HorizontalGrid();
            buttonPanel.Add(
                MBGridSizing.Star,
                1,
                new Button(MBButtonStyle.Theme)
                {
                    TextFont = Fonts.FontMediumNarrowBold,
                    Command = viewModel.EnableCommand,
                    Padding = new MBThickness(15, 0, 15, 0),
                    Text = Strings.CommandEnable
                }
            );

            buttonPanel.Add(MBGridSizing.Fixed, 15);
            buttonPanel.Add(
                MBGridSizing.Star,
                1,
                new Button(MBButtonStyle.Gray)
                {
                    TextFont = Fonts.FontMediumNarrowBold,
                    Command = viewModel.DismissCommand,
                    Padding = new MBThickness(15, 0, 15, 0),
                    Text = Strings.CommandNoThanks
                }
            );

            // Rows stack top to bottom under the message: 20 of space, the 40-high button row,
            // another 20, then the remind-later link.
            content.Add(MBGridSizing.Fixed, 20);
            content.Add(MBGridSizing.Fixed, 40, buttonPanel);
            content.Add(MBGridSizing.Fixed, 20);
            // Visibility follows IsActionUpsell through InvertBooleanConverter, so the
            // remind-later link is shown when that flag is false.
            content.Add(
                MBGridSizing.Auto,
                MBGridAlignment.Center,
                new TextButton
                {
                    Command = viewModel.RemindCommand,
                    Font = Fonts.FontSmallBold,
                    Text = Strings.CommandRemindMeLater,
                    IsVisibleBinding = new Binding(viewModel, "IsActionUpsell", new InvertBooleanConverter())
                }
            );

            // With the close control off, the three buttons are the popup's only actions.
            var headerImage = new ThemedPopupOverlay
            {
                Image = new MBImage("Images/header_email_upsell"),
                IsCloseVisible = false,
                IsImageVisible = true,
                TitleBinding = new Binding(viewModel, "Title")
            };

            headerImage.AddControlView(content);

            AddControlView(headerImage);
        }
    }
}

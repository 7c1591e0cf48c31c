/*
 * Builds a popup that explains how to turn on notifications in the platform settings: a
 * notifications image, a centered description, three illustrated steps and a Got it button. The
 * button and a cancel on the surrounding overlay both run the model's CloseCommand.
 */
using Android.App;
using Android.Content.PM;

using Dorladex.Controls;
using Dorladex.Controls.Popups;
using Dorladex.Data;
using Dorladex.Resources;
using Dorladex.ViewModels.Help;

namespace Dorladex.Controllers.Help
{
    internal class NotificationSettingsHelpPopup : DorladexPopup
    {
        public NotificationSettingsHelpPopup()
            : base(new NotificationSettingsHelpViewModel())
        {
        }

        protected override void OnInitialized()
        {
            NotificationSettingsHelpViewModel model = GetViewModel<NotificationSettingsHelpViewModel>();
            VerticalGrid content = new VerticalGrid();
            content.Padding = new MBThickness(20, 20, 15, 20);

            content.Add(MBGridSizing.Auto, MBGridAlignment.Center, new ImageView("Images/header_notifications_small"));
            // Fixed rows with no control act as vertical gaps: 20 units between the image and the
            // description, then 25 and 10 units between the later blocks.
            content.Add(MBGridSizing.Fixed, 20);
            content.Add(MBGridSizing.Auto, MBGridAlignment.Center, new Label
                {
                    Font = Fonts.FontSmall,
                    Text = Strings.NotificationsHelpDescription,
                    TextAlignment = MBTextAlignment.Center
                });
            content.Add(MBGridSizing.Fixed, 25);

            // The three steps appear in order: open settings, open the app, turn notifications on.
            content.Add(MBGridSizing.Auto, CreateItem("Images/platform_settings", Strings.NotificationsHelpStepSettings));
            content.Add(MBGridSizing.Fixed, 10);
            content.Add(MBGridSizing.Auto, CreateItem("Images/platform_app", Strings.NotificationsHelpStepApp));
            content.Add(MBGridSizing.Fixed, 10);
            content.Add(MBGridSizing.Auto, CreateItem("Images/platform_notifications", Strings.NotificationsHelpStepTurnOn));
            content.Add(MBGridSizing.Fixed, 25);

            // Stretched to the full width at a fixed height of 40 units.
            content.Add(MBGridSizing.Fixed, MBGridAlignment.Stretch, 40, new Button(MBButtonStyle.Theme)
                {
                    Command = model.CloseCommand,
                    TextFont = Fonts.FontMediumNarrowBold,
                    Padding = MBThickness.Empty,
                    Text = Strings.CommandGotIt
                });

            PopupOverlay overlay = new PopupOverlay();
            // Cancelling the overlay runs the same CloseCommand as the button, so both ways of
            // dismissing close the popup.
            overlay.CancelCommand = model.CloseCommand;
            overlay.AddControlView(content);
            AddControlView(overlay);
        }

        /// <summary>
        /// Lays out one step: a 20-unit margin, the step icon at its natural size, a 10-unit gap,
        /// the text taking the remaining width and wrapping, then another 20-unit margin.
        /// </summary>
        private HorizontalGrid CreateItem(string image, string text)
        {
            HorizontalGrid row = new HorizontalGrid();

            row.Add(MBGridSizing.Fixed, 20);
            row.Add(MBGridSizing.Auto, MBGridAlignment.Start, new ImageView(image));
            row.Add(MBGridSizing.Fixed, 10);
            row.Add(MBGridSizing.Star, MBGridAlignment.Start, 1, new Label
                {
                    Font = Fonts.FontSmall,
                    Text = text,
                    TextFlow = MBTextFlow.WordWrap
                });
            row.Add(MBGridSizing.Fixed, 20);

            return row;
        }
    }
}

/*
 * Builds a payment notification popup for a ViewPaymentNotificationViewModel that switches on a
 * single IsReady flag. While IsReady is false a spinner shows; once it is true, the subtitle,
 * content, optional learn-more link and two buttons appear instead. Both views sit as auto-sized
 * rows of one vertical grid inside a themed overlay whose title is bound to the view model. The
 * link and buttons forward to HelpCommand, ActionCommand and CloseCommand; the popup only lays out
 * and binds.
 */
using Dorladex.ViewModels.Payments;
using Dorladex.Controls;
using Dorladex.Controls.Popups;
using Dorladex.Data;
using Dorladex.Resources;

namespace Dorladex.Controllers.Main
{
    /// <summary>
    /// Presents a popup that displays notification in regards to a bill payment.
    /// </summary>
    class ViewPaymentNotificationPopup : DorladexPopup
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ViewPaymentNotificationPopup" /> class.
        /// </summary>
        public ViewPaymentNotificationPopup()
            : base(new ViewPaymentNotificationViewModel())
        {
        }

        /// <summary>
        /// Called when the controller is initialized.
        /// </summary>
        protected override void OnInitialized()
        {
            // Here the view model is used only for the title; each Create method fetches it again.
            var viewModel = GetViewModel<ViewPaymentNotificationViewModel>();

            // The notification view is added first and the loading view second. Their visibility
            // bindings on IsReady are opposite, so only one shows at a time.
            var contentView = new VerticalGrid();
            contentView.Add(MBGridSizing.Auto, CreateNotificationContent());
            contentView.Add(MBGridSizing.Auto, CreateLoadingContent());

            // The header image shows only on tall devices, short devices get a thin header and
            // narrow ones a wide overlay. These values are read when the popup initializes.
            var overlay = new ThemedPopupOverlay
            {
                Image = new MBImage("Images/header_receipt_followup"),
                IsCloseVisible = false,
                IsImageVisible = DeviceInfo.IsTall,
                IsThinHeader = DeviceInfo.IsShort,
                IsWide = DeviceInfo.IsNarrow,
                TitleBinding = new Binding(viewModel, "Title")
            };

            overlay.AddControlView(contentView);

            AddControlView(overlay);
        }

        /// <summary>
        /// Creates a control that presents loading indicator.
        /// </summary>
        /// <returns>A new instance of a <see cref="Control" />.</returns>
        private Control CreateLoadingContent()
        {
            var viewModel = GetViewModel<ViewPaymentNotificationViewModel>();

            // Both this grid and its ProgressCircle bind to IsReady through
            // InvertBooleanConverter, so they hide together once IsReady becomes true.
            var overlay = new FormGrid
            {
                IsVisibleBinding = new Binding(viewModel, "IsReady", new InvertBooleanConverter()),
                Padding = new MBThickness(60, 20, 60, 20)
            };

            // MBMetrics.Scale(45) sizes the square spinner from a base value of 45.
            overlay.Add(MBGridSizing.Auto, MBGridAlignment.Center, new ProgressCircle
            {
                IsVisibleBinding = new Binding(viewModel, "IsReady", new InvertBooleanConverter()),
                SquareSize = MBMetrics.Scale(45)
            });

            return overlay;
        }

        /// <summary>
        /// Creates a control that presents the notification subtitle and content.
        /// </summary>
        /// <returns>A new instance of a <see cref="Control" />.</returns>
        private Control CreateNotificationContent()
        {
            var viewModel = GetViewModel<ViewPaymentNotificationViewModel>();

            // Shown only when IsReady is true, the mirror image of the loading view's binding.
            var content = new FormGrid
            {
                IsVisibleBinding = new Binding(viewModel, "IsReady"),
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
            content.Add(
                MBGridSizing.Auto,
                new Label
                {
                    Font = Fonts.FontSmall,
                    TextAlignment = MBTextAlignment.Center,
                    TextBinding = new Binding(viewModel, "Content")
                }
            );

            // The learn-more link and its 18-unit and 10-unit spacers hide together when
            // HasHelpTopic is false.
            var helpView = new VerticalGrid
            {
                IsVisibleBinding = new Binding(viewModel, "HasHelpTopic")
            };

            helpView.Add(MBGridSizing.Fixed, 18);
            helpView.Add(MBGridSizing.Auto, MBGridAlignment.Center, new TextButton
            {
                Command = viewModel.HelpCommand,
                Font = Fonts.FontSmallBold,
                Text = Strings.CommandLearnMore
            });

            helpView.Add(MBGridSizing.Fixed, 10);

            content.Add(MBGridSizing.Auto, helpView);

            // The primary button's label comes from ActionText and it runs ActionCommand. The gray
            // button always reads Okay and runs CloseCommand.
            var buttonPanel = new HorizontalGrid();
            buttonPanel.Add(
                MBGridSizing.Star,
                1,
                new Button(MBButtonStyle.Theme)
                {
                    Command = viewModel.ActionCommand,
                    TextFont = Fonts.FontMediumNarrowBold,
                    TextBinding = new Binding(viewModel, "ActionText")
                }
            );

            // The fixed 15-unit gap sits between two Star columns of weight 1, so both buttons get
            // equal widths.
            buttonPanel.Add(MBGridSizing.Fixed, 15);
            buttonPanel.Add(
                MBGridSizing.Star,
                1,
                new Button(MBButtonStyle.Gray)
                {
                    Command = viewModel.CloseCommand,
                    TextFont = Fonts.FontMediumNarrowBold,
                    Text = Strings.CommandOkay
                }
            );

            // A 15-unit spacer and then the 40-high button row close off the content.
            content.Add(MBGridSizing.Fixed, 15);
            content.Add(MBGridSizing.Fixed, 40, buttonPanel);

            return content;
        }
    }
}

/*
 * Builds a full-screen upsell popup on a background image: a logo and title row, a header image,
 * an intro sentence, three icon-and-text feature rows and a Go button wired to the view model's
 * NextCommand. The view model's IsSplitTestHomeScreenV2 flag chooses every piece of visible text
 * and the order of the feature rows. Each label gets plain Text rather than a binding, so the
 * variant is fixed once OnInitialized has run. Tap-outside cancel and the close button are both
 * turned off, so the Go button is the only way out that this layout itself offers.
 */
using Dorladex.ViewModels.Billers;

namespace Dorladex.Controllers.Billers
{
    class SuggestionUpsellPopup : DorladexPopup
    {
        /// <summary>
        /// The base receives a new SuggestionUpsellViewModel, and OnInitialized asks GetViewModel
        /// for that same type, so the two must stay in step if either is changed.
        /// </summary>
        public SuggestionUpsellPopup()
            : base(new SuggestionUpsellViewModel())
        {
        }

        protected override void OnInitialized()
        {
            // The flag is read only while the layout is built here; a later change to
            // IsSplitTestHomeScreenV2 does not swap any text or reorder the rows already added.
            var viewModel = GetViewModel<SuggestionUpsellViewModel>();

            // The outer column has 20 units of padding on every side, and its rows stack top to
            // bottom in the order that Add is called.
            var grid = new Controls.VerticalGrid { Padding = new Controls.MBThickness(20.0f, 20.0f, 20.0f, 20.0f) };

            var hGrid = new Controls.HorizontalGrid();
            hGrid.Add(Controls.MBGridSizing.Auto, Controls.MBGridAlignment.Center, new Controls.ImageView("Images/logo_white"));
            // An Add with only a Fixed size and no view inserts an empty gap of that size; the
            // same pattern separates the rows and columns throughout this method.
            hGrid.Add(Controls.MBGridSizing.Fixed, 15.0f);
            hGrid.Add(Controls.MBGridSizing.Auto, Controls.MBGridAlignment.Center, new Controls.Label { Font = Controls.Fonts.FontLargeNarrowBold, Text = viewModel.IsSplitTestHomeScreenV2 ? "Prism Pay" : "Prism Sync", TextColor = Controls.Colors.WhiteText });
            grid.Add(Controls.MBGridSizing.Auto, Controls.MBGridAlignment.Center, hGrid);
            grid.Add(Controls.MBGridSizing.Fixed, 15.0f);
            grid.Add(Controls.MBGridSizing.Auto, Controls.MBGridAlignment.Center, new Controls.ImageView("Images/suggestion_upsell_header"));
            grid.Add(Controls.MBGridSizing.Fixed, 15.0f);
            // The intro label wraps and is centred, so either variant's sentence can span several
            // lines without being cut off.
            grid.Add(Controls.MBGridSizing.Auto, new Controls.Label { Font = Controls.Fonts.FontNormal, Text = viewModel.IsSplitTestHomeScreenV2 ? "Pay your bill with Prism!" : "Sync your biller with Prism to magically view:", TextAlignment = Controls.MBTextAlignment.Center, TextColor = Controls.Colors.WhiteText, TextFlow = Controls.MBTextFlow.WordWrap });

            // Each feature bar has a 10-unit margin, an Auto icon, a 20-unit gap, a Star label of
            // weight 1 and a closing 10-unit margin. The label takes whatever width is left: in a
            // 300-wide bar with a 40-wide icon it gets 300-10-40-20-10 = 220 and wraps within
            // that.
            var balanceBar = new Controls.HorizontalGrid();
            balanceBar.Add(Controls.MBGridSizing.Fixed, 10.0f);
            balanceBar.Add(Controls.MBGridSizing.Auto, Controls.MBGridAlignment.Center, new Controls.ImageView("Images/suggestion_upsell_balance"));
            balanceBar.Add(Controls.MBGridSizing.Fixed, 20.0f);
            balanceBar.Add(Controls.MBGridSizing.Star, Controls.MBGridAlignment.Center, 1.0f, new Controls.Label { Font = Controls.Fonts.FontSmall, Text = viewModel.IsSplitTestHomeScreenV2 ? "See your latest balance" : "Exact balance every month", TextColor = Controls.Colors.WhiteText, TextFlow = Controls.MBTextFlow.WordWrap });
            balanceBar.Add(Controls.MBGridSizing.Fixed, 10.0f);

            // The due-date bar uses the same column layout as the balance bar, with only the icon
            // and text changed.
            var dueDateBar = new Controls.HorizontalGrid();
            dueDateBar.Add(Controls.MBGridSizing.Fixed, 10.0f);
            dueDateBar.Add(Controls.MBGridSizing.Auto, Controls.MBGridAlignment.Center, new Controls.ImageView("Images/suggestion_upsell_date"));
            dueDateBar.Add(Controls.MBGridSizing.Fixed, 20.0f);
            dueDateBar.Add(Controls.MBGridSizing.Star, Controls.MBGridAlignment.Center, 1.0f, new Controls.Label { Font = Controls.Fonts.FontSmall, Text = viewModel.IsSplitTestHomeScreenV2 ? "Same day confirmation!" : "Up-to-date due date", TextColor = Controls.Colors.WhiteText, TextFlow = Controls.MBTextFlow.WordWrap });
            dueDateBar.Add(Controls.MBGridSizing.Fixed, 10.0f);

            // The pay bar uses the same column layout again; its position in the list depends on
            // the variant below.
            var payBar = new Controls.HorizontalGrid();
            payBar.Add(Controls.MBGridSizing.Fixed, 10.0f);
            payBar.Add(Controls.MBGridSizing.Auto, Controls.MBGridAlignment.Center, new Controls.ImageView("Images/suggestion_upsell_pay"));
            payBar.Add(Controls.MBGridSizing.Fixed, 20.0f);
            payBar.Add(Controls.MBGridSizing.Star, Controls.MBGridAlignment.Center, 1.0f, new Controls.Label { Font = Controls.Fonts.FontSmall, Text = viewModel.IsSplitTestHomeScreenV2 ? "Completely free!" : "Pay bills with Prism for free!", TextColor = Controls.Colors.WhiteText, TextFlow = Controls.MBTextFlow.WordWrap });
            payBar.Add(Controls.MBGridSizing.Fixed, 10.0f);

            // Each bar is aligned Start inside this column, so the icons line up on one edge,
            // while the column itself is centred in the outer grid.
            var alignedGrid = new Controls.VerticalGrid();

            // The V2 variant lists pay, balance and due date; the other lists balance, due date
            // and pay. Both put a 15-unit gap between rows.
            if (viewModel.IsSplitTestHomeScreenV2)
            {
                alignedGrid.Add(Controls.MBGridSizing.Auto, Controls.MBGridAlignment.Start, payBar);
                alignedGrid.Add(Controls.MBGridSizing.Fixed, DeviceInfo.IsTall ? 15.0f : 15.0f);
                alignedGrid.Add(Controls.MBGridSizing.Auto, Controls.MBGridAlignment.Start, balanceBar);
                alignedGrid.Add(Controls.MBGridSizing.Fixed, DeviceInfo.IsTall ? 15.0f : 15.0f);
                alignedGrid.Add(Controls.MBGridSizing.Auto, Controls.MBGridAlignment.Start, dueDateBar);
            }
            else
            {
                alignedGrid.Add(Controls.MBGridSizing.Auto, Controls.MBGridAlignment.Start, balanceBar);
                alignedGrid.Add(Controls.MBGridSizing.Fixed, DeviceInfo.IsTall ? 15.0f : 15.0f);
                alignedGrid.Add(Controls.MBGridSizing.Auto, Controls.MBGridAlignment.Start, dueDateBar);
                alignedGrid.Add(Controls.MBGridSizing.Fixed, DeviceInfo.IsTall ? 15.0f : 15.0f);
                alignedGrid.Add(Controls.MBGridSizing.Auto, Controls.MBGridAlignment.Start, payBar);
            }

            // 30-unit gaps set the feature block apart from the intro text above and the button
            // below.
            grid.Add(Controls.MBGridSizing.Fixed, 30.0f);
            grid.Add(Controls.MBGridSizing.Auto, Controls.MBGridAlignment.Center, alignedGrid);
            grid.Add(Controls.MBGridSizing.Fixed, 30.0f);
            // The button is aligned End with no background, border or padding, so only its image
            // and "Go" text show; press feedback comes only from ImagePressColor and
            // TextPressColor.
            grid.Add(Controls.MBGridSizing.Auto, Controls.MBGridAlignment.End, new Controls.Button(Controls.MBButtonStyle.None)
            {
                BackgroundColor = Controls.Colors.Transparent,
                BackgroundPressColor = Controls.Colors.Transparent,
                BorderThickness = Controls.MBThickness.Empty,
                Command = viewModel.NextCommand,
                ContentAlignment = Controls.MBTextAlignment.Right,
                Image = new Controls.MBImage("Images/command_next_medium"),
                ImageColor = Controls.Colors.White,
                ImagePressColor = Controls.MBColor.FromRgb(0x22A4E1),
                Padding = Controls.MBThickness.Empty,
                Text = "Go",
                TextColor = Controls.Colors.WhiteText,
                TextFont = Controls.Fonts.FontMediumLargeNarrowBold,
                TextPressColor = Controls.MBColor.FromRgb(0x22A4E1)
            });

            var view = new Controls.Popups.PopupOverlay
            {
                IsCancelOnTapOutsideEnabled = false,
                IsCloseVisible = false,
                OverlayBackgroundImage = new Controls.MBImage("Images/background_start_new_blue")
            };

            // The content grid goes inside the overlay, and the overlay is the popup's single
            // control view.
            view.AddControlView(grid);
            AddControlView(view);
        }
    }
}

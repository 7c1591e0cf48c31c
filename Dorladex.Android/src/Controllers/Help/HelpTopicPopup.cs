/*
 * Builds a popup that shows one help topic taken from a HelpTopicViewModel. OnInitialized stacks a
 * subject label, a framed web view with the topic's markup and an OK button in a grid, then wraps
 * that grid in a sticky overlay. Every text and colour is bound to the view model, so the popup
 * shows whatever topic the view model holds. The OK button and the overlay's cancel both route to
 * the same close command.
 */
using Dorladex.Controls;
using Dorladex.Controls.Popups;
using Dorladex.Data;
using Dorladex.Resources;
using Dorladex.ViewModels;
using Dorladex.ViewModels.Help;

namespace Dorladex.Controllers.Help
{
    /// <summary>
    /// Popup showing one help topic: a subject, the topic text rendered from Markdown, and an OK
    /// button whose colours can be set per topic.
    /// </summary>
    internal class HelpTopicPopup : DorladexPopup
    {
        /// <summary>
        /// Set once in OnInitialized; holds the web view that shows the rendered topic.
        /// </summary>
        private WebView web;

        /// <summary>
        /// Each popup gets its own view model, which OnInitialized reads back through GetViewModel.
        /// </summary>
        public HelpTopicPopup() : base(new HelpTopicViewModel())
        {
        }

        protected override void OnInitialized()
        {
            HelpTopicViewModel viewModel = GetViewModel<HelpTopicViewModel>();
            
            // Navigation from inside the topic is passed to the view model's NavigateCommand.
            this.web = new WebView
            { 
                BackgroundColor = Colors.InputFieldInOverlayBackground,                
                NavigateCommand = viewModel.NavigateCommand,
                Padding = new MBThickness(10, 13, 10, 13)
            };
            // Content is Markdown and is turned into markup before the web view shows it.
            this.web.MarkupBinding = new Binding(viewModel, nameof(viewModel.Content), new MarkdownToMarkupConverter());

            FormGrid contentGrid = new FormGrid
            {
                Padding = new MBThickness(25, 0, 20, 0)
            };

            contentGrid.Add(MBGridSizing.Auto, new Label
            {
                Font = Fonts.FontMediumLargeNarrowBold,
                TextAlignment = MBTextAlignment.Center,
                TextBinding = new Binding(viewModel, nameof(viewModel.Subject)),
                TextFlow = MBTextFlow.WordWrap
            });

            contentGrid.Add(MBGridSizing.Fixed, 20);

            // The one-unit border rows above and below frame the web view between the subject and
            // the button.
            contentGrid.Add(MBGridSizing.Fixed, 1, new Border
            {
                BackgroundColor = Colors.InputFieldBorder,
                BorderThickness = MBThickness.Empty
            });

            // Fixed height of 275 so long topics scroll inside the web view instead of growing the
            // popup.
            contentGrid.Add(MBGridSizing.Fixed, 275, this.web);

            contentGrid.Add(MBGridSizing.Fixed, 1, new Border
            {
                BackgroundColor = Colors.InputFieldBorder,
                BorderThickness = MBThickness.Empty,
            });

            contentGrid.Add(MBGridSizing.Fixed, 20);
            // The button colours come from colour text on the view model, each converted by a
            // ColorTextToColorConverter built with a theme colour, so they can differ per topic.
            contentGrid.Add(MBGridSizing.Fixed, MBGridAlignment.Center, 40, new Button(MBButtonStyle.Theme)
            {
                BackgroundColorBinding = new Binding(viewModel, nameof(viewModel.ButtonColor), new ColorTextToColorConverter(Colors.Theme)),
                BackgroundPressColorBinding = new Binding(viewModel, nameof(viewModel.ButtonPressColor), new ColorTextToColorConverter(Colors.ThemeDark)),
                Command = viewModel.CloseCommand,
                MinWidth = MBMetrics.Scale(175),
                Padding = new MBThickness(15, 25, 15, 25),
                Sound = null,
                Text = Strings.OK,
                TextColorBinding = new Binding(viewModel, nameof(viewModel.ButtonTextColor), new ColorTextToColorConverter(Colors.WhiteText)),
                TextFont = Fonts.FontMediumNarrowBold
            });

            VerticalGrid overlayGrid = new VerticalGrid();
            overlayGrid.Add(MBGridSizing.Auto, contentGrid);

            // Tapping outside does not cancel; the close button and OK both end in CloseCommand.
            PopupOverlay overlay = new PopupOverlay
            {
                CancelCommand = viewModel.CloseCommand,
                IsCancelOnTapOutsideEnabled = false,
                IsCloseVisible = true,
                IsSticky = true
            };            
            overlay.AddControlView(overlayGrid);

            AddControlView(overlay);
        }
    }
}

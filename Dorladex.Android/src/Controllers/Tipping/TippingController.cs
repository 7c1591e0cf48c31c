/*
 * Builds the portrait tipping screen as one vertical grid inside a scroll view, wiring each
 * control to a TippingViewModel through bindings and commands. The constructor sets a default
 * status bar color, and OnInitialized may replace it by tipping type before calling the Add
 * helpers in a fixed order that sets the top-to-bottom layout. Each helper reads the same view
 * model through GetViewModel and appends its rows, ending each section with a fixed spacer. Sizes
 * shrink on devices reported as short, small or narrow.
 */
namespace Dorladex.Controllers.Tipping
{
    using Android.App;
    using Android.Content.PM;
    using Dorladex.Controls;
    using Dorladex.Controls.Specialized;
    using Dorladex.Data;
    using Dorladex.Resources;
    using Dorladex.ViewModels.Tipping;

    /// <summary>Provides a controller for performing all necessary logic in the Tipping view.</summary>
    [Activity(Name = "com.dorladex.android.tipping.TippingActivity", ScreenOrientation = ScreenOrientation.Portrait)]
    internal class TippingController : DorladexController
    {
        // VARIABLES

        private static readonly int vPadding = DeviceInfo.IsShort ? 5 : 10;
        /// <summary>
        /// Static readonly, so both spacings are picked once per process: 5 and 6 units on short
        /// devices, 10 and 16 otherwise.
        /// </summary>
        private static readonly int vPadding2 = DeviceInfo.IsShort ? 6 : 16;

        // CONSTRUCTORS

        /// <summary>Initializes a new instance of the <see cref="TippingController"/> class.</summary>
        public TippingController() : base(new TippingViewModel())
        {
            // Default for every tipping type; OnInitialized may overwrite it once the view model
            // knows its type.
            this.IsNavigationBarHidden = true;
            this.StatusBarColor = Colors.TippingSpaceBlackBackground;
        }

        // METHODS

        /// <summary>Called when the view model has been loaded.</summary>
        protected override void OnInitialized()
        {
            // The view model is expected to be initialized by now, so its type flags are readable
            // here.
            TippingViewModel viewModel = this.GetViewModel<TippingViewModel>();

            // Set the status bar color based on the tipping type.
            if (viewModel.IsCharity)
            {
                // Because of the else-if, IsCharity wins when both type flags are set and the
                // default color stays when neither is.
                this.StatusBarColor = Colors.TippingFeedingAmericaBackground;
            }
            else if (viewModel.IsAnimalHumaneSociety)
            {
                this.StatusBarColor = Colors.TippingAnimalHumaneSocietyBackground;
            }

            // Rows are stacked in the order the helpers below add them.
            VerticalGrid content = new VerticalGrid();

            // Add the main components.
            this.AddHeader(content);
            this.AddDetails(content);
            // Options are added before the account picker, so the slider and amount buttons appear
            // above the payment account row despite the method order in this class.
            this.AddOptions(content);
            this.AddAccountPicker(content);
            this.AddButtons(content);

            // Add the content into a scrolling context.
            ScrollView scrollingContent = new ScrollView();
            // Wrapping in a scroll view lets the full column stay reachable on short screens where
            // it may not fit.
            scrollingContent.AddControlView(content);

            // Add the control to this controller.
            this.AddControlView(scrollingContent);
        }

        private void AddHeader(Grid content)
        {
            TippingViewModel viewModel = this.GetViewModel<TippingViewModel>();
            // Auto sizing lets the header take whatever height its content needs; the title
            // switches strings by tipping type.
            content.Add(MBGridSizing.Auto, new TippingHeader()
            {
                StepBinding = new Binding(viewModel, nameof(viewModel.Step)),
                TippingTypeBinding = new Binding(viewModel, nameof(viewModel.TippingType)),
                HelpCommand = viewModel.HelpCommand,
                Title = viewModel.IsAnimalHumaneSociety ? Strings.TippingAnimalHeaderTitle : Strings.TipUpsellTitle
            });
            // The larger spacer separates the header from the details.
            content.Add(MBGridSizing.Fixed, vPadding2);
        }

        private void AddDetails(Grid content)
        {
            TippingViewModel viewModel = this.GetViewModel<TippingViewModel>();

            // Add the details.
            MBFont titleFont = Fonts.FontLargeBold;
            // Either named tipping type drops the large title font to a smaller bold one, and
            // further still on short devices.
            if (viewModel.IsCharity || viewModel.IsAnimalHumaneSociety)
            {
                titleFont = DeviceInfo.IsShort ? Fonts.FontNormalBold : Fonts.FontMediumBold;
            }
            // The title label's text comes from the view model, so a later TitleText change is
            // shown without rebuilding the grid.
            content.Add(MBGridSizing.Auto, MBGridAlignment.Center, new Label()
            {
                TextAlignment = MBTextAlignment.Center,
                Padding = new MBThickness(0f, 16f, 0f, 16f),
                Font = titleFont,
                TextBinding = new Binding(viewModel, nameof(viewModel.TitleText))
            });
            content.Add(MBGridSizing.Auto, MBGridAlignment.Center, new Label()
            {
                TextColor = Colors.GrayText,
                Font = Fonts.FontNormal,
                TextBinding = new Binding(viewModel, nameof(viewModel.DetailsText)),
                Padding = new MBThickness(0f, 10f, 0f, 10f)
            });
            content.Add(MBGridSizing.Fixed, vPadding);
        }

        private void AddAccountPicker(Grid content)
        {
            TippingViewModel viewModel = this.GetViewModel<TippingViewModel>();

            // One tappable row shows the chosen account's title and details and runs
            // ChangeAccountCommand; PlaceholderText is set for when no account title is bound.
            content.Add(MBGridSizing.Auto, new FormButton()
            {
                Command = viewModel.ChangeAccountCommand,
                TextBinding = new Binding(viewModel, nameof(viewModel.SelectedAccountTitle)),
                SubtitleBinding = new Binding(viewModel, nameof(viewModel.SelectedAccountDetails)),
                SubtitleColor = Colors.GrayText,
                SubtitleFont = Fonts.FontSmall,
                SubtitlePressColor = Colors.GrayText,
                PlaceholderText = Strings.SubscriptionPaymentAccount
            });
            content.Add(MBGridSizing.Fixed, vPadding2);

        }

        private void AddOptions(Grid content)
        {
            TippingViewModel viewModel = this.GetViewModel<TippingViewModel>();

            // Build the slider and options.
            HorizontalGrid sliderContainer = new HorizontalGrid();
            // Fixed 26-unit margins on both sides leave the star column with all remaining width
            // for the slider.
            sliderContainer.Add(MBGridSizing.Fixed, 26f);
            // The two-way value binding writes slider movement back to TipAmount, the same
            // property the three option buttons read for their background color, so the slider and
            // buttons share one selected amount.
            sliderContainer.Add(MBGridSizing.Star, MBGridAlignment.Center, 1f, new Slider()
            {
                MaximumBinding = new Binding(viewModel, nameof(viewModel.MaximumAmount)),
                MinimumBinding = new Binding(viewModel, nameof(viewModel.MinimumAmount)),
                ScrubberColor = Colors.ThemeLight,
                TrackColor = Colors.GrayText,
                ScrubberValueVisible = false,
                FillTrack = true,
                ValueBinding = new Binding(viewModel, nameof(viewModel.TipAmount), BindingMode.TwoWay),
                ScrubberImage = viewModel.IsAnimalHumaneSociety ? new MBImage("Images/paw_slider") : null
            });
            sliderContainer.Add(MBGridSizing.Fixed, 26f);

            // Add the slider to the view.
            content.Add(MBGridSizing.Auto, sliderContainer);
            content.Add(MBGridSizing.Fixed, vPadding);

            // Build the option buttons.
            HorizontalGrid optionContainer = new HorizontalGrid();
            // A 40 or 60 unit size is used for both the row height and each button width.
            float buttonSize = DeviceInfo.IsShort ? 40f : 60f;

            // Option 1
            optionContainer.Add(MBGridSizing.Star, 1f);
            // Four star spacers of weight 1 around the three fixed buttons split the leftover
            // width into equal gaps, so the buttons stay evenly spaced at any screen width;
            // CornerRadius of half the size, 20 or 30, makes each button a circle.
            optionContainer.Add(MBGridSizing.Fixed, buttonSize, new Button()
            {
                BackgroundColorBinding = new Binding(viewModel, nameof(viewModel.TipAmount), new TipValueToColorConverter(viewModel.Option1Amount, Colors.GrayText, Colors.ThemeLight)),
                Command = viewModel.Option1Command,
                TextFont = DeviceInfo.IsSmall ? Fonts.FontNormalBold : Fonts.FontMediumBold,
                TextBinding = new Binding(viewModel, nameof(viewModel.Option1Text)),
                TextColor = Colors.White,
                BackgroundPressColor = Colors.Theme,
                CornerRadius = (buttonSize / 2f),
                BorderThickness = new MBThickness(0f, 0f, 0f, 0f)
            });

            // Option 2
            optionContainer.Add(MBGridSizing.Star, 1f);
            // Each option gets its own converter built with that option's amount, so the
            // background colors are computed separately per button from the one shared TipAmount.
            optionContainer.Add(MBGridSizing.Fixed, buttonSize, new Button()
            {
                BackgroundColorBinding = new Binding(viewModel, nameof(viewModel.TipAmount), new TipValueToColorConverter(viewModel.Option2Amount, Colors.GrayText, Colors.ThemeLight)),
                Command = viewModel.Option2Command,
                TextFont = DeviceInfo.IsNarrow ? Fonts.FontNormalBold : Fonts.FontMediumBold,
                TextBinding = new Binding(viewModel, nameof(viewModel.Option2Text)),
                TextColor = Colors.White,
                BackgroundPressColor = Colors.Theme,
                CornerRadius = (buttonSize / 2f),
                BorderThickness = new MBThickness(0f, 0f, 0f, 0f)
            });

            // Option 3
            optionContainer.Add(MBGridSizing.Star, 1f);
            optionContainer.Add(MBGridSizing.Fixed, buttonSize, new Button()
            {
                BackgroundColorBinding = new Binding(viewModel, nameof(viewModel.TipAmount), new TipValueToColorConverter(viewModel.Option3Amount, Colors.GrayText, Colors.ThemeLight)),
                Command = viewModel.Option3Command,
                TextFont = DeviceInfo.IsNarrow ? Fonts.FontNormalBold : Fonts.FontMediumBold,
                TextBinding = new Binding(viewModel, nameof(viewModel.Option3Text)),
                TextColor = Colors.White,
                BackgroundPressColor = Colors.Theme,
                CornerRadius = (buttonSize / 2f),
                BorderThickness = new MBThickness(0f, 0f, 0f, 0f)
            });
            // The trailing spacer balances the leading one so the row stays centered.
            optionContainer.Add(MBGridSizing.Star, 1f);

            // Add the options.
            content.Add(MBGridSizing.Fixed, buttonSize, optionContainer);
            content.Add(MBGridSizing.Fixed, vPadding);

            // Add the dollar amount.
            content.Add(MBGridSizing.Auto, MBGridAlignment.Center, new Label()
            {
                TextColor = Colors.ThemeLight,
                Font = DeviceInfo.IsShort ? Fonts.FontMediumLargeBold : Fonts.FontLargeBold,
                TextBinding = new Binding(viewModel, nameof(viewModel.TipText))
            });
            content.Add(MBGridSizing.Fixed, vPadding);
        }

        private void AddButtons(Grid content)
        {
            TippingViewModel viewModel = this.GetViewModel<TippingViewModel>();

            // Add the send tip button.
            content.Add(MBGridSizing.Auto, MBGridAlignment.Stretch, new MBThickness(0f, 30f, 0f, 30f), new Button(MBButtonStyle.Theme)
            {
                BackgroundColor = Colors.ThemeLight,
                Command = viewModel.TipCommand,
                TextFont = Fonts.FontMediumBold,
                Text = Strings.CommandSendTip,
                TextColor = Colors.White,
                BackgroundPressColor = Colors.Theme,
                IsProgressVisibleBinding = new Binding(viewModel, nameof(viewModel.IsBusy)),
                IsEnabledBinding = new Binding(viewModel, nameof(viewModel.IsBusy), new InvertBooleanConverter())
            });
            content.Add(MBGridSizing.Fixed, 8f);

            // Add the no thanks button.
            content.Add(MBGridSizing.Auto, MBGridAlignment.Center, new TextButton()
            {
                Command = viewModel.CloseCommand,
                Font = Fonts.FontNormalBold,
                Text = Strings.CommandNoThanks,
                TextColor = Colors.GrayText,
                TextPressColor = Colors.GrayText
            });
            content.Add(MBGridSizing.Fixed, 10f);
        }
    }
}

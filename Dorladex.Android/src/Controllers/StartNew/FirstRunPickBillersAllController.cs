/*
 * Builds a first-run screen where the user enters a zip code and then picks suggested billers
 * grouped by category. The view model's IsZipCodeVisible flag switches between the zip-code entry
 * area and a scrolling category list. Categories render through nested item providers:
 * OnRenderCategory builds each category, and OnRenderSuggestion builds each entry as either a
 * search button or a logo toggle. Both kinds of entry send taps to the category's SelectCommand.
 * The Next button runs OnNextClicked, which relies on the inputZip field and the setFocusOnZip
 * flag, so OnInitialized must have assigned inputZip before Next can be pressed.
 */
using System.Linq;
using Android.App;
using Android.Content.PM;
using Dorladex.Controls;
using Dorladex.Controls.Specialized;
using Dorladex.Data;
using Dorladex.ViewModels.StartNew;

namespace Dorladex.Controllers.StartNew
{
    /// <summary>
    /// The Activity attribute registers this controller under a fixed Android activity name and
    /// locks it to portrait.
    /// </summary>
    [Activity(Name = "com.dorladex.android.startnew.FirstRunPickBillersAllActivity", ScreenOrientation = ScreenOrientation.Portrait)]
    class FirstRunPickBillersAllController : DorladexController, IEntryPointController
    {
        /// <summary>
        /// Created in OnInitialized and shared by every logo toggle's image binding, so suggestions
        /// must not be rendered before initialization.
        /// </summary>
        LogoToImageConverter converterLogo;

        /// <summary>
        /// Only presentation flags are set here: deep-link and notification popups are suppressed,
        /// and the screen fades in and out with no navigation bar and a transparent status bar.
        /// </summary>
        public FirstRunPickBillersAllController()
            : base(new FirstRunPickBillersAllViewModel())
        {
            BackgroundImage = new MBImage("Images/background_start_new_purple");
            CanShowDeepLinkOrNotificationPopup = false;
            InAnimation = DorladexControllerAnimation.Fade;
            OutAnimation = DorladexControllerAnimation.Fade;
            IsBusyIndicatorEnabled = false;
            IsNavigationBarHidden = true;
            IsStatusBarTransparent = true;
        }

        protected override void OnInitialized()
        {
            FirstRunPickBillersAllViewModel viewModel = GetViewModel<FirstRunPickBillersAllViewModel>();

            // Binds to this controller's own HasPopup property, so keyboard resizing is turned off
            // whenever a popup is showing.
            IsResizeForKeyboardDisabledBinding = new Binding(this, "HasPopup");

            // One converter, built with a 51 by 32 size and an empty white logo image, serves all
            // suggestion logos.
            converterLogo = new LogoToImageConverter(new MBSizeF(51, 32), "Images/logo_empty_white");

            RootGrid rootGrid = new RootGrid
            {
                Padding = new MBThickness(20, 25, 20, 0)
            };

            HorizontalGrid introHeading = new HorizontalGrid();
            introHeading.Add(MBGridSizing.Auto, MBGridAlignment.Center, new ImageView("Images/start_upsell_organized_new"));
            introHeading.Add(MBGridSizing.Fixed, 18);
            introHeading.Add(MBGridSizing.Auto, MBGridAlignment.Center, new Label
            {
                Font = Fonts.FontNormalBold,
                Text = "We'll use your location\r\nto find your billers",
                TextAlignment = MBTextAlignment.Center,
                TextColor = Colors.WhiteText,
                TextFlow = MBTextFlow.WordWrap
            });
            rootGrid.Add(MBGridSizing.Auto, MBGridAlignment.Center, introHeading);
            // The gap under the heading shrinks from 25 to 20 on small devices; the same pattern
            // sets other spacings and fonts below.
            rootGrid.Add(MBGridSizing.Fixed, DeviceInfo.IsSmall ? 20 : 25);

            // Pressing Done and tapping the arrow button both run UpdateZipCodeCommand. The
            // two-way binding writes each edit to ZipCode, and the keyboard is kept open on
            // completion and when MaxZipCodeLength is reached.
            inputZip = new FormZipCodeInputField
            {
                BackgroundColor = Colors.Transparent,
                BorderColor = Colors.White,
                BorderFocusColor = Colors.White,
                BorderStyle = MBFormBorderStyle.Bottom,
                CaretColor = Colors.White,
                CompletedCommand = viewModel.UpdateZipCodeCommand,
                IsClearHidden = true,
                IsDismissedOnComplete = false,
                IsDismissedOnMaxLength = false,
                Font = Fonts.FontMedium,
                MaxLengthBinding = new Binding(viewModel, "MaxZipCodeLength"),
                Padding = MBThickness.Empty,
                PlaceholderText = "Enter your zip code",
                PlaceholderTextColor = Colors.WhiteText,
                PlaceholderMode = MBFormPlaceholderMode.Classic,
                ReturnKeyType = MBReturnKeyType.Done,
                TextBinding = new Binding(viewModel, "ZipCode", BindingMode.TwoWay),
                TextColor = Colors.WhiteText
            };

            FormGrid zipGrid = new FormGrid();
            zipGrid.Add(MBGridSizing.Fixed, 40, inputZip);

            // The spinner is visible only while the view model is busy.
            ProgressCircle progressCircle = new ProgressCircle
            {
                ColorEnd = Colors.White.Transparent(0.5F),
                ColorStart = Colors.White,
                IsVisibleBinding = new Binding(viewModel, "IsBusy"),
                Stroke = MBMetrics.Scale(4),
                SquareSize = MBMetrics.Scale(28)
            };
            Button updateZipCodeButton = new Button(MBButtonStyle.None)
            {
                BackgroundColor = Colors.Transparent,
                BackgroundPressColor = Colors.Transparent,
                BorderThickness = MBThickness.Empty,
                Command = viewModel.UpdateZipCodeCommand,
                Image = new MBImage("Images/command_next_zip"),
                ImageColor = Colors.White,
                ImagePressColor = Colors.White,
                IsVisibleBinding = new Binding(viewModel, "IsUpdateZipCodeCommandVisible")
            };

            // Visible only when both inverted values are true. For example, with IsBusy false and
            // IsUpdateZipCodeCommandVisible false it shows; if either is true it hides.
            View updateZipCodeProgressIndicator = new View
            {
                IsVisibleBinding = new MultiBinding(
                    new Binding[] {
                        new Binding(viewModel, "IsBusy", new InvertBooleanConverter()),
                        new Binding(viewModel, "IsUpdateZipCodeCommandVisible", new InvertBooleanConverter())
                    },
                    new MultiBooleanAndToBooleanConverter())
            };

            // The row holds 10-unit spacers, a location icon and a 170-wide input, followed by the
            // arrow button, the spinner and the placeholder in trailing columns.
            HorizontalGrid zipCodeEntry = new HorizontalGrid();
            zipCodeEntry.Add(MBGridSizing.Fixed, 10);
            zipCodeEntry.Add(MBGridSizing.Auto, MBGridAlignment.Center, new ImageView("Images/firstrun_pickbillers_location"));
            zipCodeEntry.Add(MBGridSizing.Fixed, 10);
            zipCodeEntry.Add(MBGridSizing.Fixed, 170, zipGrid);
            zipCodeEntry.Add(MBGridSizing.Fixed, 10);
            zipCodeEntry.Add(MBGridSizing.Auto, MBGridAlignment.End, updateZipCodeButton);
            zipCodeEntry.Add(MBGridSizing.Auto, MBGridAlignment.End, progressCircle);
            zipCodeEntry.Add(MBGridSizing.Fixed, 28, updateZipCodeProgressIndicator);

            // Star rows of 1 above and 2 below split the free height 1:2, which places the entry
            // row about a third of the way down.
            VerticalGrid zipCodeGrid = new VerticalGrid
            {
                IsVisibleBinding = new Binding(viewModel, "IsZipCodeVisible")
            };
            zipCodeGrid.Add(MBGridSizing.Star, 1);
            zipCodeGrid.Add(MBGridSizing.Auto, MBGridAlignment.Center, zipCodeEntry);
            zipCodeGrid.Add(MBGridSizing.Star, 2);
            // This grid and the scroll view are both added with Star 1. Their visibility bindings
            // are inverses of each other, so exactly one of them shows.
            rootGrid.Add(MBGridSizing.Star, 1, zipCodeGrid);

            ScrollView scrollView = new ScrollView
            {
                IsVisibleBinding = new Binding(viewModel, "IsZipCodeVisible", new InvertBooleanConverter())
            };
            // Each item in Items is rendered by OnRenderCategory. The right margin is 10 on small
            // devices and 15 otherwise.
            scrollView.AddControlView(new VerticalGrid()
            {
                ItemProvider = new GridItemProvider<FirstRunPickBillersCategoryViewModel>
                {
                    ItemsBinding = new Binding(viewModel, "Items"),
                    Margin = new MBThickness(0, 0, DeviceInfo.IsSmall ? 10 : 15, 0),
                    RenderCallback = OnRenderCategory
                }
            });

            rootGrid.Add(MBGridSizing.Star, 1, scrollView);

            VerticalGrid suggestionsPrompt = new VerticalGrid();
            suggestionsPrompt.Add(MBGridSizing.Auto, MBGridAlignment.Center, new Label
            {
                Font = Fonts.FontSmall,
                Text = "Choose from over",
                TextColor = Colors.WhiteText
            });
            // Markdown formatting turns the asterisk-wrapped count into emphasized text.
            suggestionsPrompt.Add(MBGridSizing.Auto, MBGridAlignment.Center, new Label
            {
                Font = Fonts.FontSmall,
                Text = "*51,769* billers!",
                TextColor = Colors.WhiteText,
                TextFormat = MBTextFormat.Markdown
            });
            // A content-style button wraps the whole two-line prompt, so tapping anywhere on it
            // runs SearchCommand.
            Button suggestionsButton = new Button(MBButtonStyle.Content)
            {
                BackgroundColor = Colors.Transparent,
                BackgroundPressColor = Colors.Transparent,
                BorderThickness = MBThickness.Empty,
                Command = viewModel.SearchCommand
            };
            suggestionsButton.AddControlView(suggestionsPrompt);

            HorizontalGrid actions = new HorizontalGrid();
            actions.Add(MBGridSizing.Fixed, 10);
            actions.Add(MBGridSizing.Auto, MBGridAlignment.Center, suggestionsButton);
            actions.Add(MBGridSizing.Star, 1);
            // The Next button's text and image both switch to the same pressed color; its command
            // goes through OnNextClicked instead of straight to the view model.
            actions.Add(MBGridSizing.Auto, MBGridAlignment.End, new Button(MBButtonStyle.None)
            {
                BackgroundColor = Colors.Transparent,
                BackgroundPressColor = Colors.Transparent,
                BorderThickness = MBThickness.Empty,
                Command = new Command(OnNextClicked),
                ContentAlignment = MBTextAlignment.Right,
                Image = new MBImage(DeviceInfo.IsSmall ? "Images/command_next_firstrun_medium" : "Images/command_next_firstrun"),
                ImageColor = Colors.White,
                ImagePressColor = MBColor.FromRgb(0x9484cf),
                Padding = MBThickness.Empty,
                Text = "Next",
                TextColor = Colors.WhiteText,
                TextFont = DeviceInfo.IsSmall ? Fonts.FontMediumLargeNarrowBold : Fonts.FontLargeNarrowBold,
                TextPressColor = MBColor.FromRgb(0x9484cf)
            });
            actions.Add(MBGridSizing.Fixed, 35);

            rootGrid.Add(MBGridSizing.Fixed, DeviceInfo.IsSmall ? 20 : 30);
            rootGrid.Add(MBGridSizing.Auto, actions);

            AddControlView(rootGrid);
        }

        /// <summary>
        /// Returns a title label, a 3-unit gap and a nested list of the category's suggestions. The
        /// lambda captures the category so each suggestion can call back into the category's
        /// SelectCommand.
        /// </summary>
        Control OnRenderCategory(FirstRunPickBillersCategoryViewModel item)
        {
            VerticalGrid categoryGrid = new VerticalGrid();
            categoryGrid.Add(MBGridSizing.Auto, new Label
            {
                Font = Fonts.FontNormalBold,
                TextBinding = new Binding(item, "Title"),
                TextColor = Colors.WhiteText
            });
            categoryGrid.Add(MBGridSizing.Fixed, 3);
            categoryGrid.Add(MBGridSizing.Auto, new VerticalGrid
            {
                ItemProvider = new GridItemProvider<FirstRunPickBillersSuggestionViewModel>
                {
                    Alignment = MBGridAlignment.Start,
                    ItemsBinding = new Binding(item, "Items"),
                    Margin = new MBThickness(4, 0, 0, 0),
                    RenderCallback = i => OnRenderSuggestion(item, i)
                }
            });

            return categoryGrid;
        }

        /// <summary>
        /// Returns a plain "Search" button for suggestions flagged IsSearch and a bound LogoToggle
        /// for all others. Either way, a tap runs the category's SelectCommand with this suggestion
        /// as the parameter.
        /// </summary>
        Control OnRenderSuggestion(FirstRunPickBillersCategoryViewModel category, FirstRunPickBillersSuggestionViewModel item)
        {
            if (item.IsSearch)
            {
                // The image colors are transparent in both states, so only the text is visible.
                return new Button(MBButtonStyle.None)
                {
                    BackgroundColor = Colors.Transparent,
                    BackgroundPressColor = Colors.Transparent,
                    BorderThickness = MBThickness.Empty,
                    Command = new Command(() => category.SelectCommand.Execute(item)),
                    Image = new MBImage("Images/logo_search_small"),
                    ImageColor = Colors.Transparent,
                    ImagePressColor = Colors.Transparent,
                    ImagePadding = new MBThickness(0, 0, 0, 7),
                    Padding = MBThickness.Empty,
                    Text = "Search",
                    TextFont = Fonts.FontNormal,
                    TextColor = Colors.WhiteText,
                    TextPadding = new MBThickness(0, 0, 3, 0),
                    TextPressColor = Colors.WhiteText
                };
            }

            // Selection is shown through the IsSelected binding; this method does not change that
            // state itself.
            return new LogoToggle
            {
                Command = new Command(() => category.SelectCommand.Execute(item)),
                ImageBinding = new Binding(item, "Logo", converterLogo),
                IsSelectedBinding = new Binding(item, "IsSelected"),
                TextBinding = new Binding(item, "DisplayName"),
                TextColor = Colors.WhiteText,
                TextFont = Fonts.FontNormal
            };
        }

        /// <summary>
        /// Resolves a Next press in three steps, in order.
        /// </summary>
        private void OnNextClicked()
        {
            FirstRunPickBillersAllViewModel viewModel = GetViewModel<FirstRunPickBillersAllViewModel>();
            // Step one: if a zip is entered and the entry area is showing, submit it and stay on
            // this screen.
            if (viewModel.IsZipCodeEntered && viewModel.IsZipCodeVisible)
            {
                viewModel.UpdateZipCodeCommand.Execute(null);
                return;
            }

            // Step two: advance if the list is already showing or the field was focused once
            // before. For example, a first press with an empty zip focuses the field, and a second
            // press with it still empty runs NextCommand.
            if (setFocusOnZip || !viewModel.IsZipCodeVisible)
            {
                viewModel.NextCommand.Execute(null);
                return;
            }

            // Step three: the first press with no zip moves focus to the zip field instead of
            // advancing.
            setFocusOnZip = true;
            inputZip.Focus();
        }

        /// <summary>
        /// Set by OnNextClicked and never cleared, so the focus prompt in OnNextClicked happens at
        /// most once per controller instance.
        /// </summary>
        bool setFocusOnZip;
        /// <summary>
        /// Declared as FormInputField, but OnInitialized assigns a FormZipCodeInputField;
        /// OnNextClicked only calls Focus on it.
        /// </summary>
        FormInputField inputZip;
    }
}

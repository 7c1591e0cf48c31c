/*
 * Shows a first-run screen where the user enters a ZIP code and toggles suggested local billers
 * grouped by category, with all data and state coming from a FirstRunPickBillersLocalViewModel
 * through bindings. OnInitialized builds one root grid from top to bottom: a header, the ZIP row
 * with its busy spinner, a scrolling category list, and a footer with the Next button. Each
 * category is drawn by OnRenderCategory, which hands every suggestion to OnRenderSuggestion, and
 * every tap on a suggestion runs that category's SelectCommand with the suggestion. OnNextClicked
 * reads the inputZip and setFocusOnZip fields, so it depends on OnInitialized having created the
 * ZIP field first.
 */
using System.Linq;

using Dorladex.Controls;
using Dorladex.Data;
using Dorladex.ViewModels;
using Dorladex.ViewModels.StartNew;

namespace Dorladex.Controllers.StartNew
{
    /// <summary>
    /// Registers the controller as an Android activity locked to portrait, with an explicit Java
    /// class name rather than a generated one.
    /// </summary>
    [global::Android.App.Activity(Name = "com.dorladex.android.startnew.FirstRunPickBillersLocalActivity", ScreenOrientation = global::Android.Content.PM.ScreenOrientation.Portrait)]
    class FirstRunPickBillersLocalController : DorladexController, IEntryPointController
    {
        #region Constructors

        /// <summary>
        /// The controller creates its own view model, and these presentation flags are set here,
        /// before OnInitialized builds any layout on the object.
        /// </summary>
        public FirstRunPickBillersLocalController() : base(new FirstRunPickBillersLocalViewModel())
        {
            BackgroundImage = new MBImage("Images/background_start_new_purple");
            CanShowDeepLinkOrNotificationPopup = false;

            InAnimation = DorladexControllerAnimation.Fade;
            OutAnimation = DorladexControllerAnimation.Fade;

            IsBusyIndicatorEnabled = false;

            IsNavigationBarHidden = true;
            IsStatusBarTransparent = true;
        }

        /// <summary>
        /// One converter serves every suggestion toggle; it is created in OnInitialized, so
        /// OnRenderSuggestion must not run before that.
        /// </summary>
        private LogoToImageConverter converterLogo;
        /// <summary>
        /// One-shot flag set by the first Next tap that finds an invalid ZIP; once set, later taps
        /// proceed, and nothing here clears it.
        /// </summary>
        private bool setFocusOnZip;
        /// <summary>
        /// Kept as a field so OnNextClicked can move focus to the ZIP entry.
        /// </summary>
        private FormInputField inputZip;

        #endregion

        #region DorladexController methods

        protected override void OnInitialized()
        {
            var model = GetViewModel<FirstRunPickBillersLocalViewModel>();

            IsResizeForKeyboardDisabled = true;
            // Logos are drawn at 51 by 32, and the converter is also given the white empty-logo
            // image.
            converterLogo = new LogoToImageConverter(new MBSizeF(51, 32), "Images/logo_empty_white");

            var root = new RootGrid
            {
                Padding = new MBThickness(20, 25, 20, 0)
            };

            var subgridUpsell = new HorizontalGrid();
            subgridUpsell.Add(MBGridSizing.Auto, MBGridAlignment.Center, new ImageView("Images/start_upsell_organized_new"));
            subgridUpsell.Add(MBGridSizing.Fixed, 18);
            subgridUpsell.Add(MBGridSizing.Auto, MBGridAlignment.Center, new Label
            {
                Font = Fonts.FontNormalBold,
                Text = "Next, choose a few\r\nof your local billers",
                TextAlignment = MBTextAlignment.Center,
                TextColor = Colors.WhiteText,
                TextFlow = MBTextFlow.WordWrap
            });
            root.Add(MBGridSizing.Auto, MBGridAlignment.Center, subgridUpsell);
            // Spacing shrinks from 25 to 20 on small devices; the same small-device rule trims
            // several gaps and margins below.
            root.Add(MBGridSizing.Fixed, DeviceInfo.IsSmall ? 20 : 25);

            // Tapping the action image and pressing Done both run UpdateZipCodeCommand. Because
            // the field is not dismissed on completion or at the bound maximum length, it stays up
            // while the update runs. The text is bound two-way to ZipCode.
            inputZip = new FormZipCodeInputField
            {
                ActionCommand = model.UpdateZipCodeCommand,
                ActionImage = new MBImage("Images/command_next_zip"),
                ActionImageColor =  Colors.White,
                ActionImagePressColor = Colors.White,
                BackgroundColor = Colors.Transparent,
                BorderColor = Colors.White,
                BorderFocusColor = Colors.White,
                BorderStyle = MBFormBorderStyle.Bottom,
                CaretColor = Colors.White,
                CompletedCommand = model.UpdateZipCodeCommand,
                IsActionVisibleBinding = new Binding(model, "IsUpdateZipCodeCommandVisible"),
                IsClearHidden = true,
                IsDismissedOnComplete = false,
                IsDismissedOnMaxLength = false,
                Font = Fonts.FontMedium,
                MaxLengthBinding = new Binding(model, "MaxZipCodeLength"),
                Padding = MBThickness.Empty,
                PlaceholderText = "Enter your ZIP code",
                PlaceholderTextColor = Colors.WhiteText,
                PlaceholderMode = MBFormPlaceholderMode.Classic,
                ReturnKeyType = MBReturnKeyType.Done,
                TextBinding = new Binding(model, "ZipCode", BindingMode.TwoWay),
                TextColor = Colors.WhiteText
            };

            var gridZip = new FormGrid();
            gridZip.Add(MBGridSizing.Fixed, 40, inputZip);

            // Both the spinner's grid and the circle itself follow IsBusy, so the spinner column
            // only shows while the view model is busy.
            var subgridProgress = new HorizontalGrid
            {
                IsVisibleBinding = new Binding(model, "IsBusy")
            };
            subgridProgress.Add(MBGridSizing.Fixed, 15);
            subgridProgress.Add(MBGridSizing.Auto, MBGridAlignment.Start, new ProgressCircle
            {
                ColorEnd = Colors.White.Transparent(0.5f),
                ColorStart = Colors.White,
                IsVisibleBinding = new Binding(model, "IsBusy"),
                Stroke = MBMetrics.Scale(4f),
                SquareSize = MBMetrics.Scale(28f),
            });

            // The whole ZIP row appears only while IsZipCodeVisible is true; the star column gives
            // the entry all width left after the icon, spacer and spinner.
            var subgridBody = new HorizontalGrid
            {
                IsVisibleBinding = new Binding(model, "IsZipCodeVisible")
            };
            subgridBody.Add(MBGridSizing.Auto, MBGridAlignment.Center, new ImageView("Images/firstrun_pickbillers_location"));
            subgridBody.Add(MBGridSizing.Fixed, 10);
            subgridBody.Add(MBGridSizing.Star, 1, gridZip);
            subgridBody.Add(MBGridSizing.Auto, MBGridAlignment.End, subgridProgress);
            subgridBody.Add(MBGridSizing.Fixed, 25);
            root.Add(MBGridSizing.Auto, MBGridAlignment.Stretch, new MBThickness(0, 0, DeviceInfo.IsSmall ? 20 : 30, 0), subgridBody);

            // Each entry of the view model's Items becomes one category block through
            // OnRenderCategory.
            var gridSelectedList = new VerticalGrid
            {
                ItemProvider = new GridItemProvider<FirstRunPickBillersCategoryViewModel>
                {
                    ItemsBinding = new Binding(model, "Items"),
                    Margin = new MBThickness(0, 0, DeviceInfo.IsSmall ? 10 : 15, 0),
                    RenderCallback = OnRenderCategory
                }
            };

            var scrollList = new ScrollView();
            scrollList.AddControlView(gridSelectedList);
            // The star row lets the scrolling list take all height left between the header and the
            // footer.
            root.Add(MBGridSizing.Star, 1, scrollList);

            var subgridCount = new VerticalGrid();
            subgridCount.Add(MBGridSizing.Auto, MBGridAlignment.Center, new Label
            {
                Font = Fonts.FontSmall,
                Text = "Choose from over",
                TextColor = Colors.WhiteText
            });
            subgridCount.Add(MBGridSizing.Auto, MBGridAlignment.Center, new Label
            {
                Font = Fonts.FontSmall,
                Text = "*51,769* billers!",
                TextColor = Colors.WhiteText,
                TextFormat = MBTextFormat.Markdown
            });

            // The star filler column pushes the Next button to the right edge, after the count
            // labels.
            var subgridNext = new HorizontalGrid();
            subgridNext.Add(MBGridSizing.Fixed, 10);
            subgridNext.Add(MBGridSizing.Auto, MBGridAlignment.Center, subgridCount);
            subgridNext.Add(MBGridSizing.Star, 1);
            subgridNext.Add(MBGridSizing.Auto, MBGridAlignment.End, new Button(MBButtonStyle.None)
            {
                BackgroundColor = Colors.Transparent,
                BackgroundPressColor = Colors.Transparent,
                BorderThickness = MBThickness.Empty,
                Command = new Command(OnNextClicked),
                ContentAlignment = MBTextAlignment.Right,
                Image = new MBImage(DeviceInfo.IsSmall ? "Images/command_next_firstrun_medium" : "Images/command_next_firstrun"),
                ImageColor = Colors.White,
                ImagePressColor = MBColor.FromRgb(9733327),
                Padding = MBThickness.Empty,
                Text = "Next",
                TextColor = Colors.WhiteText,
                TextFont = DeviceInfo.IsSmall ? Fonts.FontMediumLargeNarrowBold : Fonts.FontLargeNarrowBold,
                TextPressColor = MBColor.FromRgb(9733327)
            });
            subgridNext.Add(MBGridSizing.Fixed, 35);
            root.Add(MBGridSizing.Fixed, DeviceInfo.IsSmall ? 20 : 30);
            root.Add(MBGridSizing.Auto, subgridNext);

            AddControlView(root);
        }

        #endregion

        #region Rendering

        /// <summary>
        /// Builds a category block: the bound title, a 3-unit gap, then a nested grid of its
        /// suggestions. The lambda captures the category so that each suggestion's tap reaches the
        /// right SelectCommand.
        /// </summary>
        private Control OnRenderCategory(FirstRunPickBillersCategoryViewModel item)
        {
            var grid = new VerticalGrid();
            grid.Add(MBGridSizing.Auto, new Label
            {
                Font = Fonts.FontNormalBold,
                TextBinding = new Binding(item, "Title"),
                TextColor = Colors.WhiteText
            });
            grid.Add(MBGridSizing.Fixed, 3);
            grid.Add(MBGridSizing.Auto, new VerticalGrid
            {
                ItemProvider = new GridItemProvider<FirstRunPickBillersSuggestionViewModel>
                {
                    Alignment = MBGridAlignment.Start,
                    ItemsBinding = new Binding(item, "Items"),
                    Margin = new MBThickness(4, 0, 0, 0),
                    RenderCallback = i => OnRenderSuggestion(item, i)
                }
            });

            return grid;
        }

        /// <summary>
        /// Items flagged IsSearch become a plain search-icon button, and all other items become a
        /// logo toggle whose selected state follows IsSelected. Both kinds pass the item to the
        /// category's SelectCommand, so the view model decides what a tap means.
        /// </summary>
        private Control OnRenderSuggestion(FirstRunPickBillersCategoryViewModel category, FirstRunPickBillersSuggestionViewModel item)
        {
            if (item.IsSearch)
            {
                return new Button(MBButtonStyle.None)
                {
                    BackgroundColor = Colors.Transparent,
                    BackgroundPressColor = Colors.Transparent,
                    BorderThickness = MBThickness.Empty,
                    Command = new Command(() => category.SelectCommand.Execute(item)),
                    Image = new MBImage("Images/logo_search_small"),
                    ImageColor = Colors.Transparent,
                    ImagePressColor = Colors.Transparent,
                    Padding = MBThickness.Empty
                };
            }
            else
            {
                return new Dorladex.Controls.Specialized.LogoToggle
                {
                    Command = new Command(() => category.SelectCommand.Execute(item)),
                    ImageBinding = new Binding(item, "Logo", converterLogo),
                    IsSelectedBinding = new Binding(item, "IsSelected"),
                    TextBinding = new Binding(item, "DisplayName"),
                    TextColor = Colors.WhiteText,
                    TextFont = Fonts.FontNormal
                };
            }
        }

        #endregion

        #region Actions

        /// <summary>
        /// Example: the ZIP row is visible and the ZIP is invalid. The first tap only focuses the
        /// field and sets the flag, and a second tap runs NextCommand anyway. If the ZIP is valid
        /// or the row is hidden, the first tap proceeds at once.
        /// </summary>
        private void OnNextClicked()
        {
            var viewModel = GetViewModel<FirstRunPickBillersLocalViewModel>();
            if (viewModel.IsZipCodeValid || !viewModel.IsZipCodeVisible || setFocusOnZip)
                viewModel.NextCommand.Execute(null);
            else
            {
                setFocusOnZip = true;
                inputZip.Focus();
            }
        }

        #endregion
    }
}

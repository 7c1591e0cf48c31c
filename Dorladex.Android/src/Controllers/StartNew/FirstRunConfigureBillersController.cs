/*
 * Drives a first-run screen where each bill gets a rough due day from a slider, shown against
 * paydays on a month date bar. A color palette keyed by biller Id is built in OnInitialized, used
 * by the date bar and by every slider, and disposed in OnDisposed. Each slider writes its item's
 * Day two-way, and that same Day is what the date bar reads for the bill. Next runs the view
 * model's NextCommand directly.
 */
using System;
using Android.App;
using Android.Content.PM;
using Dorladex.Controls;
using Dorladex.Controls.Specialized;
using Dorladex.Data;
using Dorladex.ViewModels.StartNew;

namespace Dorladex.Controllers.StartNew
{
    [Activity(
        Name = "com.dorladex.android.startnew.FirstRunConfigureBillersActivity",
        ScreenOrientation = ScreenOrientation.Portrait)]
    internal class FirstRunConfigureBillersController : DorladexController, IEntryPointController
    {
        /// <summary>
        /// Shared by the date bar and OnRenderBiller so a bill gets one color in both places. It is
        /// created in OnInitialized, so rendering must happen after that. OnDisposed releases it.
        /// </summary>
        DefaultColorPalette<FirstRunConfigureBillerViewModel> billColors;

        public FirstRunConfigureBillersController()
            : base(new FirstRunConfigureBillersViewModel())
        {
            BackgroundImage = new MBImage("Images/background_start_new_teal");
            CanShowDeepLinkOrNotificationPopup = false;
            InAnimation = DorladexControllerAnimation.Fade;
            OutAnimation = DorladexControllerAnimation.Fade;
            IsBusyIndicatorEnabled = false;
            IsNavigationBarHidden = true;
            IsStatusBarTransparent = true;
        }

        protected override void OnInitialized()
        {
            var viewModel = GetViewModel<FirstRunConfigureBillersViewModel>();
            var rootGrid = new RootGrid {
                Padding = new MBThickness(25, 25, 20, 25),
            };
            var titleGrid = new HorizontalGrid();

            titleGrid.Add(MBGridSizing.Auto, MBGridAlignment.Center, new ImageView("Images/start_upsell_track_new"));
            titleGrid.Add(MBGridSizing.Fixed, 10);
            titleGrid.Add(MBGridSizing.Star, MBGridAlignment.Center, 1, new Label {
                Font = Fonts.FontNormalBold,
                Text = "Use the sliders to tell us when you roughly pay each bill.",
                TextAlignment = MBTextAlignment.Center,
                TextColor = Colors.WhiteText,
                TextFlow = MBTextFlow.WordWrap
            });
            rootGrid.Add(MBGridSizing.Auto, titleGrid);
            rootGrid.Add(MBGridSizing.Fixed, 30);

            // Fifteen palette colors. The palette assigns them to the items bound from Billers,
            // looked up by each biller's Id.
            var colors = new[] {
                Colors.PaletteCommonDarkPink, Colors.PaletteCommonPink, Colors.PaletteCommonLightPink,
                Colors.PaletteCommonDarkPurple, Colors.PaletteCommonPurple, Colors.PaletteCommonLightPurple,
                Colors.PaletteCommonDarkBlue, Colors.PaletteCommonBlue, Colors.PaletteCommonMediumBlue,
                Colors.PaletteCommonYellowOrange, Colors.PaletteCommonYellow, Colors.PaletteCommonDarkOrange,
                Colors.PaletteCommonOrange, Colors.PaletteCommonDarkRed, Colors.PaletteCommonRed,
            };
            billColors = new DefaultColorPalette<FirstRunConfigureBillerViewModel>(colors, b => b.Id) {
                ItemsBinding = new Binding(viewModel, nameof(viewModel.Billers))
            };

            var content = new VerticalGrid {
                Padding = new MBThickness(0, 10, 0, 10),
            };
            // Bills are placed by their Day and paydays by plain day numbers, all within the
            // current month.
            content.Add(MBGridSizing.Auto, new DateBar<FirstRunConfigureBillerViewModel, int> {
                BackgroundColor = MBColor.FromRgb(12708066),
                BillsBinding = new Binding(viewModel, nameof(viewModel.Billers)),
                BillColors = billColors,
                BillDayCallback = b => b.Day,
                FilledColor = MBColor.FromRgb(4171410),
                Month = DateTime.Today,
                PaydaysBinding = new Binding(viewModel, nameof(viewModel.PaydayDays)),
                PaydayDayCallback = p => p
            });
            var scrollView = new ScrollView();
            // Rows come from Items, and each one is built by OnRenderBiller.
            scrollView.AddControlView(new VerticalGrid {
                ItemProvider = new GridItemProvider<FirstRunConfigureBillerViewModel> {
                    ItemsBinding = new Binding(viewModel, nameof(viewModel.Items)),
                    Margin = new MBThickness(3, 0, 3, 0),
                    RenderCallback = OnRenderBiller,
                }
            });
            content.Add(MBGridSizing.Fixed, 30);
            content.Add(MBGridSizing.Star, 1, scrollView);
            // Small devices get a shorter gap above Next.
            content.Add(MBGridSizing.Fixed, DeviceInfo.IsSmall ? 20 : 30);
            content.Add(MBGridSizing.Auto, MBGridAlignment.End, new Button(MBButtonStyle.None) {
                BackgroundColor = Colors.Transparent,
                BackgroundPressColor = Colors.Transparent,
                BorderThickness = MBThickness.Empty,
                Command = viewModel.NextCommand,
                ContentAlignment = MBTextAlignment.Right,
                Image = new MBImage(DeviceInfo.IsSmall ? "Images/command_next_firstrun_medium" : "Images/command_next_firstrun"),
                ImageColor = Colors.White,
                ImagePressColor = MBColor.FromRgb(8115141),
                Padding = MBThickness.Empty,
                Text = "Next",
                TextColor = Colors.WhiteText,
                TextFont = DeviceInfo.IsSmall ? Fonts.FontMediumLargeNarrowBold : Fonts.FontLargeNarrowBold,
                TextPressColor = MBColor.FromRgb(8115141),
            });
            rootGrid.Add(MBGridSizing.Star, 1, content);
            AddControlView(rootGrid);
        }

        /// <summary>
        /// Disposes the palette once and clears the field so a repeated call skips it, then lets
        /// the base class finish disposal.
        /// </summary>
        protected override void OnDisposed()
        {
            if (billColors != null) {
                billColors.Dispose();
                billColors = null;
            }

            base.OnDisposed();
        }

        /// <summary>
        /// Builds one row: the biller logo next to a slider for its day. The slider color comes
        /// from the shared palette, so billColors must already exist.
        /// </summary>
        Control OnRenderBiller(FirstRunConfigureBillerViewModel item)
        {
            var logoConverter = new LogoToImageConverter(new MBSizeF(61 + 1, 40));
            var itemGrid = new HorizontalGrid();
            itemGrid.Add(MBGridSizing.Auto, MBGridAlignment.Center, new ImageView {
                ImageBinding = new Binding(item, nameof(item.Logo), logoConverter),
            });
            itemGrid.Add(MBGridSizing.Fixed, 12);
            itemGrid.Add(MBGridSizing.Star, MBGridAlignment.Center, 1, new Slider {
                Maximum = DateTime.DaysInMonth(DateTime.Today.Year, DateTime.Today.Month),
                Minimum = 1,
                ScrubberColor = billColors.GetColor(item),
                ValueBinding = new Binding(item, nameof(item.Day), BindingMode.TwoWay),
            });
            return itemGrid;
        }
    }
}

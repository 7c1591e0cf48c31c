/*
 * Builds a full-screen, portrait-only popup that shows one interstitial from an
 * InterstitialViewModel. The constructor creates the view model and sets the transitions and bar
 * options. OnInitialized binds a default background, then picks exactly one of four layout
 * builders from the model's flags. Each builder stacks rows in a VerticalGrid: a close button,
 * text, images and action buttons. Text, visibility and colors are bound to model properties by
 * name, so these rows follow later model changes. Fonts chosen from IsTextLarge or
 * DeviceInfo.IsNarrow are fixed when the layout is built.
 */
using System;

using Android.App;
using Android.Content.PM;

using Dorladex.Controls;
using Dorladex.Controls.Specialized;
using Dorladex.Data;
using Dorladex.Models;
using Dorladex.Resources;
using Dorladex.ViewModels;
using Dorladex.ViewModels.Interstitials;

namespace Dorladex.Controllers.Interstitials
{
	[Activity (Name = "com.dorladex.android.protips.InterstitialActivity", ScreenOrientation = ScreenOrientation.Portrait)]
    partial class InterstitialController : PopupController
    {
        #region Constructors

        /// <summary>
        /// Each instance creates its own InterstitialViewModel and passes it to PopupController;
        /// OnInitialized reads it back with GetViewModel&lt;InterstitialViewModel&gt;, so the type
        /// requested there must stay the same as the one created here.
        /// </summary>
        public InterstitialController ()
            : base (new InterstitialViewModel ())
        {
            // The popup slides in with Popup and leaves with Popdown.
            InAnimation = DorladexControllerAnimation.Popup;
            OutAnimation = DorladexControllerAnimation.Popdown;

            // The navigation bar is hidden and the status bar made transparent.
            IsNavigationBarHidden = true;
            IsStatusBarTransparent = true;
        }

        #endregion Constructors

        #region Methods

        protected override void OnInitialized ()
        {
            var model = GetViewModel<InterstitialViewModel> ();
            // This is the default background for three of the layouts; BuildThemeInterstitial
            // replaces it with a CurrentTheme binding, so this line must run before the builder is
            // called.
            BackgroundImageBinding = new Binding (model, "BackgroundPath", new PathToImageConverter ());

            // The order of the checks sets priority: IsLifestyle beats IsTheme, which beats
            // HasAlternateAction. A model with both IsTheme and HasAlternateAction true gets the
            // theme layout, which has no alternate-action button.
            if (model.IsLifestyle) {
                AddControlView (BuildLifestyleInterstitial (model));
            } else if (model.IsTheme) {
                AddControlView (BuildThemeInterstitial (model));
            } else if (model.HasAlternateAction) {
                AddControlView (BuildTwoActionsInterstitial (model));
            } else {
                AddControlView (BuildNormalInterstitial (model));
            }
        }

        /// <summary>
        /// The default layout, and the only one wrapped in a ScrollView. It can hold a title, an
        /// image or timeline bar, two description labels, a row of account types and two action
        /// buttons at the same time.
        /// </summary>
        private Control BuildNormalInterstitial (InterstitialViewModel model)
        {
            // This one value sets the label padding, the fixed gaps and the button margins in this
            // layout.
            int space = 30;

            ScrollView scroll = new ScrollView ();
            VerticalGrid grid = new VerticalGrid ();

            // The close button sits alone in the first row, aligned to the End edge, and runs
            // CloseCommand.
            grid.Add (MBGridSizing.Auto, MBGridAlignment.End, new TextButton {
                Font = Fonts.FontNormal,
                Image = new MBImage ("Images/close"),
                ImageColor = Colors.White,
                ImagePressColor = Colors.ThemeLight,
                Command = model.CloseCommand
            });

            // This is a 60-unit Fixed row holding an empty View whose visibility is bound to
            // IsTextLarge, so the spacer follows later changes to that flag.
            grid.Add (MBGridSizing.Fixed, 60f, new View {
                IsVisibleBinding = new Binding (model, "IsTextLarge")
            });

            // The title font is read from IsTextLarge once, when the layout is built; unlike the
            // spacer above, it will not follow a later change to the flag.
            grid.Add (MBGridSizing.Auto, MBGridAlignment.Center, new Label {
                Padding = new MBThickness (0f, space, 0f, space),
                Font = model.IsTextLarge ? Fonts.FontLargeBold : Fonts.FontMediumLargeBold,
                TextBinding = new Binding (model, "Title"),
                TextColor = Colors.WhiteText,
                TextAlignment = MBTextAlignment.Center
            });
            grid.Add (MBGridSizing.Fixed, space);

            // The image and the DateBar below bind visibility to IsTimelineInterstitial through
            // opposite converters, so only one of the two shows at a time.
            grid.Add (MBGridSizing.Auto, MBGridAlignment.Center, new ImageView {
                ImagePathBinding = new Binding (model, "ImagePath"),
                IsVisibleBinding = new Binding (model, "IsTimelineInterstitial", new InvertBooleanConverter ())
            });

            DateBar<int, int> bar;
            // The timeline is built from literal sample data for the current month: bills on days
            // 3, 7, 12, 18 and 25 and paydays on 1, 15 and 25. Because the items already are day
            // numbers, both day callbacks return their input unchanged. Day 25 is in both lists.
            // The bill palette is built over the same five values.
            grid.Add (MBGridSizing.Auto, MBGridAlignment.Center, bar = new DateBar<int, int> {
                BackgroundColor = Colors.ShardTimelineBackground,
                BillColors = new DefaultColorPalette<int> (Colors.PaletteCommon, c => c.ToString ()) { Items = new [] { 3, 7, 12, 18, 25 } },
                Bills = new [] { 3, 7, 12, 18, 25 },
                BillDayCallback = b => b,
                FilledColor = Colors.ShardTimelineFill,
                IsRangeLabelsHidden = true,
                Month = DateTime.Today,
                Padding = new MBThickness (0f, 18f, 0f, 18f),
                PaydayDayCallback = p => p,
                Paydays = new [] { 1, 15, 25 },
                TextColor = Colors.BlackText,
                IsVisibleBinding = new Binding (model, "IsTimelineInterstitial")
            });

            grid.Add (MBGridSizing.Fixed, space);

            // The optional heading above the description is hidden through
            // DescriptionTitleVisible. Its padding gives 15 units on one side only.
            grid.Add (MBGridSizing.Auto, new Label {
                Padding = new MBThickness (0f, space, 15f, space),
                Font = Fonts.FontMediumLargeBold,
                TextBinding = new Binding (model, "DescriptionTitle"),
                TextColor = Colors.WhiteText,
                TextAlignment = MBTextAlignment.Center,
                IsVisibleBinding = new Binding (model, "DescriptionTitleVisible"),
            });

            // Like the title, the description font is picked from IsTextLarge at build time:
            // FontNormalBold when true, FontSmallBold when false.
            grid.Add (MBGridSizing.Auto, new Label {
                Padding = new MBThickness (0f, space, 15f, space),
                Font = model.IsTextLarge ? Fonts.FontNormalBold : Fonts.FontSmallBold,
                TextBinding = new Binding (model, "Description"),
                TextColor = Colors.WhiteText,
                TextAlignment = MBTextAlignment.Center
            });

            // The whole row of three account types shows or hides through AddAccountVisible; the
            // three columns inside have no visibility bindings of their own.
            var hGrid = new HorizontalGrid {
                IsVisibleBinding = new Binding(model, "AddAccountVisible")
            };
            var crediView = new VerticalGrid();
            var bankView= new VerticalGrid();
            var debitView= new VerticalGrid();

            // Each column stacks a model-bound image over a fixed localized caption, and each
            // caption row is given a 5-unit margin.
            crediView.Add(MBGridSizing.Auto, MBGridAlignment.Center, new ImageView {
                ImagePathBinding = new Binding(model, "CreditImagePath"),
            });
            crediView.Add(MBGridSizing.Auto, MBGridAlignment.Center, new MBThickness(5f, 0f, 0f, 0f), new Label {
                Padding = new MBThickness (0f, space, 0f, space),
                Font = Fonts.FontSmallBold,
                Text = Strings.InterstitialAddPaymentAccountCredit,
                TextColor = Colors.WhiteText,
                TextAlignment = MBTextAlignment.Center
            });

            bankView.Add(MBGridSizing.Auto, MBGridAlignment.Center, new ImageView {
                ImagePathBinding = new Binding(model, "BankImagePath"),
            });
            bankView.Add(MBGridSizing.Auto, MBGridAlignment.Center, new MBThickness(5f, 0f, 0f, 0f), new Label {
                Padding = new MBThickness (0f, space, 0f, space),
                Font = Fonts.FontSmallBold,
                Text = Strings.InterstitialAddPaymentAccountBank,
                TextColor = Colors.WhiteText,
                TextAlignment = MBTextAlignment.Center
            });
       
            debitView.Add(MBGridSizing.Auto, MBGridAlignment.Center, new ImageView {
                ImagePathBinding = new Binding(model, "DebitImagePath"),
            });
            debitView.Add(MBGridSizing.Auto, MBGridAlignment.Center, new MBThickness(5f, 0f, 0f, 0f), new Label {
                Padding = new MBThickness (0f, space, 0f, space),
                Font = Fonts.FontSmallBold,
                Text = Strings.InterstitialAddPaymentAccountDebit,
                TextColor = Colors.WhiteText,
                TextAlignment = MBTextAlignment.Center
            }); 
       
            // The four Star 1 spacers around the three Auto columns share the leftover width
            // equally, so the columns end up evenly spaced, with equal gaps at both ends.
            hGrid.Add(MBGridSizing.Star, 1);
            hGrid.Add(MBGridSizing.Auto, MBGridAlignment.Center, crediView);
            hGrid.Add(MBGridSizing.Star, 1);
            hGrid.Add(MBGridSizing.Auto, MBGridAlignment.Center, bankView);
            hGrid.Add(MBGridSizing.Star, 1);
            hGrid.Add(MBGridSizing.Auto, MBGridAlignment.Center, debitView);
            hGrid.Add(MBGridSizing.Star, 1);

            grid.Add (MBGridSizing.Auto, MBGridAlignment.Center, hGrid);

            // This star row takes the leftover height inside the grid, so the action buttons are
            // placed after it.
            grid.Add (MBGridSizing.Star, 1f);

            // IsButtonInverted swaps the color roles. When true, the background comes from the
            // model's Color and the text is white. When false, the background is white and the
            // text takes Color. In both cases the pressed background is bound to Color, and narrow
            // devices get the smaller font.
            if (model.IsButtonInverted) {
                grid.Add (MBGridSizing.Auto, MBGridAlignment.Stretch, new MBThickness (0f, space, 0f, space), new Button (MBButtonStyle.Theme) {
                    BackgroundColorBinding = new Binding (model, "Color", new ColorTextToColorConverter (Colors.White)),
                    Command = model.PrimaryActionCommand,
                    TextFont = DeviceInfo.IsNarrow ? Fonts.FontNormalBold : Fonts.FontMediumBold,
                    TextBinding = new Binding (model, "PrimaryActionText"),
                    TextColor = Colors.White,
                    BackgroundPressColorBinding = new Binding (model, "Color", new ColorTextToColorConverter (Colors.White))
                });
            } else {
                grid.Add (MBGridSizing.Auto, MBGridAlignment.Stretch, new MBThickness (0f, space, 0f, space), new Button (MBButtonStyle.Theme) {
                    BackgroundColor = Colors.White,
                    Command = model.PrimaryActionCommand,
                    TextFont = DeviceInfo.IsNarrow ? Fonts.FontNormalBold : Fonts.FontMediumBold,
                    TextBinding = new Binding (model, "PrimaryActionText"),
                    TextColorBinding = new Binding (model, "Color", new ColorTextToColorConverter (Colors.White)),
                    BackgroundPressColorBinding = new Binding (model, "Color", new ColorTextToColorConverter (Colors.White))
                });
            }
            // This 8-unit gap separates the primary button from the secondary text button.
            grid.Add (MBGridSizing.Fixed, 8f);

            grid.Add (MBGridSizing.Auto, MBGridAlignment.Center, new TextButton {
                Command = model.SecondaryActionCommand,
                Font = Fonts.FontNormalBold,
                TextBinding = new Binding (model, "SecondaryActionText"),
                TextColor = Colors.WhiteText,
                TextPressColor = Colors.GrayText
            });

            // This 20-unit row ends the scrollable content.
            grid.Add (MBGridSizing.Fixed, 20f);

            // Only the grid goes into the scroll view, and the scroll view is what gets added to
            // the controller.
            scroll.AddControlView (grid);

            return scroll;
        }

        /// <summary>
        /// A variant for models with HasAlternateAction. It has no scroll view, timeline or account
        /// row, and it returns the grid itself. Only the inverted branch adds the "or" label and
        /// the AlternateActionCommand button. When IsButtonInverted is false, this layout shows the
        /// same buttons as the normal one.
        /// </summary>
        private Control BuildTwoActionsInterstitial (InterstitialViewModel model)
        {
            int space = 30;

            VerticalGrid grid = new VerticalGrid ();

            grid.Add (MBGridSizing.Auto, MBGridAlignment.End, new TextButton {
                Font = Fonts.FontNormal,
                Image = new MBImage ("Images/close"),
                ImageColor = Colors.White,
                ImagePressColor = Colors.ThemeLight,
                Command = model.CloseCommand
            });

            grid.Add (MBGridSizing.Fixed, 60f, new View {
                IsVisibleBinding = new Binding (model, "IsTextLarge")
            });

            grid.Add (MBGridSizing.Auto, MBGridAlignment.Center, new Label {
                Padding = new MBThickness (0f, space, 0f, space),
                Font = model.IsTextLarge ? Fonts.FontLargeBold : Fonts.FontMediumLargeBold,
                TextBinding = new Binding (model, "Title"),
                TextColor = Colors.WhiteText,
                TextAlignment = MBTextAlignment.Center
            });
            grid.Add (MBGridSizing.Fixed, space);

            grid.Add (MBGridSizing.Auto, MBGridAlignment.Center, new ImageView {
                ImagePathBinding = new Binding (model, "ImagePath")
            });

            grid.Add (MBGridSizing.Fixed, space);

            grid.Add (MBGridSizing.Auto, new Label {
                Padding = new MBThickness (0f, space, 15f, space),
                Font = Fonts.FontMediumLargeBold,
                TextBinding = new Binding (model, "DescriptionTitle"),
                TextColor = Colors.WhiteText,
                TextAlignment = MBTextAlignment.Center,
                IsVisibleBinding = new Binding (model, "DescriptionTitleVisible"),
            });

            grid.Add (MBGridSizing.Auto, new Label {
                Padding = new MBThickness (0f, space, 15f, space),
                Font = model.IsTextLarge ? Fonts.FontNormalBold : Fonts.FontSmallBold,
                TextBinding = new Binding (model, "Description"),
                TextColor = Colors.WhiteText,
                TextAlignment = MBTextAlignment.Center
            });

            grid.Add (MBGridSizing.Star, 1f);

            if (model.IsButtonInverted) {
                // In this layout the inverted primary button uses the fixed ThemeGreen for both
                // its normal and pressed backgrounds instead of the model's Color. That keeps it
                // distinct from the alternate button below, which takes Color.
                grid.Add (MBGridSizing.Auto, MBGridAlignment.Stretch, new MBThickness (0f, space, 0f, space), new Button (MBButtonStyle.Theme) {
                    BackgroundColor = Colors.ThemeGreen,
                    Command = model.PrimaryActionCommand,
                    TextFont = DeviceInfo.IsNarrow ? Fonts.FontNormalBold : Fonts.FontMediumBold,
                    TextBinding = new Binding (model, "PrimaryActionText"),
                    TextColor = Colors.White,
                    BackgroundPressColor = Colors.ThemeGreen
                });
                // This is integer division: 30 / 2 gives a 15-unit gap on each side of the "or"
                // label.
                grid.Add (MBGridSizing.Fixed, space / 2);
                grid.Add (MBGridSizing.Auto, MBGridAlignment.Center, new Label {
                    Font = Fonts.FontMediumBold,
                    Text = Strings.Or.ToUpper (),
                    TextColor = Colors.White
                });
                grid.Add (MBGridSizing.Fixed, space / 2);
                // The alternate button's margin uses space * 2, which is 60, for its second and
                // fourth values, where the primary button uses 30.
                grid.Add (MBGridSizing.Auto, MBGridAlignment.Stretch, new MBThickness (0f, space * 2, 0f, space * 2), new Button (MBButtonStyle.Theme) {
                    BackgroundColorBinding = new Binding (model, "Color", new ColorTextToColorConverter (Colors.White)),
                    Command = model.AlternateActionCommand,
                    TextFont = DeviceInfo.IsNarrow ? Fonts.FontNormalBold : Fonts.FontMediumBold,
                    TextBinding = new Binding (model, "AlternateActionText"),
                    TextColor = Colors.White,
                    BackgroundPressColorBinding = new Binding (model, "Color", new ColorTextToColorConverter (Colors.White))
                });
            } else {
                grid.Add (MBGridSizing.Auto, MBGridAlignment.Stretch, new MBThickness (0f, space, 0f, space), new Button (MBButtonStyle.Theme) {
                    BackgroundColor = Colors.White,
                    Command = model.PrimaryActionCommand,
                    TextFont = DeviceInfo.IsNarrow ? Fonts.FontNormalBold : Fonts.FontMediumBold,
                    TextBinding = new Binding (model, "PrimaryActionText"),
                    TextColorBinding = new Binding (model, "Color", new ColorTextToColorConverter (Colors.White)),
                    BackgroundPressColorBinding = new Binding (model, "Color", new ColorTextToColorConverter (Colors.White))
                });
            }
            grid.Add (MBGridSizing.Fixed, 8f);

            grid.Add (MBGridSizing.Auto, MBGridAlignment.Center, new TextButton {
                Command = model.SecondaryActionCommand,
                Font = Fonts.FontNormalBold,
                TextBinding = new Binding (model, "SecondaryActionText"),
                TextColor = Colors.WhiteText,
                TextPressColor = Colors.GrayText
            });

            grid.Add (MBGridSizing.Fixed, space);

            return grid;
        }

        /// <summary>
        /// The lifestyle layout uses a smaller space value (25). It has no title or image. A star
        /// row after the close button pushes the description and buttons toward the bottom. The
        /// primary button always takes the white-background style, whatever IsButtonInverted says.
        /// </summary>
        private Control BuildLifestyleInterstitial (InterstitialViewModel model)
        {
            int space = 25;

            VerticalGrid grid = new VerticalGrid ();

            grid.Add (MBGridSizing.Auto, MBGridAlignment.End, new TextButton {
                Font = Fonts.FontNormal,
                Image = new MBImage ("Images/close"),
                ImageColor = Colors.White,
                ImagePressColor = Colors.ThemeLight,
                Command = model.CloseCommand
            });

            grid.Add (MBGridSizing.Star, 1f);

            grid.Add (MBGridSizing.Auto, new Label {
                Padding = new MBThickness (0f, space, 0f, space),
                Font = Fonts.FontMediumBold,
                TextBinding = new Binding (model, "Description"),
                TextColor = Colors.WhiteText,
                TextAlignment = MBTextAlignment.Center
            });

            // This gap is the literal 30, not space, so it does not change with the 25 used
            // elsewhere in this method.
            grid.Add(MBGridSizing.Fixed, 30f);

            grid.Add (MBGridSizing.Auto, MBGridAlignment.Stretch, new MBThickness (0f, space, 0f, space), new Button (MBButtonStyle.Theme) {
                BackgroundColor = Colors.White,
                Command = model.PrimaryActionCommand,
                TextFont = DeviceInfo.IsNarrow ? Fonts.FontNormalBold : Fonts.FontMediumBold,
                TextBinding = new Binding (model, "PrimaryActionText"),
                TextColorBinding = new Binding (model, "Color", new ColorTextToColorConverter (Colors.White)),
                BackgroundPressColorBinding = new Binding (model, "Color", new ColorTextToColorConverter (Colors.White))
            });
            grid.Add (MBGridSizing.Fixed, 8f);

            grid.Add (MBGridSizing.Auto, MBGridAlignment.Center, new TextButton {
                Command = model.SecondaryActionCommand,
                Font = Fonts.FontNormalBold,
                TextBinding = new Binding (model, "SecondaryActionText"),
                TextColor = Colors.WhiteText,
                TextPressColor = Colors.GrayText
            });

            grid.Add (MBGridSizing.Fixed, space);

            return grid;
        }

        /// <summary>
        /// This layout lets the user pick a theme from round color swatches. It has no secondary
        /// text button. Its primary button font does not depend on DeviceInfo.IsNarrow.
        /// </summary>
        private Control BuildThemeInterstitial (InterstitialViewModel model)
        {
            // This overwrites the BackgroundPath binding set in OnInitialized, so while this
            // layout is shown the background follows CurrentTheme and changes as swatches are
            // tapped.
            BackgroundImageBinding = new Binding (model, "CurrentTheme", new ThemeToBackgroundImageConverter ());

            int space = 30;

            VerticalGrid grid = new VerticalGrid ();

            grid.Add (MBGridSizing.Auto, MBGridAlignment.End, new TextButton {
                Font = Fonts.FontNormal,
                Image = new MBImage ("Images/close"),
                ImageColor = Colors.White,
                ImagePressColor = Colors.ThemeLight,
                Command = model.CloseCommand
            });

            grid.Add (MBGridSizing.Auto, MBGridAlignment.Center, new Label {
                Padding = new MBThickness (0f, space, 0f, space),
                Font = model.IsTextLarge ? Fonts.FontLargeBold : Fonts.FontMediumLargeBold,
                TextBinding = new Binding (model, "Title"),
                TextColor = Colors.WhiteText,
                TextAlignment = MBTextAlignment.Center
            });
            grid.Add (MBGridSizing.Fixed, space);

            grid.Add (MBGridSizing.Auto, MBGridAlignment.Center, new ImageView {
                ImagePathBinding = new Binding (model, "ImagePath")
            });

            grid.Add (MBGridSizing.Star, 1);

            // Swatches are laid out five per row. Each row starts with a Star 2 spacer and puts a
            // Star 1 spacer after each 40-unit swatch. One more Star 1 closes the row, so both
            // ends get 2 stars and a short last row stays centered.
            var hGrid = new HorizontalGrid ();

            hGrid.Add (MBGridSizing.Star, 2);
            // For example, with 12 palette entries, indexes 0–4 fill row one. At i = 5 row one is
            // closed and row two begins; at i = 10 row three begins and holds two swatches. The
            // rows are 40 units high, with 30-unit gaps between them.
            for (int i = 0; i < Colors.ThemePalette.Length; i++) {
                // The i != 0 check stops an empty row from being added before the first swatch.
                if (i % 5 == 0 && i != 0) {
                    hGrid.Add (MBGridSizing.Star, 1);
                    grid.Add (MBGridSizing.Fixed, 40, hGrid);
                    grid.Add (MBGridSizing.Fixed, 30f);
                    hGrid = new HorizontalGrid ();
                    hGrid.Add (MBGridSizing.Star, 2);
                }

                // The palette index is both the command parameter and the value cast to Theme for
                // the checkmark comparison, so Colors.ThemePalette must list colors in the same
                // order as the Theme values. A 20 corner radius on a 40-unit square gives a
                // circle.
                var themebutton = new Button {
                    ImageBinding = new Binding (model, "CurrentTheme", new ComparedThemeToImageConverter ("Images/checkmark_icon_large", null, (Theme)i)),
                    CommandBinding = new Binding (model, "ThemeActionCommand"),
                    CommandParameter = i,
                    BackgroundColor = Colors.ThemePalette [i],
                    BorderThickness = new MBThickness (2f, 2f, 2f, 2f),
                    BorderColor = Colors.White,
                    CornerBorderRadius = 20f,
                    CornerRadius = 20f
                };

                // Each swatch takes a 40-unit fixed column, followed by a Star 1 spacer.
                hGrid.Add (MBGridSizing.Fixed, 40, themebutton);
                hGrid.Add (MBGridSizing.Star, 1);
            }
            // This closes the last row, which the loop never finishes itself. It runs even when
            // the palette is empty, leaving a row of spacers only.
            hGrid.Add (MBGridSizing.Star, 1);

            // The last row is added without a 30-unit gap after it.
            grid.Add (MBGridSizing.Fixed, 40, hGrid);

            // The swatches sit between a Star 1 row above and this Star 2 row below, so two-thirds
            // of the leftover height falls below them.
            grid.Add (MBGridSizing.Star, 2);

            if (model.IsButtonInverted) {
                // The non-inverted branch binds its text color to CurrentTheme, not Color, so the
                // label matches the chosen theme. Its pressed background still follows Color.
                grid.Add (MBGridSizing.Auto, MBGridAlignment.Stretch, new MBThickness (0f, space, 0f, space), new Button (MBButtonStyle.Theme) {
                    BackgroundColorBinding = new Binding (model, "Color", new ColorTextToColorConverter (Colors.White)),
                    Command = model.PrimaryActionCommand,
                    TextFont = Fonts.FontNormalBold,
                    TextBinding = new Binding (model, "PrimaryActionText"),
                    TextColor = Colors.White,
                    BackgroundPressColorBinding = new Binding (model, "Color", new ColorTextToColorConverter (Colors.White))
                });
            } else {
                grid.Add (MBGridSizing.Auto, MBGridAlignment.Stretch, new MBThickness (0f, space, 0f, space), new Button (MBButtonStyle.Theme) {
                    BackgroundColor = Colors.White,
                    Command = model.PrimaryActionCommand,
                    TextFont = Fonts.FontNormalBold,
                    TextBinding = new Binding (model, "PrimaryActionText"),
                    TextColorBinding = new Binding (model, "CurrentTheme", new ThemeToColorConverter ()),
                    BackgroundPressColorBinding = new Binding (model, "Color", new ColorTextToColorConverter (Colors.White))
                });
            }
            // This final gap of space units ends the layout.
            grid.Add (MBGridSizing.Fixed, space);

            return grid;
        }

        #endregion Methods
    }
}

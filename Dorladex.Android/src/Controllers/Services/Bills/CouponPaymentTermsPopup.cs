/*
 * Builds a terms popup that stacks three panels in one themed overlay: the terms form with accept
 * and decline buttons, a busy spinner, and an error message with an OK button. Each builder reads
 * back the view model passed in the constructor and binds its panel's visibility to IsBusy and
 * IsError. Together the three conditions cover every state once: (busy false, error false) shows
 * the form, busy true shows the spinner whatever the error flag holds, and (busy false, error
 * true) shows the error. Accepting runs AcceptTermsCommand, while both the No thanks button and
 * the overlay's close button run RejectTermsCommand.
 */
using System.Linq;

using Dorladex.Controls;
using Dorladex.Controls.Popups;
using Dorladex.Data;
using Dorladex.ViewModels.Settings;

using Strings = Dorladex.Resources.Strings;

namespace Dorladex.Controllers.Services.Bills
{
    /// <summary>
    /// Terms popup with three panels stacked in one overlay; their visibility bindings make exactly
    /// one show at a time.
    /// </summary>
    class CouponPaymentTermsPopup : DorladexPopup
    {
        #region Constructors

        /// <summary>
        /// The view model created here is the object every builder later fetches with
        /// GetViewModel&lt;CouponPaymentTermsViewModel&gt;(), so that type argument must keep
        /// matching it.
        /// </summary>
        public CouponPaymentTermsPopup() : base(new CouponPaymentTermsViewModel())
        {
        }

        #endregion

        #region DorladexPopup

        protected override void OnInitialized()
        {
            CouponPaymentTermsViewModel model = GetViewModel<CouponPaymentTermsViewModel>();

            Control content = CreateContent();
            Control pendingContent = CreatePendingContent();
            Control errorContent = CreateErrorContent();

            // Close is wired to RejectTermsCommand, the same command the No thanks button uses, so
            // closing the overlay and declining run the same command.
            ThemedPopupOverlay popup = new ThemedPopupOverlay
            {
                CloseCommand = model.RejectTermsCommand,
                IsCloseVisible = true,
                IsImageVisible = false,
                Title = Strings.CouponPaymentTermsTitle
            };

            // All three panels are added; visibility, not order, decides which one is seen.
            popup.AddControlView(content);
            popup.AddControlView(pendingContent);
            popup.AddControlView(errorContent);

            // The overlay is added only after all three panels are in it, so it is presented with
            // its full set of panels.
            AddControlView(popup);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Stacks the description, the two-item bullet list, the bordered terms box and the action
        /// row, with fixed gaps of 30, 30 and 25 between them.
        /// </summary>
        private Control CreateContent()
        {
            CouponPaymentTermsViewModel model = GetViewModel<CouponPaymentTermsViewModel>();

            FormGrid content = new FormGrid();
            // Shown only when neither busy nor in error: both flags are inverted and ANDed.
            content.IsVisibleBinding = new MultiBinding(new[]
            {
                new Binding(model, "IsBusy", new InvertBooleanConverter()),
                new Binding(model, "IsError", new InvertBooleanConverter())
            }, new MultiBooleanAndToBooleanConverter());
            // Padding is 20 on every side, the same as the pending and error panels, so swapping
            // panels keeps the inset.
            content.Padding = new MBThickness(20, 20, 20, 20);

            content.Add(MBGridSizing.Auto, new Label
            {
                Font = Dorladex.Controls.Fonts.FontSmall,
                Text = Strings.CouponPaymentTermsDescription,
                TextAlignment = MBTextAlignment.Center,
                TextColor = Dorladex.Controls.Colors.DarkGrayText,
                TextFlow = MBTextFlow.WordWrap
            });

            // Each bullet row is aligned to Start inside the list, while the list itself is
            // centred in the form, so the rows share a left edge.
            VerticalGrid bulletPoints = new VerticalGrid();
            bulletPoints.Add(MBGridSizing.Auto, MBGridAlignment.Start, CreateBulletPoint(Strings.CouponPaymentTermsStep1));
            bulletPoints.Add(MBGridSizing.Fixed, 15);
            bulletPoints.Add(MBGridSizing.Auto, MBGridAlignment.Start, CreateBulletPoint(Strings.CouponPaymentTermsStep2));

            content.Add(MBGridSizing.Fixed, 30);
            content.Add(MBGridSizing.Auto, MBGridAlignment.Center, bulletPoints);
            content.Add(MBGridSizing.Fixed, 30);

            // A 1-unit theme-coloured outline with all corners set, and padding of 10 horizontally
            // and 13 vertically around the terms text.
            Border termsBorder = new Border
            {
                BackgroundColor = Dorladex.Controls.Colors.ThemeExtraExtraLight,
                BorderColor = Dorladex.Controls.Colors.Theme,
                BorderThickness = new MBThickness(1, 1, 1, 1),
                Corners = MBCorners.All,
                Padding = new MBThickness(10, 13, 10, 13)
            };

            VerticalGrid termsGrid = new VerticalGrid();

            termsGrid.Add(MBGridSizing.Auto, new Label
            {
                Font = Dorladex.Controls.Fonts.FontExtraExtraSmall,
                Text = Strings.CouponPaymentTermsAccept,
                TextAlignment = MBTextAlignment.Center,
                TextColor = Dorladex.Controls.Colors.Theme,
                TextFlow = MBTextFlow.WordWrap
            });

            termsGrid.Add(MBGridSizing.Fixed, 5);

            // The terms text itself is not in the popup; this centred text button hands off to
            // ViewTermsCommand.
            termsGrid.Add(MBGridSizing.Auto, MBGridAlignment.Center, new TextButton
            {
                Command = model.ViewTermsCommand,
                Font = Dorladex.Controls.Fonts.FontExtraExtraSmallBold,
                Text = Strings.CommandViewTermsOfService
            });

            termsBorder.AddControlView(termsGrid);

            content.Add(MBGridSizing.Auto, termsBorder);
            content.Add(MBGridSizing.Fixed, 25);

            // Accept and No thanks sit side by side, each with its own command and button style
            // (Theme and Gray).
            HorizontalGrid actionsGrid = new HorizontalGrid();

            // Star sizing of 1 for each button splits the row evenly around the fixed 15 gap.
            actionsGrid.Add(MBGridSizing.Star, 1, new Button(MBButtonStyle.Theme)
            {
                Command = model.AcceptTermsCommand,
                TextFont = Dorladex.Controls.Fonts.FontMediumNarrowBold,
                Padding = MBThickness.Empty,
                Text = Strings.CommandAccept
            });

            actionsGrid.Add(MBGridSizing.Fixed, 15);

            actionsGrid.Add(MBGridSizing.Star, 1, new Button(MBButtonStyle.Gray)
            {
                Command = model.RejectTermsCommand,
                TextFont = Dorladex.Controls.Fonts.FontMediumNarrowBold,
                Padding = MBThickness.Empty,
                Text = Strings.CommandNoThanks
            });

            // The row of action buttons is fixed at 40 units high.
            content.Add(MBGridSizing.Fixed, 40, actionsGrid);

            return content;
        }

        /// <summary>
        /// Holds only a progress circle; it has no buttons, so nothing in the popup can be tapped
        /// while a request is busy.
        /// </summary>
        private Control CreatePendingContent()
        {
            CouponPaymentTermsViewModel model = GetViewModel<CouponPaymentTermsViewModel>();

            FormGrid content = new FormGrid();
            // Shown whenever IsBusy, regardless of IsError, so busy wins over the error panel.
            content.IsVisibleBinding = new Binding(model, "IsBusy");
            content.Padding = new MBThickness(20, 20, 20, 20);

            // The circle carries the same IsBusy binding as its panel, and its 45 size goes
            // through MBMetrics.Scale rather than being used raw.
            content.Add(MBGridSizing.Auto, MBGridAlignment.Center, new ProgressCircle
            {
                IsVisibleBinding = new Binding(model, "IsBusy"),
                SquareSize = MBMetrics.Scale((float)45.0)
            });

            return content;
        }

        /// <summary>
        /// Example: IsBusy false and IsError true make both inputs of the AND true, so this panel
        /// shows while the other two stay hidden.
        /// </summary>
        private Control CreateErrorContent()
        {
            CouponPaymentTermsViewModel model = GetViewModel<CouponPaymentTermsViewModel>();

            FormGrid content = new FormGrid();
            // Shown only when in error and not busy, so an error stays hidden while a request
            // runs.
            content.IsVisibleBinding = new MultiBinding(new[]
            {
                new Binding(model, "IsBusy", new InvertBooleanConverter()),
                new Binding(model, "IsError")
            }, new MultiBooleanAndToBooleanConverter());
            content.Padding = new MBThickness(20, 20, 20, 20);

            content.Add(MBGridSizing.Auto, new Label
            {
                Font = Dorladex.Controls.Fonts.FontMediumLargeNarrowBold,
                Text = Strings.ErrorTitle,
                TextAlignment = MBTextAlignment.Center
            });

            content.Add(MBGridSizing.Fixed, 15);

            // The message is bound to ErrorMessage rather than set once, so it follows whatever
            // the view model reports for the current error.
            content.Add(MBGridSizing.Auto, new Label
            {
                Font = Dorladex.Controls.Fonts.FontNormal,
                TextAlignment = MBTextAlignment.Center,
                TextBinding = new Binding(model, "ErrorMessage")
            });

            content.Add(MBGridSizing.Fixed, 25);

            // The OK button runs ErrorCommand and gets the same fixed 40-unit height as the accept
            // and decline row.
            content.Add(MBGridSizing.Fixed, 40, new Button(MBButtonStyle.Theme)
            {
                Command = model.ErrorCommand,
                TextFont = Dorladex.Controls.Fonts.FontMediumNarrowBold,
                Text = Strings.CommandOkay,
            });

            return content;
        }

        /// <summary>
        /// Builds one row: check icon, 3-unit gap, wrapping label, then a 33-unit fixed right
        /// margin that keeps text off the edge.
        /// </summary>
        private Control CreateBulletPoint(string text)
        {
            GetViewModel<CouponPaymentTermsViewModel>();

            // A horizontal row where the icon takes only its own width, the label takes all
            // remaining width, and two fixed gaps surround the label.
            HorizontalGrid horizontalGrid = new HorizontalGrid();

            // The check icon is centred vertically in the row, so it lines up with the middle of a
            // label that wraps onto several lines.
            horizontalGrid.Add(
                MBGridSizing.Auto,
                MBGridAlignment.Center,
                new ImageView
                {
                    Image = new MBImage("Images/cell_icon_check_small"),
                    ImageColor = Dorladex.Controls.Colors.ThemeGreen
                }
            );

            horizontalGrid.Add(MBGridSizing.Fixed, 3);

            // Star sizing lets the label take whatever width is left after the icon and both fixed
            // gaps, and word wrap keeps long text inside that width.
            horizontalGrid.Add(
                MBGridSizing.Star,
                1,
                new Label
                {
                    Font = Dorladex.Controls.Fonts.FontSmallBold,
                    Text = text,
                    TextFlow = MBTextFlow.WordWrap
                }
            );

            horizontalGrid.Add(MBGridSizing.Fixed, 33);

            return horizontalGrid;
        }

        #endregion
    }
}

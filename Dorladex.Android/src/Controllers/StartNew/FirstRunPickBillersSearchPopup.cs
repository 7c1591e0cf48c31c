/*
 * Shows a popup where the user types a biller name and picks from the matching results. The typed
 * text is bound two-way to the view model's Query. Bindings to that view model decide which of the
 * spinner, error text, instructions panel, empty panel or results table is visible. Row taps go to
 * SelectCommand and the close button runs CloseCommand. OnInitialized creates the search field,
 * and OnPopupAppeared focuses it once the popup is on screen.
 */
using Android.Views;
using Android.Views.InputMethods;
using Dorladex.Controls;
using Dorladex.Data;
using Dorladex.ViewModels.StartNew;

namespace Dorladex.Controllers.StartNew
{
    /// <summary>
    /// Popup for searching billers by name
    /// </summary>
    internal class FirstRunPickBillersSearchPopup : DorladexPopup
    {
        public FirstRunPickBillersSearchPopup() : base(new FirstRunPickBillersSearchViewModel())
        {
        }

        /// <summary>
        /// Held so OnPopupAppeared can focus the entry after the popup shows.
        /// </summary>
        private FormInputField searchInput;

        protected override void OnInitialized()
        {
            var viewModel = GetViewModel<FirstRunPickBillersSearchViewModel>();

            var root = new VerticalGrid();

            #region Search Box

            var subgridSearch = new HorizontalGrid();
            subgridSearch.Add(MBGridSizing.Auto, MBGridAlignment.Center, new ImageView("Images/firstrun_pickbillers_search_input"));
            subgridSearch.Add(MBGridSizing.Fixed, 12);

            // No action or completed command is attached to this field; the two-way Query binding
            // is its only link to the view model. Auto-correction is off and the return key reads
            // Search.
            searchInput = new FormInputField
            {
                BackgroundColor = Colors.Transparent,
                BorderColor = Colors.White,
                BorderFocusColor = Colors.White,
                BorderStyle = MBFormBorderStyle.Bottom,
                CaretColor = Colors.White,
                Font = Fonts.FontNormal,
                IsAutoCorrectionDisabled = true,
                IsClearHidden = true,
                Padding = MBThickness.Empty,
                PlaceholderText = "Enter your biller name",
                PlaceholderTextColor = Colors.WhiteText,
                PlaceholderTextFocusColor = Colors.WhiteText,
                PlaceholderMode = MBFormPlaceholderMode.Classic,
                ReturnKeyType = MBReturnKeyType.Search,
                TextBinding = new Binding(viewModel, "Query", BindingMode.TwoWay),
                TextColor = Colors.WhiteText
            };

            var gridEntry = new FormGrid();
            gridEntry.Add(MBGridSizing.Fixed, 35, searchInput);
            // The star column gives the entry all the width left after the search icon and the
            // 12-unit gap.
            subgridSearch.Add(MBGridSizing.Star, MBGridAlignment.Center, 1, gridEntry);

            // Uses the same color value as the popup's header, with padding on every side but the
            // left.
            var borderTop = new Border
            {
                BackgroundColor = MBColor.FromRgb(9402846),
                BorderThickness = MBThickness.Empty,
                Corners = MBCorners.None,
                Padding = new MBThickness(0, 20, 15, 20)
            };
            borderTop.AddControlView(subgridSearch);
            root.Add(MBGridSizing.Auto, borderTop);
            root.Add(MBGridSizing.Fixed, DeviceInfo.IsSmall ? 10 : 20);

            #endregion

            #region Results

            // Every state panel is stacked in this one grid between two 1-unit divider lines, and
            // star rows above and below center whatever is visible.
            var panelContent = new VerticalGrid
            {
                BackgroundColor = Colors.InputFieldInOverlayBackground
            };
            panelContent.Add(MBGridSizing.Fixed, 1, new Border { BackgroundColor = Colors.InputFieldBorder, BorderThickness = MBThickness.Empty });
            panelContent.Add(MBGridSizing.Star, 1);
            panelContent.Add(MBGridSizing.Auto, MBGridAlignment.Center, new ProgressCircle
            {
                IsVisibleBinding = new Binding(viewModel, "IsBusy"),
                SquareSize = MBMetrics.Scale(40f)
            });
            panelContent.Add(MBGridSizing.Auto, MBGridAlignment.Center, new Label
            {
                Font = Fonts.FontNormal,
                IsVisibleBinding = new Binding(viewModel, "IsErrorVisible"),
                TextAlignment = MBTextAlignment.Center,
                TextBinding = new Binding(viewModel, "ErrorMessage")
            });

            #region Instructions panel

            var panelInstructions = new VerticalGrid
            {
                IsVisibleBinding = new Binding(viewModel, "IsInstructionsVisible")
            };
            panelInstructions.Add(MBGridSizing.Auto, MBGridAlignment.Center, new ImageView("Images/firstrun_pickbillers_search"));
            panelInstructions.Add(MBGridSizing.Fixed, 30);
            panelInstructions.Add(MBGridSizing.Auto, MBGridAlignment.Center, new Label
            {
                Font = Fonts.FontNormal,
                Padding = new MBThickness(0, 35, 0, 35),
                Text = "We've got what you're looking for! Simply search for your biller here.",
                TextAlignment = MBTextAlignment.Center
            });
            panelContent.Add(MBGridSizing.Auto, MBGridAlignment.Center, panelInstructions);

            #endregion

            #region Empty panel

            var panelEmpty = new VerticalGrid
            {
                IsVisibleBinding = new Binding(viewModel, "IsItemsEmptyVisible")
            };
            panelEmpty.Add(MBGridSizing.Auto, MBGridAlignment.Center, new ImageView("Images/firstrun_pickbillers_search"));
            panelEmpty.Add(MBGridSizing.Fixed, 30);
            panelEmpty.Add(MBGridSizing.Auto, MBGridAlignment.Center, new Label
            {
                Font = Fonts.FontNormal,
                Padding = new MBThickness(0, 35, 0, 35),
                TextAlignment = MBTextAlignment.Center,
                TextBinding = new Binding(viewModel, "EmptyMessage")
            });
            panelContent.Add(MBGridSizing.Auto, MBGridAlignment.Center, panelEmpty);

            #endregion

            // Created once per popup and shared by every result cell.
            var converterLogo = new LogoToImageConverter();
            var converterWebsiteUrl = new WebsiteUrlToDomainConverter();
            // The table row is 218 high, and together with the two 1-unit dividers that matches
            // the 220 height given to this panel.
            panelContent.Add(MBGridSizing.Fixed, 218, new TableView<FirstRunPickBillersSuggestionViewModel>
            {
                Command = viewModel.SelectCommand,
                IsScrollEnabled = true,
                IsStandalone = false,
                IsTransparent = true,
                IsVisibleBinding = new Binding(viewModel, "IsItemsVisible"),
                ItemsBinding = new Binding(viewModel, "Items"),
                RenderedCallback = (cell, item) =>
                {
                    // Each rendered cell is restyled to match the panel and bound to its item: the
                    // website shown as a domain, the logo and the display name.
                    cell.BackgroundColor = Colors.InputFieldInOverlayBackground;
                    cell.IsAdornerImageVisible = false;
                    cell.TextFont = Fonts.FontNormal;
                    cell.UpdateDetailsTextBinding(item, "WebsiteUrl", converterWebsiteUrl);
                    cell.UpdateImageBinding(item, "Logo", converterLogo);
                    cell.UpdateTextBinding(item, "DisplayName");
                }
            });
            panelContent.Add(MBGridSizing.Star, 1);
            panelContent.Add(MBGridSizing.Fixed, 1, new Border { BackgroundColor = Colors.InputFieldBorder, BorderThickness = MBThickness.Empty });

            // The results area keeps a fixed 220 height whatever state it is in, so the popup does
            // not change size as results arrive.
            root.Add(MBGridSizing.Fixed, 220, panelContent);
            root.Add(MBGridSizing.Fixed, DeviceInfo.IsSmall ? 10 : 20);

            #endregion

            // The close button runs the view model's CloseCommand; the header color matches the
            // search bar above the results.
            var popup = new Dorladex.Controls.Popups.ThemedPopupOverlay
            {
                CloseCommand = viewModel.CloseCommand,
                HeaderBackgroundColor = MBColor.FromRgb(9402846),
                IsCloseVisible = true,
                IsThinHeader = true,
                IsWide = true
            };
            popup.AddControlView(root);

            AddControlView(popup);
        }

        /// <summary>
        /// Focusing after the popup appears puts the cursor in the search box at once. The null
        /// check covers a call that comes before OnInitialized has created the field.
        /// </summary>
        protected override void OnPopupAppeared()
        {
            if (searchInput != null)
                searchInput.Focus();
        }
    }
}

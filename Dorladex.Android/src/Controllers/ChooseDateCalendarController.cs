/*
 * Shows a popup date picker made of a calendar limited to the view model's MinDate and MaxDate, an
 * optional help link, a flexible spacer and a toolbar with up to two quick-jump buttons.
 * OnInitialized creates a root grid with no padding and calls the Add helpers in top-to-bottom
 * order, so reordering the calls reorders the screen. The grid is then passed to AddControlView
 * rather than wrapped in a scrollable root. Each helper fetches the same
 * ChooseDateCalendarViewModel. The screen title is taken from its HeaderText while the calendar is
 * being built.
 */
using Android.App;
using Android.Content.PM;
using Dorladex.Controls;
using Dorladex.Data;
using Dorladex.Resources;
using Dorladex.ViewModels;

namespace Dorladex.Controllers
{
    [Activity(Name = "com.dorladex.android.core.ChooseDateCalendarController", ScreenOrientation = ScreenOrientation.Portrait)]
    internal class ChooseDateCalendarController : PopupController
    {
        private Calendar calendar;

        public ChooseDateCalendarController() : base(new ChooseDateCalendarViewModel())
        {}

        protected override void OnInitialized()
        {
            ChooseDateCalendarViewModel viewModel = GetViewModel<ChooseDateCalendarViewModel>();
            AddLeftBarButton(new NavigationBarTextButton
            {
                Command = viewModel.CancelCommand,
                Text = Strings.CommandCancel
            });

            RootGrid view = new RootGrid();
            view.Padding = MBThickness.Empty;
            AddCalendar(view);
            AddHelp(view);
            // This star row takes the leftover height, which pushes the toolbar to the bottom of
            // the screen.
            view.Add(MBGridSizing.Star, 1f);
            AddToolbar(view);
            AddControlView(view);
        }

        private void AddCalendar(VerticalGrid content)
        {
            ChooseDateCalendarViewModel viewModel = GetViewModel<ChooseDateCalendarViewModel>();
            Title = viewModel.HeaderText;
            // Picking a day updates Date through the two-way binding and also fires SelectCommand;
            // MinDate and MaxDate are copied once here and are not bound.
            calendar = new Calendar
            {
                Command = viewModel.SelectCommand,
                MaxDate = viewModel.MaxDate,
                MinDate = viewModel.MinDate,
                SelectedDateBinding = new Binding(viewModel, "Date", BindingMode.TwoWay)
            };
            content.Add(MBGridSizing.Auto, calendar);
        }

        /// <summary>
        /// The help link and its 25-unit top gap share one grid, so the IsHelpCommandVisible
        /// binding shows or hides them together.
        /// </summary>
        private void AddHelp(VerticalGrid content)
        {
            ChooseDateCalendarViewModel viewModel = GetViewModel<ChooseDateCalendarViewModel>();
            VerticalGrid vgrid = new VerticalGrid
            {
                IsVisibleBinding = new Binding(viewModel, "IsHelpCommandVisible")
            };

            vgrid.Add(MBGridSizing.Fixed, 25f);
            vgrid.Add(MBGridSizing.Auto, MBGridAlignment.Center, new TextButton
            {
                Command = viewModel.HelpCommand,
                Font = Fonts.FontSmallBold,
                TextBinding = new Binding(viewModel, "HelpCommandText")
            });
            content.Add(MBGridSizing.Auto, vgrid);
        }

        /// <summary>
        /// Places two equal-width jump buttons between 25-unit and 20-unit side margins, then adds
        /// a 20-unit gap below them. A button is shown only when its JumpDate is set. A lone button
        /// rounds both corners, while a pair rounds only the outer ones. Example: with JumpDate1
        /// set and JumpDate2 null, button 1 gets Left|Right corners and button 2 is hidden.
        /// </summary>
        private void AddToolbar(VerticalGrid content)
        {
            ChooseDateCalendarViewModel viewModel = GetViewModel<ChooseDateCalendarViewModel>();
            HorizontalGrid hgrid = new HorizontalGrid();
            hgrid.Add(MBGridSizing.Fixed, 25f);
            hgrid.Add(MBGridSizing.Star, 1f, new Button
            {
                Command = viewModel.JumpDate1Command,
                Corners = viewModel.JumpDate2 != null ? MBCorners.Left : (MBCorners.Left | MBCorners.Right),
                TextFont = Fonts.FontMediumLargeNarrowBold,
                IsVisible = viewModel.JumpDate1 != null,
                Padding = new MBThickness(12f, 0f, 12f, 0f),
                Text = viewModel.JumpDate1Text,
                TextColor = Colors.BlackText
            });
            hgrid.Add(MBGridSizing.Fixed, 1f, new View
            {
                BackgroundColor = Colors.CalendarJumpSeparator,
                IsVisible = viewModel.MaxDate != null
            });
            hgrid.Add(MBGridSizing.Star, 1f, new Button
            {
                Command = viewModel.JumpDate2Command,
                Corners = viewModel.JumpDate1 != null ? MBCorners.Right : (MBCorners.Left | MBCorners.Right),
                TextFont = Fonts.FontMediumLargeNarrowBold,
                IsVisible = viewModel.JumpDate2 != null,
                Padding = new MBThickness(12f, 0f, 12f, 0f),
                Text = viewModel.JumpDate2Text,
                TextColor = Colors.BlackText
            });
            hgrid.Add(MBGridSizing.Fixed, 20f);
            content.Add(MBGridSizing.Auto, hgrid);
            content.Add(MBGridSizing.Fixed, 20f);
        }
    }
}

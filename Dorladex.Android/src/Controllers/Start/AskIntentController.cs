/*
 * Builds the portrait-only screen that asks what the user wants to do: a dark header with a
 * subtitle, then a scrollable body with a description, a sign-in text button and a multi-select
 * table of choices. Every interactive control is wired to a command or binding on the
 * AskIntentViewModel passed to the base constructor, so taps and selections are handled there. The
 * constructor turns off deep-link or notification popups and the busy indicator, and OnInitialized
 * turns off back navigation before any content is built. The header takes its natural height and
 * the scroll area fills what is left.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Dorladex.Controls;
using Dorladex.Data;
using Dorladex.Resources;
using Dorladex.ViewModels;
using Dorladex.ViewModels.Main;
using Dorladex.ViewModels.Start;

namespace Dorladex.Controllers.Start
{
    [Activity(Name = "com.dorladex.android.start.AskIntentActivity",
        ScreenOrientation = ScreenOrientation.Portrait)]
    internal class AskIntentController : DorladexController, IEntryPointController
    {
        public AskIntentController()
            : base(new AskIntentViewModel())
        {
            // These flags are set in the constructor, so they already hold when OnInitialized
            // builds the screen.
            CanShowDeepLinkOrNotificationPopup = false;
            IsBusyIndicatorEnabled = false;

            Title = Strings.AskIntentTitle;
        }

        protected override void OnInitialized()
        {
            var viewModel = GetViewModel<AskIntentViewModel>();

            // Back is disabled unconditionally here, unlike screens that bind it to view-model
            // state.
            IsBackEnabled = false;

            var content = new RootGrid
            {
                Padding = MBThickness.Empty
            };

            // The header is added first so it sits above the picker; its Auto row takes its
            // natural height and the picker's Star row takes the rest.
            AddHeader(content);
            AddPicker(content);

            AddControlView(content);
        }

        private void AddHeader(Grid content)
        {
            var controlGrid = new VerticalGrid { BackgroundColor = Colors.ThemeDark };

            // Rows added with a size and no control act as fixed gaps, here 10 above and below the
            // subtitle.
            controlGrid.Add(MBGridSizing.Fixed, 10);
            controlGrid.Add(MBGridSizing.Auto, MBGridAlignment.Center, new Label
            {
                Font = Fonts.FontSmallBold,
                Padding = new MBThickness(0, 50, 0, 50),
                Text = Strings.AskIntentSubtitle,
                TextColor = Colors.WhiteText
            });
            controlGrid.Add(MBGridSizing.Fixed, 10);

            content.Add(MBGridSizing.Auto, controlGrid);
        }

        private void AddPicker(Grid content)
        {
            var viewModel = GetViewModel<AskIntentViewModel>();

            var controlGrid = new VerticalGrid { };
            controlGrid.Add(MBGridSizing.Fixed, 20);
            controlGrid.Add(MBGridSizing.Auto, MBGridAlignment.Stretch, new MBThickness(0, 20, 0, Paddings.PageRight),
                new Label
                {
                    Font = Fonts.FontNormal,
                    Text = Strings.AskIntentDescription,
                    TextAlignment = MBTextAlignment.Center
                });
            controlGrid.Add(MBGridSizing.Fixed, 30);
            controlGrid.Add(MBGridSizing.Auto, MBGridAlignment.Center, new TextButton
            {
                Command = viewModel.SignInCommand,
                Font = Fonts.FontNormalBold,
                Text = Strings.StartAlreadyHaveAnAccount
            });
            controlGrid.Add(MBGridSizing.Fixed, 30);
            // Scrolling is off because the enclosing ScrollView scrolls the whole body, table
            // included; rows come from the view model's Items and allow several selections at
            // once.
            controlGrid.Add(MBGridSizing.Auto, new TableView<AskIntentChoiceViewModel>
            {
                Command = viewModel.SelectCommand,
                IsStandalone = false,
                IsScrollEnabled = false,
                ItemsBinding = new Binding(viewModel, "Items"),
                RenderedCallback = (cell, item) =>
                {
                    // Each rendered cell word-wraps and binds its text to the item's Description,
                    // so long choice texts run onto several lines.
                    cell.TextFlow = MBTextFlow.WordWrap;
                    cell.TextFont = Fonts.FontNormal;
                    cell.UpdateTextBinding(item, "Description");
                },
                SelectionStyle = MBTableViewSelectionStyle.Multi
            });
            controlGrid.Add(MBGridSizing.Fixed, 20);

            var scrollView = new Controls.ScrollView();
            scrollView.AddControlView(controlGrid);

            // The Star 1 row gives the scroll view all height left after the header's Auto row.
            content.Add(MBGridSizing.Star, 1, scrollView);
        }
    }
}

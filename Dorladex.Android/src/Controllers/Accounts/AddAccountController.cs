/*
 * Builds the full-screen add-account screen as a portrait-only Android activity whose whole UI is
 * bound to one AddAccountViewModel. The constructor supplies the view model, and OnInitialized
 * fetches it back to bind the title, the back button, a help button, a first-run header, the
 * shared AddAccountView inside a scroll view, and a follow-up overlay. Each binding names a view
 * model property by string, so renaming a property there silently breaks the matching binding
 * here.
 */
using Android.App;
using Android.Content.PM;
using Dorladex.ViewModels.Accounts;
using Dorladex.Controls;
using Dorladex.Resources;
using Dorladex.Controls.Specialized;
using Dorladex.Data;

namespace Dorladex.Controllers.Accounts
{
    [Activity(Name = "com.dorladex.android.accounts.AddAccountActivity", ScreenOrientation = ScreenOrientation.Portrait)]
    internal class AddAccountController : DorladexController, IInputController
    {
        public AddAccountController() : base(new AddAccountViewModel())
        {
            // Turn off the busy indicator, since we handle it ourselves.
            IsBusyIndicatorEnabled = false;
        }

        /// <summary>
        /// Runs after the constructor, so GetViewModel returns the instance passed to the base
        /// constructor.
        /// </summary>
        protected override void OnInitialized()
        {
            AddAccountViewModel model = GetViewModel<AddAccountViewModel>();

            // Title
            TitleBinding = new Binding(model, "Title");

            // Back
            IsBackEnabledBinding = new Binding(model, "IsFirstRun", new InvertBooleanConverter());

            // Right bar buttons
            AddRightBarButton(new NavigationBarTextButton() { Command = model.HelpCommand, Text = Strings.CommandHelp });

            // Layout
            RootGrid layout = new RootGrid() { Padding = MBThickness.Empty };
            // The header goes in first so it takes the top row, above the scrolling content.
            AddHeader(layout);

            // AddAccountView
            AddAccountView viewAddAccount = new AddAccountView(model);
            // The view is initialized before its View is read below and before it is registered
            // with AddView.
            viewAddAccount.Initialize(null);
            AddView(viewAddAccount);

            ScrollView scrollView = new ScrollView();
            scrollView.AddControlView(viewAddAccount.View);
            // A star row with weight 1 gives the scroll view whatever height the Auto header row
            // leaves over.
            layout.Add(MBGridSizing.Star, 1f, scrollView);

            AddControlView(layout);

            // Overlay
            FollowUpOverlay overlay = new FollowUpOverlay()
            {
                FollowUpBinding = new Binding(model, "FollowUp"),
                IsOperationCompletedBinding = new Binding(model, "IsOperationCompleted"),
                IsOperationPendingBinding = new Binding(model, "IsOperationPending"),
                OperationCompletedImage = new MBImage("Images/complete_generic"),
                OperationCompletedTextBinding = new Binding(model, "OperationCompletedText"),
                OperationPendingTextBinding = new Binding(model, "OperationPendingText")
            };
            // The overlay is added after the content, and it reports pending and completed
            // operations from the model's properties.
            AddOverlay(overlay);
        }

        /// <summary>
        /// A RootGrid is passed here, so it must be a VerticalGrid.
        /// </summary>
        private void AddHeader(VerticalGrid content)
        {
            // The header is the first-run step description, shown only in the first run.
            VerticalGrid grid = new VerticalGrid()
            {
                BackgroundColor = Colors.ThemeDark,
                IsVisibleBinding = new Binding(GetViewModel<AddAccountViewModel>(), "IsFirstRun")
            };

            // The fixed 10-unit rows above and below the label add spacing on top of the label's
            // own padding.
            grid.Add(MBGridSizing.Fixed, 10f);
            grid.Add(MBGridSizing.Auto, MBGridAlignment.Center, new Label()
            {
                Font = Fonts.FontSmallBold,
                Padding = new MBThickness(0f, 50f, 0f, 50f),
                Text = Strings.AddAccountDescriptionFirstRunStep,
                TextColor = Colors.WhiteText
            });
            grid.Add(MBGridSizing.Fixed, 10f);

            // The row is Auto-sized, so its height follows the grid, whose visibility is bound to
            // IsFirstRun.
            content.Add(MBGridSizing.Auto, grid);
        }
    }
}

/*
 * Popup version of the add-account screen, driven by the same AddAccountViewModel and
 * AddAccountView. Unlike the full-screen controller, it sets a fixed title, adds a Cancel button
 * bound to the model's CancelCommand, has no first-run header, and leaves scrolling to
 * AddScrollableRootGrid instead of building a ScrollView. The help button, the back binding to
 * IsFirstRun and the follow-up overlay are wired the same way.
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
    [Activity (Name = "com.dorladex.android.accounts.AddAccountPopupActivity", ScreenOrientation = ScreenOrientation.Portrait)]
    internal class AddAccountPopupController: DorladexController, IInputController, IStickyPopupController
    {
        public AddAccountPopupController() : base(new AddAccountViewModel())
        {
            // Turn off the busy indicator, since we handle it ourselves.
            IsBusyIndicatorEnabled = false;

            // The title is a fixed string set once here, whereas the full-screen controller binds
            // it to the model's Title.
            Title = Strings.AddAccountTitle;
        }

        protected override void OnInitialized()
        {
            AddAccountViewModel model = GetViewModel<AddAccountViewModel>();

            // Back
            IsBackEnabledBinding = new Binding(model, "IsFirstRun", new InvertBooleanConverter());

            // Left bar buttons
            AddLeftBarButton(new NavigationBarTextButton() { Command = model.CancelCommand, Text = Strings.CommandCancel });

            // Right bar buttons
            AddRightBarButton(new NavigationBarTextButton() { Command = model.HelpCommand, Text = Strings.CommandHelp });

            // AddAccountView
            AddAccountView viewAddAccount = new AddAccountView(model);
            // Initialize must run before the view's View is placed in the layout below.
            viewAddAccount.Initialize(null);
            AddView(viewAddAccount);

            RootGrid layout = new RootGrid();
            // An Auto row sizes the view to its content, and AddScrollableRootGrid then handles
            // the scrolling and attaching.
            layout.Add(MBGridSizing.Auto, viewAddAccount.View);
            AddScrollableRootGrid(layout, true, null);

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
            // These overlay bindings match the full-screen controller's, so both screens report
            // progress the same way.
            AddOverlay(overlay);
        }
    }
}

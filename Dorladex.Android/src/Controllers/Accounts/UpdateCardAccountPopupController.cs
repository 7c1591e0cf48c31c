/*
 * Popup for updating a card account, built on PopupController and bound to an
 * UpdateCardAccountViewModel. Unlike the add-account screens, it keeps the busy indicator and
 * binds it to the model's IsReady through InvertBooleanConverter, so the indicator follows whether
 * the model is ready. It offers only Cancel, with no help or back binding, and uses the same
 * scrollable root grid and follow-up overlay pattern.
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
    [Activity (Name = "com.dorladex.android.accounts.UpdateCardAccountPopupActivity", ScreenOrientation = ScreenOrientation.Portrait)]
    internal class UpdateCardAccountPopupController: PopupController, IInputController
    {
        /// <summary>
        /// A new view model is created for each instance of this activity.
        /// </summary>
        public UpdateCardAccountPopupController() : base(new UpdateCardAccountViewModel())
        {
            Title = Strings.UpdateCardAccountShortTitle;
        }

        protected override void OnInitialized()
        {
            UpdateCardAccountViewModel model = GetViewModel<UpdateCardAccountViewModel>();
            // The binding is set here rather than in the constructor because it needs the model
            // from GetViewModel.
            IsBusyIndicatorEnabledBinding = new Binding(model, "IsReady", new InvertBooleanConverter());

            // Left bar buttons
            AddLeftBarButton(new NavigationBarTextButton() { Command = model.CancelCommand, Text = Strings.CommandCancel });

            // UpdateCardAccountView
            UpdateCardAccountView viewUpdateCardAccount = new UpdateCardAccountView(model);
            // Initialize runs before the view's View is read for the layout.
            viewUpdateCardAccount.Initialize(null);
            AddView(viewUpdateCardAccount);

            RootGrid layout = new RootGrid();
            layout.Add(MBGridSizing.Auto, viewUpdateCardAccount.View);
            // The view sits in an Auto row, and AddScrollableRootGrid makes it scrollable.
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
            // The overlay is added last and shows the model's FollowUp and its pending or
            // completed operation text.
            AddOverlay(overlay);
        }
    }
}

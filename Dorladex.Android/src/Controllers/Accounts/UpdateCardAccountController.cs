/*
 * Shows a full-screen portrait page that edits card account details. It hosts an
 * UpdateCardAccountView child inside a scrollable root grid and lays a FollowUpOverlay over it.
 * The overlay is bound to the model's pending, completed and follow-up state to report how the
 * operation went.
 */
using Android.App;
using Android.Content.PM;
using Dorladex.Controls;
using Dorladex.Controls.Specialized;
using Dorladex.Data;
using Dorladex.Resources;
using Dorladex.ViewModels;
using Dorladex.ViewModels.Accounts;

namespace Dorladex.Controllers.Accounts
{
    [Activity(Name = "com.dorladex.android.accounts.UpdateCardAccountActivity", ScreenOrientation = ScreenOrientation.Portrait)]
    internal class UpdateCardAccountController : DorladexController, IInputController
    {
        public UpdateCardAccountController() : base(new UpdateCardAccountViewModel())
        {
            // The title is set in the constructor, before OnInitialized runs.
            Title = Strings.UpdateCardAccountShortTitle;
        }

        protected override void OnInitialized()
        {
            var model = GetViewModel<UpdateCardAccountViewModel>();

            // The busy indicator shows while IsReady is false.
            IsBusyIndicatorEnabledBinding = new Binding(model, "IsReady", new InvertBooleanConverter());

            var view = new UpdateCardAccountView(model);
            // view.View is read only after Initialize has run, and AddView registers the child
            // view with this controller.
            view.Initialize(null);
            AddView(view);

            var content = new RootGrid();
            content.Add(MBGridSizing.Auto, view.View);
            AddScrollableRootGrid(content, keyboardInputHidesControl: true);

            // Shows the complete_generic image once the operation completes.
            var overlay = new FollowUpOverlay
            {
                FollowUpBinding = new Binding(model, "FollowUp"),
                IsOperationCompletedBinding = new Binding(model, "IsOperationCompleted"),
                IsOperationPendingBinding = new Binding(model, "IsOperationPending"),
                OperationCompletedImage = new MBImage("Images/complete_generic"),
                OperationCompletedTextBinding = new Binding(model, "OperationCompletedText"),
                OperationPendingTextBinding = new Binding(model, "OperationPendingText"),
            };
            AddOverlay(overlay);
        }
    }
}

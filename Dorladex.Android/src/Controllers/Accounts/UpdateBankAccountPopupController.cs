/*
 * Edits bank account details in a sticky popup. It shares UpdateBankAccountViewModel and
 * UpdateBankAccountView with the full-screen bank account controller. It adds a Cancel button on
 * the left of the bar, lays the shared view inside a scrollable root grid, and covers it with a
 * FollowUpOverlay bound to the model's operation state.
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
    [Activity(Name = "com.dorladex.android.accounts.UpdateBankAccountPopupActivity", ScreenOrientation = ScreenOrientation.Portrait)]
    internal class UpdateBankAccountPopupController : PopupController, IStickyPopupController
    {
        public UpdateBankAccountPopupController() : base(new UpdateBankAccountViewModel())
        {
            Title = Strings.UpdateBankAccountShortTitle;
        }

        protected override void OnInitialized()
        {
            var model = GetViewModel<UpdateBankAccountViewModel>();

            // The busy indicator shows while IsReady is false.
            IsBusyIndicatorEnabledBinding = new Binding(model, "IsReady", new InvertBooleanConverter());

            // Cancel runs the model's CancelCommand, so the model decides how the popup is
            // dismissed.
            AddLeftBarButton(new NavigationBarTextButton
            {
                Command = model.CancelCommand,
                Text = Strings.CommandCancel
            });

            var view = new UpdateBankAccountView(model);
            // view.View is read only after Initialize has run, and AddView registers the child
            // view with this controller.
            view.Initialize(null);
            AddView(view);

            var content = new RootGrid();
            content.Add(MBGridSizing.Auto, view.View);
            AddScrollableRootGrid(content, keyboardInputHidesControl: true);

            // Unlike the full-screen page, this overlay sets no OperationCompletedImage, so only
            // the completion text is bound.
            var overlay = new FollowUpOverlay
            {
                FollowUpBinding = new Binding(model, "FollowUp"),
                IsOperationCompletedBinding = new Binding(model, "IsOperationCompleted"),
                IsOperationPendingBinding = new Binding(model, "IsOperationPending"),
                OperationCompletedTextBinding = new Binding(model, "OperationCompletedText"),
                OperationPendingTextBinding = new Binding(model, "OperationPendingText"),
            };
            AddOverlay(overlay);
        }
    }
}

/*
 * Full-screen activity for suggesting a new biller. The form comes from SuggestBillerContent,
 * which the popup variant also uses, and sits inside a scrollable grid. A FollowUpOverlay on top
 * reflects the view model's operation state.
 */
using Android.App;
using Android.Content.PM;
using Android.Views;
using Dorladex.Controls;
using Dorladex.Controls.Specialized;
using Dorladex.Data;
using Dorladex.ViewModels.Billers;

namespace Dorladex.Controllers.Billers
{
    [Activity(Name = "com.dorladex.android.billers.SuggestBillerActivity", ScreenOrientation = ScreenOrientation.Portrait)]
    class SuggestBillerController : DorladexController, IInputController
    {
        /// <summary>
        /// Held in a field for the controller's lifetime and cleared in OnDisposed.
        /// </summary>
        private SuggestBillerContent content;

        public SuggestBillerController() 
            : base(new SuggestBillerViewModel())
        {
        }

        protected override void OnInitialized()
        {
            // Turns off the controller's busy indicator; the submit button inside the content
            // shows its own progress through IsBusy.
            IsBusyIndicatorEnabled = false;
            Title = Dorladex.Resources.Strings.SuggestNewServiceTitle;

            var model = GetViewModel<SuggestBillerViewModel>();
            FollowUpOverlay followUp = new FollowUpOverlay
            {
                FollowUpBinding = new Binding(model, "FollowUp"),
                IsOperationCompletedBinding = new Binding(model, "IsOperationCompleted"),
                IsOperationPendingBinding = new Binding(model, "IsOperationPending"),
                OperationCompletedImage = new MBImage("Images/bill_complete"),
                OperationCompletedTextBinding = new Binding(model, "OperationCompletedText"),
                OperationCompletedTooltipBinding = new Binding(model, "OperationCompletedTooltip"),
                OperationPendingTextBinding = new Binding(model, "OperationPendingText")
            };


            content = new SuggestBillerContent(model);
            AddScrollableRootGrid(content.InitializeContent());

            // Added after the content so the overlay layers above the form.
            AddOverlay(followUp);
        }

        protected override void OnDisposed()
        {
            content = null;

            // The field is cleared before the base disposal runs.
            base.OnDisposed();
        }
    }
}

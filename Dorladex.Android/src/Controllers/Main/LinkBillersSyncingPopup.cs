/*
 * Builds the progress popup shown while accounts link, binding every visible part to a
 * LinkBillersSyncingViewModel. A FollowUpPanel takes its pending and completed flags and texts
 * from the view model, and a footer under it shows the operation stage and status text. The panel
 * fills one auto-sized row of a FormGrid inside a PopupOverlay, and cancelling that overlay runs
 * the view model's ConfirmCommand.
 */
using Dorladex.ViewModels.Main;
using Dorladex.Controls;
using Dorladex.Controls.Popups;
using Dorladex.Controls.Specialized;
using Dorladex.Data;

namespace Dorladex.Controllers.Main
{
    /// <summary>
    /// Provides an overlay that is presented when the accounts are linking.
    /// </summary>
    class LinkBillersSyncingPopup : DorladexPopup
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="LinkBillersSyncingPopup" /> class.
        /// </summary>
        public LinkBillersSyncingPopup()
            : base(new LinkBillersSyncingViewModel())
        {
        }

        /// <summary>
        /// Called when the controller is initialized.
        /// </summary>
        protected override void OnInitialized()
        {
            var viewModel = GetViewModel<LinkBillersSyncingViewModel>();

            var content = new FormGrid();
            // Every panel binding reads from the same view model, so the panel's pending and
            // completed states change only as its properties change.
            var panel = new FollowUpPanel
            {
                FollowUpBinding = new Binding(viewModel, "FollowUp"),
                IsOperationCompletedBinding = new Binding(viewModel, "IsOperationCompleted"),
                IsOperationPendingBinding = new Binding(viewModel, "IsOperationPending"),
                OperationCompletedTextBinding = new Binding(viewModel, "OperationCompletedText"),
                OperationPendingTextBinding = new Binding(viewModel, "OperationPendingText")
            };

            // The footer binds to OperationStatusStage and OperationStatusText, so it updates
            // alongside the panel's pending and completed texts.
            panel.AddFooter(
                new SecureFollowUpOverlayFooter
                {
                    StageBinding = new Binding(viewModel, "OperationStatusStage"),
                    TextBinding = new Binding(viewModel, "OperationStatusText")
                }
            );

            // Cancelling the overlay runs ConfirmCommand, so dismissing and confirming go through
            // the same view model command.
            var overlay = new PopupOverlay
            {
                CancelCommand = viewModel.ConfirmCommand
            };

            content.Add(MBGridSizing.Auto, panel);
            overlay.AddControlView(content);

            AddControlView(overlay);
        }
    }
}

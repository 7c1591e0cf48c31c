/*
 * Activity for updating an existing biller service. It shows a logo header and an AddServiceForm
 * in a scrollable grid that stays hidden until the view model is ready. A FollowUpOverlay with a
 * status footer sits on top and reports pending and completed operations. Back navigation is
 * disabled while an operation is pending, and the busy indicator shows until the view model is
 * ready. The form's account button opens an action sheet built here from view-model state, while
 * its other actions map straight to view-model commands.
 */
using System.Collections.Generic;
using Android.App;
using Android.Content.PM;
using Dorladex.Controls;
using Dorladex.Controls.Specialized;
using Dorladex.Data;
using Dorladex.ViewModels.Billers;

namespace Dorladex.Controllers.Billers
{
    [Activity(Name = "com.dorladex.android.billers.UpdateBillerActivity", ScreenOrientation = ScreenOrientation.Portrait)]
    class UpdateBillerController : DorladexController, IInputController
    {
        public UpdateBillerController() 
            : base(new UpdateBillerViewModel())
        {
        }

        protected override void OnInitialized()
        {
            var model = GetViewModel<UpdateBillerViewModel>();

            // Inverted, so back navigation is allowed only while IsOperationPending is false.
            IsBackEnabledBinding = new Binding(model, "IsOperationPending", new InvertBooleanConverter());
            // The busy indicator shows while IsReady is false. During that time the content grid
            // below is hidden through the same flag.
            IsBusyIndicatorEnabledBinding = new Binding(model, "IsReady", new InvertBooleanConverter());

            Title = Dorladex.Resources.Strings.UpdateServiceTitle;

            AddNavigationBarButtons();

            // The pending and completed states show the same BillerLogo, each converted by its own
            // LogoToImageConverter. The overlay's own pending progress is turned off.
            FollowUpOverlay followUp = new FollowUpOverlay
            {
                FollowUpBinding = new Binding(model, "FollowUp"),
                IsOperationCompletedBinding = new Binding(model, "IsOperationCompleted"),
                IsOperationPendingBinding = new Binding(model, "IsOperationPending"),
                IsOperationPendingProgressVisible = false,
                OperationCompletedLogoBinding = new Binding(model, "BillerLogo", new LogoToImageConverter()),
                OperationCompletedTitleBinding = new Binding(model, "OperationCompletedTitle"),
                OperationCompletedTextBinding = new Binding(model, "OperationCompletedText"),
                OperationPendingLogoBinding = new Binding(model, "BillerLogo", new LogoToImageConverter()),
                OperationPendingTitleBinding = new Binding(model, "OperationPendingTitle"),
                OperationPendingTextBinding = new Binding(model, "OperationPendingText"),
            };
            // The footer shows the view model's OperationStatusStage and OperationStatusText.
            followUp.AddFooter(new SecureFollowUpOverlayFooter
            {
                StageBinding = new Binding(model, "OperationStatusStage"),
                TextBinding = new Binding(model, "OperationStatusText")
            });

            // Shown only once IsReady is true, the inverse of the busy indicator binding above.
            RootGrid content = new RootGrid
            {
                IsVisibleBinding = new Binding(model, "IsReady")
            };
            AddHeader(content);
            AddForm(content);

            AddScrollableRootGrid(content);
            AddOverlay(followUp);
        }

        /// <summary>
        /// Builds the sheet on each tap, so IsResetPasswordCommandVisible is read at that moment.
        /// When it is false the sheet is shown with an empty item array.
        /// </summary>
        private void ShowAccountSheet()
        {
            var model = GetViewModel<UpdateBillerViewModel>();

            List<ActionSheetTextItem> items = new List<ActionSheetTextItem>();
            if (model.IsResetPasswordCommandVisible)
                items.Add(new ActionSheetTextItem { Command = model.ResetPasswordCommand, Image = new MBImage("Images/action_item_password"), Text = Dorladex.Resources.Strings.AddBillerForgotDetails });

            // The controller's ActionSheet property supplies the sheet; its image and title are
            // set again on every call.
            var sheet = ActionSheet;
            sheet.Image = new MBImage("Images/action_title_help");
            sheet.Title = Dorladex.Resources.Strings.AddBillerNeedMoreHelp;
            sheet.Show(items.ToArray());
        }

        private void AddNavigationBarButtons()
        {
            var model = GetViewModel<UpdateBillerViewModel>();

            AddLeftBarButton(new NavigationBarBackButton { Command = model.CancelCommand });
            // The Help button runs the view model's HelpCommand, not ShowAccountSheet, which is
            // reached only through the form's account command.
            AddRightBarButton(new NavigationBarTextButton { Command = model.HelpCommand, Text = Dorladex.Resources.Strings.CommandHelp });
        }

        private void AddHeader(RootGrid content)
        {
            var model = GetViewModel<UpdateBillerViewModel>();

            content.Add(MBGridSizing.Auto, new LogoHeader { LogoBinding = new Binding(model, "BillerLogo", new LogoToImageConverter()), NameBinding = new Binding(model, "BillerName"), NameFont = Fonts.FontMediumLargeNarrowBold, DetailsBinding = new Binding(model, "BillerWebsiteUrl", new WebsiteUrlToDomainConverter()) });
            content.Add(MBGridSizing.Fixed, 20);
        }

        private void AddForm(RootGrid content)
        {
            var model = GetViewModel<UpdateBillerViewModel>();

            // Reuses the add-service form for updating. Its add action runs UpdateServiceCommand
            // with bound button text, and the switch command is hidden.
            content.Add(MBGridSizing.Auto, new AddServiceForm
            {
                AccountCommand = new Command(ShowAccountSheet),
                AddCommand = model.UpdateServiceCommand,
                AddCommandTextBinding = new Binding(model, "UpdateServiceCommandText"),
                AutoFillCommand = model.AutoFillCommand,
                IsSwitchCommandVisible = false,
                ProofsBinding = new Binding(model, "Proofs")
            });
        }
    }
}

/*
 * Builds the add-biller screen as a portrait Android activity whose controls get all their state
 * and actions from an AddBillerViewModel through bindings and commands. OnInitialized runs the
 * setup in order. It adds the navigation bar buttons and prepares the follow-up overlay. It then
 * fills a root grid top to bottom with the header, the description, the first-run skip button and
 * the form panel, wraps that grid in a scrollable root and adds the overlay. The helper methods
 * keep no fields of their own; each one fetches the view model again through GetViewModel.
 */
using System.Collections.Generic;
using Android.App;
using Android.Content.PM;
using Dorladex.Controls;
using Dorladex.Controls.Specialized;
using Dorladex.Data;
using Dorladex.Resources;
using Dorladex.ViewModels.Billers;

namespace Dorladex.Controllers.Billers
{
    [Activity(Name = "com.dorladex.android.billers.AddBillerActivity", ScreenOrientation = ScreenOrientation.Portrait)]
    internal class AddBillerController : DorladexController, IInputController
    {
        /// <summary>
        /// The view model is created here and handed to the base controller; the helpers below read
        /// it back through GetViewModel&lt;AddBillerViewModel&gt;().
        /// </summary>
        public AddBillerController() : base(new AddBillerViewModel()) { }

        #region Protected Methods

        protected override void OnInitialized()
        {
            AddBillerViewModel viewModel = GetViewModel<AddBillerViewModel>();
            // Back is tied to the inverted IsOperationPending and the busy indicator to the
            // inverted IsReady, both through InvertBooleanConverter.
            IsBackEnabledBinding = new Binding(viewModel, "IsOperationPending", new InvertBooleanConverter());
            IsBusyIndicatorEnabledBinding = new Binding(viewModel, "IsReady", new InvertBooleanConverter());
            TitleBinding = new Binding(viewModel, "Title");

            AddNavigationBarButtons();

            // This one converter instance serves both overlay logo bindings, pending and
            // completed.
            var logoConverter = new LogoToImageConverter();
            var overlay = new FollowUpOverlay();
            overlay.FollowUpBinding = new Binding(viewModel, "FollowUp");
            overlay.IsOperationCompletedBinding = new Binding(viewModel, "IsOperationCompleted");
            overlay.IsOperationPendingBinding = new Binding(viewModel, "IsOperationPending");
            // The overlay's own pending progress display is turned off; the footer added below
            // binds the operation stage and status text instead.
            overlay.IsOperationPendingProgressVisible = false;
            overlay.OperationCompletedLogoBinding = new Binding(viewModel, "BillerLogo", logoConverter);
            overlay.OperationCompletedTextBinding = new Binding(viewModel, "OperationCompletedText");
            overlay.OperationCompletedTitleBinding = new Binding(viewModel, "OperationCompletedTitle");
            overlay.OperationPendingLogoBinding = new Binding(viewModel, "BillerLogo", logoConverter);
            overlay.OperationPendingTextBinding = new Binding(viewModel, "OperationPendingText");
            overlay.OperationPendingTitleBinding = new Binding(viewModel, "OperationPendingTitle");
            overlay.AddFooter(new SecureFollowUpOverlayFooter { StageBinding = new Binding(viewModel, "OperationStatusStage"), TextBinding = new Binding(viewModel, "OperationStatusText") });

            var content = new RootGrid();
            // The content is bound to IsReady, the same property that drives the busy indicator
            // above in inverted form.
            content.IsVisibleBinding = new Binding(viewModel, "IsReady");
            AddHeader(content);
            AddDescription(content);

            var lowerPanel = new VerticalGrid();
            // The lower panel is bound to IsFirstRun, while the back button uses the inverted
            // IsFirstRun (see AddNavigationBarButtons). On a first run the skip button shows and
            // the back button is hidden.
            lowerPanel.IsVisibleBinding = new Binding(viewModel, "IsFirstRun");
            lowerPanel.Add(MBGridSizing.Auto, MBGridAlignment.Center, new TextButton { Command = viewModel.SkipCommand, Font = Fonts.FontNormalBold, Text = Strings.CommandDoItLater });
            // A fixed 15-unit gap separates the skip button from the forms row.
            lowerPanel.Add(MBGridSizing.Fixed, 15);
            content.Add(MBGridSizing.Auto, lowerPanel);

            // Rows stack in the order they are added, so the forms come after the header, the
            // description and the first-run panel.
            AddForms(content);
            // The fully built content grid is handed over as the scrollable root only after every
            // row has been added.
            AddScrollableRootGrid(content);

            AddOverlay(overlay);
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Built each time Help is tapped, so the Is...Visible flags are read at that moment rather
        /// than bound. A change while the sheet is open does not alter it. For example, with only
        /// IsResetPasswordCommandVisible true the sheet shows two items: help, then reset password.
        /// </summary>
        private void ShowAccountSheet()
        {
            AddBillerViewModel viewModel = GetViewModel<AddBillerViewModel>();
            var items = new List<ActionSheetTextItem>();
            // The help item is always present; the other three depend on view-model flags.
            items.Add(new ActionSheetTextItem { Command = viewModel.HelpCommand, Image = new MBImage("Images/action_item_help"), Text = Strings.AddBillerWantHelpAdding });
            if (viewModel.IsResetPasswordCommandVisible)
                items.Add(new ActionSheetTextItem { Command = viewModel.ResetPasswordCommand, Image = new MBImage("Images/action_item_password"), Text = Strings.AddBillerForgotDetails });
            if (viewModel.IsNewAccountCommandVisible)
                items.Add(new ActionSheetTextItem { Command = viewModel.NewAccountCommand, Image = new MBImage("Images/action_item_email"), Text = Strings.AddBillerNewAccount });
            // Removing a suggestion is the only item marked IsDestructive.
            if (viewModel.IsRemoveSuggestionCommandVisible)
                items.Add(new ActionSheetTextItem { Command = viewModel.RemoveSuggestionCommand, Image = new MBImage("Images/action_item_delete"), IsDestructive = true, Text = Strings.AddBillerRemoveSuggestion });
            ActionSheet.Image = new MBImage("Images/action_title_help");
            ActionSheet.Title = Strings.ActionSheetOptions;
            ActionSheet.Show(items.ToArray());
        }

        /// <summary>
        /// The left button runs CancelCommand and the right one opens the options sheet, wrapped in
        /// a Command because ShowAccountSheet is local UI logic, not a view-model command.
        /// </summary>
        private void AddNavigationBarButtons()
        {
            AddBillerViewModel viewModel = GetViewModel<AddBillerViewModel>();

            var back = new NavigationBarBackButton();
            back.Command = viewModel.CancelCommand;
            back.IsVisibleBinding = new Binding(viewModel, "IsFirstRun", new InvertBooleanConverter());
            AddLeftBarButton(back);

            var button = new NavigationBarTextButton();
            button.Command = new Command(ShowAccountSheet);
            button.Text = Strings.CommandHelp;
            AddRightBarButton(button);
        }

        private void AddHeader(RootGrid content)
        {
            AddBillerViewModel viewModel = GetViewModel<AddBillerViewModel>();

            var header = new LogoHeader();
            // Here the header gets its own LogoToImageConverter instance rather than the one
            // shared by the overlay.
            header.LogoBinding = new Binding(viewModel, "BillerLogo", new LogoToImageConverter());
            header.NameBinding = new Binding(viewModel, "BillerName");
            // The details line shows BillerWebsiteUrl after it passes through
            // WebsiteUrlToDomainConverter.
            header.DetailsBinding = new Binding(viewModel, "BillerWebsiteUrl", new WebsiteUrlToDomainConverter());
            content.Add(MBGridSizing.Auto, header);
        }

        private void AddDescription(RootGrid content)
        {
            AddBillerViewModel viewModel = GetViewModel<AddBillerViewModel>();

            var title = new Label();
            title.Font = Fonts.FontMediumBold;
            title.TextAlignment = MBTextAlignment.Center;
            title.TextBinding = new Binding(viewModel, "BillerTitle");
            // Only the title row is bound to IsBillerTitleVisible; the 5-unit spacer after it is
            // added without a binding.
            title.IsVisibleBinding = new Binding(viewModel, "IsBillerTitleVisible");
            content.Add(MBGridSizing.Auto, title);
            content.Add(MBGridSizing.Fixed, 5);

            var description = new Label();
            description.Font = Fonts.FontNormal;
            description.TextAlignment = MBTextAlignment.Center;
            description.TextBinding = new Binding(viewModel, "Description");
            content.Add(MBGridSizing.Auto, description);
            content.Add(MBGridSizing.Fixed, 15);
        }

        private void AddForms(RootGrid content)
        {
            AddBillerViewModel viewModel = GetViewModel<AddBillerViewModel>();

            var panel = new AddBillerFormPanel();
            // The panel holds both forms and is bound to SelectedForm; the service form is added
            // before the reminder form.
            panel.SelectedFormBinding = new Binding(viewModel, "SelectedForm");
            AddServiceForm(panel);
            AddReminderForm(panel);
            content.Add(MBGridSizing.Auto, panel);
        }

        private void AddServiceForm(AddBillerFormPanel panel)
        {
            AddBillerViewModel viewModel = GetViewModel<AddBillerViewModel>();

            panel.AddServiceForm(new AddServiceForm
            {
                AddCommand = viewModel.AddServiceCommand,
                AddCommandTextBinding = new Binding(viewModel, "AddServiceCommandText"),
                AutoFillCommand = viewModel.AutoFillCommand,
                IsSwitchCommandVisibleBinding = new Binding(viewModel, "IsSwitchCommandVisible"),
                ProofsBinding = new Binding(viewModel, "Proofs"),
                SwitchCommand = viewModel.SwitchCommand,
                TermsOfServiceDescriptionBinding = new Binding(viewModel, "ServiceTermsOfService"),
                SecurityCommand = viewModel.SecurityCommand
            });
        }

        /// <summary>
        /// The reminder form sets IsKnownReminder to a constant true. Like the service form, it
        /// binds SwitchCommand and IsSwitchCommandVisible, so both forms share one switch action.
        /// </summary>
        private void AddReminderForm(AddBillerFormPanel panel)
        {
            AddBillerViewModel viewModel = GetViewModel<AddBillerViewModel>();

            panel.AddReminderForm(new AddReminderForm
            {
                AddCommand = viewModel.AddReminderCommand,
                AmountDueStringBinding = new Binding(viewModel, "ReminderAmountDueString"),
                ChooseFrequencyCommand = viewModel.ReminderChooseFrequencyCommand,
                ChooseIntervalCommand = viewModel.ReminderChooseIntervalCommand,
                ChooseNextOccurrenceCommand = viewModel.ReminderChooseNextOccurenceCommand,
                DueDateStringBinding = new Binding(viewModel, "ReminderDueDateString"),
                FrequencyBinding = new Binding(viewModel, "ReminderFrequency"),
                IntervalBinding = new Binding(viewModel, "ReminderInterval"),
                IsKnownReminder = true,
                IsSwitchCommandVisibleBinding = new Binding(viewModel, "IsSwitchCommandVisible"),
                SwitchCommand = viewModel.SwitchCommand
            });
        }

        #endregion
    }
}

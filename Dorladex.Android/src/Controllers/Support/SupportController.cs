/*
 * Portrait-only Activity that builds the support conversation screen: a header bound to the case
 * Title, a message list bound to Items and an input that runs AddMessageCommand. A
 * SupportContentPanel holds all three and binds its empty and sending states to the view model's
 * IsEmpty and IsBusy. A gear button in the navigation bar opens an action sheet offering refresh
 * and clear-messages commands. Each helper method fetches the same SupportViewModel instance on
 * its own.
 */
using Dorladex.Controls;
using Dorladex.Controls.Specialized;
using Dorladex.Data;
using Dorladex.ViewModels.Support;

using Android.App;
using Android.Content.PM;


namespace Dorladex.Controllers.Support
{
    [Activity(Name = "com.dorladex.android.support.SupportActivity", ScreenOrientation = ScreenOrientation.Portrait)]
    class SupportController : DorladexController, IInputController
    {
        public SupportController()
            : base(new SupportViewModel())
        {
        }

        protected override void OnInitialized()
        {
            var viewModel = GetViewModel<SupportViewModel>();

            Title = Dorladex.Resources.Strings.SupportTitle;

            // The sheet's image, title and items are set again on every tap, just before Show,
            // rather than once up front.
            var optionsCommand = new Command(() =>
            {
                var sheet = ActionSheet;
                sheet.Image = new MBImage("Images/action_title_gear");
                sheet.Title = Dorladex.Resources.Strings.ActionSheetOptions;
                // Only the clear-messages item is marked IsDestructive; both items run commands on
                // the view model.
                sheet.Show(new ActionSheetItem[] { new ActionSheetTextItem { Command = viewModel.RefreshCommand, Image = new MBImage("Images/action_item_refresh"), Text = Dorladex.Resources.Strings.CommandRefresh }, new ActionSheetTextItem { Command = viewModel.ClearCommand, Image = new MBImage("Images/action_item_delete"), IsDestructive = true, Text = Dorladex.Resources.Strings.CommandClearMessages } });
            });

            AddRightBarButton(new NavigationBarImageButton { Command = optionsCommand, Image = new MBImage("Images/command_gear") });

            // Header, message list and input are all created before the panel, then added to it in
            // that same order.
            var header = InitializeHeader();
            var messages = InitializeMessages();
            var input = InitializeInput();

            // The panel's sending state follows the view model's IsBusy, the same flag that covers
            // refreshes as well as sends.
            var panel = new SupportContentPanel { IsEmptyBinding = new Binding(viewModel, "IsEmpty"), IsSendingBinding = new Binding(viewModel, "IsBusy") };
            panel.AddHeader(header);
            panel.AddMessages(messages);
            panel.AddInput(input);
            AddControlView(panel);
        }

        private SupportHeader InitializeHeader()
        {
            var viewModel = GetViewModel<SupportViewModel>();

            var header = new SupportHeader { CaseTitleBinding = new Binding(viewModel, "Title") };
            return header;
        }

        private SupportMessageList InitializeMessages()
        {
            var viewModel = GetViewModel<SupportViewModel>();

            var messages = new SupportMessageList { ItemsBinding = new Binding(viewModel, "Items") };
            return messages;
        }

        private SupportInput InitializeInput()
        {
            var viewModel = GetViewModel<SupportViewModel>();

            var input = new SupportInput { AddMessageCommand = viewModel.AddMessageCommand };
            return input;
        }
    }
}

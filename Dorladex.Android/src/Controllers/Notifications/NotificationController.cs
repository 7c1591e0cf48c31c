/*
 * Shows one notification as a bold description above its content text inside a bordered box, with
 * an options sheet offering reply and delete. Both labels and both commands come from the
 * NotificationViewModel, and the layout is placed in a scrollable root grid.
 */
using Android.App;
using Android.Content.PM;

using Dorladex.Controls;
using Dorladex.Controllers;
using Dorladex.Controllers.Notifications;
using Dorladex.Data;
using Dorladex.Resources;
using Dorladex.ViewModels.Notifications;
using ViewModel = Dorladex.ViewModels.ViewModel;


namespace Dorladex.Controllers.Notifications
{
    /// <summary>Controller that shows the user a specific notification.</summary>
    [Activity (Name = "com.dorladex.android.notifications.NotificationActivity", ScreenOrientation = ScreenOrientation.Portrait)]
    class NotificationController : DorladexController, IInputController
    {
        public NotificationController() : base (new NotificationViewModel())
        {
        }

        protected override void OnInitialized()
        {
            Title = Strings.NotificationTitle;

            NotificationViewModel model = GetViewModel<NotificationViewModel>();

            var settingsCommand = new Command(() =>
            {
                ActionSheet actionSheet = ActionSheet;
                actionSheet.Image = new MBImage("Images/action_title_gear");
                actionSheet.Title = Strings.ActionSheetOptions;
                // Reply is listed first; delete is marked IsDestructive.
                actionSheet.Show(new ActionSheetTextItem() { Command = (model.ReplyCommand), Image = new MBImage("Images/action_item_reply"), Text = (Strings.CommandReply) }, new ActionSheetTextItem() { Command = (model.DeleteCommand), Image = new MBImage("Images/action_item_delete"), IsDestructive = true, Text = (Strings.CommandDelete) });

            });

            AddRightBarButton(new NavigationBarImageButton() { Command = settingsCommand, Image = new MBImage("Images/command_gear") });

            // Border thickness is 0.5 on two opposite sides and 0 on the other two, with 20 by 15
            // units of inner padding.
            var border_ = new Border()
            {
                BorderThickness = new MBThickness(0.5f, 0, 0.5f, 0),
                Corners = MBCorners.None,
                Margin = MBThickness.Empty,
                Padding = new MBThickness(20, 15, 20, 15)
            };

            var view_ = new VerticalGrid();
            // A fixed 5-unit row separates the bold description from the content below it.
            view_.Add(MBGridSizing.Auto, new Label() { Font = Fonts.FontMediumLargeNarrowBold, TextBinding = new Binding(model, "Description") });
            view_.Add(MBGridSizing.Fixed, 5);
            view_.Add(MBGridSizing.Auto, new Label() { Font = Fonts.FontNormal, TextBinding = new Binding(model, "Content") });

            border_.AddControlView(view_);

            // The root grid's horizontal padding of 20 adds to the border's own inner padding
            // around the text.
            var content_ = new RootGrid() { Padding = new MBThickness(20, 0, 20, 0) };
            content_.Add(MBGridSizing.Auto, border_);

            AddScrollableRootGrid(content_, true);
        }
    }
}

/*
 * Builds a portrait Android settings screen: nine rows stacked in a scrollable root grid, each row
 * a FormButton that runs its own SettingsViewModel command. CreateButton gives every row the same
 * padding, colours, fonts and sound, and each row then sets its own command, image, text and
 * subtitle. Some subtitles are fixed strings, while others are bound: PinEnabled and SoundsEnabled
 * go through OnOffConverter, and Theme goes through ThemeColorToNameConverter. The subscription
 * row follows SubscriptionEnrolled and the theme row follows ThemeAvailable, so only those two
 * rows can be hidden.
 */
using Android.App;
using Android.Content.PM;

using Dorladex.Controls;
using Dorladex.Data;
using Dorladex.ViewModels;
using Dorladex.ViewModels.Main;

namespace Dorladex.Controllers.Main
{
    [Activity(Name="com.dorladex.android.SettingsActivity", ScreenOrientation = ScreenOrientation.Portrait)]
    class SettingsController : DorladexController
    {
        public SettingsController() : base(new SettingsViewModel())
        {
        }

        protected override void OnInitialized()
        {
            SettingsViewModel viewModel = GetViewModel<SettingsViewModel>();

            Title = Dorladex.Resources.Strings.MainSettings;

            RootGrid rootGrid = new RootGrid();
            // The empty padding lets the rows reach the edges of the screen, and each row keeps
            // its own inner padding from CreateButton.
            rootGrid.Padding = MBThickness.Empty;

            // This row appears only while SubscriptionEnrolled is true, and its subtitle follows
            // SubscriptionDetails.
            FormButton subscription = CreateButton();
            subscription.Command = viewModel.SubscriptionCommand;
            subscription.Image = new MBImage("Images/settings_subscription");
            subscription.IsVisibleBinding = new Binding(viewModel, "SubscriptionEnrolled");
            subscription.SubtitleBinding = new Binding(viewModel, "SubscriptionDetails");
            subscription.Text = Dorladex.Resources.Strings.SettingsSubscription;
            // Every row uses Auto sizing, and the rows appear on screen in the order they are
            // added here.
            rootGrid.Add(MBGridSizing.Auto, subscription);

            FormButton devices = CreateButton();
            devices.Command = viewModel.DevicesCommand;
            devices.Image = new MBImage("Images/settings_devices");
            devices.Subtitle = Dorladex.Resources.Strings.SettingsManage;
            devices.Text = Dorladex.Resources.Strings.SettingsDevices;
            rootGrid.Add(MBGridSizing.Auto, devices);

            FormButton notifications = CreateButton();
            notifications.Command = viewModel.NotificationsCommand;
            notifications.Image = new MBImage("Images/settings_notifications");
            notifications.Subtitle = Dorladex.Resources.Strings.SettingsManage;
            notifications.Text = Dorladex.Resources.Strings.SettingsNotifications;
            rootGrid.Add(MBGridSizing.Auto, notifications);

            FormButton email = CreateButton();
            email.Command = viewModel.EmailCommand;
            email.Image = new MBImage("Images/settings_email");
            email.Subtitle = Dorladex.Resources.Strings.SettingsManage;
            email.Text = Dorladex.Resources.Strings.SettingsEmail;
            rootGrid.Add(MBGridSizing.Auto, email);

            FormButton pin = CreateButton();
            pin.Command = viewModel.PinCommand;
            pin.Image = new MBImage("Images/settings_pin");
            // The subtitle comes from the PinEnabled flag through OnOffConverter, so it changes
            // whenever the flag changes.
            pin.SubtitleBinding = new Binding(viewModel, "PinEnabled", new OnOffConverter());
            // The pin row binds its title to PinTitle, whereas every other row uses a fixed
            // resource string.
            pin.TextBinding = new Binding(viewModel, "PinTitle");
            rootGrid.Add(MBGridSizing.Auto, pin);

            FormButton sounds = CreateButton();
            sounds.Command = viewModel.SoundsCommand;
            sounds.Image = new MBImage("Images/settings_sounds");
            sounds.SubtitleBinding = new Binding(viewModel, "SoundsEnabled", new OnOffConverter());
            sounds.Text = Dorladex.Resources.Strings.SettingsSounds;
            rootGrid.Add(MBGridSizing.Auto, sounds);

            FormButton theme = CreateButton();
            theme.Command = viewModel.ThemeCommand;
            theme.Image = new MBImage("Images/settings_theme");
            // The theme row is shown only while ThemeAvailable is true, and its subtitle is the
            // name that ThemeColorToNameConverter produces from Theme.
            theme.IsVisibleBinding = new Binding(viewModel, "ThemeAvailable");
            theme.SubtitleBinding = new Binding(viewModel, "Theme", new ThemeColorToNameConverter());
            theme.Text = Dorladex.Resources.Strings.SettingsTheme;
            rootGrid.Add(MBGridSizing.Auto, theme);

            FormButton about = CreateButton();
            about.Command = viewModel.AboutCommand;
            about.Image = new MBImage("Images/settings_about");
            about.Subtitle = Dorladex.Resources.Strings.SettingsPrism;
            about.Text = Dorladex.Resources.Strings.SettingsAbout;
            rootGrid.Add(MBGridSizing.Auto, about);

            FormButton diag = CreateButton();
            diag.Command = viewModel.DiagnosticsCommand;
            diag.Image = new MBImage("Images/settings_diagnostics");
            diag.Subtitle = Dorladex.Resources.Strings.SettingsManage;
            diag.Text = Dorladex.Resources.Strings.SettingsDiagnostics;
            rootGrid.Add(MBGridSizing.Auto, diag);

            // The grid is handed to AddScrollableRootGrid only after all nine rows are in place.
            AddScrollableRootGrid(rootGrid, true, null);
        }

        /// <summary>
        /// Each call returns a new, unshared button. It has 12 units of horizontal and 13 of
        /// vertical padding, and its subtitle uses the same gray in the normal and pressed states,
        /// so the subtitle colour does not change on press.
        /// </summary>
        FormButton CreateButton()
        {
            return new FormButton
            {
                ImageColor = Colors.Transparent,
                ImagePressColor = Colors.Transparent,
                Padding = new MBThickness(12f, 13f, 12f, 13f),
                Sound = Sounds.TableView,
                SubtitleColor = Colors.GrayText,
                SubtitleFont = Fonts.FontSmall,
                SubtitlePressColor = Colors.GrayText
            };
        }
    }
}

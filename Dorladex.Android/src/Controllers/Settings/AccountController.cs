/*
 * Shows the account screen as read-only forms. OnInitialized fetches the AccountViewModel created
 * by the constructor, fills a padded root grid through AddCredentials and then AddProfile, appends
 * a delete-account button and makes the grid scrollable. Every input field is disabled, so values
 * reach the screen only through bindings, and changes go through view model commands rather than
 * typing. A FollowUpOverlay bound to the view model's pending, completed and follow-up properties
 * is added last.
 */
namespace Dorladex.Controllers.Settings
{
    using Android.App;
    using Android.Content.PM;

    using Dorladex.Controls;
    using Dorladex.Controls.Specialized;
    using Dorladex.Data;
    using Dorladex.ViewModels.Settings;

    using Strings = Dorladex.Resources.Strings;

    /// <summary>
    /// Implements a screen controller to manage account settings.
    /// </summary>
    [Activity(Name = "com.dorladex.android.settings.AccountActivity", ScreenOrientation = ScreenOrientation.Portrait)]
    internal class AccountController : DorladexController
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AccountController"/> class.
        /// </summary>
        public AccountController()
            : base(new AccountViewModel())
        {
        }

        /// <summary>
        /// Performs custom initialization.
        /// </summary>
        protected override void OnInitialized()
        {
            var viewModel = GetViewModel<AccountViewModel>();

            Title = Strings.ProfileTitle;

            // Layout the root grid.
            var root = new RootGrid { Padding = new MBThickness(20, 0, 20, 0) };

            // The call order sets the section order. The credentials section ends with its own
            // 30-unit gap and the profile section adds none, so the 40-unit gap below is the only
            // space before the delete button.
            AddCredentials(root);
            AddProfile(root);

            root.Add(MBGridSizing.Fixed, 40);
            root.Add(
                MBGridSizing.Auto,
                MBGridAlignment.Center,
                new TextButton { Command = viewModel.DeleteAccountCommand, Font = Fonts.FontSmallBold, Text = Strings.CommandDeletePrismAccount });

            AddScrollableRootGrid(root, true);

            // The overlay is driven entirely by bindings. The pending and completed flags each
            // have their own text property, and FollowUp is bound separately.
            var overlay = new FollowUpOverlay
            {
                FollowUpBinding = new Binding(viewModel, "FollowUp"),
                IsOperationCompletedBinding = new Binding(viewModel, "IsOperationCompleted"),
                IsOperationPendingBinding = new Binding(viewModel, "IsOperationPending"),
                OperationCompletedTextBinding = new Binding(viewModel, "OperationCompletedText"),
                OperationPendingTextBinding = new Binding(viewModel, "OperationPendingText")
            };

            AddOverlay(overlay);
        }

        /// <summary>
        /// Fills the grid it is given rather than building its own, so both sections land in the
        /// same root. The form shows the username and password bound to the view model, and the
        /// section action opens a chooser instead of running one command directly.
        /// </summary>
        private void AddCredentials(VerticalGrid content)
        {
            var viewModel = GetViewModel<AccountViewModel>();

            var form = new FormGrid();
            form.Add(MBGridSizing.Auto, new FormInputField { IsEnabled = false, PlaceholderText = Strings.ProfileUsername, TextBinding = new Binding(viewModel, "Username") });
            form.Add(MBGridSizing.Auto, new FormInputField { IsEnabled = false, PlaceholderText = Strings.ProfilePassword, TextBinding = new Binding(viewModel, "Password") });

            var section = new Section
            {
                ActionCommand = new Command(() =>
                    {
                        ActionSheet.Image = new MBImage("Images/action_title_gear");
                        ActionSheet.Title = Strings.ActionSheetOptions;
                        ActionSheet.Show(new ActionSheetTextItem { Command = viewModel.ChangeUsernameCommand, Image = new MBImage("Images/action_item_phone"), Text = Strings.CommandChangeUsername }, new ActionSheetTextItem { Command = viewModel.ChangePasswordCommand, Image = new MBImage("Images/action_item_password"), Text = Strings.CommandChangePassword });
                    }),
                ActionText = Strings.CommandChange,
                Padding = MBThickness.Empty,
                Title = Strings.ProfileCredentials
            };

            section.AddControlView(form);

            content.Add(MBGridSizing.Auto, section);
            content.Add(MBGridSizing.Fixed, 30);
        }

        /// <summary>
        /// Builds the personal details form with 20-unit gaps only after the first three fields, so
        /// the address, city, state and zip fields sit as one tight block. Its section action runs
        /// UpdateProfileCommand directly.
        /// </summary>
        private void AddProfile(VerticalGrid content)
        {
            var viewModel = GetViewModel<AccountViewModel>();

            var form = new FormGrid();
            form.Add(MBGridSizing.Auto, new FormInputField { IsEnabled = false, PlaceholderText = Strings.ProfilePreferredName, TextBinding = new Binding(viewModel, "ProfilePreferredName") });
            form.Add(MBGridSizing.Fixed, 20);
            form.Add(MBGridSizing.Auto, new FormInputField { IsEnabled = false, PlaceholderText = Strings.ProfileName, TextBinding = new Binding(viewModel, "ProfileName") });
            form.Add(MBGridSizing.Fixed, 20);
            form.Add(MBGridSizing.Auto, new FormInputField { IsEnabled = false, PlaceholderText = Strings.ProfileBirthYear, TextBinding = new Binding(viewModel, "ProfileBirthYear") });
            form.Add(MBGridSizing.Fixed, 20);
            form.Add(MBGridSizing.Auto, new FormInputField { IsEnabled = false, PlaceholderText = Strings.ProfileAddress1, TextBinding = new Binding(viewModel, "ProfileAddress1") });
            form.Add(
                MBGridSizing.Auto,
                new FormInputField
                {
                    IsEnabled = false,
                    PlaceholderText = Strings.ProfileAddress2,
                    IsVisibleBinding = new Binding(viewModel, "ProfileAddress2", new EmptyToHiddenConverter()),
                    TextBinding = new Binding(viewModel, "ProfileAddress2")
                });
            form.Add(MBGridSizing.Auto, new FormInputField { IsEnabled = false, PlaceholderText = Strings.ProfileCity, TextBinding = new Binding(viewModel, "ProfileCity") });
            form.Add(MBGridSizing.Auto, new FormInputField { IsEnabled = false, PlaceholderText = Strings.ProfileState, TextBinding = new Binding(viewModel, "ProfileState") });
            form.Add(MBGridSizing.Auto, new FormInputField { IsEnabled = false, PlaceholderText = Strings.ProfileZipCode, TextBinding = new Binding(viewModel, "ProfileZipCode") });

            var section = new Section
            {
                ActionCommand = viewModel.UpdateProfileCommand,
                ActionText = Strings.CommandChange,
                Padding = MBThickness.Empty,
                Title = Strings.ProfilePersonal
            };

            section.AddControlView(form);

            content.Add(MBGridSizing.Auto, section);
        }
    }
}

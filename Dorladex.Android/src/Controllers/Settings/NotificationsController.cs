/*
 * Builds the notification settings screen as one scrolling grid whose toggles are bound two-way to
 * a NotificationsViewModel, so the switch state lives in the view model and the screen mirrors it.
 * OnInitialized lays out the header, description and master switch, then calls four helpers in
 * turn. Each helper fetches the view model, builds its own FormGrid section, and appends a spacer
 * row plus that section to the shared root grid. Child switches take their enabled state from
 * view-model properties (NotificationsEnabled, MarketingEnabledDisplay,
 * TransactionsEnabledDisplay) rather than from other controls. Saving goes through the view
 * model's SubmitCommand.
 */
namespace Dorladex.Controllers.Settings
{
    using Android.App;
    using Android.Content.PM;

    using Dorladex.Controls;
    using Dorladex.Data;
    using Dorladex.ViewModels.Settings;

    using Strings = Dorladex.Resources.Strings;

    /// <summary>
    /// Implements a screen controller to manage notification settings.
    /// </summary>
    [Activity(Name = "com.dorladex.android.settings.NotificationsActivity", ScreenOrientation = ScreenOrientation.Portrait)]
    internal class NotificationsController : DorladexController
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="NotificationsController"/> class.
        /// </summary>
        public NotificationsController()
            : base(new NotificationsViewModel())
        {
        }

        /// <summary>
        /// Performs custom initialization.
        /// </summary>
        protected override void OnInitialized()
        {
            var viewModel = GetViewModel<NotificationsViewModel>();

            Title = Strings.NotificationsTitle;

            // Layout the root grid.
            var root = new RootGrid();

            // Only the header image passes a grid alignment; the description below centres its own
            // text through TextAlignment instead.
            root.Add(MBGridSizing.Auto, MBGridAlignment.Center, new ImageView("Images/header_notifications"));
            // Each Fixed row adds no control, only a gap of that many units between the rows
            // around it.
            root.Add(MBGridSizing.Fixed, 20);
            root.Add(MBGridSizing.Auto, new Label { Font = Fonts.FontNormal, Text = Strings.NotificationsDescription1, TextAlignment = MBTextAlignment.Center });
            root.Add(MBGridSizing.Fixed, 30);
            // This master switch feeds every IsEnabledBinding below; turning it off disables the
            // tips, marketing and transaction switches.
            root.Add(
                MBGridSizing.Auto,
                new FormToggleSwitch
                {
                    IsCheckedBinding = new Binding(viewModel, "NotificationsEnabled", BindingMode.TwoWay),
                    PlaceholderText = Strings.NotificationsOptionName,
                    Text = Strings.NotificationsOptionDetails
                });

            // These calls set the on-screen order of the sections, and the save button always
            // comes last.
            AddOptions(root);
            AddMarketing(root);
            AddTransactions(root);
            AddSubmit(root);

            // Attached after all four helpers have appended their rows, so the full sequence of
            // sections scrolls together.
            AddScrollableRootGrid(root, true);
        }

        /// <summary>
        /// Appends the tips section: a single switch that is disabled while NotificationsEnabled is
        /// false.
        /// </summary>
        private void AddOptions(RootGrid root)
        {
            var viewModel = GetViewModel<NotificationsViewModel>();

            var optionsForm = new FormGrid();
            optionsForm.Add(
                MBGridSizing.Auto,
                new FormToggleSwitch
                {
                    IsCheckedBinding = new Binding(viewModel, "TipsEnabled", BindingMode.TwoWay),
                    IsEnabledBinding = new Binding(viewModel, "NotificationsEnabled", BindingMode.TwoWay),
                    PlaceholderText = Strings.SettingsTipsDescription,
                    Text = Strings.SettingsTipsDetails
                });

            // The spacer is added before the form so the gap sits above this section; swapping the
            // two calls would move the gap below it.
            root.Add(MBGridSizing.Fixed, 20);
            root.Add(MBGridSizing.Auto, optionsForm);
        }

        /// <summary>
        /// Appends three rows: the Marketing parent switch, tied to the master switch, and two
        /// indented children.
        /// </summary>
        private void AddMarketing(RootGrid root)
        {
            var viewModel = GetViewModel<NotificationsViewModel>();

            var notificationsForm = new FormGrid();
            // Marketing is the parent switch; its children are enabled through
            // MarketingEnabledDisplay, not MarketingEnabled, so the view model can combine it with
            // the master switch.
            notificationsForm.Add(
                MBGridSizing.Auto,
                new FormToggleSwitch
                {
                    IsCheckedBinding = new Binding(viewModel, "MarketingEnabled", BindingMode.TwoWay),
                    IsEnabledBinding = new Binding(viewModel, "NotificationsEnabled", BindingMode.TwoWay),
                    PlaceholderText = Strings.SettingsMarketingDescription
                });
            // TextIndent = 1 shifts the child caption one step so it reads as belonging to the
            // Marketing row above.
            notificationsForm.Add(
                MBGridSizing.Auto,
                new FormToggleSwitch
                {
                    IsCheckedBinding = new Binding(viewModel, "ProductNewsEnabled", BindingMode.TwoWay),
                    IsEnabledBinding = new Binding(viewModel, "MarketingEnabledDisplay", BindingMode.TwoWay),
                    PlaceholderText = Strings.SettingsProductNewsDescription,
                    Text = Strings.SettingsProductNewsDetails,
                    TextIndent = 1
                });
            notificationsForm.Add(
                MBGridSizing.Auto,
                new FormToggleSwitch
                {
                    IsCheckedBinding = new Binding(viewModel, "OffersEnabled", BindingMode.TwoWay),
                    IsEnabledBinding = new Binding(viewModel, "MarketingEnabledDisplay", BindingMode.TwoWay),
                    PlaceholderText = Strings.SettingsOffersDescription,
                    Text = Strings.SettingsOffersDetails,
                    TextIndent = 1
                });

            root.Add(MBGridSizing.Fixed, 20);
            root.Add(MBGridSizing.Auto, notificationsForm);
        }

        /// <summary>
        /// Mirrors AddMarketing, except the heading row has no Text and hides its toggle, so the
        /// user changes only the payment and bill switches directly.
        /// </summary>
        private void AddTransactions(RootGrid root)
        {
            var viewModel = GetViewModel<NotificationsViewModel>();

            var transactionsForm = new FormGrid();
            // This row has its toggle hidden and acts as a heading. Its TransactionsEnabled state
            // still reaches the children only through TransactionsEnabledDisplay.
            transactionsForm.Add(
                MBGridSizing.Auto,
                new FormToggleSwitch
                {
                    IsCheckedBinding = new Binding(viewModel, "TransactionsEnabled", BindingMode.TwoWay),
                    IsEnabledBinding = new Binding(viewModel, "NotificationsEnabled", BindingMode.TwoWay),
                    PlaceholderText = Strings.SettingsTransactionsDescription,
                    IsToggleVisible = false
                });
            transactionsForm.Add(
                MBGridSizing.Auto,
                new FormToggleSwitch
                {
                    IsCheckedBinding = new Binding(viewModel, "PaymentConfirmationsEnabled", BindingMode.TwoWay),
                    IsEnabledBinding = new Binding(viewModel, "TransactionsEnabledDisplay", BindingMode.TwoWay),
                    PlaceholderText = Strings.SettingsPaymentConfirmationsDescription,
                    Text = Strings.SettingsPaymentConfirmationsDetails,
                    TextIndent = 1
                });
            transactionsForm.Add(
                MBGridSizing.Auto,
                new FormToggleSwitch
                {
                    IsCheckedBinding = new Binding(viewModel, "BillsEnabled", BindingMode.TwoWay),
                    IsEnabledBinding = new Binding(viewModel, "TransactionsEnabledDisplay", BindingMode.TwoWay),
                    PlaceholderText = Strings.SettingsBillNotificationsDescription,
                    Text = Strings.SettingsBillNotificationsDetails,
                    TextIndent = 1
                });

            root.Add(MBGridSizing.Fixed, 20);
            root.Add(MBGridSizing.Auto, transactionsForm);
        }

        /// <summary>
        /// Appends the save button after a 30-unit gap, wider than the 20 used between sections,
        /// which sets it apart from the option forms.
        /// </summary>
        private void AddSubmit(RootGrid root)
        {
            var viewModel = GetViewModel<NotificationsViewModel>();

            // Only the top and bottom padding are set here; the page-right padding value is reused
            // as the bottom gap under the button.
            var submitForm = new FormGrid { Padding = new MBThickness(0, 20, 0, Paddings.PageRight) };
            // Command, enabled state and progress all come from the view model: CanSubmit gates
            // taps and IsBusy shows progress while a save runs.
            submitForm.Add(
                MBGridSizing.Auto,
                new Button(MBButtonStyle.Theme)
                {
                    Command = viewModel.SubmitCommand,
                    IsEnabledBinding = new Binding(viewModel, "CanSubmit"),
                    IsProgressVisibleBinding = new Binding(viewModel, "IsBusy"),
                    Text = Strings.CommandSave
                });

            root.Add(MBGridSizing.Fixed, 30);
            root.Add(MBGridSizing.Auto, submitForm);
        }
    }
}

/*
 * Android activity for a sub-service's settings, built as two settings sections and a save button
 * stacked in a RootGrid, which is then placed in a scrollable root. Each section has a centred
 * description and a toggle switch bound two-way to the view model, so flipping a switch writes to
 * the model straight away. Saving happens only through SubmitCommand. The bank automatic section
 * shows only while IsBankAutomaticVisible is true, and a busy indicator covers the screen until
 * IsReady becomes true.
 */
using Android.App;
using Android.Content.PM;

using Dorladex.Controls;
using Dorladex.Data;
using Dorladex.ViewModels.Services.SubServices;

using Strings = Dorladex.Resources.Strings;

namespace Dorladex.Controllers.Services.SubServices
{
    /// <summary>
    /// The activity Name is what Android resolves; changing it breaks external references to this
    /// screen.
    /// </summary>
    [Activity(Name = "com.dorladex.android.services.SubServiceAdvancedSettingsActivity", ScreenOrientation = ScreenOrientation.Portrait)]
    class SubServiceAdvancedSettingsController : DorladexController
    {
        #region Constructors

        /// <summary>
        /// The view model passed to the base is the one every builder reads back through
        /// GetViewModel&lt;SubServiceAdvancedSettingsViewModel&gt;().
        /// </summary>
        public SubServiceAdvancedSettingsController() : base(new SubServiceAdvancedSettingsViewModel()) { }

        #endregion

        #region DorladexController

        protected override void OnInitialized()
        {
            SubServiceAdvancedSettingsViewModel model = GetViewModel<SubServiceAdvancedSettingsViewModel>();
            IsBusyIndicatorEnabledBinding = new Binding(model, "IsReady", new InvertBooleanConverter());

            // The busy indicator is enabled while the model is not ready.
            Title = Strings.MainSettings;

            // The sections are added in call order, so the order of the three calls below is their
            // top-to-bottom order on screen.
            RootGrid content = new RootGrid();

            AddPaidBillNotifications(content);
            AddBankAutomaticPayment(content);
            AddSubmit(content);

            // The content is scrollable because the toggles and descriptions may exceed the screen
            // height.
            AddScrollableRootGrid(content, true, null);
        }

        #endregion

        #region Methods
        
        /// <summary>
        /// Adds the paid bill notifications section, which has no visibility binding and so is
        /// always shown.
        /// </summary>
        private void AddPaidBillNotifications(VerticalGrid content)
        {
            SubServiceAdvancedSettingsViewModel model = GetViewModel<SubServiceAdvancedSettingsViewModel>();

            FormGrid grid = new FormGrid();

            grid.Add(
                MBGridSizing.Auto,
                new Label
                {
                    Font = Dorladex.Controls.Fonts.FontNormal,
                    Padding = new MBThickness(0, 20, 0, Paddings.PageRight),
                    Text = Strings.SubServicePaidBillNotificationsDescription,
                    TextAlignment = MBTextAlignment.Center
                }
            );

            // Example: with PaidBillNotificationsDisabled true, the inverting converter leaves the
            // switch unchecked, and unchecking it writes true back to the model. The text
            // converter also has Invert set, so the switch text follows the same inverted value.
            grid.Add(MBGridSizing.Fixed, 20);

            // The model stores "disabled", while the switch shows "enabled": the checked state is
            // inverted both ways, so on means notifications are sent.
            grid.Add(MBGridSizing.Auto, new FormToggleSwitch()
            {
                IsCheckedBinding = new Binding(model, "PaidBillNotificationsDisabled", BindingMode.TwoWay, new InvertBooleanConverter()),
                PlaceholderText = Strings.SubServicePaidBillNotifications,
                TextBinding = new Binding(model, "PaidBillNotificationsDisabled", new OnOffConverter() { Invert = true })
            });

            // Each section adds its own trailing 20-unit gap after its grid, which keeps the
            // spacing between sections equal.
            content.Add(MBGridSizing.Auto, grid);
            content.Add(MBGridSizing.Fixed, 20);
        }

        /// <summary>
        /// Adds the bank automatic section: a description, a Learn more link, and the enable
        /// switch.
        /// </summary>
        private void AddBankAutomaticPayment(VerticalGrid content)
        {
            SubServiceAdvancedSettingsViewModel model = GetViewModel<SubServiceAdvancedSettingsViewModel>();

            FormGrid grid = new FormGrid();
            // The whole bank automatic section, including its spacing, is hidden when
            // IsBankAutomaticVisible is false.
            grid.IsVisibleBinding = new Binding(model, "IsBankAutomaticVisible");

            grid.Add(
                MBGridSizing.Auto,
                new Label
                {
                    Font = Dorladex.Controls.Fonts.FontNormal,
                    Padding = new MBThickness(0, 20, 0, Paddings.PageRight),
                    Text = Strings.SubServiceBankAutomaticPaymentDescription,
                    TextAlignment = MBTextAlignment.Center
                }
            );

            grid.Add(MBGridSizing.Fixed, 6);

            // Learn more does not change any setting; it only runs BankAutomaticHelpCommand.
            grid.Add(MBGridSizing.Auto, MBGridAlignment.Center, new TextButton
            {
                Text = Strings.CommandLearnMore,
                Font = Dorladex.Controls.Fonts.FontNormalBold,
                Command = model.BankAutomaticHelpCommand
            });

            grid.Add(MBGridSizing.Fixed, 20);

            // Unlike the notifications switch, this property is bound directly without inversion.
            grid.Add(MBGridSizing.Auto, new FormToggleSwitch()
            {
                IsCheckedBinding = new Binding(model, "BankAutomaticPaymentEnabled", BindingMode.TwoWay),
                PlaceholderText = Strings.SubServiceBankAutomaticPayment,
                TextBinding = new Binding(model, "BankAutomaticPaymentEnabled", new OnOffConverter())
            });
        
            content.Add(MBGridSizing.Auto, grid);
            content.Add(MBGridSizing.Fixed, 20);

        }
        /// <summary>
        /// Adds the save button below both sections, stretched to the full width of the content.
        /// </summary>
        private void AddSubmit(VerticalGrid content)
        {
            SubServiceAdvancedSettingsViewModel model = GetViewModel<SubServiceAdvancedSettingsViewModel>();

            // Save stays disabled until CanSubmit and shows progress while IsBusy.
            content.Add(MBGridSizing.Auto, MBGridAlignment.Stretch, new Button(MBButtonStyle.Theme)
            {
                Command = model.SubmitCommand,
                IsEnabledBinding = new Binding(model, "CanSubmit"),
                IsProgressVisibleBinding = new Binding(model, "IsBusy"),
                Text = Strings.CommandSaveSettings,  
            });
        }

        #endregion
    }
}

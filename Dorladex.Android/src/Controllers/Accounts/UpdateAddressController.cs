/*
 * Shows a portrait form for changing a postal address, all bound to an UpdateAddressViewModel.
 * OnInitialized sets the title and busy binding, then adds a description, an "update all" toggle,
 * the address fields and a submit button, in that order, to one root grid. Text fields use two-way
 * bindings, so edits flow straight into the model. Saving goes through the model's SaveCommand,
 * and choosing a state goes through ChooseStateCommand. The grid is wrapped so it scrolls and
 * gives way to the on-screen keyboard.
 */
using Android.App;
using Android.Content.PM;
using Dorladex.Controls;
using Dorladex.Data;
using Dorladex.Resources;
using Dorladex.ViewModels;
using Dorladex.ViewModels.Accounts;

namespace Dorladex.Controllers.Accounts
{
    [Activity(Name = "com.dorladex.android.accounts.UpdateAddressActivity", ScreenOrientation = ScreenOrientation.Portrait)]
    internal class UpdateAddressController : DorladexController, IInputController
    {
        public UpdateAddressController() : base(new UpdateAddressViewModel())
        {
        }

        protected override void OnInitialized()
        {
            var model = GetViewModel<UpdateAddressViewModel>();

            // The busy indicator is on while the model is not ready, because IsReady is inverted.
            IsBusyIndicatorEnabledBinding = new Binding(model, "IsReady", new InvertBooleanConverter());
            Title = Strings.UpdateAddressTitle;

            var content = new RootGrid();
            content.Add(MBGridSizing.Auto, new Label
            {
                Font = Fonts.FontNormal,
                Text = Strings.UpdateAddressDescription
            });
            content.Add(MBGridSizing.Fixed, 20f);

            AddUpdateAll(content);
            AddAddressFields(content);
            AddSubmit(content);

            // keyboardInputHidesControl is set because the fields sit low on the screen, where the
            // keyboard can cover the focused one.
            AddScrollableRootGrid(content, keyboardInputHidesControl: true);
        }

        private void AddUpdateAll(VerticalGrid content)
        {
            var model = GetViewModel<UpdateAddressViewModel>();

            // The two-way binding lets the toggle both show and set the model's UpdateAll flag.
            content.Add(MBGridSizing.Auto, new ToggleSwitch
            {
                Font = Fonts.FontNormal,
                IsCheckedBinding = new Binding
                {
                    Mode = BindingMode.TwoWay,
                    Source = model,
                    SourcePath = "UpdateAll"
                },
                Text = Strings.UpdateAddressAll
            });
            content.Add(MBGridSizing.Fixed, 10f);
        }

        private void AddAddressFields(VerticalGrid content)
        {
            var model = GetViewModel<UpdateAddressViewModel>();

            // Each field's maximum length comes from the model, so input limits stay set in one
            // place. TabIndex runs 5 to 8 across the typed fields.
            content.Add(MBGridSizing.Auto, new FormInputField
            {
                MaxLength = model.MaxAddress1Length,
                PlaceholderText = Strings.AddressAddress1,
                TabIndex = 5,
                TextBinding = new Binding(model, "Address1", BindingMode.TwoWay)
            });
            content.Add(MBGridSizing.Auto, new FormInputField
            {
                MaxLength = model.MaxAddress2Length,
                PlaceholderText = Strings.AddressAddress2,
                TabIndex = 6,
                TextBinding = new Binding(model, "Address2", BindingMode.TwoWay)
            });
            content.Add(MBGridSizing.Auto, new FormInputField
            {
                MaxLength = model.MaxCityLength,
                PlaceholderText = Strings.AddressCity,
                TabIndex = 7,
                TextBinding = new Binding(model, "City", BindingMode.TwoWay)
            });
            // State is a button, not a text field. It has no TabIndex, so tabbing moves from City
            // (7) to ZipCode (8). It shows the model's State through a one-way StringConverter
            // binding and changes only through ChooseStateCommand.
            content.Add(MBGridSizing.Auto, new FormButton
            {
                Command = model.ChooseStateCommand,
                PlaceholderText = Strings.AddressState,
                TextBinding = new Binding(model, "State", new StringConverter())
            });
            content.Add(MBGridSizing.Auto, new FormZipCodeInputField
            {
                MaxLength = model.MaxZipCodeLength,
                PlaceholderText = Strings.AddressZipCode,
                TabIndex = 8,
                TextBinding = new Binding(model, "ZipCode", BindingMode.TwoWay)
            });
        }

        private void AddSubmit(VerticalGrid content)
        {
            var model = GetViewModel<UpdateAddressViewModel>();

            content.Add(MBGridSizing.Fixed, 20f);
            // The button is enabled only while CanSubmit is true and shows progress while IsBusy
            // is true, which keeps a second tap from firing SaveCommand during a save.
            content.Add(MBGridSizing.Auto, new Button(MBButtonStyle.Theme)
            {
                Command = model.SaveCommand,
                IsEnabledBinding = new Binding(model, "CanSubmit"),
                IsProgressVisibleBinding = new Binding(model, "IsBusy"),
                Text = Strings.CommandUpdateAddress
            });
        }
    }
}

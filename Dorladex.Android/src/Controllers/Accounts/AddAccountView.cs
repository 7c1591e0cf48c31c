/*
 * Builds the add-account screen as one stacked grid. The grid holds a header image, a description
 * with an optional skip button, and a panel carrying a bank form, a card form and a chooser form.
 * Every control is wired to one AddAccountViewModel, so all state lives there: typed fields bind
 * two-way and commands are handed over directly. The bank and card forms bind the same address
 * properties, so an address typed in one shows in the other. The screen is assembled once in
 * OnInitialized, and the finished grid is assigned to View.
 */
using Android.Content.PM;
using Android.Views.InputMethods;
using Dorladex.Controls;
using Dorladex.Controls.Specialized;
using Dorladex.Data;
using Dorladex.Resources;
using Dorladex.ViewModels.Accounts;

namespace Dorladex.Controllers.Accounts
{
  internal class AddAccountView : DorladexView<AddAccountViewModel>
  {
    public AddAccountView(AddAccountViewModel model)
      : base(model)
    {
    }

    #region Event Handling

    /// <summary>
    /// Each helper appends rows to the same RootGrid, so the call order fixes the top-to-bottom
    /// order: header, then description, then forms. View is set only after every row has been
    /// added.
    /// </summary>
    protected override void OnInitialized()
    {
      var viewModel = ViewModel;

      var content = new RootGrid();

      AddHeader(content);
      AddDescription(content);
      AddForms(content);

      View = content;
    }

    #endregion

    #region Private Methods

    /// <summary>
    /// The panel receives SelectedForm through a binding and holds the three forms added below. The
    /// forms are built in bank, card, choose order, and the whole panel takes one Auto-sized row.
    /// </summary>
    private void AddForms(RootGrid content)
    {
      var viewModel = ViewModel;

      var formPanel = new AddAccountFormPanel
      {
        SelectedFormBinding = new Binding(viewModel, nameof(AddAccountViewModel.SelectedForm))
      };

      AddBankForm(formPanel);
      AddCardForm(formPanel);
      AddChooseForm(formPanel);

      content.Add(MBGridSizing.Auto, formPanel);
    }

    /// <summary>
    /// Fields the user types into bind with BindingMode.TwoWay so edits reach the view model; owner
    /// type, subtype, address description, terms and the enabled and visible flags use Binding's
    /// default mode. The Max lengths are plain values copied once here, so a later change on the
    /// view model does not reach the form. Add is enabled by CanSubmitBank, and the bank-only owner
    /// type, subtype and terms properties keep this form apart from the card form.
    /// </summary>
    private void AddBankForm(AddAccountFormPanel panel)
    {
      var viewModel = ViewModel;

      panel.AddBankForm(new AddAccountBankForm
      {
        ChooseOwnerTypeCommand = viewModel.ChooseOwnerTypeCommand,
        OwnerTypeBinding = new Binding(viewModel, nameof(AddAccountViewModel.AccountBankOwnerType)),
        SubtypeBinding = new Binding(viewModel, nameof(AddAccountViewModel.AccountSubtype)),
        AccountHoldersNameBinding = new Binding(viewModel, nameof(AddAccountViewModel.AccountHoldersName), BindingMode.TwoWay),
        AccountNumberBinding = new Binding(viewModel, nameof(AddAccountViewModel.AccountNumber), BindingMode.TwoWay),
        AccountNumberConfirmBinding = new Binding(viewModel, nameof(AddAccountViewModel.AccountNumberConfirm), BindingMode.TwoWay),
        RoutingNumberBinding = new Binding(viewModel, nameof(AddAccountViewModel.RoutingNumber), BindingMode.TwoWay),
        AddressDescriptionBinding = new Binding(viewModel, nameof(AddAccountViewModel.AddressDescription)),
        Address1Binding = new Binding(viewModel, nameof(AddAccountViewModel.Address1), BindingMode.TwoWay),
        Address2Binding = new Binding(viewModel, nameof(AddAccountViewModel.Address2), BindingMode.TwoWay),
        ChooseStateCommand = viewModel.ChooseStateCommand,
        CityBinding = new Binding(viewModel, nameof(AddAccountViewModel.City), BindingMode.TwoWay),
        StateBinding = new Binding(viewModel, nameof(AddAccountViewModel.State), BindingMode.TwoWay),
        ZipCodeBinding = new Binding(viewModel, nameof(AddAccountViewModel.ZipCode), BindingMode.TwoWay),
        TermsOfServiceBinding = new Binding(viewModel, nameof(AddAccountViewModel.TermsOfServiceBank)),
        TermsOfServiceCommand = viewModel.TermsOfServiceCommand,
        MaxAccountHoldersNameLength = viewModel.MaxAccountHoldersNameLength,
        MaxAccountNumberLength = viewModel.MaxAccountNumberLength,
        MaxAddress1Length = viewModel.MaxAddress1Length,
        MaxAddress2Length = viewModel.MaxAddress2Length,
        MaxCityLength = viewModel.MaxCityLength,
        MaxRoutingNumberLength = viewModel.MaxRoutingNumberLength,
        MaxZipCodeLength = viewModel.MaxZipCodeLength,
        AddCommand = viewModel.AddBankCommand,
        SecurityCommand = viewModel.SecurityCommand,
        SwitchCommand = viewModel.SwitchCommand,
        IsAddEnabledBinding = new Binding(viewModel, nameof(AddAccountViewModel.CanSubmitBank)),
        IsSwitchVisibleBinding = new Binding(viewModel, nameof(AddAccountViewModel.CanSwitch))
      });
    }

    /// <summary>
    /// Mirrors the bank form but binds the card-only properties AccountCardOwnerType,
    /// TermsOfServiceCard and CanSubmitCard. MaxSecurityCodeLength is the one length passed as a
    /// binding instead of a copied value, so it can change after the form is built while the others
    /// stay as read here. The owner-type, state, terms, security and switch commands are the same
    /// instances the bank form receives.
    /// </summary>
    private void AddCardForm(AddAccountFormPanel panel)
    {
      var viewModel = ViewModel;

      panel.AddCardForm(new AddAccountCardForm
      {
        ChooseOwnerTypeCommand = viewModel.ChooseOwnerTypeCommand,
        OwnerTypeBinding = new Binding(viewModel, nameof(AddAccountViewModel.AccountCardOwnerType)),
        CardNumberBinding = new Binding(viewModel, nameof(AddAccountViewModel.CardNumber), BindingMode.TwoWay),
        CardholdersNameBinding = new Binding(viewModel, nameof(AddAccountViewModel.CardholdersName), BindingMode.TwoWay),
        ExpirationDateBinding = new Binding(viewModel, nameof(AddAccountViewModel.ExpirationDate), BindingMode.TwoWay),
        SecurityCodeBinding = new Binding(viewModel, nameof(AddAccountViewModel.SecurityCode), BindingMode.TwoWay),
        SecurityCodeConfirmBinding = new Binding(viewModel, nameof(AddAccountViewModel.SecurityCodeConfirm), BindingMode.TwoWay),
        AddressDescriptionBinding = new Binding(viewModel, nameof(AddAccountViewModel.AddressDescription)),
        Address1Binding = new Binding(viewModel, nameof(AddAccountViewModel.Address1), BindingMode.TwoWay),
        Address2Binding = new Binding(viewModel, nameof(AddAccountViewModel.Address2), BindingMode.TwoWay),
        ChooseStateCommand = viewModel.ChooseStateCommand,
        CityBinding = new Binding(viewModel, nameof(AddAccountViewModel.City), BindingMode.TwoWay),
        StateBinding = new Binding(viewModel, nameof(AddAccountViewModel.State), BindingMode.TwoWay),
        ZipCodeBinding = new Binding(viewModel, nameof(AddAccountViewModel.ZipCode), BindingMode.TwoWay),
        TermsOfServiceBinding = new Binding(viewModel, nameof(AddAccountViewModel.TermsOfServiceCard)),
        TermsOfServiceCommand = viewModel.TermsOfServiceCommand,
        MaxAddress1Length = viewModel.MaxAddress1Length,
        MaxAddress2Length = viewModel.MaxAddress2Length,
        MaxCardNumberLength = viewModel.MaxCardNumberLength,
        MaxCardholdersNameLength = viewModel.MaxCardholdersNameLength,
        MaxCityLength = viewModel.MaxCityLength,
        MaxSecurityCodeLengthBinding = new Binding(viewModel, nameof(AddAccountViewModel.MaxSecurityCodeLength)),
        MaxZipCodeLength = viewModel.MaxZipCodeLength,
        AddCommand = viewModel.AddCardCommand,
        SecurityCommand = viewModel.SecurityCommand,
        SwitchCommand = viewModel.SwitchCommand,
        IsAddEnabledBinding = new Binding(viewModel, nameof(AddAccountViewModel.CanSubmitCard)),
        IsSwitchVisibleBinding = new Binding(viewModel, nameof(AddAccountViewModel.CanSwitch))
      });
    }

    /// <summary>
    /// The chooser form needs only the two commands that switch to the bank form or the card form.
    /// </summary>
    private void AddChooseForm(AddAccountFormPanel panel)
    {
      var viewModel = ViewModel;

      panel.AddChooseForm(new AddAccountChooseForm
      {
        SwitchBankCommand = viewModel.SwitchBankCommand,
        SwitchCardCommand = viewModel.SwitchCardCommand
      });
    }

    /// <summary>
    /// Adds the centred description text and a fixed 20-unit gap. It then adds a sub-grid shown
    /// only while IsFirstRun is true, holding the button wired to SkipCommand and its own 20-unit
    /// gap, so both disappear together outside first run.
    /// </summary>
    private void AddDescription(RootGrid content)
    {
      var viewModel = ViewModel;

      content.Add(MBGridSizing.Auto, new Label
      {
        Font = Fonts.FontNormal,
        TextAlignment = MBTextAlignment.Center,
        TextBinding = new Binding(viewModel, nameof(AddAccountViewModel.Description))
      });

      content.Add(MBGridSizing.Fixed, 20);

      var panel = new VerticalGrid
      {
        IsVisibleBinding = new Binding(viewModel, nameof(AddAccountViewModel.IsFirstRun))
      };

      panel.Add(MBGridSizing.Auto, MBGridAlignment.Center, new TextButton
      {
        Command = viewModel.SkipCommand,
        Font = Fonts.FontNormalBold,
        Text = Strings.CommandDoItLater
      });

      panel.Add(MBGridSizing.Fixed, 20);

      content.Add(MBGridSizing.Auto, panel);
    }

    /// <summary>
    /// The header grid clips its content, and its visibility is bound to this view's own
    /// IsKeyboardVisible through InvertBooleanConverter, not to the view model. The image sits
    /// centred in an Auto row, followed by a fixed 20-unit gap.
    /// </summary>
    private void AddHeader(RootGrid content)
    {
      var tableView = new VerticalGrid
      {
        ClipsToBounds = true,
        IsVisibleBinding = new Binding(this, nameof(IsKeyboardVisible), new InvertBooleanConverter())
      };

      tableView.Add(MBGridSizing.Auto, MBGridAlignment.Center, new ImageView("Images/header_accounts"));
      tableView.Add(MBGridSizing.Fixed, 20);

      content.Add(MBGridSizing.Auto, tableView);
    }

    #endregion
  }
}

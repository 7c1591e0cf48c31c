/*
 * Runs a portrait picker activity for choosing a bank account owner type, backed by a fresh
 * ChooseBankAccountOwnerTypeViewModel. It hands the view model's cancel and done commands, its
 * item list and its two-way selected item to the PickerController base.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Dorladex.Controls;
using Dorladex.Data;
using Dorladex.Models;
using Dorladex.ViewModels.Accounts;

namespace Dorladex.Controllers.Accounts
{
  [Activity(Name = "com.dorladex.android.accounts.ChooseBankAccountOwnerTypeActivity", ScreenOrientation = ScreenOrientation.Portrait)]
  internal class ChooseBankAccountOwnerTypeController : PickerController
  {
    #region Constructor

    public ChooseBankAccountOwnerTypeController()
      : base(new ChooseBankAccountOwnerTypeViewModel())
    {
    }

    #endregion

    #region Event Handling

    protected override void OnInitialized()
    {
      var viewModel = GetViewModel<ChooseBankAccountOwnerTypeViewModel>();

      CancelCommand = viewModel.CancelCommand;
      DoneCommand = viewModel.DoneCommand;

      // Each row title combines the item's OwnerType and Subtype through
      // AccountBankOwnerTypeToStringConverter. The inner bindings carry only a path, so they
      // resolve against each listed item instead of the view model.
      ItemTitleBinding = new MultiBinding(new[]
      {
        new Binding
        {
          SourcePath = nameof(ChooseBankAccountOwnerTypeViewModel.AccountOwnerTypeItem.OwnerType)
        },
        new Binding
        {
          SourcePath = nameof(ChooseBankAccountOwnerTypeViewModel.AccountOwnerTypeItem.Subtype)
        }
      }, new AccountBankOwnerTypeToStringConverter());

      ItemsBinding = new Binding(viewModel, nameof(ChooseBankAccountOwnerTypeViewModel.Items));
      SelectedItemBinding = new Binding(viewModel, nameof(ChooseBankAccountOwnerTypeViewModel.SelectedItem), BindingMode.TwoWay);

      // The base call comes last, so every command and binding is already assigned when the base
      // initializes.
      base.OnInitialized();
    }

    #endregion
  }
}

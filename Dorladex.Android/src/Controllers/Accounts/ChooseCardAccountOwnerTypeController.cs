/*
 * Uses the same picker pattern as the bank owner-type chooser, but for card accounts. A fresh
 * ChooseCardAccountOwnerTypeViewModel supplies the cancel and done commands, the item list and the
 * two-way selected item.
 */
using System;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Dorladex.Controls;
using Dorladex.Data;
using Dorladex.ViewModels.Accounts;

namespace Dorladex.Controllers.Accounts
{
  [Activity(Name = "com.dorladex.android.accounts.ChooseCardAccountOwnerTypeActivity", ScreenOrientation = ScreenOrientation.Portrait)]
  internal class ChooseCardAccountOwnerTypeController : PickerController
  {
    #region Constructor

    public ChooseCardAccountOwnerTypeController()
      : base(new ChooseCardAccountOwnerTypeViewModel())
    {
    }

    #endregion

    #region Event Handling

    protected override void OnInitialized()
    {
      var viewModel = GetViewModel<ChooseCardAccountOwnerTypeViewModel>();

      CancelCommand = viewModel.CancelCommand;
      DoneCommand = viewModel.DoneCommand;

      // Unlike the bank picker, the title comes from a single value: each item's Value property,
      // passed through AccountCardOwnerTypeToStringConverter. With no source set, the binding
      // resolves against the row's item.
      ItemTitleBinding = new Binding
      {
        Converter = new AccountCardOwnerTypeToStringConverter(),
        SourcePath = nameof(ViewModels.PickerItemViewModel<Models.AccountOwnerType>.Value)
      };
      ItemsBinding = new Binding(viewModel, nameof(ChooseCardAccountOwnerTypeViewModel.Items));
      SelectedItemBinding = new Binding(viewModel, nameof(ChooseCardAccountOwnerTypeViewModel.SelectedItem), BindingMode.TwoWay);

      base.OnInitialized();
    }

    #endregion
  }
}

/*
 * Builds an entry-point screen for choosing an environment, an optional host, impersonation debug
 * data and a new-first-run flag, then continuing through ContinueCommand. All inputs bind two-way
 * to one EnvironmentViewModel, and the form is stacked top to bottom inside a scrollable root. The
 * screen opens with no animation, and back navigation is disabled.
 */
using Dorladex.Controls;
using Dorladex.Data;
using Dorladex.ViewModels.Start;
using Android.App;
using Android.Content.PM;

namespace Dorladex.Controllers.Start
{
  [Activity(Name = "com.dorladex.android.start.EnvironmentActivity", ScreenOrientation = ScreenOrientation.Portrait)]
  internal class EnvironmentController : DorladexController, IEntryPointController
  {
    #region Constructor

    public EnvironmentController()
      : base(new EnvironmentViewModel())
    {
      CanShowDeepLinkOrNotificationPopup = false;
      InAnimation = DorladexControllerAnimation.None;
      IsBackEnabled = false;
      Title = "Environment";
    }

    #endregion

    #region Event Handling

    protected override void OnInitialized()
    {
      var viewModel = GetViewModel<EnvironmentViewModel>();

      var content = new RootGrid
      {
        Padding = new MBThickness(20, 0, 20, 0)
      };

      content.Add(MBGridSizing.Auto, new Label
      {
        Font = Fonts.FontSmallBold,
        Padding = new MBThickness(0, 15, 0, 15),
        Text = "Environment"
      });

      content.Add(MBGridSizing.Fixed, 10);

      // Each row shows one environment string, and its check adorner is visible only while that
      // cell is selected. SelectedEnvironment binds two-way, so a tap updates the view model and a
      // change there moves the check.
      content.Add(MBGridSizing.Auto, new TableView<string>
      {
        IsScrollEnabled = false,
        IsStandalone = false,
        IsTransparent = true,
        ItemsBinding = new Binding(viewModel, nameof(EnvironmentViewModel.Environments)),
        RenderedCallback = (cell, item) =>
        {
          cell.AdornerImage = new MBImage("Images/cell_icon_check_small");
          cell.AdornerImageColor = Colors.Theme;
          cell.AdornerImagePressColor = Colors.ThemeDark;
          cell.IsAdornerImageVisibleBinding = new Binding(cell, nameof(TableViewCell.IsSelected));
          cell.Text = item;
          cell.TextFont = Fonts.FontNormal;
        },
        RowHeight = 55,
        SelectedItemBinding = new Binding(viewModel, nameof(EnvironmentViewModel.SelectedEnvironment), BindingMode.TwoWay),
        SelectionStyle = MBTableViewSelectionStyle.Picker
      });

      // The host heading and field sit in their own grid so that IsHostVisible hides them
      // together.
      var form = new FormGrid
      {
        IsVisibleBinding = new Binding(viewModel, nameof(EnvironmentViewModel.IsHostVisible))
      };

      form.Add(MBGridSizing.Fixed, 20);

      form.Add(MBGridSizing.Auto, new Label
      {
        Font = Fonts.FontSmallBold,
        Padding = new MBThickness(0, 15, 0, 15),
        Text = "Host"
      });

      form.Add(MBGridSizing.Fixed, 10);

      // Validation, auto-capitalization and auto-correction are turned off, so hostnames and IP
      // addresses are kept exactly as typed.
      form.Add(MBGridSizing.Auto, new FormInputField
      {
        Font = Fonts.FontNormal,
        IsAutoCapitalizationDisabled = true,
        IsAutoCorrectionDisabled = true,
        IsValidationEnabled = false,
        PlaceholderText = "IP or Hostname",
        TextBinding = new Binding(viewModel, nameof(EnvironmentViewModel.Host), BindingMode.TwoWay)
      });

      content.Add(MBGridSizing.Auto, form);

      content.Add(MBGridSizing.Fixed, 20);

      content.Add(MBGridSizing.Auto, new Label
      {
        Font = Fonts.FontSmallBold,
        Padding = new MBThickness(0, 15, 0, 15),
        Text = "Impersonate User (Optional)"
      });

      content.Add(MBGridSizing.Fixed, 10);

      // Uses the same unvalidated field settings as the host input, this time for the optional
      // DebugData value.
      content.Add(MBGridSizing.Auto, new FormInputField
      {
        Font = Fonts.FontNormal,
        IsAutoCapitalizationDisabled = true,
        IsAutoCorrectionDisabled = true,
        IsValidationEnabled = false,
        PlaceholderText = "Debug data",
        TextBinding = new Binding(viewModel, nameof(EnvironmentViewModel.DebugData), BindingMode.TwoWay)
      });

      content.Add(MBGridSizing.Fixed, 20);

      // The toggle and the Continue button each stretch to full width, with 20 units of margin
      // above and below.
      content.Add(MBGridSizing.Auto, MBGridAlignment.Stretch, new MBThickness(0, 20, 0, 20), new ToggleSwitch
      {
        Font = Fonts.FontNormal,
        IsCheckedBinding = new Binding(viewModel, nameof(EnvironmentViewModel.IsNewFirstRunChecked), BindingMode.TwoWay),
        Text = "Use new first run"
      });

      content.Add(MBGridSizing.Fixed, 20);

      content.Add(MBGridSizing.Auto, MBGridAlignment.Stretch, new MBThickness(0, 20, 0, 20), new Button(MBButtonStyle.Theme)
      {
        Command = viewModel.ContinueCommand,
        Text = "Continue"
      });

      content.Add(MBGridSizing.Fixed, 40);

      // The trailing star row takes any leftover height, which keeps the content above packed to
      // the top.
      content.Add(MBGridSizing.Star, 1);

      AddScrollableRootGrid(content, true);
    }

    #endregion
  }
}

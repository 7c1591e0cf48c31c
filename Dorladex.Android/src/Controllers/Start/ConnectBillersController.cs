/*
 * Shows a scrolling screen with a description, a completion progress bar and a button for finding
 * more billers, above two biller tables for confirmed and other billers. All controls bind to one
 * ConnectBillersViewModel, and the root grid stays hidden until IsReady. Selecting a row in either
 * table runs the same SelectCommand. OnInitialized stacks the sections in order and then wraps the
 * grid in a scrollable root.
 */
using Dorladex.Controllers;
using Dorladex.Controls;
using Dorladex.Data;
using Dorladex.Models;
using Dorladex.Resources;
using Dorladex.ViewModels.Start;
using Android.App;
using Android.Content.PM;
using Binding = Dorladex.Data.Binding;

namespace Dorladex.Controllers.Start
{
  [Activity(Name = "com.dorladex.android.start.ConnectBillersActivity", ScreenOrientation = ScreenOrientation.Portrait)]
  internal class ConnectBillersController : DorladexController
  {
    #region Constructor

    public ConnectBillersController()
      : base(new ConnectBillersViewModel())
    {
      CanShowDeepLinkOrNotificationPopup = false;
      Title = Strings.ConnectBillersTitle;
    }

    #endregion

    #region Event Handling

    protected override void OnInitialized()
    {
      var viewModel = GetViewModel<ConnectBillersViewModel>();

      var content = new RootGrid
      {
        IsVisibleBinding = new Binding(viewModel, nameof(ConnectBillersViewModel.IsReady)),
        Padding = new MBThickness(20, 0, 20, 0)
      };

      AddHeader(content);
      AddSearch(content);
      AddConfirmedList(content);
      AddOtherList(content);

      // The tables below turn off their own scrolling and sit inside this scrollable root, so the
      // whole page, lists included, scrolls as one.
      AddScrollableRootGrid(content, true);
    }

    #endregion

    #region Private Methods

    /// <summary>
    /// Adds a 20-unit spacer visible only while HasConfirmedItems is true, then the confirmed table
    /// bound to ItemsConfirmed.
    /// </summary>
    private void AddConfirmedList(VerticalGrid content)
    {
      var viewModel = GetViewModel<ConnectBillersViewModel>();

      content.Add(MBGridSizing.Fixed, 20, new View
      {
        IsVisibleBinding = new Binding(viewModel, nameof(ConnectBillersViewModel.HasConfirmedItems))
      });

      content.Add(MBGridSizing.Auto, new TableView<ConnectBillersBillerViewModel>
      {
        Command = viewModel.SelectCommand,
        Id = "table-billers-confirmed",
        IsScrollEnabled = false,
        IsStandalone = false,
        ItemsBinding = new Binding(viewModel, nameof(ConnectBillersViewModel.ItemsConfirmed)),
        RenderedCallback = (cell, service) =>
        {
          cell.Id = "cell-biller";

          cell.UpdateDetailsTextBinding(service, nameof(ConnectBillersBillerViewModel.Details));
          cell.UpdateImageBinding(service, nameof(ConnectBillersBillerViewModel.Logo), new LogoToImageConverter());
          cell.UpdateTextBinding(service, nameof(ConnectBillersBillerViewModel.Title));
        }
      });
    }

    /// <summary>
    /// The header is a centred description with 20 units of vertical padding, a fixed 15-unit gap,
    /// and a full-width progress bar whose percentage follows CompletionPercentage.
    /// </summary>
    private void AddHeader(VerticalGrid content)
    {
      var viewModel = GetViewModel<ConnectBillersViewModel>();

      var view = new VerticalGrid();

      view.Add(MBGridSizing.Auto, new Label
      {
        Font = Fonts.FontNormal,
        Id = "label-description",
        Padding = new MBThickness(0, 20, 0, 20),
        TextBinding = new Binding(viewModel, nameof(ConnectBillersViewModel.Description)),
        TextAlignment = MBTextAlignment.Center
      });

      view.Add(MBGridSizing.Fixed, 15);

      view.Add(MBGridSizing.Auto, MBGridAlignment.Stretch, new DeterminateProgressBar
      {
        Id = "progress-completion",
        Padding = new MBThickness(0, 50, 0, 50),
        PercentageBinding = new Binding(viewModel, nameof(ConnectBillersViewModel.CompletionPercentage))
      });

      content.Add(MBGridSizing.Auto, view);
    }

    /// <summary>
    /// Built the same way as the confirmed list, but driven by HasOtherItems and ItemsOther under
    /// its own table id. The cell callback is identical.
    /// </summary>
    private void AddOtherList(VerticalGrid content)
    {
      var viewModel = GetViewModel<ConnectBillersViewModel>();

      content.Add(MBGridSizing.Fixed, 20, new View
      {
        IsVisibleBinding = new Binding(viewModel, nameof(ConnectBillersViewModel.HasOtherItems))
      });

      content.Add(MBGridSizing.Auto, new TableView<ConnectBillersBillerViewModel>
      {
        Command = viewModel.SelectCommand,
        Id = "table-billers-other",
        IsScrollEnabled = false,
        IsStandalone = false,
        ItemsBinding = new Binding(viewModel, nameof(ConnectBillersViewModel.ItemsOther)),
        RenderedCallback = (cell, service) =>
        {
          cell.Id = "cell-biller";

          cell.UpdateDetailsTextBinding(service, nameof(ConnectBillersBillerViewModel.Details));
          cell.UpdateImageBinding(service, nameof(ConnectBillersBillerViewModel.Logo), new LogoToImageConverter());
          cell.UpdateTextBinding(service, nameof(ConnectBillersBillerViewModel.Title));
        }
      });
    }

    /// <summary>
    /// Adds a 20-unit gap, then a table-styled button that runs SearchCommand. Its visibility also
    /// follows IsReady, the same flag that shows the root grid.
    /// </summary>
    private void AddSearch(VerticalGrid content)
    {
      var viewModel = GetViewModel<ConnectBillersViewModel>();

      var view = new VerticalGrid();

      view.Add(MBGridSizing.Fixed, 20);

      view.Add(MBGridSizing.Auto, new Button(MBButtonStyle.TableView)
      {
        AdornerImage = new MBImage("Images/arrow_picker"),
        BorderThickness = new MBThickness(0.5f, 0, 0.5f, 0),
        Command = viewModel.SearchCommand,
        Id = "button-search",
        Image = new MBImage("Images/category_search"),
        IsAdornerImageCentered = true,
        IsAdornerImageVisible = true,
        IsVisibleBinding = new Binding(viewModel, nameof(ConnectBillersViewModel.IsReady)),
        Text = Strings.CommandFindMoreBillers,
        TextPadding = new MBThickness(0, 16, 0, 0)
      });

      content.Add(MBGridSizing.Auto, view);
    }

    #endregion
  }
}

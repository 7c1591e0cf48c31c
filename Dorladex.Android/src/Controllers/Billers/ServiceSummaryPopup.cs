/*
 * Builds a popup that summarizes a biller service, drawing everything from one
 * ServiceSummaryViewModel created in the constructor. OnInitialized stacks a header, a notice
 * section, a sub-service table and terms rows into a single grid, in call order, inside a scroll
 * view and an overlay. Each Add helper fetches the same view model and appends rows to the grid it
 * is given. Most visibility is bound to view-model flags, so the layout is built once and parts
 * show or hide as those flags change. The palette made for the table is kept in a field so
 * OnDispose can release it.
 */
using Dorladex.Controls;
using Dorladex.Controls.Popups;
using Dorladex.Controls.Specialized;
using Dorladex.Data;
using Dorladex.ViewModels.Billers;
using Dorladex.Resources;



namespace Dorladex.Controllers.Billers
{
  internal class ServiceSummaryPopup : DorladexPopup
  {
    /// <summary>
    /// Set by AddSubServices during initialization and shared with the table view; it stays null
    /// until then, which is why OnDispose checks it.
    /// </summary>
    private ServiceSummaryPalette palette;
    /// <summary>
    /// The view model is handed to the base popup here, and every helper later retrieves it through
    /// GetViewModel.
    /// </summary>
    public ServiceSummaryPopup()
      : base(new ServiceSummaryViewModel())
    {
    }
    /// <summary>
    /// The Add calls run in this order because each one appends rows to the bottom of the content
    /// grid. Reordering them reorders the popup.
    /// </summary>
    protected override void OnInitialized()
    {
      var viewModel = GetViewModel<ServiceSummaryViewModel>();
      // The outer grid stays hidden until IsReady becomes true. It also supplies the gray overlay
      // background and 20-unit side margins around the content.
      var backgroundGrid = new RootGrid
      {
        IsVisibleBinding = new Binding(viewModel, "IsReady"),
        Padding = new MBThickness(20f, 0f, 20f, 0f),
        BackgroundColor = Colors.PopupOverlayGrayBackground
      };



      var content = new RootGrid { 
        Padding = new MBThickness(0, 0, 0, 0)
      };

      AddHeader(content);
      AddNotice(content);
      AddSubServices(content);
      AddTermsOfService(content);

      // Cancelling the overlay runs the view model's DoneCommand, so dismissing the popup goes
      // through the same command as finishing it.
      var popupOverlay = new PopupOverlay
      {
        CancelCommand = viewModel.DoneCommand,
        IsSticky = true
      };

      var scrollView = new ScrollView();
      scrollView.AddControlView(content);

      // IsReminder is read once here rather than bound. The scroll area is 260 units tall in
      // reminder mode and 450 otherwise, and a later change to the flag does not resize it.
      if (viewModel.IsReminder)
      {
        backgroundGrid.Add(MBGridSizing.Fixed, 260, scrollView);
      }
      else
      {
        backgroundGrid.Add(MBGridSizing.Fixed, 450, scrollView);
      }
      popupOverlay.AddControlView(backgroundGrid);
      AddControlView(popupOverlay);
    }

    /// <summary>
    /// The palette is disposed and cleared before base cleanup. Clearing it means a second dispose
    /// call skips it.
    /// </summary>
    protected override void OnDispose()
    {
      if (palette != null)
      {
        palette.Dispose();
        palette = null;
      }
      base.OnDispose();
    }

    /// <summary>
    /// Adds these rows in order: logo, a 25-unit gap, the wrapped title, a 5-unit gap, the
    /// description and a final 25-unit gap. The description is hidden in reminder mode, but the
    /// gaps around it stay.
    /// </summary>
    void AddHeader(RootGrid content)
    {
      var viewModel = GetViewModel<ServiceSummaryViewModel>();

      content.Add(MBGridSizing.Auto, MBGridAlignment.Center, new ImageView
      {
        ImageBinding = new Binding(viewModel, "Logo", new LogoToImageConverter()),
        Overlay = new MBImage("Images/chiclet_completed")
      });
      content.Add(MBGridSizing.Fixed, 25f);
      content.Add(MBGridSizing.Auto, new Label
      {
        Font = Fonts.FontMediumLargeNarrowBold,
        Padding = new MBThickness(0, 20, 0, Paddings.PageRight),
        TextAlignment = MBTextAlignment.Center,
        TextBinding = new Binding(viewModel, "Title"),
        TextFlow = MBTextFlow.WordWrap
      });
      content.Add(MBGridSizing.Fixed, 5f);
      content.Add(MBGridSizing.Auto, new Label
      {
        Font = Fonts.FontNormal,
        Text = Strings.ServiceSummaryDescription,
        TextAlignment = MBTextAlignment.Center,
        IsVisibleBinding = new Binding(viewModel, "IsReminder", new InvertBooleanConverter())
      });
      content.Add(MBGridSizing.Fixed, 25f);
    }

    /// <summary>
    /// Builds a boxed section holding both notice variants. The whole section's visibility comes
    /// from Notice passed through EmptyToHiddenConverter.
    /// </summary>
    void AddNotice(RootGrid content)
    {
      var viewModel = GetViewModel<ServiceSummaryViewModel>();

      var grid = new VerticalGrid();
      AddNoticeContent(grid);

      var section = new Section
      {
        IsContentBoxed = true,
        IsVisibleBinding = new Binding(viewModel, "Notice", new EmptyToHiddenConverter()),
        Padding = new MBThickness(13f, 15f, 13f, 15f)
      };
      section.AddControlView(grid);

      content.Add(MBGridSizing.Auto, section);
    }

    /// <summary>
    /// The two blocks use opposite bindings on IsPendingProofsValid, one direct and one inverted,
    /// so exactly one of them is visible at a time. Both display the same Notice text.
    /// </summary>
    void AddNoticeContent(VerticalGrid content)
    {
      AddNoticeProofsValidContent(content);
      AddNoticeAttentionRequired(content);
    }

    void AddNoticeProofsValidContent(VerticalGrid content)
    {
      var viewModel = GetViewModel<ServiceSummaryViewModel>();

      var grid = new VerticalGrid
      {
        IsVisibleBinding = new Binding(viewModel, "IsPendingProofsValid")
      };
      // Each status image has its own flag, Waiting or Reached. Nothing here ties the two flags
      // together.
      grid.Add(MBGridSizing.Auto, MBGridAlignment.Center, new ImageView("Images/proofs_valid_pending")
      {
        IsVisibleBinding = new Binding(viewModel, "IsPendingProofsValidWaiting")
      });
      grid.Add(MBGridSizing.Auto, MBGridAlignment.Center, new ImageView("Images/proofs_valid")
      {
        IsVisibleBinding = new Binding(viewModel, "IsPendingProofsValidReached")
      });
      grid.Add(MBGridSizing.Fixed, 20f);
      grid.Add(MBGridSizing.Auto, new Label
      {
        Font = Fonts.FontNormal,
        Padding = new MBThickness(0f, 15f, 0f, 15f),
        TextAlignment = MBTextAlignment.Center,
        TextBinding = new Binding(viewModel, "Notice")
      });
      grid.Add(MBGridSizing.Fixed, 10f);
      grid.Add(MBGridSizing.Auto, MBGridAlignment.Center, new TextButton
      {
        Command = viewModel.HelpCommand,
        Font = Fonts.FontNormalBold,
        Text = Strings.CommandHowSyncingWorks,
        TextInline = true
      });
      grid.Add(MBGridSizing.Fixed, 15f);
      grid.Add(MBGridSizing.Auto, new Label
      {
        Font = Fonts.FontNormal,
        TextAlignment = MBTextAlignment.Center,
        TextBinding = new Binding(viewModel, "InviteDescription")
      });
      grid.Add(MBGridSizing.Fixed, 10f);

      // The invite button and the "or" label have no visibility binding, so they show whenever
      // this block does. The reminder and account buttons each follow their own flag.
      var horizontalGrid = new HorizontalGrid();
      horizontalGrid.Add(MBGridSizing.Auto, new TextButton
      {
        Command = viewModel.InviteCommand,
        Font = Fonts.FontNormalBold,
        Text = Strings.CommandInviteFriends,
        TextInline = true
      });
      horizontalGrid.Add(MBGridSizing.Auto, new Label
      {
        Font = Fonts.FontNormal,
        Padding = new MBThickness(0f, 3f, 0f, 3f),
        Text = Strings.Or
      });
      horizontalGrid.Add(MBGridSizing.Auto, new TextButton
      {
        Command = viewModel.ReminderCommand,
        Font = Fonts.FontNormalBold,
        IsVisibleBinding = new Binding(viewModel, "IsReminderCommandVisible"),
        Text = Strings.CommandSetReminder,
        TextInline = true
      });
      horizontalGrid.Add(MBGridSizing.Auto, new TextButton
      {
        Command = viewModel.AccountCommand,
        Font = Fonts.FontNormalBold,
        IsVisibleBinding = new Binding(viewModel, "IsAccountCommandVisible"),
        Text = Strings.CommandAddAccount,
        TextInline = true
      });
      grid.Add(MBGridSizing.Auto, MBGridAlignment.Center, horizontalGrid);

      content.Add(MBGridSizing.Auto, grid);
    }

    /// <summary>
    /// This block is shown when IsPendingProofsValid is false. IsAttentionRequired picks between
    /// the error and services header images through opposite bindings.
    /// </summary>
    void AddNoticeAttentionRequired(VerticalGrid content)
    {
      var viewModel = GetViewModel<ServiceSummaryViewModel>();

      var grid = new VerticalGrid
      {
        IsVisibleBinding = new Binding(viewModel, "IsPendingProofsValid", new InvertBooleanConverter())
      };
      grid.Add(MBGridSizing.Auto, MBGridAlignment.Center, new ImageView("Images/header_error")
      {
        IsVisibleBinding = new Binding(viewModel, "IsAttentionRequired")
      });
      grid.Add(MBGridSizing.Auto, MBGridAlignment.Center, new ImageView("Images/header_services")
      {
        IsVisibleBinding = new Binding(viewModel, "IsAttentionRequired", new InvertBooleanConverter())
      });
      grid.Add(MBGridSizing.Fixed, 20f);
      grid.Add(MBGridSizing.Auto, new Label
      {
        Font = Fonts.FontNormal,
        Padding = new MBThickness(0f, 15f, 0f, 15f),
        TextAlignment = MBTextAlignment.Center,
        TextBinding = new Binding(viewModel, "Notice")
      });
      AddNoticeLockedButtons(grid);
      AddNoticeUpdateButtons(grid);

      content.Add(MBGridSizing.Auto, grid);
    }

    /// <summary>
    /// The view-website button is always in this row, while the "or" label and the sync button
    /// appear only when IsLocked is true.
    /// </summary>
    void AddNoticeLockedButtons(VerticalGrid content)
    {
      var viewModel = GetViewModel<ServiceSummaryViewModel>();

      var grid = new HorizontalGrid();
      grid.Add(MBGridSizing.Auto, new TextButton
      {
        Command = viewModel.ViewWebsiteCommand,
        Font = Fonts.FontNormalBold,
        Text = Strings.CommandViewWebsite,
        TextInline = true
      });
      grid.Add(MBGridSizing.Auto, new Label
      {
        Font = Fonts.FontNormal,
        IsVisibleBinding = new Binding(viewModel, "IsLocked"),
        Padding = new MBThickness(0f, 3f, 0f, 3f),
        Text = Strings.Or
      });
      grid.Add(MBGridSizing.Auto, new TextButton
      {
        Command = viewModel.SyncCommand,
        Font = Fonts.FontNormalBold,
        IsVisibleBinding = new Binding(viewModel, "IsLocked"),
        Text = Strings.CommandSyncNow,
        TextInline = true
      });

      // The row and its 10-unit spacer sit in one wrapper bound to IsLockedOrOutage, so the spacer
      // disappears together with the buttons.
      var vertical = new VerticalGrid { IsVisibleBinding = new Binding(viewModel, "IsLockedOrOutage") };
      vertical.Add(MBGridSizing.Fixed, 10f);
      vertical.Add(MBGridSizing.Auto, MBGridAlignment.Center, grid);
      content.Add(MBGridSizing.Auto, vertical);
    }

    /// <summary>
    /// The update button and its 10-unit spacer are shown only while CanUpdate is true.
    /// </summary>
    void AddNoticeUpdateButtons(VerticalGrid content)
    {
      var viewModel = GetViewModel<ServiceSummaryViewModel>();

      var vertical = new VerticalGrid { IsVisibleBinding = new Binding(viewModel, "CanUpdate") };
      vertical.Add(MBGridSizing.Fixed, 10f);
      vertical.Add(MBGridSizing.Auto, new TextButton
      {
        Command = viewModel.UpdateCommand,
        Font = Fonts.FontNormalBold,
        Text = Strings.CommandUpdateNow
      });

      content.Add(MBGridSizing.Auto, MBGridAlignment.Center, vertical);
    }

    void AddSubServices(RootGrid content)
    {
      var viewModel = GetViewModel<ServiceSummaryViewModel>();

      // The palette and the table both bind to the same Items collection. The palette is also
      // passed to the table, and the field keeps it for disposal.
      palette = new ServiceSummaryPalette { ItemsBinding = new Binding(viewModel, "Items") };
      var tableView = new ServiceSummaryTableView
      {
        ItemsBinding = new Binding(viewModel, "Items"),
        Palette = palette
      };

      content.Add(MBGridSizing.Auto, tableView);
    }

    /// <summary>
    /// The terms text and the learn-more button are hidden in reminder mode. The 25-unit and 5-unit
    /// spacers before them have no binding and always take space.
    /// </summary>
    void AddTermsOfService(RootGrid content)
    {
      var viewModel = GetViewModel<ServiceSummaryViewModel>();

      content.Add(MBGridSizing.Fixed, 25f);
      content.Add(MBGridSizing.Auto, new Label
      {
        Font = Fonts.FontSmall,
        Padding = new MBThickness(0, 15, 0, 15),
        TextAlignment = MBTextAlignment.Center,
        TextBinding = new Binding(viewModel, "TermsOfServiceCommandText"),
        IsVisibleBinding = new Binding(viewModel, "IsReminder", new InvertBooleanConverter())
      });

      content.Add(MBGridSizing.Fixed, 5f);
      content.Add(MBGridSizing.Auto, MBGridAlignment.Center, new TextButton
      {
        Command = viewModel.TermsOfServiceCommand,
        Font = Fonts.FontSmallBold,
        Text = Strings.CommandLearnMore,
        IsVisibleBinding = new Binding(viewModel, "IsReminder", new InvertBooleanConverter())
      });
    }
    
  }
}

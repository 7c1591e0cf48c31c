/*
 * Shows the empty state for linked billers: a title, a description, a themed link button and an
 * optional "finish later" text button. The constructor wraps a new MBLinkBillersEmptyView, and
 * InitializeTheme builds nested grids whose controls bind back to this control's properties by
 * name. Because of that, each property setter's OnPropertyChanged call is what refreshes the UI.
 * The two Binding properties let outside data drive IsSkipVisible and LinkButtonText, and disposal
 * releases them.
 */
using Dorladex;
using Dorladex.Data;

namespace Dorladex.Controls.Specialized {
  class LinkBillersEmptyView : Control<MBLinkBillersEmptyView> {
    ICommand linkCommand;
    ICommand skipCommand;
    /// <summary>
    /// Bindings held here are owned by this control: each is disposed when it is replaced or when
    /// the control is disposed.
    /// </summary>
    Binding isSkipVisibleBinding;
    Binding linkButtonTextBinding;

    bool isSkipVisible;
    string linkButtonText;

    public LinkBillersEmptyView ()
      : base (new MBLinkBillersEmptyView())
    {
      this.InitializeTheme ();
    }

    public ICommand LinkCommand {
      get {
        return this.linkCommand;
      }
      set {
        // The inequality check keeps reassigning the same command from raising a notification that
        // would rebind the button for nothing.
        if (this.linkCommand != value) {
          this.linkCommand = value;
          // The name passed here must match the path "LinkCommand" used by the button's
          // CommandBinding in InitializeTheme, or the button never sees the new command.
          this.OnPropertyChanged ("LinkCommand");
        }
      }
    }

    public ICommand SkipCommand {
      get {
        return this.skipCommand;
      }
      set {
        if (this.skipCommand != value) {
          this.skipCommand = value;
          this.OnPropertyChanged ("SkipCommand");
        }
      }
    }

    public bool IsSkipVisible {
      get {
        return this.isSkipVisible;
      }
      set {
        if (this.isSkipVisible != value) {
          this.isSkipVisible = value;
          this.OnPropertyChanged ("IsSkipVisible");
        }
      }
    }

    /// <summary>
    /// The setter disposes the old binding, points the new one at IsSkipVisible, and calls
    /// UpdateTarget so the property takes the source value at once rather than on the source's next
    /// change. Assigning null only disposes the old binding.
    /// </summary>
    public Binding IsSkipVisibleBinding {
      get {
        return this.isSkipVisibleBinding;
      }
      set {
        if (this.isSkipVisibleBinding != value) {
          if (this.isSkipVisibleBinding != null) {
            this.isSkipVisibleBinding.Dispose ();
          }

          this.isSkipVisibleBinding = value;

          if (this.isSkipVisibleBinding != null) {
            this.isSkipVisibleBinding.Target = this;
            this.isSkipVisibleBinding.TargetPath = "IsSkipVisible";
            this.isSkipVisibleBinding.UpdateTarget ();
          }

          this.OnPropertyChanged ("IsSkipVisibleBinding");
        }
      }
    }

    public string LinkButtonText {
      get {
        return this.linkButtonText;
      }
      set {
        if (this.linkButtonText != value) {
          this.linkButtonText = value;
          this.OnPropertyChanged ("LinkButtonText");
        }
      }
    }

    /// <summary>
    /// Follows the same replace-dispose-update pattern as IsSkipVisibleBinding, targeting
    /// LinkButtonText, which feeds the link button's TextBinding.
    /// </summary>
    public Binding LinkButtonTextBinding {
      get {
        return this.linkButtonTextBinding;
      }
      set {
        if (this.linkButtonTextBinding != value) {
          if (this.linkButtonTextBinding != null) {
            this.linkButtonTextBinding.Dispose ();
          }

          this.linkButtonTextBinding = value;

          if (this.linkButtonTextBinding != null) {
            this.linkButtonTextBinding.Target = this;
            this.linkButtonTextBinding.TargetPath = "LinkButtonText";
            this.linkButtonTextBinding.UpdateTarget ();
          }

          this.OnPropertyChanged ("LinkButtonTextBinding");
        }
      }
    }

    /// <summary>
    /// Assigning null through the setters disposes both bindings before base disposal runs, so
    /// neither keeps updating this control afterwards.
    /// </summary>
    protected override void OnDisposed ()
    {
      this.IsSkipVisibleBinding = null;
      this.LinkButtonTextBinding = null;
      base.OnDisposed ();
    }

    /// <summary>
    /// Builds the view tree once: buttonGrid stacks title, spacer, description, spacer, link button
    /// and the skip group, is centred horizontally, and sits in a fixed-height row of the outer
    /// grid.
    /// </summary>
    void InitializeTheme ()
    {
      var verticalGrid = new VerticalGrid ();
      var horizontalGrid = new HorizontalGrid ();
      var buttonGrid = new VerticalGrid {
        Padding = new MBThickness (30, 40, 30, 40)
      };
      buttonGrid.Add (MBGridSizing.Auto, MBGridAlignment.Center,
                      new Label {
                        Text = Dorladex.Resources.Strings.EmptyLinkedBillsTitle,
                        Font = Fonts.FontMediumNarrowBold
                      });
      // A fixed 10-unit spacer row between the title and the description.
      buttonGrid.Add (MBGridSizing.Fixed, 10);
      buttonGrid.Add (MBGridSizing.Auto, MBGridAlignment.Center,
                      new Label { 
                        Text = Dorladex.Resources.Strings.EmptyLinkedBillsDescription,
                        Font = Fonts.FontSmall,
                        TextColor = Colors.GrayText,
                        TextAlignment = MBTextAlignment.Center
                      });
      buttonGrid.Add (MBGridSizing.Fixed, 15);
      // The button reads its command and text through bindings rather than fixed values, so later
      // changes to LinkCommand or LinkButtonText reach it.
      buttonGrid.Add (
        MBGridSizing.Auto, MBGridAlignment.Center,
        new Button (MBButtonStyle.Theme) {
          CommandBinding = new Data.Binding (this, "LinkCommand"),
          TextBinding = new Data.Binding (this, "LinkButtonText"),
          TextFont = Fonts.FontNormalNarrowBold,
          Padding = new MBThickness (10, 20, 10, 20),
        });
      // The spacer and the text button share one grid so that hiding it via IsSkipVisible removes
      // the 15-unit gap together with the button.
      var skipButton = new VerticalGrid {
        IsVisibleBinding = new Dorladex.Data.Binding (this, "IsSkipVisible")
      };
      skipButton.Add (MBGridSizing.Fixed, 15);
      skipButton.Add (MBGridSizing.Auto, MBGridAlignment.Center, new TextButton {
        CommandBinding = new Dorladex.Data.Binding(this, "SkipCommand"),
        Text = Dorladex.Resources.Strings.CommandFinishLater,
        Font = Fonts.FontSmallBold,
      });
      buttonGrid.Add (MBGridSizing.Auto, skipButton);
      // Star sizing with weight 1 gives buttonGrid the full width, centred.
      horizontalGrid.Add (MBGridSizing.Star, MBGridAlignment.Center, 1, buttonGrid);
      verticalGrid.Add (MBGridSizing.Fixed, MBGridAlignment.Center,
                        194,
                        horizontalGrid);
      // The native view of the composed grid becomes the single content of MBLinkBillersEmptyView,
      // which lays it out over its drawn placeholder rows.
      this.View.AddContent (verticalGrid.View);
    }
  }
}

/*
 * Loads one payday asynchronously and keeps the detail bindings in step with it. Once it has
 * loaded, it subscribes to the payday's PropertyChanged event, builds a list-row view model for
 * the frequency text, and starts a refresh. Archive and delete each ask for confirmation, then
 * share one pending flag that also holds off refreshes until their request returns. Disposal
 * unsubscribes from the payday and disposes the row view model this class created.
 */
using System;
using System.ComponentModel;
using Dorladex.Models;
using Dorladex.Resources;

namespace Dorladex.ViewModels.Paydays {
  /// <summary>
  /// Detail screen of one payday, loaded by the "PaydayID" parameter; drives refresh, edit,
  /// archive, delete and report. The paystub lists are sections with their own view models.
  /// </summary>
  public class PaydayViewModel : ViewModel {
    #region Fields

    private readonly ICommand refreshCommand;
    private readonly ICommand updateCommand;
    private readonly ICommand archiveCommand;
    private readonly ICommand reportCommand;
    private readonly ICommand deleteCommand;
    private Payday payday;
    /// <summary>
    /// The list row of the same payday, whose details text is the frequency shown here.
    /// </summary>
    private Main.PaydayViewModel summary;
    /// <summary>
    /// True only from the confirmation of an archive or delete until its callback runs; Refresh,
    /// Archive and Delete all return early while it is set.
    /// </summary>
    private bool operationPending;

    #endregion

    #region Constructors

    public PaydayViewModel() {
      refreshCommand = new Command(Refresh);
      updateCommand = new Command(Update);
      archiveCommand = new Command(Archive);
      reportCommand = new Command(Report);
      deleteCommand = new Command(Delete);
    }

    #endregion

    #region Commands

    public ICommand RefreshCommand {
      get { return refreshCommand; }
    }

    public ICommand UpdateCommand {
      get { return updateCommand; }
    }

    public ICommand ArchiveCommand {
      get { return archiveCommand; }
    }

    public ICommand ReportCommand {
      get { return reportCommand; }
    }

    public ICommand DeleteCommand {
      get { return deleteCommand; }
    }

    #endregion

    #region Properties

    public bool IsReady {
      get { return payday != null; }
    }

    public bool CanSubmit {
      get { return IsReady && !IsBusy && !IsDisposed; }
    }

    public bool IsArchiveCommandVisible {
      get { return payday != null && !payday.Archived; }
    }

    public bool IsArchived {
      get { return payday != null && payday.Archived; }
    }

    public string DisplayName {
      get { return payday != null ? payday.DisplayName : null; }
    }

    public string Frequency {
      // The frequency text is hidden for an archived payday, as judged by the row view model.
      get { return summary != null && !summary.IsArchived ? summary.Details : null; }
    }

    #endregion

    #region Overrides

    protected override void OnInitialized() {
      Populate();
      base.OnInitialized();
    }

    /// <summary>
    /// Unhooking means that a later change on the payday no longer reaches a disposed view model.
    /// </summary>
    protected override void OnDisposed() {
      if(payday != null) {
        payday.PropertyChanged -= OnPaydayPropertyChanged;
        payday = null;
      }
      if(summary != null) {
        // The summary was created in Populate, so this class owns it and disposes it.
        summary.Dispose();
        summary = null;
      }
      base.OnDisposed();
    }

    protected override void OnPropertyChanged(string propertyName) {
      base.OnPropertyChanged(propertyName);
      // CanSubmit follows IsBusy and IsReady, so it is raised with every change.
      base.OnPropertyChanged("CanSubmit");
    }

    #endregion

    #region Actions

    private void Populate() {
      var paydayId = GetParameter("PaydayID");
      IsBusy = true;

      Client.LoadPayday(paydayId, payday => {
        // IsBusy is cleared even if the screen has closed, so the busy state never outlives the
        // load.
        IsBusy = false;

        if(IsDisposed) {
          return;
        }

        // An unknown id logs a warning and leaves the screen rather than showing an empty page.
        if(payday == null) {
          LogWarning("Payday not found. PaydayID={0}", paydayId);
          Close();
          return;
        }

        // The field is set and the handler attached before the full refresh, so every binding
        // reads the loaded payday.
        this.payday = payday;
        this.payday.PropertyChanged += OnPaydayPropertyChanged;
        summary = new Main.PaydayViewModel(payday);

        // The empty name refreshes every binding; IsReady and CanSubmit become true here.
        OnPropertyChanged("");

        // As on the reminder screen, a background refresh stays quiet unless the screen was
        // opened with "Refresh".
        Refresh(HasParameter("Refresh"));
      });
    }

    private void Refresh() {
      Refresh(true);
    }

    private void Refresh(bool force) {
      // No refresh runs while an archive or delete is pending, so the two requests never overlap.
      if(operationPending) {
        return;
      }

      IsBusy = true;
      Client.RefreshPayday(force, payday.Id, error => {
        IsBusy = false;

        if(IsDisposed) {
          return;
        }

        if(error != null) {
          // Errors are shown only for a refresh the user asked for; a quiet refresh fails
          // silently.
          if(force) {
            MessageBox.ShowError(error);
          }
          return;
        }

        OnPropertyChanged("");
      });
    }

    private void Update() {
      // Opens the edit screen for this payday.
      Navigator.UpdatePayday(payday);
    }

    private void Report() {
      Navigator.ViewSupportTree(payday);
    }

    private void Archive() {
      if(operationPending) {
        return;
      }

      MessageBox.ConfirmArchivePayday(() => {
        operationPending = true;
        IsBusy = true;

        Client.ArchivePayday(payday, error => {
          // Cleared before the disposed check so the flags never stay set after a late callback.
          operationPending = false;
          IsBusy = false;

          if(IsDisposed) {
            return;
          }

          if(error != null) {
            MessageBox.ShowError(error);
            return;
          }

          // The payday's name is read after success, for the confirmation text.
          var description = string.Format(Strings.PaydayArchivedDescriptionFormat, payday.DisplayName);
          Notifications.ShowNotificationToast(Strings.PaydayArchived, description, () => Navigator.Back());
        });
      });
    }

    private void Delete() {
      if(operationPending) {
        return;
      }

      MessageBox.ConfirmDeletePayday(() => {
        operationPending = true;
        IsBusy = true;

        Client.RemovePayday(payday, error => {
          operationPending = false;
          IsBusy = false;

          if(IsDisposed) {
            return;
          }

          if(error != null) {
            MessageBox.ShowError(error);
            return;
          }

          var description = string.Format(Strings.PaydayRemovedDescription, payday.DisplayName);
          Notifications.ShowNotificationToast(Strings.PaydayRemoved, description, () => Navigator.Back());
        });
      });
    }

    private void Close() {
      Navigator.Back();
    }

    private void OnPaydayPropertyChanged(object sender, PropertyChangedEventArgs e) {
      // Any change on the payday refreshes all bindings, and the override raises CanSubmit as
      // well.
      OnPropertyChanged("");
    }

    #endregion
  }
}

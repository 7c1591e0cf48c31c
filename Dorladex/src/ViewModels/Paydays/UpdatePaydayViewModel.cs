/*
 * Edits the nickname and notification setting of the payday named by the "PaydayID" parameter. On
 * initialization it loads the payday and copies both values into local fields. Submitting sends
 * those fields back through Client.UpdatePayday. Nickname edits are checked with
 * Payday.IsNicknameValid, and CanSubmit, which combines validation, busy and disposal state, is
 * re-raised after every property change. A successful update shows a toast and navigates back; a
 * failure shows the error and keeps the page open.
 */
using Dorladex.Models;
using Dorladex.Resources;

namespace Dorladex.ViewModels.Paydays {
  /// <summary>
  /// Update payday view model.
  /// </summary>
  public class UpdatePaydayViewModel: ViewModel {
    #region Fields

    private readonly ICommand submitCommand;

    private string nickname;
    private bool notificationsDisabled;

    private Payday payday;

    #endregion

    #region Constructors

    /// <summary>
    /// Creates a new instance of <see cref="UpdatePaydayViewModel"/>.
    /// </summary>
    public UpdatePaydayViewModel() {
      submitCommand = new Command(Submit);
    }

    #endregion

    #region Dependency Properties

    /// <summary>
    /// Maximum length of nickname.
    /// </summary>
    public int MaxNicknameLength {
      get { return Payday.MaxNicknameLength; }
    }
    #endregion

    #region Commands

    /// <summary>
    /// Submit command.
    /// </summary>
    public ICommand SubmitCommand {
      get { return submitCommand; }
    }
    #endregion

    #region Properties

    /// <summary>
    /// Payday nickname.
    /// </summary>
    public string Nickname {
      get { return nickname; }
      set {
        if(nickname != value) {
          nickname = value;
          // Validation runs before the change is raised, so HasErrors is already current when the
          // override re-raises CanSubmit.
          Validate("Nickname", nickname, Payday.IsNicknameValid);
          OnPropertyChanged("Nickname");
        }
      }
    }

    /// <summary>
    /// true if notifications are disabled.
    /// </summary>
    public bool NotificationsDisabled {
      get { return notificationsDisabled; }
      set {
        if(notificationsDisabled != value) {
          notificationsDisabled = value;
          OnPropertyChanged("NotificationsDisabled");
        }
      }
    }

    /// <summary>
    /// true if can edit notifications.
    /// </summary>
    public bool AreNotificationsAvailable {
      // This is false until the payday is loaded, and it stays false for an archived payday.
      get { return (payday != null) && !payday.Archived; }
    }
    /// <summary>
    /// true if can submit modification.
    /// </summary>
    public bool CanSubmit {
      get { return !HasErrors && !IsBusy && !IsDisposed; }
    }

    /// <summary>
    /// true if payday is loaded.
    /// </summary>
    public bool IsReady {
      get { return payday != null; }
    }

    #endregion

    #region Methods

    protected override void OnInitialized() {
      Populate();
      base.OnInitialized();
    }

    protected override void OnPropertyChanged(string propertyName) {
      base.OnPropertyChanged(propertyName);
      // Bindings re-read CanSubmit after any change raised through this method, including the
      // empty name sent after loading.
      base.OnPropertyChanged("CanSubmit");
    }

    private void Populate() {
      string paydayId = GetParameter("PaydayID");

      IsBusy = true;
      Client.LoadPayday(paydayId, delegate(Payday payday) {
        IsBusy = false;

        if(IsDisposed) {
          return;
        }

        if(payday == null) {
          LogWarning("Payday not found. PaydayID={0}", new object[] { paydayId });
          Close();
          return;
        }

        this.payday = payday;
        // The fields are set directly, bypassing the setters, so the loaded nickname is not
        // validated and no per-property events fire; the empty-name change below refreshes
        // everything at once.
        nickname = this.payday.Nickname;
        notificationsDisabled = this.payday.NotificationsDisabled;

        OnPropertyChanged("");
      });
    }

    private void Submit() {
      IsBusy = true;
      // The local field values are sent, not those held on the payday object.
      Client.UpdatePayday(payday, nickname, notificationsDisabled, delegate(ServiceError error) {
        IsBusy = false;

        if(IsDisposed) {
          return;
        }

        if(error != null) {
          // The page stays open, so the user can correct the values and submit again.
          MessageBox.ShowError(error);
          return;
        }

        // Close is passed as the toast callback, so navigating back is left to the toast.
        Notifications.ShowNotificationToast(Strings.UpdatePaydayCompletedTitle, Strings.UpdatePaydayCompletedDescription, Close);
      });
    }

    private void Close() {
      Navigator.Back();
    }
    #endregion
  }
}

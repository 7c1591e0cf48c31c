/*
 * Backs the account settings screen: it shows the registered username as a formatted phone number,
 * a masked password and the stored profile fields, and offers commands that navigate to editing
 * screens or start account deletion. OnInitialized fetches Client.Settings and its Profile and
 * subscribes to both; any change in either re-raises every property, and a replaced Profile moves
 * the subscription to the new object. Deletion runs a confirmation, then a text input follow-up
 * whose outcomes each clear IsOperationPending.
 */
using System;
using System.ComponentModel;
using System.Windows.Input;
using Dorladex.Data;
using Dorladex.Models;

namespace Dorladex.ViewModels.Settings
{
  public class AccountViewModel : FollowUpCapableViewModel
  {
    private readonly ICommand changePasswordCommand;
    private readonly ICommand changeUsernameCommand;
    private readonly ICommand updateProfileCommand;
    private readonly ICommand deleteCommand;
    private Models.Settings settings;
    private Profile profile;

    public AccountViewModel()
    {
      updateProfileCommand = new Command(UpdateProfile);
      changePasswordCommand = new Command(ChangePassword);
      changeUsernameCommand = new Command(ChangeUsername);
      deleteCommand = new Command(ConfirmDelete);
    }

    public ICommand ChangePasswordCommand
    {
      get { return changePasswordCommand; }
    }

    public ICommand ChangeUsernameCommand
    {
      get { return changeUsernameCommand; }
    }

    public ICommand UpdateProfileCommand
    {
      get { return updateProfileCommand; }
    }

    public ICommand DeleteAccountCommand
    {
      get { return deleteCommand; }
    }

    public String Username
    {
      get
      {
        // Null is returned before initialization, for an unregistered user, or when the username
        // does not parse as a phone number.
        if (settings != null && settings.IsRegistered)
        {
          PhoneNumber phoneNumber;

          if (PhoneNumber.TryParse(settings.Username, out phoneNumber))
            return phoneNumber.ToDisplay();
        }

        return null;
      }
    }

    public String Password
    {
      // Ten filled-circle characters form a fixed mask; the real password is not read here.
      get { return new String('\u25cf', 10); }
    }

    public String ProfileName
    {
      get { return profile != null ? profile.Name : null; }
    }

    public String ProfilePreferredName
    {
      get { return profile != null ? profile.PreferredName : null; }
    }

    public String ProfileBirthYear
    {
      // A birth year of 0 is treated as unset and shown as null rather than "0".
      get { return profile != null && profile.BirthYear != 0 ? profile.BirthYear.ToString() : null; }
    }

    public String ProfileAddress1
    {
      get { return profile != null ? profile.Address1 : null; }
    }

    public String ProfileAddress2
    {
      get { return profile != null ? profile.Address2 : null; }
    }

    public String ProfileCity
    {
      get { return profile != null ? profile.City : null; }
    }

    public String ProfileZipCode
    {
      get { return profile != null ? profile.ZipCode : null; }
    }

    public String ProfileState
    {
      get
      {
        if (profile != null)
        {
          var code = profile.State;
          if (!String.IsNullOrEmpty(code))
            return State.GetName(code);
        }
        return null;
      }
    }

    protected override void OnInitialized()
    {
      settings = Client.Settings;
      settings.PropertyChanged += OnSettingsPropertyChanged;

      profile = settings.Profile;
      profile.PropertyChanged += OnProfilePropertyChanged;

      OnPropertyChanged("");

      // Fields are set and subscribed before the base initialization runs.
      base.OnInitialized();
    }

    protected override void OnDisposed()
    {
      if (settings != null)
      {
        settings.PropertyChanged -= OnSettingsPropertyChanged;
        settings = null;
      }

      base.OnDisposed();
    }

    private void ChangePassword()
    {
      Navigator.UpdatePassword();
    }

    private void ChangeUsername()
    {
      // With no username change pending the user goes to the entry step; otherwise to the code
      // step for the pending change.
      if (String.IsNullOrEmpty(settings.UsernamePending))
        Navigator.UpdateUsername(fromSettings: true);
      else
        Navigator.UpdateUsernameCode(fromSettings: true);
    }

    private void UpdateProfile()
    {
      Navigator.UpdateProfile();
    }

    private void ConfirmDelete()
    {
      MessageBox.ConfirmDeletePrismAccount(() =>
      {
        // Set once the user confirms; each of the three follow-up callbacks below clears it before
        // acting.
        IsOperationPending = true;

        ShowTextInputFollowUp(Resources.Strings.DeletePrismFeedbackTitle,
                              Resources.Strings.DeletePrismFeedbackDescription,
                              Resources.Strings.TypeAMessage,
                              DeviceInfo.IsNarrow ? Resources.Strings.CommandDelete : Resources.Strings.CommandDeleteAccount,
                              Resources.Strings.CommandCancel,
                              Message.MaxContentLength,
                              Message.IsContentValid,
                              message =>
                              {
                                IsOperationPending = false;
                                // The typed message is passed on with the deletion request.
                                Navigator.DeleteAccount(message: message);
                              },
                              () =>
                              {
                                IsOperationPending = false;
                              },
                              Resources.Strings.DeletePrismMessageUs,
                              () =>
                              {
                                IsOperationPending = false;
                                Navigator.ViewSupport(fromRemoval: true);
                              });
      });
    }

    private void OnSettingsPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      // When the Profile object itself is replaced, the handler detaches from the old one so its
      // later changes stop reaching this view model, then attaches to the new one.
      if (e.PropertyName == "Profile")
      {
        if (profile != null)
          profile.PropertyChanged -= OnProfilePropertyChanged;

        profile = settings.Profile;
        profile.PropertyChanged += OnProfilePropertyChanged;
      }

      OnPropertyChanged("");
    }

    private void OnProfilePropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      OnPropertyChanged("");
    }
  }
}

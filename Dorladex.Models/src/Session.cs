/*
 * Holds the signed-in user's session: user and device identifiers, device keys, access token and
 * expiry, and a lazily created current device. Every setter raises a change notification only when
 * the value differs. Merge copies another session in, and Clone is a merge into an empty session.
 * Token and expiry are taken only from an update marked detailed, and the detailed flag, once set,
 * stays set.
 */
using System;
using Dorladex.Models.Core;

namespace Dorladex.Models {
  public class Session : Model, IMergeable<Session>, ICloneable<Session> {
    private string userId;
    private string deviceId;
    private string deviceKey;
    private string deviceSecurityCodeKey;
    private string accessToken;
    private int expiresIn;
    private string channelUri;
    private bool isTestUser;

    /// <summary>
    /// Created on first read through CurrentDevice, so code going through the property never sees
    /// null.
    /// </summary>
    private Device currentDevice;
    private bool detailed;

    public Session() {
    }

    public string UserId {
      get { return userId; }
      set { if (userId != value) { userId = value; OnPropertyChanged("UserId"); } }
    }

    public string DeviceId {
      get { return deviceId; }
      set { if (deviceId != value) { deviceId = value; OnPropertyChanged("DeviceId"); } }
    }

    public string DeviceKey {
      get { return deviceKey; }
      set { if (deviceKey != value) { deviceKey = value; OnPropertyChanged("DeviceKey"); } }
    }

    public string DeviceSecurityCodeKey {
      get { return deviceSecurityCodeKey; }
      set { if (deviceSecurityCodeKey != value) { deviceSecurityCodeKey = value; OnPropertyChanged("DeviceSecurityCodeKey"); } }
    }

    public string AccessToken {
      get { return accessToken; }
      set { if (accessToken != value) { accessToken = value; OnPropertyChanged("AccessToken"); } }
    }

    public int ExpiresIn {
      get { return expiresIn; }
      set { if (expiresIn != value) { expiresIn = value; OnPropertyChanged("ExpiresIn"); } }
    }

    public string ChannelUri {
      get { return channelUri; }
      set { if (channelUri != value) { channelUri = value; OnPropertyChanged("ChannelUri"); } }
    }

    public bool IsTestUser {
      get { return isTestUser; }
      set { if (isTestUser != value) { isTestUser = value; OnPropertyChanged("IsTestUser"); } }
    }

    /// <summary>
    /// Reading this getter has a side effect: it stores a new empty Device when none is set,
    /// without raising a change notification.
    /// </summary>
    public Device CurrentDevice {
      get {
        if (currentDevice == null) {
          currentDevice = new Device();
        }

        return currentDevice;
      }
      set { if (currentDevice != value) { currentDevice = value; OnPropertyChanged("CurrentDevice"); } }
    }

    public bool Detailed {
      get { return detailed; }
      set { if (detailed != value) { detailed = value; OnPropertyChanged("Detailed"); } }
    }

    /// <summary>
    /// Gives a new session with the same values; the device is merged into a fresh Device, not
    /// shared.
    /// </summary>
    public Session Clone() {
      var result = new Session();

      result.Merge(this);

      return result;
    }

    /// <summary>
    /// Returns true when the device merge or any property set inside the tracker changed something;
    /// a null update throws.
    /// </summary>
    public bool Merge(Session update) {
      if (update == null) {
        throw new ArgumentNullException("update");
      }

      bool isChanged = false;

      // Runs outside the tracker, so its result is kept separately. Reading update.CurrentDevice
      // also creates a device on the update if it had none.
      if (CurrentDevice.Merge(update.CurrentDevice)) {
        isChanged = true;
      }

      using (var tracker = GetTracker()) {
        // Null keys in the update leave the current keys in place; an empty string still
        // overwrites.
        if (update.DeviceKey != null) {
          DeviceKey = update.DeviceKey;
        }

        if (update.DeviceSecurityCodeKey != null) {
          DeviceSecurityCodeKey = update.DeviceSecurityCodeKey;
        }

				// A session that is not detailed never replaces the token and expiry, so a summary
				// update cannot erase them.
				if (update.Detailed) {
					AccessToken = update.AccessToken;
					ExpiresIn = update.ExpiresIn;
				}

        // Once this session is detailed it stays detailed, whatever later updates say.
        Detailed = Detailed || update.Detailed;

        // These four are copied unconditionally, so a null or default in the update overwrites the
        // current value.
        DeviceId = update.DeviceId;
        ChannelUri = update.ChannelUri;
        UserId = update.UserId;
        IsTestUser = update.IsTestUser;

        // Read inside the using block, before the tracker is disposed.
        isChanged = isChanged || tracker.ChangeCount > 0;
      }

      return isChanged;
    }
  }
}

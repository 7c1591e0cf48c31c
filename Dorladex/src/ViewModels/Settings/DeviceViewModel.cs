/*
 * Wraps one Device for a list row, showing its display name and either a current-device label or
 * its last access time; it subscribes in the constructor, re-raises every property on any device
 * change, and detaches on disposal.
 */
using System;
using System.ComponentModel;
using Dorladex.Models;

namespace Dorladex.ViewModels.Settings
{
  public class DeviceViewModel : ViewModel
  {
    private readonly Device device;
    private readonly Session session;

    public DeviceViewModel(Device device, Session session)
    {
      this.device = device;
      this.device.PropertyChanged += OnDevicePropertyChanged;

      this.session = session;
    }

    public Device Device
    {
      get { return device; }
    }

    public String Title
    {
      get { return device.DisplayName; }
    }

    public String Details
    {
      get
      {
        // The device whose Id matches the session's DeviceId is labelled as current instead of
        // showing an access time.
        if (device.Id == session.DeviceId)
          return Resources.Strings.DevicesCurrent;
        return String.Format(Resources.Strings.LastAccessedFormat, device.Accessed.ToMinutesHoursDatePastString());
      }
    }

    protected override void OnDisposed()
    {
      device.PropertyChanged -= OnDevicePropertyChanged;

      base.OnDisposed();
    }

    private void OnDevicePropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      OnPropertyChanged("");
    }
  }
}

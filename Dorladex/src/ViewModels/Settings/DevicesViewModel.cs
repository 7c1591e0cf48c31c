/*
 * Backs the device list: on initialization it projects Client.Devices into DeviceViewModel rows,
 * loads devices and then refreshes them, tracking whether the last refresh failed or succeeded to
 * pick an empty-list message. IsBusy brackets each asynchronous call, and callbacks arriving after
 * disposal only clear IsBusy. Changes to LocalSettings.DevicesLastRefreshed re-raise every
 * property because IsReady depends on it.
 */
using System;
using System.ComponentModel;
using System.Collections.ObjectModel;
using System.Windows.Input;
using Dorladex.Collections;
using Dorladex.Models;

namespace Dorladex.ViewModels.Settings
{
  public class DevicesViewModel : ViewModel
  {
    private readonly ICommand refreshCommand;
    private readonly ICommand selectCommand;
    private ProjectedObservableCollection<Device, DeviceViewModel> devices;
    private Boolean refreshErrored;
    private Boolean refreshCompleted;
    private Boolean isReady;

    public DevicesViewModel()
    {
      refreshCommand = new Command(RefreshDevices);
      selectCommand = new Command<DeviceViewModel>(SelectDevice);
    }

    public ICommand SelectCommand
    {
      get { return selectCommand; }
    }

    public ICommand RefreshCommand
    {
      get { return refreshCommand; }
    }

    public String Description
    {
      get
      {
        // Messages show only for an empty list; an error outranks success, and null is returned
        // while neither flag is set.
        if (devices != null && devices.Count == 0)
        {
          if (refreshErrored)
            return Resources.Strings.DevicesError;
          if (refreshCompleted)
            return Resources.Strings.DevicesNone;
        }

        return null;
      }
    }

    public Boolean IsReady
    {
      // True only after the initial load has completed and a last-refresh time has been recorded.
      get { return isReady && !Client.LocalSettings.DevicesLastRefreshed.IsEmpty(); }
    }

    public ObservableCollection<DeviceViewModel> Items
    {
      get { return devices; }
    }

    protected override void OnInitialized()
    {
      Client.LocalSettings.PropertyChanged += OnLocalSettingsPropertyChanged;
      devices = new ProjectedObservableCollection<Device, DeviceViewModel>(Client.Devices, d => new DeviceViewModel(d, Client.Session));

      IsBusy = true;

      Client.LoadDevices(error =>
      {
        IsBusy = false;

        if (IsDisposed) { return; }

        isReady = true;
        // A failed load forces the refresh, so a second failure is also reported in a message box.
        Refresh(error != null);
        OnPropertyChanged(""); // Just to be safe.
      });
    }

    protected override void OnDisposed()
    {
      Client.LocalSettings.PropertyChanged -= OnLocalSettingsPropertyChanged;

      if (devices != null)
      {
        devices.Dispose();
        devices = null;
      }

      // Flags return to their constructed state after the projection is disposed.
      isReady = false;
      refreshCompleted = false;
      refreshErrored = false;

      base.OnDisposed();
    }

    private void RefreshDevices()
    {
      Refresh(true);
    }

    private void Refresh(Boolean force)
    {
      IsBusy = true;

      Client.RefreshDevices(force, error =>
      {
        IsBusy = false;

        if (IsDisposed) { return; }

        if (error != null)
        {
          // Errors are shown only for forced refreshes, which come from the refresh command or a
          // failed initial load; an unforced refresh failure only sets the flags.
          if (force) { MessageBox.ShowError(error); }
          refreshErrored = true;
          refreshCompleted = false;
        }
        else
        {
          refreshErrored = false;
          refreshCompleted = true;
        }

        OnPropertyChanged("");
      });
    }

    private void SelectDevice(DeviceViewModel model)
    {
      var device = model.Device;
      Navigator.ViewDevice(device);
    }

    private void OnLocalSettingsPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      switch (e.PropertyName)
      {
        case "DevicesLastRefreshed":
          OnPropertyChanged("");
          break;
      }
    }
  }
}

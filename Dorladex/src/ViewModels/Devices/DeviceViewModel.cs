/*
 * Backs a device detail screen. On initialization it loads the device named by the DeviceID
 * parameter, subscribes to its changes and refreshes it. It then exposes a formatted name, type
 * and access and creation times, along with refresh and delete commands. deletePending, set once
 * the user confirms a deletion, blocks refreshes and further deletes. Deleting the device of the
 * current session signs out instead of calling the remove service. Any other device is removed
 * through Client, and the screen closes on success.
 */
namespace Dorladex.ViewModels.Devices
{
    using System;
    using System.ComponentModel;
    using Dorladex.Models;
    using Dorladex.Models.Core;
    using Dorladex.Resources;

    public class DeviceViewModel : ViewModel
    {
        private readonly ICommand refreshCommand;
        private readonly ICommand deleteCommand;
        private Device device;
        private bool deletePending;

        public DeviceViewModel()
        {
            this.refreshCommand = new Command(Refresh);
            this.deleteCommand = new Command(Delete);
        }

        public string Name
        {
            get
            {
                return device != null ? device.DisplayName : null;
            }
        }

        public string Type
        {
            get
            {
                // Without a device a single space is returned rather than null; the time texts
                // below do the same.
                return device != null ? device.Type : " ";
            }
        }
         
        public string Accessed
        {
            get
            {
                // The time texts format a relative past time with a long or short format string.
                return device != null ? string.Format(
                    Strings.LastAccessedFormat, device.Accessed.ToMinutesHoursDatePastString()) : " ";
            }
        }

        public string AccessedShort
        {
            get
            {
                return device != null ? string.Format(
                    Strings.LastAccessedShortFormat, device.Accessed.ToMinutesHoursDatePastString()) : " ";
            }
        }

        public string Added
        {
            get
            {
                return device != null ? string.Format(
                    Strings.AddedFormat, device.Created.ToMinutesHoursDatePastString()) : " ";
            }
        }

        public string AddedShort
        {
            get
            {
                return device != null ? string.Format(
                    Strings.AddedShortFormat, device.Created.ToMinutesHoursDatePastString()) : " ";
            }
        }

        public bool CanSubmit
        {
            // False before the device has loaded and after disposal.
            get { return device != null && !IsDisposed; }
        }

        public ICommand RefreshCommand
        {
            get { return refreshCommand; }
        }

        public ICommand DeleteCommand
        {
            get { return deleteCommand; }
        }

        protected override void OnInitialized()
        {
            Populate();
            base.OnInitialized();
        }

        protected override void OnDisposed()
        {
            // Unsubscribing keeps the device from calling back into a disposed view model.
            if (device != null)
            {
                device.PropertyChanged -= OnDevicePropertyChanged;
                device = null;
            }
            base.OnDisposed();
        }

        private void Populate()
        {
            string deviceId = GetParameter("DeviceID");
            IsBusy = true;
            Client.LoadDevice(deviceId, delegate(Device device)
            {
                IsBusy = false;
                if (IsDisposed)
                {
                    return;
                }
                // A missing device is logged and the screen navigates back.
                if (device == null)
                {
                    LogWarning("Device not found. DeviceID={0}", deviceId);
                    Close();
                    return;
                }
                this.device = device;
                this.device.PropertyChanged += OnDevicePropertyChanged;
                // An empty property name notifies every binding, since all properties are derived
                // from device.
                OnPropertyChanged("");
                // The Refresh parameter makes errors from this first refresh visible; without it
                // they are ignored.
                var force = HasParameter("Refresh");
                Refresh(force);
            });
        }

        private void Close()
        {
            Navigator.Back();
        }

        private void Refresh()
        {
            Refresh(true);
        }

        /// <summary>
        /// force only controls whether an error is shown; it is not passed to RefreshDevice.
        /// </summary>
        private void Refresh(bool force)
        {
            // Guards against a refresh before the device has loaded or while a deletion is under
            // way.
            if (deletePending || device == null)
            {
                return;
            }
            IsBusy = true;
            Client.RefreshDevice(device.Id, delegate(ServiceError error)
            {
                IsBusy = false;
                if (IsDisposed)
                {
                    return;
                }
                if (force && error != null)
                {
                    MessageBox.ShowError(error, null);
                }
            });
        }

        private void Delete()
        {
            // Unregistered users get a sign-up prompt instead of the delete confirmation.
            if (!Client.Settings.IsRegistered)
            {
                MessageBox.ShowConfirmation(
                    Strings.PleaseRegister, Strings.UnregisteredDeleteDeviceDescription,
                    Strings.CommandAddNumber, Strings.CommandNotNow,
                    delegate { Navigator.SignUp(); }, null);
                return;
            }
            if (deletePending || device == null)
            {
                return;
            }
            // local is true when this is the device of the current session.
            bool local = (Client.Session.DeviceId == device.Id);
            MessageBox.ConfirmDeleteDevice(local, delegate
            {
                // Set inside the confirmation, so a cancelled dialog leaves refresh and delete
                // available.
                deletePending = true;
                if (local)
                {
                    Navigator.SignOut(false, null);
                }
                else
                {
                    IsBusy = true;
                    Client.RemoveDevice(device, delegate(ServiceError error)
                    {
                        // Cleared on both success and failure so the commands work again after an
                        // error.
                        deletePending = false;
                        IsBusy = false;
                        if (IsDisposed)
                        {
                            return;
                        }
                        if (error != null)
                        {
                            MessageBox.ShowError(error, null);
                        }
                        else
                        {
                            Close();
                        }
                    });
                }
            });
        }

        /// <summary>
        /// Only DisplayName changes are forwarded, as Name; other device property changes are not
        /// re-raised here.
        /// </summary>
        private void OnDevicePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "DisplayName":
                {
                    OnPropertyChanged("Name");
                    break;
                }
            }
        }
    }
}

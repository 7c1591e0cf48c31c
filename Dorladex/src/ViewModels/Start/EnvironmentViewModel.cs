/*
 * Drives a developer start screen where an environment, an optional host, a first-run variant and
 * debug data are chosen before the app starts. OnInitialized fills the environment list, selects
 * its first entry and refreshes every binding. Continue then completes the host into an API
 * address, saves the choices through Client.UpdateLocalSettings, applies any debug data and hands
 * control to Navigator.EntryPoint.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;

using Dorladex.Models;

namespace Dorladex.ViewModels.Start
{
    /// <summary>
    /// Developer screen that picks the server environment and host before entering the app.
    /// </summary>
    public class EnvironmentViewModel : ViewModel
    {
        private readonly ICommand continueCommand;
        private string host;
        private ObservableCollection<string> environments;
        private string selectedEnvironment;
        private string debugData;
        private bool isNewFirstRunChecked;

        public EnvironmentViewModel()
        {
            continueCommand = new Command(Continue);
        }

        public ICommand ContinueCommand
        {
            get { return continueCommand; }
        }

        public ObservableCollection<string> Environments
        {
            get { return environments; }
        }

        public string SelectedEnvironment
        {
            get { return selectedEnvironment; }
            set
            {
                if (selectedEnvironment != value)
                {
                    selectedEnvironment = value;
                    OnPropertyChanged("SelectedEnvironment");
                    // IsHostVisible depends on the selection, so it is announced here; CanSubmit
                    // follows through the override below.
                    OnPropertyChanged("IsHostVisible");
                }
            }
        }

        public string Host
        {
            get { return host; }
            set
            {
                if (host != value)
                {
                    host = value;
                    OnPropertyChanged("Host");
                }
            }
        }

        public bool IsHostVisible
        {
            // The host field is shown only when the last environment in the list is selected.
            // Reordering the list changes which one that is.
            get { return environments != null ? environments.Last() == selectedEnvironment : false; }
        }

        public bool IsNewFirstRunChecked
        {
            get { return isNewFirstRunChecked; }
            set
            {
                if (isNewFirstRunChecked != value)
                {
                    isNewFirstRunChecked = value;
                    OnPropertyChanged("IsNewFirstRunChecked");
                }
            }
        }

        public string DebugData
        {
            get { return debugData; }
            set
            {
                if (debugData != value)
                {
                    debugData = value;
                    OnPropertyChanged("DebugData");
                }
            }
        }

        public bool CanSubmit
        {
            // Continue needs a non-empty host only when the host field is shown.
            get { return !IsHostVisible || !string.IsNullOrEmpty(host); }
        }

        protected override void OnInitialized()
        {
            // Continue reads this list through First(), so it relies on OnInitialized having run
            // first.
            environments = new ObservableCollection<string> { "Production", "Sandbox", "PIB" };
            // The field is set directly, without a notice; the empty property name below tells
            // bindings that every property changed.
            selectedEnvironment = environments[0];
            // base.OnInitialized is not called here, unlike the other screens.
            OnPropertyChanged("");
        }

        /// <summary>
        /// Every notice, including the empty name, is followed by one for CanSubmit, which reads
        /// IsHostVisible and host.
        /// </summary>
        protected override void OnPropertyChanged(string propertyName)
        {
            base.OnPropertyChanged(propertyName);
            base.OnPropertyChanged("CanSubmit");
        }

        private void Continue()
        {
            if (host != null && host.Contains("/prism/api/v1.0/") == false)
            {
                host = "http://" + host + "/prism/api/v1.0/";
            }

            // Any entry but the first, such as "Sandbox" or "PIB", counts as a preview
            // environment; the checkbox picks NewFirstRun, otherwise NewLegacyFirstRun.
            Client.UpdateLocalSettings(
                usesPreviewEnvironment: selectedEnvironment != environments.First(),
                host: host,
                splitTestGroup: isNewFirstRunChecked ? SplitTestGroups4.NewFirstRun : SplitTestGroups4.NewLegacyFirstRun);

            // Debug data is applied after the local settings have been saved.
            if (string.IsNullOrEmpty(debugData) == false)
            {
                Client.UpdateFromDebugData(debugData);
            }

            // Navigation comes last, after the settings and debug data are stored.
            Navigator.EntryPoint();
        }
    }
}

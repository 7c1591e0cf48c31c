/*
 * Backs the settings screen: one navigation command per settings area, plus read-only summaries
 * drawn from the client's Settings and LocalSettings. OnInitialized takes both objects from the
 * client, subscribes to their changes and starts a settings refresh. OnDisposed unsubscribes and
 * clears them, and every summary property falls back to a default while they are null. The change
 * handlers forward only the settings properties listed there, mapping for example SoundsDisabled
 * to SoundsEnabled. The pin and subscription commands send unregistered users to sign-up instead.
 */
using System;
using System.ComponentModel;
using System.Windows.Input;
using Dorladex.Authentication;
using Dorladex.Models;

namespace Dorladex.ViewModels.Main
{
    public class SettingsViewModel : ViewModel
    {
        private readonly ICommand notificationsCommand;
        private readonly ICommand soundsCommand;
        private readonly ICommand pinCommand;
        private readonly ICommand devicesCommand;
        private readonly ICommand aboutCommand;
        private readonly ICommand themeCommand;
        private readonly ICommand debugCommand;
        private readonly ICommand subscriptionCommand;
        private readonly ICommand emailCommand;
        private readonly ICommand diagnosticsCommand;
        /// <summary>
        /// Null before OnInitialized and after OnDisposed; the display properties check for that,
        /// but ViewPinSetting and ViewSubscription dereference it directly.
        /// </summary>
        private Models.Settings settings;
        /// <summary>
        /// Same lifetime as settings; only PinEnabled reads it.
        /// </summary>
        private LocalSettings localSettings;

        public SettingsViewModel()
        {
            aboutCommand = new Command(ViewAbout);
            debugCommand = new Command(Debug);
            devicesCommand = new Command(ViewDevices);
            diagnosticsCommand = new Command(ViewDiagnostics);
            emailCommand = new Command(ViewEmailSettings);
            notificationsCommand = new Command(ViewNotificationsSetting);
            pinCommand = new Command(ViewPinSetting);
            soundsCommand = new Command(ViewSoundsSetting);
            subscriptionCommand = new Command(ViewSubscription);
            themeCommand = new Command(ViewThemeSetting);
        }

        //--------------------------------------------------------------------------------
        // Properties
        //--------------------------------------------------------------------------------

        public ICommand DiagnosticsCommand
        {
            get { return diagnosticsCommand; }
        }

        public ICommand NotificationsCommand
        {
            get { return notificationsCommand; }
        }

        public ICommand SoundsCommand
        {
            get { return soundsCommand; }
        }

        public ICommand PinCommand
        {
            get { return pinCommand; }
        }

        public ICommand DevicesCommand
        {
            get { return devicesCommand; }
        }

        public ICommand AboutCommand
        {
            get { return aboutCommand; }
        }

        public ICommand ThemeCommand
        {
            get { return themeCommand; }
        }

        public ICommand SubscriptionCommand
        {
            get { return subscriptionCommand; }
        }

        public ICommand DebugCommand
        {
            get { return debugCommand; }
        }

        public ICommand EmailCommand
        {
            get { return emailCommand; }
        }

        public string EmailDetails
        {
            get
            {
                // The description prompt is used when settings are missing or the stored address
                // is null or empty.
                string email = Resources.Strings.SettingsEmailDescription;
                if (settings != null)
                {
                    var s = settings.EmailAddress;
                    if (!string.IsNullOrEmpty(s))
                    {
                        email = s;
                    }
                }

                return email;
            }
        }

        public string Details
        {
            get
            {
                if (settings != null)
                {
                    // Registered users who have a username see it formatted through
                    // PhoneNumber.ToDisplay; everyone else sees the manage text.
                    return (settings.IsRegistered && !string.IsNullOrEmpty(settings.Username)) ? (PhoneNumber.ToDisplay(settings.Username)) : (Resources.Strings.SettingsManage);
                }

                // Before settings load, a single space is returned rather than null.
                return " ";
            }
        }

        public string SubscriptionDetails
        {
            get
            {
                if (settings != null)
                {
                    DateTime? endDate = settings.SubscriptionDueDate;

                    // A waived subscription reports enrolled before any due-date check.
                    if (settings.SubscriptionStatus == SubscriptionStatus.Waived)
                    {
                        return Resources.Strings.SettingsSubscriptionEnrolled;
                    }

                    // When IsActive returns true, endDate.Value is read, so that branch needs a
                    // due date to be present.
                    if (settings.SubscriptionStatus.IsActive(endDate))
                    {
                        return string.Format(Resources.Strings.SubscriptionExpires, endDate.Value.ToMonthDateOrdinalString());
                    }
                }

                // Covers missing settings and any status that is neither waived nor active.
                return Resources.Strings.SettingsSubscriptionUnenrolled;
            }
        }

        public bool BiometricsSupported
        {
            get { return Authentication.BiometricsSupported; }
        }

        public string PinTitle
        {
            get
            {
                // With biometrics supported, the title names the biometric type.
                return !BiometricsSupported ? Resources.Strings.SettingsPin : string.Format(Resources.Strings.SettingsPinBiometrics, Authentication.BiometricsType.ToName());
            }
        }

        public bool HomeScreenEnabled
        {
            get { return (settings != null) && settings.HomeScreenEnabled; }
        }

        public bool NotificationsEnabled
        {
            get { return (settings != null) && settings.NotificationsEnabled; }
        }

        public bool SoundsEnabled
        {
            // Inverted from the stored SoundsDisabled flag, and false until settings are loaded.
            get { return (settings != null) && !settings.SoundsDisabled; }
        }

        public bool PinEnabled
        {
            get { return (localSettings != null) && localSettings.PinEnabled; }
        }

        public Theme Theme
        {
            // SystemDefault until settings are loaded.
            get { return (settings != null) ? settings.Theme : Theme.SystemDefault; }
        }

        public bool ThemeAvailable
        {
            get { return (settings != null) && settings.ThemeAvailable; }
        }

        public bool SubscriptionEnrolled
        {
            // Enrolled only when the pricing plan is a bill or monthly fee plan; it is re-raised
            // on the settings' Subscription change.
            get { return (settings != null) && settings.PricingPlan.IsBillOrMonthlyFee(); }
        }

        //--------------------------------------------------------------------------------
        // Overrides
        //--------------------------------------------------------------------------------

        protected override void OnInitialized()
        {
            Analytics.OnSettingsViewed();

            // get the latest settings
            settings = Client.Settings;
            // Removed in OnDisposed, along with the local settings handler below.
            settings.PropertyChanged += OnSettingsPropertyChanged;

            // local settings
            localSettings = Client.LocalSettings;
            localSettings.PropertyChanged += OnLocalSettingsPropertyChanged;

            // The refresh result is ignored here; refreshed values reach the screen through the
            // settings change handler.
            Refresh();
            // Publishes all properties at once for the settings objects just taken.
            OnPropertyChanged("");
            
            // The base call comes after the subscriptions and refresh are in place.
            base.OnInitialized();
        }

        protected override void OnDisposed()
        {
            // settings
            if (settings != null)
            {
                // Unsubscribing before clearing the field still has the instance to detach from.
                settings.PropertyChanged -= OnSettingsPropertyChanged;
                settings = null;
            }

            // localsettings
            if (localSettings != null)
            {
                localSettings.PropertyChanged -= OnLocalSettingsPropertyChanged;
                localSettings = null;
            }

            base.OnDisposed();
        }

        //--------------------------------------------------------------------------------
        // Private Methods
        //--------------------------------------------------------------------------------

        private void Refresh()
        {
            IsBusy = true;
            // Only the busy flag is cleared; an error is neither shown nor stored.
            Client.RefreshSettings(error =>
            {
                IsBusy = false;
            });
        }

        private void ViewNotificationsSetting()
        {
            Navigator.ViewNotificationsSetting();
        }

        private void ViewPinSetting()
        {
            // Unregistered users are sent to sign-up with the pin explanation instead; the empty
            // callback means nothing follows sign-up from here.
            if (!settings.IsRegistered)
            {
                Navigator.SignUp(Resources.Strings.PinDisabledDescription, false, () =>
                {
                }, null);
                return;
            }

            Navigator.ViewPinSettings();
        }

        private void ViewDevices()
        {
            Navigator.ViewDevices();
        }

        private void ViewAbout()
        {
            Navigator.ViewAbout();
        }

        private void ViewThemeSetting()
        {
            Navigator.ViewThemeSetting();
        }

        private void ViewSoundsSetting()
        {
            Navigator.ViewSoundsSetting();
        }

        private void ViewSubscription()
        {
            // Same registration gate as the pin setting, with the subscription explanation.
            if (!settings.IsRegistered)
            {
                Navigator.SignUp(Resources.Strings.SubscriptionDisabledDescription, false, () =>
                {
                }, null);
                return;
            }

            Navigator.ViewSubscriptionSetting();
        }

        private void ViewEmailSettings()
        {
            Navigator.ViewEmailSettings();
        }

        private void ViewDiagnostics()
        {
            Navigator.ViewDiagnosticsSettings();
        }

        private void Debug()
        {
            Navigator.ViewDebug();
        }

        //--------------------------------------------------------------------------------
        // Event Handlers
        //--------------------------------------------------------------------------------

        private void OnSettingsPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only the listed names raise changes, and both Username and IsRegistered feed
            // Details. Other settings, such as EmailAddress or the subscription status and due
            // date, raise nothing here, so EmailDetails and SubscriptionDetails update only on a
            // change of all properties.
            switch (e.PropertyName)
            {
                case "Username":
                case "IsRegistered":
                    OnPropertyChanged("Details");
                    break;

                case "HomeScreenEnabled":
                    OnPropertyChanged("HomeScreenEnabled");
                    break;

                case "NotificationsEnabled":
                    OnPropertyChanged("NotificationsEnabled");
                    break;

                case "SoundsDisabled":
                    // Forwarded under the inverted name that the view binds to.
                    OnPropertyChanged("SoundsEnabled");
                    break;

                case "Subscription":
                    // Only SubscriptionEnrolled is raised for this change, not
                    // SubscriptionDetails.
                    OnPropertyChanged("SubscriptionEnrolled");
                    break;

                case "Theme":
                    OnPropertyChanged("Theme");
                    break;

                case "ThemeAvailable":
                    OnPropertyChanged("ThemeAvailable");
                    break;
            }
        }

        private void OnLocalSettingsPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                // PinEnabled is the only local setting that this screen displays.
                case "PinEnabled":
                    OnPropertyChanged("PinEnabled");
                    break;
            }
        }
    }
}

using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using Dorladex.Utilities;
using Dorladex.Models;
using Dorladex.Analytics;
using Dorladex.Apps;
using Dorladex.Models.Core;
using Dorladex.Collections;
using Dorladex.Resources;

namespace Dorladex.ViewModels.Main
{
    /// <summary>
    ///     Share app view model.
    /// </summary>
    public class ShareAppViewModel : ViewModel
    {
        private AppType type;

        /// <summary>
        /// Initializes a new instance of the <see cref="ShareAppViewModel"/> class.
        /// </summary>
        /// <param name="type">App type.</param>
        public ShareAppViewModel(AppType type)
        {
            // Initialize

            this.type = type;
        }

        /// <summary>
        /// Gets the app type.
        /// </summary>
        /// <value>App type.</value>
        public AppType Type
        {
            get { return this.type; }
        }
    }
    
    /// <summary>
    ///     Share view model.
    /// </summary>
    public class ShareViewModel : ViewModel
    {
        private readonly ICommand selectCommand;
        private readonly ICommand doneCommand;
        private readonly ICommand copyCommand;
        private Models.Settings settings;
        /// <summary>
        /// Projects each supported app type into a ShareAppViewModel; this view model owns it and
        /// disposes it on teardown.
        /// </summary>
        private ProjectedObservableCollection<AppType, ShareAppViewModel> apps;
        private string referralUrl;

        /// <summary>
        ///     Initializes a new instance of the <see cref="ShareViewModel"/> class.
        /// </summary>
        public ShareViewModel()
        {
            // Setup commands

            this.selectCommand = new Command<ShareAppViewModel>(SelectApp);
            this.doneCommand = new Command(Done);
            this.copyCommand = new Command(Copy);
        }
        
        /// <summary>
        ///     Gets the select command.
        /// </summary>
        /// <value>The select command.</value>
        public ICommand SelectCommand
        {
            get { return this.selectCommand; }
        }

        /// <summary>
        ///     Gets the done command.
        /// </summary>
        /// <value>The done command.</value>
        public ICommand DoneCommand
        {
            get { return this.doneCommand; }
        }

        /// <summary>
        ///     Gets the copy command.
        /// </summary>
        /// <value>The copy command.</value>
        public ICommand CopyCommand
        {
            get { return this.copyCommand; }
        }

        /// <summary>
        ///     Gets the items.
        /// </summary>
        /// <value>The items.</value>
        public ObservableCollection<ShareAppViewModel> Items
        {
            get { return this.apps; }
        }

        /// <summary>
        ///     Gets the invites accepted.
        /// </summary>
        /// <value>The invites accepted.</value>
        public string InvitesAccepted
        {
            get
            {
                // Settings are null before initialization and after disposal, so the text is null
                // then.
                if (this.settings != null)
                {
                    var invitesAccepted = this.settings.InvitesAccepted;
                    // Zero or negative counts show nothing; exactly one uses the singular string,
                    // anything larger the formatted plural, e.g. 3 gives the format filled with 3.
                    if (invitesAccepted > 0)
                    {
                        if (invitesAccepted == 1)
                        {
                            return Strings.InvitesAcceptedOne;
                        }

                        return string.Format(Strings.InvitesAcceptedFormat, invitesAccepted);
                    }
                }
                return null;
            }
        }

        /// <summary>
        ///     Gets the referral URL.
        /// </summary>
        /// <value>The referral URL.</value>
        public string ReferralUrl
        {
            get { return this.referralUrl; }
        }

        /// <summary>
        /// Gets the is referral URL available.
        /// </summary>
        /// <value>The is referral URL available.</value>
        public bool IsReferralUrlAvailable
        {
            get { return !string.IsNullOrEmpty(this.referralUrl); }
        }

        /// <summary>
        /// Gets a value indicating whether this <see cref="ShareViewModel"/> is upsell.
        /// </summary>
        /// <value><c>true</c> if is upsell; otherwise, <c>false</c>.</value>
        public bool IsUpsell
        {
            get { return HasParameter("Upsell"); }
        }

        /// <summary>
        ///     Gets the description.
        /// </summary>
        /// <value>The description.</value>
        public string Description
        {
            get
            {
                // FirstBill changes the text only in upsell mode; on its own it is ignored.
                if (HasParameter("Upsell"))
                {
                    if (HasParameter("FirstBill"))
                    {
                        return Strings.InvitesUpsellFirstBillDescription;
                    }

                    return Strings.InvitesUpsellDescription;
                }

                return Strings.InvitesDescription;
            }
        }

        /// <summary>
        /// Called when view model is initialized. 
        /// </summary>
        protected override void OnInitialized()
        {
            // Settings

            this.settings = this.Client.Settings;
            this.settings.PropertyChanged += OnSettingsPropertyChanged;

            // Apps

            var installed = Apps.GetSupportedApps();
            this.apps = new ProjectedObservableCollection<AppType, ShareAppViewModel>(
                installed,
                a => new ShareAppViewModel(a));

            // Get referral URL

            this.referralUrl = Strings.InviteDefaultUrl;
            this.IsBusy = true;
            this.Apps.GetReferralUrl(
                AppType.Url,
                (url) =>
                {
                    // Check if the application was exited

                    this.IsBusy = false;
                    // IsBusy is cleared before the disposed check so the busy state never stays
                    // set, even when the result is discarded.
                    if (IsDisposed) return;

                    // Update URL

                    this.referralUrl = url;
                    // Refreshes every binding, since ReferralUrl and IsReferralUrlAvailable both
                    // change.
                    OnPropertyChanged("");
                });
        }

        /// <summary>
        /// Called when view model is disposed. 
        /// </summary>
        protected override void OnDisposed()
        {
            // Settings

            if (this.settings != null)
            {
                // Unsubscribes so the shared client settings no longer keep this disposed view
                // model alive.
                this.settings.PropertyChanged -= OnSettingsPropertyChanged;
                this.settings = null;
            }

            // Dispose inner collections

            if (this.apps != null)
            {
                this.apps.Dispose();
                this.apps = null;
            }

            base.OnDisposed();
        }

        private void Done()
        {
            // Returns to the bill only when all three parameters are present; otherwise it goes
            // back to billers or the entry point.
            if (HasParameter("BillID") && HasParameter("BillScheduledDate") && HasParameter("FirstBill"))
            {
                Navigator.ViewHomeScreenBill(
                    GetParameter("BillID"), 
                    GetParameter("BillScheduledDate"), 
                    GetParameterAsBoolean("FirstBill"));
            }
            else
            {
                Navigator.BackToBillersOrEntryPoint();
            }
        }

        private void Copy()
        {
            this.Notifications.ShowNotificationToast(
                Strings.InvitesCopyCompletedTitle,
                Strings.InvitesCopyCompletedDescription,
                () =>
                {
                    // The link is copied only inside the toast callback, so it is the URL current
                    // when the toast calls back, not when Copy was pressed.
                    CopyToClipboard(this.ReferralUrl);
                    EnableTheme();
                });
        }

        /// <summary>
        /// Each share fetches a referral URL for that specific app type rather than reusing the
        /// cached one.
        /// </summary>
        private void SelectApp(ShareAppViewModel model)
        {
            // Update UI

            this.IsBusy = true;

            // Get referral URL

            this.Apps.GetReferralUrl(
                model.Type, 
                (url) =>
                {
                    // Check if the application was exited

                    this.IsBusy = false;
                    if (IsDisposed) return;

                    // Check URL

                    if (string.IsNullOrEmpty(url))
                    {
                        // An empty URL for the chosen app falls back to the default link, so
                        // sharing always has a link.
                        url = Strings.InviteDefaultUrl;
                    }

                    // Share the app

                    Apps.ShareToApp(model.Type, Strings.InviteDefaultMessage, url);
                    EnableTheme();
                });
        }
        
        /// <summary>
        /// Sharing or copying turns the theme on once; the setting check skips the update if it is
        /// already on, and a failure is only logged.
        /// </summary>
        private void EnableTheme()
        {
            // Enable Theme

            if (!this.Client.Settings.ThemeEnabled)
            {
                Client.UpdateSettings(
                    themeEnabled: true,
                    callback: (error) =>
                    {
                        if (error != null)
                        {
                            LogWarning("Unable to enable theme. Message=" + error.Message);
                        }
                    });
            }
        }

        private void OnSettingsPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                // Only InvitesAccepted is forwarded; other settings changes do not affect bindings
                // here.
                case "InvitesAccepted":
                    OnPropertyChanged("InvitesAccepted");
                    break;
            }
        }
    }
}
